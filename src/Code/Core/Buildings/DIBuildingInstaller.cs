/*
 * Zenject installer for buildings. A single BuildingsController, created together with the
 * installer, is bound as a shared instance, and BuildingSystem is bound as a singleton that the
 * container builds.
 */
using Zenject;

namespace zaltanix.buildings
{
    public class DIBuildingInstaller : MonoInstaller<DIBuildingInstaller>
    {
        BuildingsController _buildings = new BuildingsController();

        public override void InstallBindings()
        {
            Container.Bind<Building>();
            Container.Bind<BuildingsController>().FromInstance(_buildings).AsSingle();
            Container.Bind<BuildingSystem>().AsSingle();
        }
    }
}
