/*
 * Data for a player's items and inventories; an inventory's slots tie positions to item ids, and
 * its lookups return the shared empty slot instead of null when nothing matches.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace zaltanix.corebase
{
    public class ItemDynamicModel
    {
        public string id;
        public string templateId;
        public int level;
        public int quantity;
    }

    public class Slot
    {
        /// <summary>
        /// Sentinel with position 0 and no item id; compare against it by reference, since a real
        /// slot can also sit at position 0, and never change its fields.
        /// </summary>
        public static readonly Slot NullSlot = new Slot();

        public int position;
        public string itemId;
    }

    public class InventoryDynamicModel
    {
        public string id;
        public string templateId;
        [JsonProperty(ObjectCreationHandling = ObjectCreationHandling.Replace)]
        public List<Slot> slots = new List<Slot>();

        public Slot GetSlotByPosition(int position) { return slots.Find(slot => slot.position == position) ?? Slot.NullSlot; }
        public Slot GetSlotByItemId(string itemId) { return slots.Find(slot => slot.itemId == itemId) ?? Slot.NullSlot; }
        public int Count() { return slots.Count; }
    }
}
