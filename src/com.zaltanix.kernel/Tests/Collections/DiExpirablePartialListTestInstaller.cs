/*
 * Binds ServerTimeController with id "TEST" as one shared instance under its interfaces and its
 * own type, for the expirable list tests' id injections.
 */
using Zaltanix.Kernel;
using Zaltanix.Core.Game.Utils;
using Zenject;
using zaltanix.coreserver.controllers;
using UniRx;

namespace Zaltanix.Tests.ExpirablePartialList {

    public class DiExpirablePartialListTestInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.BindAllInterfacesAndSelf<ServerTimeController>().WithId("TEST").To<ServerTimeController>().AsSingle();
        }
    }
}
