/*
 * Event reporting an attempt to upgrade an ability: the ability, the upgrade type, the currency
 * and amount involved, and the request status.
 */
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class AbilityTryUpgradeEventArgs : BaseEventArgs
    {
        /// <summary>
        /// UpgradeType is passed second but declared later among the properties, so match arguments
        /// by position when reading calls.
        /// </summary>
        public AbilityTryUpgradeEventArgs(AbilityDTO ability, AbilityUpgradeType upgradeType, Currency currency, 
            float amount, RequestStatus status) 
            : base(HookType.AbilityTryUpgrade)
        {
            Ability = ability;
            UpgradeType = upgradeType;
            Currency = currency;
            Amount = amount;
            Status = status;
        }

        public AbilityDTO Ability { get; private set; }

        public Currency Currency { get; private set; }

        public float Amount { get; private set; }

        public AbilityUpgradeType UpgradeType { get; private set; }

        public RequestStatus Status { get; private set; }

    }
}
