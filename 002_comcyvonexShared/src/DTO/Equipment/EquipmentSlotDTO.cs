using com.cyvonex.Shared.Types.Items;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Equipment
{
    /// <summary>
    /// Item slot in the game at the paper doll like - Armor, Sword, Bow etc
    /// </summary>
    public class EquipmentSlotDTO
    {
        /// <summary>
        /// The id of the record
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The id of the slot
        /// </summary>
        public string SlotId { get; set; }

        /// <summary>
        /// The maximum number of items this slot can hold
        /// </summary>
        public int MaxCapacity { get; set; }

        /// <summary>
        /// Number of slots in use. 
        /// Free capacity = Total Capacity - Occupied
        /// </summary>
        public int OccupiedCapacity { get; set; }

        /// <summary>
        /// Free capacity = Total Capacity - Occupied
        /// If free capacity is > 0 for the slot of the item type 
        /// the player wants to equip then we can equip it
        /// In our game normally the free capacity is always 1 of each
        /// Sword, etc..
        /// </summary>
        public int FreeCapacity { get
            {
                return MaxCapacity - OccupiedCapacity;
            } }

        /// <summary>
        /// Defines the type of the slot
        /// Say for example that this slot holds weapons.
        /// So if the player clicks at a weapon at the inventory
        /// window then the equipment slot will try to equip the 
        /// item to the weapon equipment slot
        /// </summary>
        public ItemType ItemType { get; set; }

        /// <summary>
        /// The item that actually is equipped at this time
        /// For example a sword or an armor or a bow
        /// </summary>
        public EquippedItemDTO CurrentItem { get; set; }

        /// <summary>
        /// The instances of the items
        /// </summary>
        public List<string> ItemInstances { get; set; }

    }

    /// <summary>
    /// An item that can be equipped
    /// Say a sword, an armor, a bow etc
    /// </summary>
    public class EquippedItemDTO : Inventory.BasicItemDTO
    { 
        /// <summary>
        /// The id of the actual item
        /// </summary>
        public string ItemId;

        /// <summary>
        /// If this item can be stacked such as a potion which is stackable and displayed in the
        /// assigned slot for equipping
        /// </summary>
        public bool IsStackable;

        /// <summary>
        /// The effect to play when we use this item.
        /// For example if this item is a potion then to play some red shining effect
        /// </summary>
        public string EffectToPlayOnUse;

        /// <summary>
        /// The effect duration time. 
        /// For example 5 seconds
        /// </summary>
        public int EffectDuration;

        /// <summary>
        /// The cool down to play the effect
        /// For example if we press x and the effect is played now the user must wait a cool down
        /// period until he/she can play the effect again
        /// </summary>
        public int Cooldown;

        /// <summary>
        /// The current level on this user for this item
        /// </summary>
        public int CurrentLevel;

        /// <summary>
        /// The modifiers for this item
        /// </summary>
        public Dictionary<string,float> Modifiers;
    }
}
