/*
 * Exposes the ColorLibrary assigned to the public field under both IColorLibrary and its concrete
 * type, so either request resolves to that same object.
 */
using Zaltanix.Core.Game.Utils;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DIColorLibraryInstaller : MonoInstaller
    {
        public ColorLibrary colorLibrary;

        public override void InstallBindings()
        {
            Container.Bind<IColorLibrary>().To<ColorLibrary>().FromInstance(colorLibrary).AsSingle();
            Container.Bind<ColorLibrary>().FromInstance(colorLibrary).AsSingle();
        }
    }
}
