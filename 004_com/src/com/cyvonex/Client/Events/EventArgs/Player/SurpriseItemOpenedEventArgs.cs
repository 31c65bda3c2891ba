/*
 * Event raised when a surprise container item is opened, carrying the container and the inventory
 * slots the opening changed.
 */
using System.Collections.Generic;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class SurpriseItemOpenedEventArgs : BaseEventArgs
    {
        public SurpriseItemOpenedEventArgs(SurpriseContainerItemDTO surpriseContainer, List<InventorySlotDTO> inventorySlotsAffected) 
            : base(HookType.SurpriseItemOpened)
        {
            SurpriseContainer = surpriseContainer;
            // The slot list is kept by reference, so handlers read the same list object the caller
            // built.
            InventorySlotsAffected = inventorySlotsAffected;
        }

        public SurpriseContainerItemDTO SurpriseContainer { get; private set; }

        public List<InventorySlotDTO> InventorySlotsAffected { get; private set; }
    }
}
