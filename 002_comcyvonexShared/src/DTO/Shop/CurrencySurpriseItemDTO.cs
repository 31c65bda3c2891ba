using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// An item that when obtained yields the user a currency item
    /// For example if a user opens a chest and gets 100 points/gold etc..
    /// then the points will be "wrapped" in this object
    /// </summary>
    public class CurrencySurpriseItemDTO : SurpriseItemDTO
    {
        /// <summary>
        /// The Currency type
        /// </summary>
        public Currency Currency { get; set; }

        /// <summary>
        /// The amount to get
        /// </summary>
        public float Amount { get; set; }
    }
}
