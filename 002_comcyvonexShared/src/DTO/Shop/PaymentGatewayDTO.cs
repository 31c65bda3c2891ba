using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Shop
{
    /// <summary>
    /// Contains info about the payment gateway
    /// This is in order to display info about the gateway in the Store window
    /// such as Google icon and currency
    /// </summary>
    public class PaymentGatewayDTO
    {
        /// <summary>
        /// The payment gateway id
        /// </summary>
        public PaymentGatewayType Id { get; set; }

        /// <summary>
        /// The name of the gateway such as Google etc..
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The icon of the gateway such as Google logo, Amazon etc..
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// The supported currencies of the gateway
        /// </summary>
        public List<Currency> SupportedCurrencies { get; set; }
    }
}
