/*
 * Fills a player's shop session with a fixed mix of offers. It draws one random collectable and
 * one random chest at each of three rarities (Common, Rare, Epic), then adds every currency,
 * potion and booster item. RewardServer turns each chosen definition into a player-specific
 * instance. Each instance then gets a stock count and is registered in the player's ShopSession.
 * The method overrides the reset step of ShopServer.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Utilities.Math;

namespace com.cyvonex.Server
{
    public class AddictiveShopServer : ShopServer
    {
        public AddictiveShopServer() : base() { }

        protected override void DoResetShopItems(PlayerInstance player)
        {
            var items = new List<ItemInstance>();
            // This is passed as the third argument to the collectable queries alongside
            // ItemType.All; potions and boosters are added in full further down.
            var itemTypes = new ItemType[] { ItemType.Potion, ItemType.Booster };

            var commonAccessories = ItemServer.Instance.GetAllItems(ItemCategory.Collectable, ItemType.All, itemTypes, ItemRarity.Common);
            var commonChests = ItemServer.Instance.GetAllItems(ItemCategory.Surprise, ItemType.Chest, null, ItemRarity.Common);

            var rareAccessories = ItemServer.Instance.GetAllItems(ItemCategory.Collectable, ItemType.All, itemTypes, ItemRarity.Rare);
            var rareChests = ItemServer.Instance.GetAllItems(ItemCategory.Surprise, ItemType.Chest, null, ItemRarity.Rare);

            // The "legendary" slots draw from Epic rarity.
            var legendaryAccessories = ItemServer.Instance.GetAllItems(ItemCategory.Collectable, ItemType.All, itemTypes, ItemRarity.Epic);
            var legendaryChests = ItemServer.Instance.GetAllItems(ItemCategory.Surprise, ItemType.Chest, null, ItemRarity.Epic);

            // Each pick indexes with Range(0, Count), so every one of the six rarity lists is
            // expected to hold at least one item.
            var c_adorn = commonAccessories[RandomGenerator.Range(0, commonAccessories.Count)] as CollectableItem;
            var r_adorn = rareAccessories[RandomGenerator.Range(0, rareAccessories.Count)] as CollectableItem;
            var l_adorn = legendaryAccessories[RandomGenerator.Range(0, legendaryAccessories.Count)] as CollectableItem;

            var c_chest = commonChests[RandomGenerator.Range(0, commonChests.Count)] as SurpriseItem;
            var r_chest = rareChests[RandomGenerator.Range(0, rareChests.Count)] as SurpriseItem;
            var l_chest = legendaryChests[RandomGenerator.Range(0, legendaryChests.Count)] as SurpriseItem;

            // The list order is the order of registration below: three collectables, three chests,
            // then currency, potion and booster items.
            items.Add(RewardServer.Instance.GenerateItemInstance(player, c_adorn));
            items.Add(RewardServer.Instance.GenerateItemInstance(player, r_adorn));
            items.Add(RewardServer.Instance.GenerateItemInstance(player, l_adorn));

            items.Add(RewardServer.Instance.GenerateItemInstance(player, c_chest));
            items.Add(RewardServer.Instance.GenerateItemInstance(player, r_chest));
            items.Add(RewardServer.Instance.GenerateItemInstance(player, l_chest));

            ///Other items to add
            var otherItems = ItemServer.Instance.GetAllItems(ItemCategory.Currency);
            foreach (AbstractItem item in otherItems)
            {
                items.Add(RewardServer.Instance.GenerateItemInstance(player, item));
            }

            /// Emotes
            otherItems = ItemServer.Instance.GetAllItems(ItemType.Potion);
            foreach (AbstractItem item in otherItems)
            {
                items.Add(RewardServer.Instance.GenerateItemInstance(player, item));
            }

            /// Emoticons
            otherItems = ItemServer.Instance.GetAllItems(ItemType.Booster);
            foreach (AbstractItem item in otherItems)
            {
                items.Add(RewardServer.Instance.GenerateItemInstance(player, item));
            }
         
            // Every branch below assigns this before it is stored.
            int value;
            foreach(var item in items)
            {            
                // Items flagged AlwaysOnStock skip the random draw and store 0.
                if (!item.GetDefinitionData().AlwaysOnStock)
                {
                    int min = 0;
                    // Collectables get a lower bound of 1 instead of 0. For example, with
                    // MaxOnStock 5 a collectable draws Range(1, 5) while a chest draws Range(0,
                    // 5).
                    if(item.GetDefinitionData().Category == ItemCategory.Collectable)
                    {
                        min = 1;
                    }

                    // A MaxOnStock of 0 means the item has no limit of its own, so the shared
                    // Settings.DefaultMaxOnStock is used instead.
                    if (item.GetDefinitionData().MaxOnStock == 0)
                    {
                        value = RandomGenerator.Range(min, Settings.DefaultMaxOnStock);
                    }
                    else
                    {
                        value = RandomGenerator.Range(min, item.GetDefinitionData().MaxOnStock);
                    }
                        
                }
                else
                {
                    value = 0;
                }

                // Stock and instance are keyed by instance id, while ItemToInstanceMap links the
                // item definition id back to that instance id.
                player.ShopSession.StockValues.Add(item.Id, value);
                player.ShopSession.ItemInstances.Add(item.Id, item);
                player.ShopSession.ItemToInstanceMap.Add(item.ItemId, item.Id);
                
            }
        }
    }
}
