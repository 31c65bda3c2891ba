/*
 * Reports the outcome of a revive request, and Approved is the default 0.
 */
namespace com.cyvonex.Shared.Types.GamePlay {
    public enum ReviveRequestStatus {
        Approved,
        NotEnoughMoney,
        PaymentFailed,
        MaxRevivesUsed
    }
}
