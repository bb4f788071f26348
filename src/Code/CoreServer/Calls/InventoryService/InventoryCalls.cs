/*
 * Inventory and crafting request payloads, each stamped with a Time. They cover moving an item
 * between slots of two inventories, swapping two slots in one inventory, removing a quantity of an
 * item, and crafting a quantity from a template into an inventory.
 */
namespace zaltanix.coreserver.calls.inventoryService
{
    public class CallMove : WebCall<CallMove>
    {
        public string SourceInventoryId;
        public string TargetInventoryId;
        public string SoruceSlotID;
        public string TargetSlotID;
        public int Time;
    }

    public class CallSwap : WebCall<CallSwap>
    {
        public string SourceInventoryId;
        public string SoruceSlotID;
        public string TargetSlotID;
        public int Time;
    }

    public class CallRemove : WebCall<CallRemove>
    {
        public string SourceInventoryId;
        public string ItemId;
        public int Quantity;
        public int Time;
    }
}

namespace zaltanix.coreserver.calls.item
{
    public class CallCraftItem : WebCall<CallCraftItem>
    {
        public string TemplateId;
        public string InventoryId;
        public int Quantity;
        public int Time;
        public string itemId;
    }
}
