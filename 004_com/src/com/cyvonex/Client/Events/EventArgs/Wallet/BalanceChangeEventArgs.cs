/*
 * Event reporting a change of the wallet: the currency, the amount, how it changed and the request status.
 */
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Events.EventArgs.Wallet
{
    public class BalanceChangeEventArgs : BaseEventArgs
    {
        public BalanceChangeEventArgs(Currency currency, float amount, BalanceChangeType changeType, RequestStatus status)
            : base(HookType.BalanceChange)
        {
            Currency = currency;
            Amount = amount;
            ChangeType = changeType;
            Status = status;
        }

        public Currency Currency { get; private set; }

        public float Amount { get; private set; }

        public BalanceChangeType ChangeType { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
