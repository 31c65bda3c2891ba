/*
 * Converts a currency item asset to a CurrencyItem model and back, copying the shared item fields
 * plus its Currency and per-level data. Unlike the collectable config, it has no equip limit or
 * effect fields.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Upgrades;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class CurrencyItemConfig : AbstractItemConfig
    {
        /// <summary>
        /// Copied unchanged in both directions, so an asset and the model made from it name the
        /// same currency.
        /// </summary>
        public Currency Currency;
        public List<CurrencyItemUpgradeInfo> ItemLevels;

        /// <summary>
        /// Each call builds a new CurrencyItem, so results are independent apart from the lists
        /// they share.
        /// </summary>
        public override IModelObject ToModel()
        {
            CurrencyItem item = new CurrencyItem();
            item.Id = Id;
            item.Name = Name;
            item.Description = Description;
            item.Type = Type;
            item.Rarity = Rarity;
            // The asset's SpriteName is stored as IconName on the model, and FromModel reads it
            // back from there.
            item.IconName = SpriteName;
            item.CanBuy = CanBuy;
            item.CanSell = CanSell;
            item.CanEquip = CanEquip;
            item.CanOpen = CanOpen;
            item.CanReward = CanReward;
            item.LimitSession = LimitSession;
            item.AllowedToBuyPerShopSession = AllowedToBuyPerShopSession;
            item.AlwaysOnStock = AlwaysOnStock;
            item.MaxOnStock = MaxOnStock;
            item.IsStackable = IsStackable;
            item.PrefabName = PrefabName;
            item.Currency = Currency;
            // ItemLevels and the two settings lists are shared by reference between asset and
            // model, not copied.
            item.ItemLevels = ItemLevels;
            item.ApplicationSpecificSettings = ApplicationSpecificSettings;
            item.PaymentGatewaySettings = PaymentGatewaySettings;

            return item;
        }

        /// <summary>
        /// Builds a new asset object. Passing a model of any other type leaves item null and throws
        /// NullReferenceException on the first property read.
        /// </summary>
        public override IDbObject FromModel(IModelObject model)
        {
            CurrencyItem item = (model as CurrencyItem);
            return new CurrencyItemConfig() {
                Id = item.Id,
                Name = item.Name,
                Description = item.Description,
                Type = item.Type,
                Rarity = item.Rarity,
                SpriteName = item.IconName,
                CanBuy = item.CanBuy,
                CanSell = item.CanSell,
                CanEquip = item.CanEquip,
                CanOpen = item.CanOpen,
                CanReward = item.CanReward,
                LimitSession = item.LimitSession,
                AllowedToBuyPerShopSession = item.AllowedToBuyPerShopSession,
                AlwaysOnStock = item.AlwaysOnStock,
                MaxOnStock = item.MaxOnStock,
                IsStackable = item.IsStackable,
                PrefabName = item.PrefabName,
                Currency = item.Currency,
                ItemLevels = item.ItemLevels,
                ApplicationSpecificSettings = item.ApplicationSpecificSettings,
                PaymentGatewaySettings = item.PaymentGatewaySettings
            };
        }
    }
}
