using System.Collections.Generic;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Shop;

namespace com.cyvonex.Shared.RequestResults.Player
{
    /// <summary>
    /// The answer to opening a surprise container: what it held and the inventory slots that changed
    /// </summary>
    public class SurpriseContainerOpenResult
    {
        public SurpriseContainerItemDTO SurpriseItem { get; set; }
        public List<InventorySlotDTO> AffectedInventorySlots { get; set; }
        public int StatusCode { get; set; }

        public SurpriseContainerOpenResult(SurpriseContainerItemDTO surpriseItem, List<InventorySlotDTO> affectedInventorySlots, int statusCode)
        {
            SurpriseItem = surpriseItem;
            AffectedInventorySlots = affectedInventorySlots;
            StatusCode = statusCode;
        }
    }
}
