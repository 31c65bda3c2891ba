/*
 * Per-player state of one equipment slot, tied to a player character and slot definition by string
 * ids, holding the equipped item instances; OccupiedCapacity is their count.
 */
using com.cyvonex.Core.Entities.Items;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class PlayerEquipmentSlotInstance {
        public string CurrentItemId { get; set; }
        public string Id { get; set; }

        public List<ItemInstance> ItemInstances { get; set; }
        public int OccupiedCapacity { get { return ItemInstances == null ? 0 : ItemInstances.Count; } }
        public string PlayerCharacterId { get; set; }
        public string SlotId { get; set; }

        /// <summary>
        /// Starts with an empty list; OccupiedCapacity still treats a null list as 0 if the
        /// property is later set to null.
        /// </summary>
        public PlayerEquipmentSlotInstance() {
            ItemInstances = new List<ItemInstance>();
        }
    }
}
