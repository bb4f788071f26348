/*
 * Registers the server layer with Zenject. The engine is one shared instance behind every
 * interface it implements, including ITickable, so it is ticked each frame; the user and geo-IP
 * services are bound alongside it. The installer then scans this assembly by reflection for
 * concrete WebCall types outside the friends-calls namespace. Each is bound as transient, and when
 * it declares a public nested type named Factory, that factory is bound through
 * DiContainer.BindFactory.
 */
using System.Linq;
using zaltanix.corebase.user;
using zaltanix.coreserver.calls;
using Zenject;

namespace zaltanix.coreserver.engine
{
    public class DIWebCallEngineInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfaces<WebCallEngine>().To<WebCallEngine>().AsSingle();
            Container.Bind<ICallGeoIp>().To<CallGeoIp>().AsSingle();
            Container.Bind<CallFactory>().AsSingle();
            Container.Bind<UserModel>().WithId("localplayer").AsSingle();
            Container.Bind<UserView>().WithId("localUserView").AsSingle();
            Container.Bind<UserController>().AsSingle();

            var bindFactory = typeof(DiContainer).GetMethod("BindFactory");
            foreach (var call in GetType().Assembly.GetTypes().Where(t => typeof(WebCall).IsAssignableFrom(t) && !t.IsAbstract && t.Namespace != "zaltanix.coreserver.calls.friends"))
            {
                Container.Bind(call).AsTransient();
                var factory = call.GetNestedType("Factory");
                if (factory != null) bindFactory.MakeGenericMethod(call, factory).Invoke(Container, null);
            }
        }
    }
}
