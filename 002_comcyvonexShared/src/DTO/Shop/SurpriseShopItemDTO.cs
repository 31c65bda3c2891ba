using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Wallet;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// Some kind of box that when opened the user gets some items
    /// Say a chest
    /// </summary>
    public class SurpriseContainerItemDTO : Inventory.BasicItemDTO
    {
        /// <summary>
        /// The rarity of the item
        /// </summary>
        public ItemRarity Rarity;

        /// <summary>
        /// The instance id of the Surprise container (chest for example)
        /// </summary>
        public string InstanceId;

        /// <summary>
        /// The id of the inventory slot for inventory slot window
        /// </summary>
        public string InventorySlotId;

        /// <summary>
        /// One or more items the player gets when opens a surprise container
        /// </summary>
        public List<SurpriseItemDTO> ObtainedItems;
    }

    /// <summary>
    /// The items the player gets when opens a surprise container (chest for example)
    /// </summary>
    public class SurpriseItemDTO : Inventory.BasicItemDTO
    {
        /// <summary>
        /// Since one chest can contain more than one copy of the same item,
        /// We need to know the total number of this item
        /// </summary>
        public int ObtainedAmount;
    }
}
