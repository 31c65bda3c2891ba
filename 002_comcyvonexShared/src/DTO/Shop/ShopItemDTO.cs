using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Wallet;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// Base for all objects that can be displayed in a shop session
    /// </summary>
    public class ShopItemDTO : Inventory.BasicItemDTO
    {
        /// <summary>
        /// The id of the actual shop item instance
        /// </summary>
        public string InstanceId;

        /// <summary>
        /// An description for this item
        /// </summary>
        public string Description;

        /// <summary>
        /// Each item can have a rarity such as Common, Epic, Rare, Legendary
        /// </summary>
        public ItemRarity Rarity;

        /// <summary>
        /// If true then the item is always on stock
        /// If false then RemainingAmount is where we store the quantity.
        /// </summary>
        public bool AlwaysOnStock;

        /// <summary>
        /// Can be the case that we are only 3 items in stock but the buyer
        /// can purchase 5 of each item
        /// </summary>
        public bool IsStackable;

        /// <summary>
        /// When true, then all shops will have only a specified number of items
        /// </summary>
        public bool LimitSession;

        /// <summary>
        /// Since users can purchase more than one item
        /// we need to know when shop resets how many items are still available for this
        /// session
        /// </summary>
        public int SessionPurchasesRemaining;

        /// <summary>
        /// If this is not AlwaysOnStock then on stock represents the quantity of this item
        /// </summary>
        public int OnStock;

        /// <summary>
        /// The level of this item. Some items like pets can have levels and have different stats to
        /// different levels.
        /// </summary>
        public int CurrentLevel;

        /// <summary>
        /// Each item has a price to purchase
        /// The price can be by Gold, Mana, Gems or any currency we have defined
        /// </summary>
        public Dictionary<string, CostInfo> Pricelist;

        /// <summary>
        /// If there is some specific Google/Amazon etc specific id for this item
        /// </summary>
        public Dictionary<string, string> GatewaySpecificIds;
    }
}
