/*
 * Pairs a payment gateway with the currency to display for it.
 */
using System;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Core.Entities.Items
{
    [Serializable]
    public class DisplayedPriceInfo
    {
        public PaymentGatewayType Gateway;
        public Currency Currency;
    }
}
