/*
 * Names ability upgrade kinds, and Unknown is the default 0 for an unset value.
 */
namespace com.cyvonex.Shared.Types.Player {
    public enum AbilityUpgradeType {
        Unknown,
        Learn,
        Upgrade
    }
}
