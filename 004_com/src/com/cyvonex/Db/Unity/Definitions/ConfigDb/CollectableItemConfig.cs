/*
 * Turns a collectable item asset into a CollectableItem model and back, copying the inherited
 * world-object, owned-object and item fields plus four fields of its own. Both directions map the
 * same set of fields, so a field added to one method must also be added to the other to survive a
 * round trip.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Upgrades;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class CollectableItemConfig : AbstractItemConfig
    {
        public int MaxEquipAmount;
        public string EffectToPlayOnUse;
        public int EffectDuration;
        /// <summary>
        /// Assigned to the model by reference, as are ApplicationSpecificSettings and
        /// PaymentGatewaySettings, so editing a level entry through the model also changes it in
        /// this asset.
        /// </summary>
        public List<CollectableItemUpgradeInfo> ItemLevels;

        /// <summary>
        /// Each call builds a new model, so separate results are independent except for the lists
        /// they share.
        /// </summary>
        public override IModelObject ToModel()
        {
            CollectableItem item = new CollectableItem();
            item.Id = Id;
            item.Name = Name;
            item.Description = Description;
            item.Type = Type;
            item.Rarity = Rarity;
            // The asset's SpriteName becomes the model's IconName, and FromModel maps it back, so
            // the value round-trips although the names differ.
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
            item.ApplicationSpecificSettings = ApplicationSpecificSettings;
            item.PrefabName = PrefabName;
            item.MaxEquipAmount = MaxEquipAmount;
            item.EffectToPlayOnUse = EffectToPlayOnUse;
            item.EffectDuration = EffectDuration;
            item.ItemLevels = ItemLevels;
            item.PaymentGatewaySettings = PaymentGatewaySettings;

            return item;
        }

        /// <summary>
        /// Creates a fresh config with new rather than updating this asset. If the model is not a
        /// CollectableItem, item is null and the first property read throws NullReferenceException.
        /// </summary>
        public override IDbObject FromModel(IModelObject model)
        {
            CollectableItem item = (model as CollectableItem);
            return new CollectableItemConfig() {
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
                ApplicationSpecificSettings = item.ApplicationSpecificSettings,
                PrefabName = item.PrefabName,
                MaxEquipAmount = item.MaxEquipAmount,
                EffectToPlayOnUse = item.EffectToPlayOnUse,
                EffectDuration = item.EffectDuration,
                ItemLevels = item.ItemLevels,
                PaymentGatewaySettings = item.PaymentGatewaySettings
            };
        }
    }
}
