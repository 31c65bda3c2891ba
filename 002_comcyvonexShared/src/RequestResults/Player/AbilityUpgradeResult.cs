/*
 * Carries back to the client the outcome of learning or upgrading an ability: the ability after
 * the change, the kind of upgrade, and the currency and amount charged, each stored just as
 * passed.
 */
using com.cyvonex.Shared.DTO.Player;

namespace com.cyvonex.Shared.RequestResults.Player
{
    /// <summary>
    /// The answer to learning or upgrading an ability, with the price paid
    /// </summary>
    public class AbilityUpgradeResult
    {
        public AbilityDTO Ability { get; set; }
        public int UpgradeType { get; set; }
        public int CurrencyCode { get; set; }
        public int Amount { get; set; }
        public int StatusCode { get; set; }

        /// <summary>
        /// Takes the status as a plain int, so the caller must cast its status enum.
        /// </summary>
        public AbilityUpgradeResult(AbilityDTO ability, int upgradeType, int currencyCode, int amount, int statusCode)
        {
            Ability = ability;
            UpgradeType = upgradeType;
            CurrencyCode = currencyCode;
            Amount = amount;
            StatusCode = statusCode;
        }
    }
}
