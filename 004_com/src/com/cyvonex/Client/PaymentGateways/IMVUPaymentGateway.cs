// Stand-in: payment through IMVU credits, which answers unpaid (see StorePaymentGateway).
using com.cyvonex.Shared.Types.PaymentGateways;

namespace com.cyvonex.Client.PaymentGateways
{
    public class IMVUPaymentGateway : StorePaymentGateway
    {
        public IMVUPaymentGateway() : base(PaymentGatewayType.IMVU)
        {
        }
    }
}
