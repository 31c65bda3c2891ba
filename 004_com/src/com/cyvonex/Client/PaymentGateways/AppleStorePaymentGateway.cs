/*
 * Stand-in: payment through the Apple App Store. The store's billing service can't be reached from here, so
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
    public class AppleStorePaymentGateway : IPaymentGateway
    {
        public void Buy(string itemId, string gatewaySpecificItemId, Currency currency, string purchaseId, Action<PaymentGatewayType, string, string> onCompleted)
        {
            Debug.LogWarning("AppleStorePaymentGateway: " + gatewaySpecificItemId + " was not paid (" + PaymentGatewayType.AppleStore + " billing is not available)");
            var item = LobbyAPI.Instance.SessionData.ShopSession.Items.FirstOrDefault(x => x.Id == itemId);
            EventManager.Broadcast(new ItemTryPurchaseEventArgs(item, null, PaymentGatewayType.AppleStore, currency, 0f, RequestStatus.NotEnoughMoney));
        }
    }
}
