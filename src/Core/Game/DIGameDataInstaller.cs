using zaltanix.corebase;
using Zenject;

namespace Zaltanix.Game
{
    public class DIGameDataInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IGameStaticModel>().To<GameStaticModel>().FromResolve();
            Container.Bind<GameStaticModel>().AsSingle().NonLazy();
            Container.Bind<GameDynamicModel>().WithId("localplayer").AsSingle().NonLazy();
            Container.Bind<GameDynamicModel>(); //Generic
            Container.Bind<IGameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().AsSingle().NonLazy();
            Container.Bind<IGameDynamicModel>().To<GameDynamicModel>().FromResolve(); //Generic
            Container.Bind<zaltanix.idlecats.GameStaticModel>().To<GameStaticModel>().FromResolve();
            Container.Bind<zaltanix.idlecats.GameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().FromResolve();
            Container.Bind<zaltanix.idlecats.GameDynamicModel>().To<GameDynamicModel>().FromResolve();
            Container.Bind<GameSettings>().AsSingle();
            Container.Bind<zaltanix.kernel.Kernel>().AsSingle();
        }
    }
}
