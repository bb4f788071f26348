using Zenject;

namespace zaltanix.injection
{
    /// <summary>The scene's container, for objects made outside it (scroller cells) to be injected.</summary>
    public static class InjectionSystem
    {
        public static DiContainer Zenject { get; set; }
    }

    /// <summary>Gives InjectionSystem the scene's container.</summary>
    public class DIInjectionSystemInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            InjectionSystem.Zenject = Container;
        }
    }
}
