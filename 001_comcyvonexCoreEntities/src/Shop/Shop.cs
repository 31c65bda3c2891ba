/*
 * Defines the stored shop records: payment gateways with their supported currencies, each user's
 * pending purchases, the details of a single purchase, and shop-wide stock settings. Each type's
 * Identifier returns its key. A gateway's identifier is its enum member name, and a pending
 * collection's identifier is the user id.
 */
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Shop
{
    public class PaymentGateway : IModelObject
    {
        public string Identifier { get { return Id.ToString(); } }
        public PaymentGatewayType Id { get; set; }
        public string Name { get; set; }
        public string IconName { get; set; }
        public List<Currency> SupportedCurrencies { get; set; }
    }

    /// <summary>
    /// There is one collection per user, keyed by UserId. Transactions holds that user's pending
    /// purchases and stays null until it is assigned.
    /// </summary>
    public class PendingPurchaseCollection : IModelObject
    {
        public string Identifier { get { return UserId; } }
        public string UserId { get; set; }
        public List<PurchaseInfo> Transactions { get; set; }
    }
    
    /// <summary>
    /// Records the item, level, session, application, gateway, currency, amount and start time of
    /// one purchase, keyed by its own Id.
    /// </summary>
    public class PurchaseInfo : IModelObject
    {
        public string Identifier { get { return Id; } }
        public string Id { get; set; }
        public string ItemId { get; set; }
        public int ItemLevel { get; set; }
        public string SessionId { get; set; }
        public Shared.Types.App.ApplicationType Application { get; set; }
        public PaymentGatewayType Gateway { get; set; }
        public Currency Currency { get; set; }
        public float Amount { get; set; }
        public DateTime DateInitialized { get; set; }
    }

    public class ShopServerSettings : IModelObject
    {
        public string Identifier { get { return SettingsId; } }
        public string SettingsId { get; set; }
        public int DefaultMaxOnStock { get; set; }
        public int ResetHours { get; set; }
    }
}
