/*
 * Stores one payment gateway as a Unity asset and copies its id, name, icon name and currency list
 * to and from the PaymentGateway entity. Unlike the world-object configs it derives straight from
 * ScriptableObject and implements IDbObject itself.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Shop;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.PaymentGateways;
using UnityEngine;
using PaymentGateway = com.cyvonex.Core.Entities.Shop.PaymentGateway;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    [Serializable]
    public class PaymentGatewayConfig : ScriptableObject, IDbObject
    {
        public PaymentGatewayType Id;
        public string Name;
        public string IconName;
        /// <summary>
        /// Passed by reference in both conversions, so config and entity share one list.
        /// </summary>
        public List<Shared.Types.Wallet.Currency> SupportedCurrencies;
        
        /// <summary>
        /// The key is the enum member's name, so two assets with the same PaymentGatewayType share
        /// one identifier.
        /// </summary>
        public string Identifier => Id.ToString();

        public IDbObject FromModel(IModelObject model)
        {
            // Must be a PaymentGateway, or the as-cast returns null.
            PaymentGateway gateway = model as PaymentGateway;
            return new PaymentGatewayConfig
            {
                Id = gateway.Id,
                Name = gateway.Name,
                IconName = gateway.IconName,
                SupportedCurrencies = gateway.SupportedCurrencies
            };
        }

        public IModelObject ToModel()
        {
            PaymentGateway gateway = new PaymentGateway
            {
                Id = Id,
                Name = Name,
                IconName = IconName,
                SupportedCurrencies = SupportedCurrencies
            };
            return gateway;
        }
    }
}
