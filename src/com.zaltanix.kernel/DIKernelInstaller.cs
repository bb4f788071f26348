/*
 * Zenject installer binding the kernel services, each as one shared instance.
 */
using zaltanix.coreserver.controllers;
using zaltanix.json;
using Zaltanix.Core.Game.AssetsProviders;
using Zaltanix.Messaging;
using Zenject;

namespace Zaltanix.Kernel
{
    public class DIKernelInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<IJsonSystem>().To<JsonSystem>().AsSingle();
            // One MessageBus is bound under every interface it implements, so IMessageBus and
            // IMessageBusGlobalSubscriber resolve to the same bus.
            Container.BindAllInterfaces<MessageBus>().To<MessageBus>().AsSingle();
            Container.Bind<ServerTimeController>().AsSingle();
            Container.Bind<IAssetProvider>().To<AssetProvider>().AsSingle();
            Container.Bind<zaltanix.kernel.Kernel>().AsSingle();
        }
    }
}
