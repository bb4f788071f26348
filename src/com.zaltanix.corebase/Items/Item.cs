/*
 * Wraps inventory data. An Item pairs an item template with its per-player data, and an Inventory
 * pairs its template and data with the item warehouse so that a slot can be resolved to its Item.
 */
using Zaltanix.Core.Game.Base.Warehouses;

namespace zaltanix.corebase
{
    public class Item
    {
        public ItemStaticModel Template { get; private set; }
        public ItemDynamicModel Data { get; private set; }

        /// <summary>
        /// These read through Data, so Init must run before any of them is used.
        /// </summary>
        public string Id { get { return Data.id; } }
        public int Level { get { return Data.level; } }
        public int Quantity { get { return Data.quantity; } }

        public void Init(ItemStaticModel template, ItemDynamicModel data)
        {
            Template = template;
            Data = data;
        }
    }

    public class Inventory
    {
        private IWarehouse<Item> _itemWarehouse;

        public InventoryStaticModel Template { get; private set; }
        public InventoryDynamicModel Data { get; private set; }

        public string Id { get { return Data.id; } }

        public void Init(InventoryStaticModel template, InventoryDynamicModel data, IWarehouse<Item> itemWarehouse, IGameDynamicModel gameDynamicModel)
        {
            Template = template;
            Data = data;
            _itemWarehouse = itemWarehouse;
        }

        public Item GetItemBySlotPosition(int position)
        {
            Slot slot = Data.GetSlotByPosition(position);
            // An empty position gives null; otherwise the slot's item id is looked up in the
            // warehouse.
            return slot == Slot.NullSlot ? null : _itemWarehouse.Find(slot.itemId);
        }
    }
}
