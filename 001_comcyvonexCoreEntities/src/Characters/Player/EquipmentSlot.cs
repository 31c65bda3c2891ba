/*
 * Defines an equipment slot: its id, accepted item type, maximum capacity and current item id.
 */
using com.cyvonex.Shared.Types.Items;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class EquipmentSlot {
        public string CurrentItemId;
        public ItemType ItemType;
        public int MaxCapacity;
        public string SlotId;
    }
}
