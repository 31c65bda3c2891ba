using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.DTO.Rewards
{
    /// <summary>
    /// The base for all items that can be obtained in a rewards session
    /// </summary>
    public class RewardItemDTO : Inventory.BasicItemDTO
    { }

    /// <summary>
    /// A currency item that the user can get in a rewards session
    /// </summary>
    public class CurrencyRewardItemDTO : RewardItemDTO
    {
        /// <summary>
        /// The currency type the user will get
        /// </summary>
        public Currency Currency { get; set; }

        /// <summary>
        /// The amount of the specified currency
        /// </summary>
        public float Amount { get; set; }
    }
}
