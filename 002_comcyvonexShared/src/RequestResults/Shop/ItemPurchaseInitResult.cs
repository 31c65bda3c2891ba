using com.cyvonex.Shared.DTO.Shop;

namespace com.cyvonex.Shared.RequestResults.Shop
{
    /// <summary>
    /// The answer to starting a purchase: the item, its price and the id of the pending purchase
    /// </summary>
    public class ItemPurchaseInitResult
    {
        /// <summary>
        /// The outcome, numbered as the shared <see cref="RequestResults.RequestStatus"/> so the client reads it back
        /// </summary>
        public enum RequestStatus
        {
            OK = (int)RequestResults.RequestStatus.Success,
            NotFound = (int)RequestResults.RequestStatus.UnknownObject,
            ItemRestrictedPurchaseSession = (int)RequestResults.RequestStatus.SessionLimitReached,
            ItemOutOfStock = (int)RequestResults.RequestStatus.OutOfStock,
            MalformedItemDefinition = (int)RequestResults.RequestStatus.NoCostData,
            CurrencyNotSupported = (int)RequestResults.RequestStatus.CurrencyNotSupported,
            NotAbleToAfford = (int)RequestResults.RequestStatus.NotEnoughMoney
        }

        public ShopItemDTO Item { get; set; }
        public int CurrencyCode { get; set; }
        public float Amount { get; set; }
        public string PurchaseId { get; set; }
        public int StatusCode { get; set; }

        public ItemPurchaseInitResult(ShopItemDTO item, int currencyCode, float amount, string purchaseId, RequestStatus status)
        {
            Item = item;
            CurrencyCode = currencyCode;
            Amount = amount;
            PurchaseId = purchaseId;
            StatusCode = (int)status;
        }
    }
}
