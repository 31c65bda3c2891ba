using System;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.PaymentGateways
{
    /// <summary>
    /// A way to pay for a shop item. When the payment is made, onCompleted gets the gateway, the gateway's own
    /// purchase id and the purchase id of the game's server, so the purchase can be finalized.
    /// </summary>
    public interface IPaymentGateway
    {
        void Buy(string itemId, string gatewaySpecificItemId, Currency currency, string purchaseId, Action<PaymentGatewayType, string, string> onCompleted);
    }
}
