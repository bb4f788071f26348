/*
 * Changes a player's items and inventories and reports each change to the server through
 * CallFactory, stamped with server time. Move, Swap, Remove and ImproveItem edit the local models
 * first and then send their call. CraftItem registers the new Item only when the server's answer
 * gives its id. Each method returns an ErrorCodes value, ItemsNone on success, and every
 * validation failure returns before any model is touched.
 */
using System;
using zaltanix.coreserver.calls;
using zaltanix.coreserver.calls.inventoryService;
using zaltanix.coreserver.calls.item;
using zaltanix.coreserver.controllers;
using Zaltanix.Core.Game.Base.Warehouses;
using Zenject;

namespace zaltanix.corebase
{
    public class ItemSystem
    {
        [Inject] private DiContainer _container;
        [Inject] private IGameStaticModel _gameStaticModel;
        [Inject(Id = "localplayer")] private IGameDynamicModel _gameDynamicModel;
        [Inject] private IWarehouse<Item> _itemWarehouse;
        [Inject] private IWarehouse<Inventory> _inventoryWarehouse;
        [Inject] private ServerTimeController _timeController;
        [Inject] private CallFactory _callFactory;

        //---------------------------------------
        // Public Methods

        public int Move(string sourceInventoryId, int sourcePosition, string targetInventoryId, int targetPosition)
        {
            Inventory source = _inventoryWarehouse.Find(sourceInventoryId);
            Inventory target = _inventoryWarehouse.Find(targetInventoryId);
            int error = CheckSlots(source, sourcePosition, target, targetPosition);
            if (error != ErrorCodes.ItemsNone)
                return error;
            // Move needs an empty target slot; a filled one is reported as occupied, not swapped.
            if (target.Data.GetSlotByPosition(targetPosition) != Slot.NullSlot)
                return ErrorCodes.ItemsSlotOccupied;

            Slot slot = source.Data.GetSlotByPosition(sourcePosition);
            // The source Slot object is dropped and a new one is made, so an item at source 2
            // moved to 5 keeps its id and only its position and inventory change.
            source.Data.slots.Remove(slot);
            target.Data.slots.Add(new Slot { position = targetPosition, itemId = slot.itemId });
            _callFactory.Send<CallMove>(call =>
            {
                call.SourceInventoryId = sourceInventoryId;
                call.TargetInventoryId = targetInventoryId;
                call.SoruceSlotID = sourcePosition.ToString();
                call.TargetSlotID = targetPosition.ToString();
                call.Time = _timeController.GetServerTimestamp();
            });
            return ErrorCodes.ItemsNone;
        }

        public int Swap(string inventoryId, int sourcePosition, int targetPosition)
        {
            Inventory inventory = _inventoryWarehouse.Find(inventoryId);
            int error = CheckSlots(inventory, sourcePosition, inventory, targetPosition);
            if (error != ErrorCodes.ItemsNone)
                return error;

            // The target slot must be fetched before the source moves, or the lookup would find
            // the moved source slot. Items at 1 and 4 trade positions, and an empty target just
            // moves the source item.
            Slot target = inventory.Data.GetSlotByPosition(targetPosition);
            inventory.Data.GetSlotByPosition(sourcePosition).position = targetPosition;
            if (target != Slot.NullSlot)
                target.position = sourcePosition;
            _callFactory.Send<CallSwap>(call =>
            {
                call.SourceInventoryId = inventoryId;
                call.SoruceSlotID = sourcePosition.ToString();
                call.TargetSlotID = targetPosition.ToString();
                call.Time = _timeController.GetServerTimestamp();
            });
            return ErrorCodes.ItemsNone;
        }

        public int Remove(string inventoryId, int position, int quantity)
        {
            Inventory inventory = _inventoryWarehouse.Find(inventoryId);
            // Passing the same position twice checks that it is in range and filled.
            int error = CheckSlots(inventory, position, inventory, position);
            if (error != ErrorCodes.ItemsNone)
                return error;
            Item item = inventory.GetItemBySlotPosition(position);
            // Quantity must run from 1 up to the amount held: when holding 5, removing 6 or 0
            // fails.
            if (quantity <= 0 || quantity > item.Quantity)
                return ErrorCodes.ItemsNotEnoughQuantity;

            item.Data.quantity -= quantity;
            // Removing all 5 of 5 frees the slot and unregisters the item; the captured item still
            // supplies its Id to the call.
            if (item.Quantity == 0)
            {
                inventory.Data.slots.Remove(inventory.Data.GetSlotByPosition(position));
                _itemWarehouse.Unregister(item.Id);
            }
            _callFactory.Send<CallRemove>(call =>
            {
                call.SourceInventoryId = inventoryId;
                call.ItemId = item.Id;
                call.Quantity = quantity;
                call.Time = _timeController.GetServerTimestamp();
            });
            return ErrorCodes.ItemsNone;
        }

        public int ImproveItem(string itemId, Inventory inventory, Action<CallImproveItem> onImproved)
        {
            Item item = _itemWarehouse.Find(itemId);
            // The item must exist and sit in the given inventory, checked by item id rather than
            // by position.
            if (item == null || inventory.Data.GetSlotByItemId(itemId) == Slot.NullSlot)
                return ErrorCodes.ItemsItemNotFound;

            // The level rises locally before the server call, and onImproved is handed to Send as
            // the call's callback.
            item.Data.level++;
            _callFactory.Send<CallImproveItem>(call =>
            {
                call.DynamicItemId = itemId;
                call.Time = _timeController.GetServerTimestamp();
            }, onImproved);
            return ErrorCodes.ItemsNone;
        }

        public int CraftItem(string templateId, Inventory inventory, Action<CallCraftItem> onCrafted, int quantity)
        {
            ItemStaticModel template = _gameStaticModel.GetItem(templateId);
            if (template == null)
                return ErrorCodes.ItemsTemplateNotFound;
            if (quantity <= 0)
                return ErrorCodes.ItemsNotEnoughQuantity;
            // The inventory is full when the data's Count reaches the template's slot count: with
            // 8 slots, a count of 8 rejects crafting.
            if (inventory.Data.Count() >= inventory.Template.slots)
                return ErrorCodes.ItemsInventoryFull;

            _callFactory.Send<CallCraftItem>(call =>
            {
                call.TemplateId = templateId;
                call.InventoryId = inventory.Id;
                call.Quantity = quantity;
                call.Time = _timeController.GetServerTimestamp();
            }, crafted =>
            {
                // A fresh Item from the container is filled with the template and the dynamic data
                // held under the returned id, then registered under that id; onCrafted may be
                // null.
                Item item = _container.Resolve<Item>();
                item.Init(template, _gameDynamicModel.GetItem(crafted.itemId));
                _itemWarehouse.RegisterAndResolve(crafted.itemId, item);
                if (onCrafted != null)
                    onCrafted(crafted);
            });
            return ErrorCodes.ItemsNone;
        }

        //---------------------------------------
        // Private Methods

        private static int CheckSlots(Inventory source, int sourcePosition, Inventory target, int targetPosition)
        {
            // Null inventories fail first. Then the target position must lie in 0 to slots minus
            // one, so with 8 slots, 8 is invalid. Last, the source slot must hold an item; the
            // source position is checked only by that emptiness test.
            if (source == null || target == null)
                return ErrorCodes.ItemsInventoryNotFound;
            if (targetPosition < 0 || targetPosition >= target.Template.slots)
                return ErrorCodes.ItemsInvalidSlot;
            return source.Data.GetSlotByPosition(sourcePosition) == Slot.NullSlot ? ErrorCodes.ItemsSlotEmpty : ErrorCodes.ItemsNone;
        }
    }
}
