/*
 * Stand-in: payment through a store's billing service (IMVU credits, Google Play, the Apple App Store). The service can't
 * be reached from here, so every purchase stays unpaid: onCompleted is never called, nothing is credited and the purchase
 * ends as failed, as the lobby ends one that the server refuses.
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
    public abstract class StorePaymentGateway : IPaymentGateway
    {
        private readonly PaymentGatewayType _gateway;

        protected StorePaymentGateway(PaymentGatewayType gateway)
        {
            _gateway = gateway;
        }

        public void Buy(string itemId, string gatewaySpecificItemId, Currency currency, string purchaseId, Action<PaymentGatewayType, string, string> onCompleted)
        {
            Debug.LogWarning(GetType().Name + ": " + gatewaySpecificItemId + " was not paid (" + _gateway + " billing is not available)");
            var item = LobbyAPI.Instance.SessionData.ShopSession.Items.FirstOrDefault(x => x.Id == itemId);
            EventManager.Broadcast(new ItemTryPurchaseEventArgs(item, null, _gateway, currency, 0f, RequestStatus.NotEnoughMoney));
        }
    }
}
