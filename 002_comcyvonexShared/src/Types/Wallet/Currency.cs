/*
 * Numbers the first four currencies 0 to 3, and the remaining currencies start at 1000.
 */
namespace com.cyvonex.Shared.Types.Wallet {
    public enum Currency {
        Gold,
        Gem,
        Energy,
        Life,
        ImvuCredit = 1000,
        Dollar = 1001,
        Euro = 1002
    }
}
