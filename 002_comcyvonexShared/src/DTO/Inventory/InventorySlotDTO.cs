using System.Collections.Generic;
using com.cyvonex.Shared.Types.Items;

namespace com.cyvonex.Shared.DTO.Inventory
{
    /// <summary>
    /// An inventory slot where we hold the items in the player's inventory
    /// </summary>
    public class InventorySlotDTO
    {
        /// <summary>
        /// The id of the record
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The number of item instances held in this slot
        /// </summary>
        public int OccupiedCapacity { get { return ItemInstances == null ? 0 : ItemInstances.Count; } }

        /// <summary>
        /// The item held in this slot
        /// </summary>
        public InventoryItemDTO CurrentItem { get; set; }

        /// <summary>
        /// The instances of the items
        /// </summary>
        public List<string> ItemInstances { get; set; }
    }
}
