/*
 * Holds the id to use for an item in place of its own for one payment gateway.
 */
using System;
using com.cyvonex.Shared.Types.PaymentGateways;

namespace com.cyvonex.Core.Entities.Items
{
    [Serializable]
    public class PaymentGatewaySpecificItemInfo
    {
        public PaymentGatewayType Gateway;
        public string OverridenId;
    }
}
