// Stand-in: payment through the Apple App Store, which answers unpaid (see StorePaymentGateway).
using com.cyvonex.Shared.Types.PaymentGateways;

namespace com.cyvonex.Client.PaymentGateways
{
    public class AppleStorePaymentGateway : StorePaymentGateway
    {
        public AppleStorePaymentGateway() : base(PaymentGatewayType.AppleStore)
        {
        }
    }
}
