/*
 * Binds the game systems and storage for Zenject. Most systems and each warehouse type are single
 * shared instances. Item and Inventory have no scope, so each resolve makes a new object. The
 * framework's model base types are bound to the game's concrete models.
 */
using zaltanix.buildings;
using zaltanix.corebase;
using zaltanix.gacha;
using zaltanix.inapp;
using Zaltanix.Core.Game.Base.Model.Sales;
using Zaltanix.Core.Game.Base.Systems;
using zaltanix.core.model.character;
using Zaltanix.Core.Game.Base.Warehouses;
using Zaltanix.Frameworks.Quests.Warehouses;
using Zenject;

namespace Zaltanix.Game.Installers
{
    public class DISystemsInstaller : MonoInstaller
    {
        public override void InstallBindings()
        {
            Container.Bind<ItemSystem>().AsSingle();
            Container.Bind<GachaSpinSystem>().AsSingle();
            Container.Bind<Item>();
            Container.Bind<Inventory>();
            Container.Bind<IWarehouse<Item>>().To<Warehouse<Item>>().AsSingle();
            Container.Bind<IWarehouse<Inventory>>().To<Warehouse<Inventory>>().AsSingle();
            Container.Bind<IWarehouse<Building>>().To<Warehouse<Building>>().AsSingle();
            Container.Bind<IWarehouse<Character>>().To<Warehouse<Character>>().AsSingle();
            Container.Bind<QuestsGroupsWarehouse>().AsSingle();
            Container.Bind<QuestsSystem>().AsSingle();
            Container.Bind<IWarehouse<ISale>>().To<Warehouse<ISale>>().AsSingle();
            Container.Bind<NativeInAppSystem>().AsSingle();
            Container.Bind<InAppSystem>().AsSingle();
            Container.Bind<SalesSystem>().AsSingle();
            // FromResolve reuses whatever the container holds for the concrete model instead of
            // building another; the unqualified names here are the Zaltanix.Game types.
            Container.Bind<zaltanix.idlecats.GameStaticModel>().To<GameStaticModel>().FromResolve();
            Container.Bind<zaltanix.idlecats.GameDynamicModel>().WithId("localplayer").To<GameDynamicModel>().FromResolve();
            // Bound both with and without the "localplayer" id, so injections of either form reach
            // the same binding.
            Container.Bind<zaltanix.idlecats.GameDynamicModel>().To<GameDynamicModel>().FromResolve();
            Container.Bind<GameSettings>().AsSingle();
        }
    }
}
