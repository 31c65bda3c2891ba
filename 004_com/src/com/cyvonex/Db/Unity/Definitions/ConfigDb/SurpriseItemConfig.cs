/*
 * Converts a surprise item config to the SurpriseItem entity and back. Most fields, such as the
 * buy, sell and open flags, stock limits, and the app and payment gateway settings, come from
 * AbstractItemConfig; the only field this class adds is the list of item levels. ToModel copies
 * each of them into a new SurpriseItem, and FromModel does the reverse for the same set.
 */
using System;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Core.Entities.Shop;
using System.Collections.Generic;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Upgrades;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class SurpriseItemConfig:AbstractItemConfig
    {
        /// <summary>
        /// Shared by reference with the entity rather than copied.
        /// </summary>
        public List<SurpriseItemUpgradeInfo> ItemLevels;

        public override IModelObject ToModel()
        {
            // The config's SpriteName is written to the entity's IconName, and FromModel maps
            // IconName back to SpriteName.
            SurpriseItem item = new SurpriseItem
            {
                Id = Id,
                Name = Name,
                Description = Description,
                Type = Type,
                Rarity = Rarity,
                IconName = SpriteName,
                CanBuy = CanBuy,
                CanSell = CanSell,
                CanEquip = CanEquip,
                CanOpen = CanOpen,
                CanReward = CanReward,
                LimitSession = LimitSession,
                AllowedToBuyPerShopSession = AllowedToBuyPerShopSession,
                AlwaysOnStock = AlwaysOnStock,
                MaxOnStock = MaxOnStock,
                IsStackable = IsStackable,
                PrefabName = this.PrefabName,
                ItemLevels = ItemLevels,
                ApplicationSpecificSettings = ApplicationSpecificSettings,
                PaymentGatewaySettings = PaymentGatewaySettings
            };
            return item;
        }

        public override IDbObject FromModel(IModelObject model)
        {
            // Must be a SurpriseItem; the as-cast returns null otherwise and the member reads
            // below throw.
            var item = model as SurpriseItem;
            return new SurpriseItemConfig
            {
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
                ItemLevels = item.ItemLevels,
                ApplicationSpecificSettings = item.ApplicationSpecificSettings,
                PaymentGatewaySettings = item.PaymentGatewaySettings
            };
        }
    }
}
