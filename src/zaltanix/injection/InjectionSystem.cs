using Zenject;

namespace zaltanix.injection
{
    // The scene's container, for objects made outside it (scroller cells) to be injected.
    public static class InjectionSystem
    {
        public static DiContainer Zenject { get; set; }
    }

    public class DIInjectionSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            InjectionSystem.Zenject = Container;
        }
    }
}
