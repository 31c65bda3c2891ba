using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Shop;

namespace com.cyvonex.Shared.RequestResults.Shop
{
    /// <summary>
    /// The answer to finishing a purchase: the item, the inventory slot it went to and the price paid
    /// </summary>
    public class ItemPurchaseFinalizeResult
    {
        /// <summary>
        /// The outcome, numbered as the shared <see cref="RequestResults.RequestStatus"/> so the client reads it back
        /// </summary>
        public enum RequestStatus
        {
            OK = (int)RequestResults.RequestStatus.Success,
            TransactionIdNotFound = (int)RequestResults.RequestStatus.UnknownObject,
            NotAbleToAfford = (int)RequestResults.RequestStatus.NotEnoughMoney
        }

        public ShopItemDTO Item { get; set; }
        public InventorySlotDTO InventorySlot { get; set; }
        public int CurrencyCode { get; set; }
        public float Amount { get; set; }
        public string PurchaseId { get; set; }
        public int StatusCode { get; set; }

        public ItemPurchaseFinalizeResult(ShopItemDTO item, InventorySlotDTO inventorySlot, int currencyCode, float amount, string purchaseId, RequestStatus status)
        {
            Item = item;
            InventorySlot = inventorySlot;
            CurrencyCode = currencyCode;
            Amount = amount;
            PurchaseId = purchaseId;
            StatusCode = (int)status;
        }
    }
}
