/*
 * Binds one ChestSystem under all its interfaces and its own type, plus a ChestFactory that builds
 * a new ChestModel on each Create call.
 */
using zaltanix.chests;
using Zenject;
using zaltanix.corebase;

namespace Zaltanix.Game.Installers
{
    public class DIChestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<ChestSystem>().To<ChestSystem>().AsSingle();
            Container.BindFactory<ChestModel, ChestFactory>().To<ChestModel>();
        }
    }
}
