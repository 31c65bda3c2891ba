/*
 * Event reporting an attempt to buy a shop item: the item, the inventory slot it went to, the
 * gateway, the price and the request status.
 */
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Events.EventArgs.Shop
{
    public class ItemTryPurchaseEventArgs : BaseEventArgs
    {
        public ItemTryPurchaseEventArgs(ShopItemDTO item, InventorySlotDTO inventorySlot, PaymentGatewayType gateway,
            Currency currency, float amount, RequestStatus status)
            : base(HookType.ItemTryPurchase)
        {
            Item = item;
            InventorySlot = inventorySlot;
            Gateway = gateway;
            Currency = currency;
            Amount = amount;
            Status = status;
        }

        public ShopItemDTO Item { get; private set; }

        public InventorySlotDTO InventorySlot { get; private set; }

        public PaymentGatewayType Gateway { get; private set; }

        public Currency Currency { get; private set; }

        public float Amount { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
