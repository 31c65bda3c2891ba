using com.cyvonex.Shared.Types.Wallet;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// The collectable in the shop session
    /// There is no way to purchase a collectable but the player
    /// can only sell the collectable to earn a Currency
    /// </summary>
    public class CollectableShopItemDTO : ShopItemDTO
    {
        /// <summary>
        /// The options on how to sell the collectable
        /// A collectable can be sold down one or more Currencies
        /// </summary>
        public List<CostInfo> SellData { get; set; }
    }
}
