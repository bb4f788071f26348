/*
 * Binds VideoAdSystem as one shared instance in the scene container.
 */
using Zenject;

namespace zaltanix.video
{
    public class DIVideoAdSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<VideoAdSystem>().AsSingle();
        }
    }
}
