/*
 * Event reporting an attempt to use an equipped item: the equipment slot, the item used, and the
 * usage status.
 */
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.Items;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class TryUseItemEventArgs : BaseEventArgs
    {
        /// <summary>
        /// BlockingItem defaults to null when it isn't passed, so handlers must allow for its
        /// absence.
        /// </summary>
        public TryUseItemEventArgs(EquipmentSlotDTO slot, EquippedItemDTO usedItem, ItemUsageStatus status, EquippedItemDTO blockingItem = null) 
            : base(HookType.TryUseItem)
        {
            Slot = slot;
            UsedItem = usedItem;
            Status = status;
            BlockingItem = blockingItem;
        }

        public EquipmentSlotDTO Slot { get; private set; }

        public EquippedItemDTO UsedItem { get; private set; }

        public ItemUsageStatus Status { get; private set; }

        public EquippedItemDTO BlockingItem { get; private set; }
    }
}
