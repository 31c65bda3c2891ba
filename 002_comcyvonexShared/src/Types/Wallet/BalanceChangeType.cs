/*
 * Names the kinds of wallet balance change: credit, debit and earn.
 */
namespace com.cyvonex.Shared.Types.Wallet {
    public enum BalanceChangeType {
        Credit,
        Debit,
        Earn
    }
}
