using com.cyvonex.Shared.DTO.Inventory;

namespace com.cyvonex.Shared.RequestResults.Player
{
    /// <summary>
    /// The answer to selling an item, with what the player got for it
    /// </summary>
    public class ItemSellResult
    {
        public string SoldItemId { get; set; }
        public InventorySlotDTO Slot { get; set; }
        public int CurrencyCode { get; set; }
        public int CostAmount { get; set; }
        public int StatusCode { get; set; }

        public ItemSellResult(string soldItemId, InventorySlotDTO slot, int currencyCode, int costAmount, int statusCode)
        {
            SoldItemId = soldItemId;
            Slot = slot;
            CurrencyCode = currencyCode;
            CostAmount = costAmount;
            StatusCode = statusCode;
        }
    }
}
