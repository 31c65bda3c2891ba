using System;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.PaymentGateways
{
    /// <summary>
    /// Payment in the game's own currencies: nothing to pay outside the game, the server debits the wallet
    /// when the purchase is finalized
    /// </summary>
    public class InternalPaymentGateway : IPaymentGateway
    {
        public void Buy(string itemId, string gatewaySpecificItemId, Currency currency, string purchaseId, Action<PaymentGatewayType, string, string> onCompleted)
        {
            onCompleted(PaymentGatewayType.Internal, purchaseId, purchaseId);
        }
    }
}
