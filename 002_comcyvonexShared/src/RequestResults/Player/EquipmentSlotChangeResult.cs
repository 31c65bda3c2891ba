using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.Inventory;

namespace com.cyvonex.Shared.RequestResults.Player
{
    /// <summary>
    /// The answer to equipping an item: the slot it went to and the inventory slot of the item it replaced
    /// </summary>
    public class EquipmentSlotChangeResult
    {
        public EquipmentSlotDTO EquippedItemTargetSlot { get; set; }
        public InventorySlotDTO UnequippedItemInventorySlot { get; set; }
        public int SlotChangeCode { get; set; }
        public int StatusCode { get; set; }

        public EquipmentSlotChangeResult(EquipmentSlotDTO equippedItemTargetSlot, InventorySlotDTO unequippedItemInventorySlot, int slotChangeCode, int statusCode)
        {
            EquippedItemTargetSlot = equippedItemTargetSlot;
            UnequippedItemInventorySlot = unequippedItemInventorySlot;
            SlotChangeCode = slotChangeCode;
            StatusCode = statusCode;
        }
    }
}
