using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// A currency item that the user can purchase at the shop session
    /// </summary>
    public class CurrencyShopItemDTO : ShopItemDTO
    {
        /// <summary>
        /// The currency type
        /// </summary>
        public Currency Currency { get; set; }

        /// <summary>
        /// The amount the user gets
        /// </summary>
        public float Amount { get; set; }
    }
}
