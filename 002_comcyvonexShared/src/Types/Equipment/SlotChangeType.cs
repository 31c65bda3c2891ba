/*
 * Names the kinds of change made to an equipment slot.
 */
namespace com.cyvonex.Shared.Types.Equipment {
    public enum SlotChangeType {
        Equip,
        Release,
        Clear
    }
}
