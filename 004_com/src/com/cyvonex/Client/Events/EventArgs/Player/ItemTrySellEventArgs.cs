/*
 * Event reporting an attempt to sell an item: the sold item's id, its inventory slot, the currency
 * and amount, and the request status.
 */
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class ItemTrySellEventArgs : BaseEventArgs
    {
        public ItemTrySellEventArgs(string soldItemId, InventorySlotDTO slot, Currency currency,
            float costAmount, RequestStatus status)
            : base(HookType.ItemTrySell)
        {

            SoldItemId = soldItemId;
            Slot = slot;
            Currency = currency;
            CostAmount = costAmount;
            Status = status;
        }

        public string SoldItemId { get; private set; }

        public InventorySlotDTO Slot { get; private set; }

        public Currency Currency { get; private set; }

        /// <summary>
        /// Unlike the other properties, CostAmount has a public setter, so a handler can change it
        /// after construction, and later handlers then see the new value.
        /// </summary>
        public float CostAmount { get; set; }

        public RequestStatus Status { get; private set; }
    }
}
