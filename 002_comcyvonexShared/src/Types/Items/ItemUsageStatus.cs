/*
 * Reports the outcome of using an item, and Success is the default 0.
 */
namespace com.cyvonex.Shared.Types.Items {
    public enum ItemUsageStatus {
        Success,
        SlotNotFound,
        ItemInSlotNotFound,
        StillInCooldown
    }
}
