/*
 * Stand-in: payment through the Apple App Store. The store's billing service can't be reached from here, so
 * every purchase stays unpaid: onCompleted is never called and nothing is credited.
 */
using System;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using UnityEngine;

namespace com.cyvonex.Client.PaymentGateways
{
    public class AppleStorePaymentGateway : IPaymentGateway
    {
        public void Buy(string itemId, string gatewaySpecificItemId, Currency currency, string purchaseId, Action<PaymentGatewayType, string, string> onCompleted)
        {
            Debug.LogWarning("AppleStorePaymentGateway: " + gatewaySpecificItemId + " was not paid (" + PaymentGatewayType.AppleStore + " billing is not available)");
        }
    }
}
