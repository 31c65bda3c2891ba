/*
 * Stand-in: payment through IMVU credits. The store's billing service can't be reached from here, so
 * every purchase stays unpaid: onCompleted is never called, nothing is credited and the purchase ends as
 * failed, as the lobby ends one that the server refuses.
 */
using System;
using System.Linq;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using UnityEngine;

namespace com.cyvonex.Client.PaymentGateways
{
    public class IMVUPaymentGateway : IPaymentGateway
    {
        public void Buy(string itemId, string gatewaySpecificItemId, Currency currency, string purchaseId, Action<PaymentGatewayType, string, string> onCompleted)
        {
            Debug.LogWarning("IMVUPaymentGateway: " + gatewaySpecificItemId + " was not paid (" + PaymentGatewayType.IMVU + " billing is not available)");
            var item = LobbyAPI.Instance.SessionData.ShopSession.Items.FirstOrDefault(x => x.Id == itemId);
            EventManager.Broadcast(new ItemTryPurchaseEventArgs(item, null, PaymentGatewayType.IMVU, currency, 0f, RequestStatus.NotEnoughMoney));
        }
    }
}
