/*
 * A player's inventory slot holding item instances, with an optional current item id;
 * OccupiedCapacity counts the instances and reads 0 when the list is null.
 */
using com.cyvonex.Core.Entities.Items;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class InventorySlot {
        public string Id { get; set; }
        public int OccupiedCapacity { get { return ItemInstances == null ? 0 : ItemInstances.Count; } }
        public string CurrentItemId { get; set; }

        public List<ItemInstance> ItemInstances { get; set; }

        /// <summary>
        /// Leaves ItemInstances null, so OccupiedCapacity reports 0; the other two constructors
        /// start with an empty list instead.
        /// </summary>
        public InventorySlot() { }
        public InventorySlot(string slotId) {
            Id = slotId;
            ItemInstances = new List<ItemInstance>();
        }
        public InventorySlot(string slotId, string currentItemId) {
            Id = slotId;
            CurrentItemId = currentItemId;
            ItemInstances = new List<ItemInstance>();
        }
    }
}
