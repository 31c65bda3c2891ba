/*
 * Names the failure reasons for an ability upgrade, and neither member means success.
 */
namespace com.cyvonex.Shared.Types.Player {
    public enum AbilityUpgradeStatus {
        AbilityNotFound,
        CurrencyNotSupported
    }
}
