/*
 * Event reporting an attempt to change an equipment slot. It carries the slot as equipped, the
 * inventory slot tied to the unequipped item, the kind of change, and the request status.
 */
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Equipment;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class TryEquipmentSlotChangeEventArgs : BaseEventArgs
    {
        public TryEquipmentSlotChangeEventArgs(EquipmentSlotDTO equippedSlot, InventorySlotDTO unequippedItemInventorySlot,
            SlotChangeType changeType, RequestStatus status)
            : base(HookType.TrySlotChange)
        {
            EquippedSlot = equippedSlot;
            UnequippedItemInventorySlot = unequippedItemInventorySlot;
            // ChangeType is stored alongside both slots, so handlers can tell which kind of slot
            // change the two slot values describe.
            ChangeType = changeType;
            Status = status;
        }

        public EquipmentSlotDTO EquippedSlot { get; private set; }

        public InventorySlotDTO UnequippedItemInventorySlot { get; private set; }

        public SlotChangeType ChangeType { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
