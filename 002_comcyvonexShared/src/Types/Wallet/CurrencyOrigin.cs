/*
 * Marks a currency's origin as internal or external, with Internal as 0.
 */
namespace com.cyvonex.Shared.Types.Wallet {
    public enum CurrencyOrigin {
        Internal,
        External
    }
}
