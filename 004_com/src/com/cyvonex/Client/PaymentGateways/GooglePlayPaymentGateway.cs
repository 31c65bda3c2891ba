// Stand-in: payment through Google Play billing, which answers unpaid (see StorePaymentGateway).
using com.cyvonex.Shared.Types.PaymentGateways;

namespace com.cyvonex.Client.PaymentGateways
{
    public class GooglePlayPaymentGateway : StorePaymentGateway
    {
        public GooglePlayPaymentGateway() : base(PaymentGatewayType.GooglePlay)
        {
        }
    }
}
