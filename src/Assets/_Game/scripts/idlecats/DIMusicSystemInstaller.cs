/*
 * Binds MusicSystem in the Zenject container as a single shared instance.
 */
using Zenject;

namespace zaltanix.idlecats
{
    public class DIMusicSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<MusicSystem>().AsSingle();
        }
    }
}
