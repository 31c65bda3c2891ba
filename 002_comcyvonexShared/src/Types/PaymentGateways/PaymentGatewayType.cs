/*
 * Names the payment gateways, with Internal as the last member at 3.
 */
namespace com.cyvonex.Shared.Types.PaymentGateways {
    public enum PaymentGatewayType {
        GooglePlay,
        AppleStore,
        IMVU,
        Internal
    }
}
