/*
 * Binds the menu services as singletons; the back-button controller is created eagerly and bound
 * as ITickable, so Zenject ticks it.
 */
using Zenject;

namespace zaltanix.ui
{
    public class DIMenuInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<MenuController>().AsSingle();
            Container.Bind<MenuProvider>().AsSingle();
            Container.BindAllInterfacesAndSelf<NativeBackButtonController>().AsSingle().NonLazy();
        }
    }
}
