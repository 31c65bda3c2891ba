using com.cyvonex.Core.Entities;
using com.cyvonex.Core.Entities.App;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Core.Entities.Shop;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Shop;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.RequestResults.Shop;
using com.cyvonex.Shared.Types;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Wallet;
using IMVUServices.DTOs;
using IMVUUnity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.cyvonex.Server
{
    public abstract class ShopServer
    {
        private static ShopServer _instance;

        private ShopServerSettings _settings = null;
        private List<ApplicationSettings> _applications = null;

        private List<PaymentGateway> _paymentGateways = new List<PaymentGateway>()
        {
            new PaymentGateway()
            {
                Id = PaymentGatewayType.Internal,
                Name = "Internal payments",
                IconName = "svarog_logo",
                SupportedCurrencies = new List<Currency>() { Currency.Gold, Currency.Gem, Currency.Energy, Currency.Life }
            },
            new PaymentGateway()
            {
                Id = PaymentGatewayType.IMVU,
                Name = "IMVU Credits",
                IconName = "imvu_logo",
                SupportedCurrencies = new List<Currency>() { Currency.ImvuCredit }
            }
        };

        protected abstract void DoResetShopItems(PlayerInstance player);

        protected ShopServer()
        {

        }

        public static ShopServer Instance
        {
            get
            {
                return _instance ?? (_instance = new AddictiveShopServer());
            }
        }

        protected ShopServerSettings Settings
        {
            get
            {
                if (this._settings == null)
                {
                    this._settings = ServerDatabaseProvider.DefinitionsDb.GetObject<ShopServerSettings>("Default");
                }

                return this._settings;
            }
        }

        protected List<ApplicationSettings> Applications
        {
            get
            {
                if (this._applications == null)
                {
                    this._applications = ServerDatabaseProvider.DefinitionsDb.GetAll<ApplicationSettings>();
                }

                return this._applications;
            }
        }

        protected List<PaymentGateway> PaymentGateways
        {
            get
            {
                return this._paymentGateways;
            }
        }

        public void GenerateShopSessionForNewPlayer(PlayerInstance player)
        {
            player.ShopSession = new PlayerShopSessionInstance()
            {
                Id = Guid.NewGuid().ToString(),
                LastResetDate = DateTime.MinValue,
                BoughtAmounts = new Dictionary<string, int>(),
                StockValues = new Dictionary<string, int>(),
                ItemInstances = new Dictionary<string, ItemInstance>(),
                ItemToInstanceMap = new Dictionary<string, string>()
            };
        }

        private ItemInstance GetItemInstanceByItemId(PlayerInstance player, string itemId)
        {
            if (player.ShopSession.ItemToInstanceMap.ContainsKey(itemId))
            {
                return player.ShopSession.ItemInstances[player.ShopSession.ItemToInstanceMap[itemId]];
            }

            return null;
        }

        #region Querying items in the shop

        /// <summary>
        /// Returns all items available in this shop
        /// </summary>
        /// <returns>A list of available items</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId)
        {
            return this.GetItemsInShop(player, appId, ItemCategory.All, null, ItemRarity.All, null);
        }

        /// <summary>
        /// Returns all items available in this shop
        /// </summary>
        /// <param name="includeItemsOutOfStock">Pass 'true' if you want to include items with 0 in stock. Else pass 'false'</param>
        /// <returns>A list of available items</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, bool? includeItemsOutOfStock)
        {
            return this.GetItemsInShop(player, appId, ItemCategory.All, null, ItemRarity.All, includeItemsOutOfStock);
        }

        /// <summary>
        /// Returns all items of the specified category available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="includeItemsOutOfStock">Pass 'true' if you want to include items with 0 in stock. Else pass 'false'</param>
        /// <returns>A list of available items matching the category filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, bool? includeItemsOutOfStock)
        {
            return this.GetItemsInShop(player, appId, category, null, ItemRarity.All, includeItemsOutOfStock);
        }

        /// <summary>
        /// Returns all items of the specified category available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <returns>A list of available items matching the category filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType itemType)
        {
            if (itemType == ItemType.All)
            {
                return this.GetItemsInShop(player, appId, category, null, ItemRarity.All, null);
            }

            return this.GetItemsInShop(player, appId, category, new[] { itemType }, ItemRarity.All, null);
        }

        /// <summary>
        /// Returns all items of the specified category available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="includeItemsOutOfStock">Pass 'true' if you want to include items with 0 in stock. Else pass 'false'</param>
        /// <returns>A list of available items matching the category filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType itemType, bool? includeItemsOutOfStock)
        {
            if (itemType == ItemType.All)
            {
                return this.GetItemsInShop(player, appId, category, null, ItemRarity.All, includeItemsOutOfStock);
            }

            return this.GetItemsInShop(player, appId, category, new[] { itemType }, ItemRarity.All, includeItemsOutOfStock);
        }

        /// <summary>
        /// Returns all items of the specified category with the specified rarity available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="itemType">The item's type that should be filtered</param>
        /// <param name="rarity">The item's rarity that should be filtered</param>
        /// <returns>A list of available items matching the category and rarity filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType itemType, ItemRarity rarity)
        {
            if (itemType == ItemType.All)
            {
                return this.GetItemsInShop(player, appId, category, null, rarity, null);
            }

            return this.GetItemsInShop(player, appId, category, new[] { itemType }, rarity, null);
        }

        /// <summary>
        /// Returns all items of the specified categories available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="itemTypes">The item's types that should be filtered</param>
        /// <returns>A list of available items matching the category filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType[] itemTypes)
        {
            return this.GetItemsInShop(player, appId, category, itemTypes, ItemRarity.All, null);
        }

        /// <summary>
        /// Returns all items of the specified category available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="itemTypes">The item's types that should be filtered</param>
        /// <param name="includeItemsOutOfStock">Pass 'true' if you want to include items with 0 in stock. Else pass 'false'</param>
        /// <returns>A list of available items matching the category filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType[] itemTypes, bool? includeItemsOutOfStock)
        {
            return this.GetItemsInShop(player, appId, category, itemTypes, ItemRarity.All, includeItemsOutOfStock);
        }

        /// <summary>
        /// Returns all items of the specified category with the specified rarity available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="itemTypes">The item's types that should be filtered</param>
        /// <param name="rarity">The item's rarity that should be filtered</param>
        /// <returns>A list of available items matching the category and rarity filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType[] itemTypes, ItemRarity rarity)
        {
            return this.GetItemsInShop(player, appId, category, itemTypes, rarity, null);
        }

        /// <summary>
        /// Returns all items of the specified category with the specified rarity available in this shop
        /// </summary>
        /// <param name="category">The category that should be filtered for</param>
        /// <param name="rarity">The item's rarity that should be filtered</param>
        /// <param name="includeItemsOutOfStock">Pass 'true' if you want to include items with 0 in stock. Else pass 'false'</param>
        /// <returns>A list of available items matching the category and rarity filter</returns>
        public List<ShopItemDTO> GetItemsInShop(PlayerInstance player, ApplicationType appId, ItemCategory category, ItemType[] itemTypes, ItemRarity rarity, bool? includeItemsOutOfStock)
        {
            if (ShouldResetShopItems(player))
            {
                ResetShopItems(player);
            }

            var retVal = ItemServer.Instance.GetAllItems()
                .Where(itm => player.ShopSession.ItemToInstanceMap.ContainsKey(itm.Id) && itm.CanBuy);

            if (category != ItemCategory.All)
            {
                retVal = retVal.Where(x => x.Category == category);
            }

            if (itemTypes != null && itemTypes.Length > 0)
            {
                retVal = retVal.Where(x => itemTypes.Contains(x.Type));
            }

            if (rarity != ItemRarity.All)
            {
                retVal = retVal.Where(x => x.Rarity == rarity);
            }

            if (includeItemsOutOfStock.HasValue && includeItemsOutOfStock.Value == false)
            {
                retVal = retVal.Where((itm) => {
                    return player.ShopSession.StockValues[player.ShopSession.ItemToInstanceMap[itm.Id]] > 0 || itm.AlwaysOnStock;
                });
            }

            var dtoList = new List<ShopItemDTO>();
            var boughtAmount = 0;
            var retValList = retVal.ToList();
            foreach (AbstractOwnedObject itemInstance in retValList)
            {
                boughtAmount = (player.ShopSession.BoughtAmounts.ContainsKey(player.ShopSession.ItemToInstanceMap[itemInstance.Id])) ? player.ShopSession.BoughtAmounts[player.ShopSession.ItemToInstanceMap[itemInstance.Id]] : 0;

                dtoList.Add(DTOFactory.ToShopItemDTO(appId, new ItemInstance()
                {
                    Id = player.ShopSession.ItemToInstanceMap[itemInstance.Id],
                    CurrentLevel = player.ShopSession.ItemInstances[player.ShopSession.ItemToInstanceMap[itemInstance.Id]].CurrentLevel,
                    ItemId = itemInstance.Id
                }, player.ShopSession.StockValues[player.ShopSession.ItemToInstanceMap[itemInstance.Id]], Math.Max(0, itemInstance.AllowedToBuyPerShopSession - boughtAmount)));
            }

            return dtoList.OrderBy(x => x.Rarity).ToList();
        }

        #endregion

        #region Querying purchase collection

        private PendingPurchaseCollection GetPurchaseCollection(string playerId)
        {
            if(ServerDatabaseProvider.PlayerDataDb.IsDefined<PendingPurchaseCollection>())
            {
                return ServerDatabaseProvider.PlayerDataDb.GetObject<PendingPurchaseCollection>(playerId);
            }
            
            return null;
        }

        #endregion

        #region Buying process

        public ItemPurchaseInitResult InitPurchase(string playerId, ApplicationType appId, string itemId, Currency currency, PaymentGatewayType gateway)
        {
            PlayerInstance player = PlayerServer.Instance.GetPlayer(playerId);

            ItemInstance item = null;
            if(gateway == PaymentGatewayType.Internal)
            {
                item = player.ShopSession.ItemInstances[player.ShopSession.ItemToInstanceMap[itemId]];
            }
            else
            {
                var pair = player.ShopSession.ItemInstances.FirstOrDefault(x => x.Value.GetDefinitionData().PaymentGatewaySettings != null && x.Value.GetDefinitionData().PaymentGatewaySettings.FirstOrDefault(y => y.Gateway == gateway && y.OverridenId == itemId) != null);

                if (pair.Key != null)
                {
                    item = pair.Value;
                }
                else
                {
                    return new ItemPurchaseInitResult(null, (int)currency, 0, null, ItemPurchaseInitResult.RequestStatus.NotFound);
                }
            }

            if (item == null)
            {
                return new ItemPurchaseInitResult(null, (int)currency, 0, null, ItemPurchaseInitResult.RequestStatus.NotFound);
            }

            //Get buy count per shop session
            var amountPurchasable = item.GetDefinitionData().AllowedToBuyPerShopSession;
            if (player.ShopSession.BoughtAmounts.ContainsKey(item.Id))
            {
                amountPurchasable -= player.ShopSession.BoughtAmounts[item.Id];
            }
            if(amountPurchasable < 0)
            {
                amountPurchasable = 0;
            }

            if (item.GetDefinitionData().LimitSession && amountPurchasable == 0)
            {
                return new ItemPurchaseInitResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), (int)currency, 0, null, ItemPurchaseInitResult.RequestStatus.ItemRestrictedPurchaseSession);
            }

            if (!this.IsOnStock(player, item))
            {
                return new ItemPurchaseInitResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), (int)currency, 0, null, ItemPurchaseInitResult.RequestStatus.ItemOutOfStock);
            }

            List<CostInfo> itemBuyData = this.GetBuyData(item);
            if (itemBuyData == null)
            {
                return new ItemPurchaseInitResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), (int)currency, 0, null, ItemPurchaseInitResult.RequestStatus.MalformedItemDefinition);
            }

            var currencyBuyInfo = itemBuyData.FirstOrDefault(x => x.Currency == currency);
            if(currencyBuyInfo == null)
            {
                return new ItemPurchaseInitResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), (int)currency, 0, null, ItemPurchaseInitResult.RequestStatus.CurrencyNotSupported);
            }

            var currencyInfo = CurrencyInfo.List[currency];
            if (currencyInfo.Origin == CurrencyOrigin.Internal && !this.CanAfford(player, item, currency))
            {
                return new ItemPurchaseInitResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), (int)currency, currencyBuyInfo.Amount, null, ItemPurchaseInitResult.RequestStatus.NotAbleToAfford);
            }

            //Create a new pending transaction for the user.
            PendingPurchaseCollection transactions = this.GetPurchaseCollection(player.Id);
            if(transactions == null)
            {
                transactions = new PendingPurchaseCollection();
                transactions.UserId = player.Id;
                transactions.Transactions = new List<PurchaseInfo>();
            }

            var purchaseInfo = new PurchaseInfo()
            {
                Id = Guid.NewGuid().ToString(),
                ItemId = item.ItemId,
                ItemLevel = item.CurrentLevel,
                SessionId = player.ShopSession.Id,
                Currency = currency,
                Amount = currencyBuyInfo.Amount,
                Application = appId,
                Gateway = gateway,
                DateInitialized = DateTime.Now
            };

            transactions.Transactions.Add(purchaseInfo);

            this.SavePlayerTransactions(transactions);

            return new ItemPurchaseInitResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), (int)currency, currencyBuyInfo.Amount, purchaseInfo.Id, ItemPurchaseInitResult.RequestStatus.OK);
        }

        public ItemPurchaseFinalizeResult FinalizePurchase(string playerId, string purchaseId)
        {
            PlayerInstance player = PlayerServer.Instance.GetPlayer(playerId);

            PendingPurchaseCollection transactions = this.GetPurchaseCollection(playerId);
            if (transactions == null)
            {
                return new ItemPurchaseFinalizeResult(null, null, 0, 0, null, ItemPurchaseFinalizeResult.RequestStatus.TransactionIdNotFound);
            }

            var purchaseInfo = transactions.Transactions.FirstOrDefault(x => x.Id == purchaseId);
            if(purchaseInfo == null)
            {
                return new ItemPurchaseFinalizeResult(null, null, 0, 0, null, ItemPurchaseFinalizeResult.RequestStatus.TransactionIdNotFound);
            }
            
            bool? purchaseSuccess = false;
            ApplicationType appId = purchaseInfo.Application;

            var currencyInfo = CurrencyInfo.List[purchaseInfo.Currency];
            if (currencyInfo.Origin == CurrencyOrigin.External)
            {
                purchaseSuccess = true;
            }
            else
            {
                purchaseSuccess = PlayerServer.Instance.DebitBalance(player, purchaseInfo.Currency, purchaseInfo.Amount);
            }


            if (purchaseSuccess.Value)
            {
                //Give item to player

                ItemInstance item = null;
                if(purchaseInfo.SessionId == player.ShopSession.Id)
                {
                    item = this.GetItemInstanceByItemId(player, purchaseInfo.ItemId);
                }
                else
                {
                    item = RewardServer.Instance.GenerateItemInstance(player, purchaseInfo.ItemId);
                    player.ShopSession.StockValues.Add(item.Id, item.GetDefinitionData().AllowedToBuyPerShopSession);
                }
                
                if (!item.GetDefinitionData().AlwaysOnStock)
                {
                    player.ShopSession.StockValues[item.Id]--;
                }

                //Save item under slot
                var updatedSlot = PlayerServer.Instance.SaveItemToPlayerStash(player, RewardServer.Instance.GenerateItemInstance(item.ItemId, item.CurrentLevel), 1);
                
                //Only collectables and surprises are returned directly.
                //Currencies always go to the currency part of the inventory which should be completely empty when coming back from a GetPlayer.
                //So there are no slots left to update.
                InventorySlotDTO updatedSlotDTO = null;
                if(item.GetDefinitionData().Category == ItemCategory.Collectable || item.GetDefinitionData().Category == ItemCategory.Surprise)
                {
                    updatedSlotDTO = DTOFactory.ToInventorySlotDTO(updatedSlot);
                }

                if (!player.ShopSession.BoughtAmounts.ContainsKey(item.Id))
                {
                    player.ShopSession.BoughtAmounts.Add(item.Id, 1);
                }
                else
                {
                    player.ShopSession.BoughtAmounts[item.Id]++;
                }

                transactions.Transactions.Remove(purchaseInfo);
                this.SavePlayerTransactions(transactions);
                PlayerServer.Instance.SavePlayer(player);

                //Get buy count per shop session
                var amountPurchasable = item.GetDefinitionData().AllowedToBuyPerShopSession;
                if (player.ShopSession.BoughtAmounts.ContainsKey(item.Id))
                {
                    amountPurchasable -= player.ShopSession.BoughtAmounts[item.Id];
                }
                if (amountPurchasable < 0)
                {
                    amountPurchasable = 0;
                }

                return new ItemPurchaseFinalizeResult(DTOFactory.ToShopItemDTO(appId, item, player.ShopSession.StockValues[item.Id], amountPurchasable), updatedSlotDTO, (int)purchaseInfo.Currency, purchaseInfo.Amount, null, ItemPurchaseFinalizeResult.RequestStatus.OK);
            }

            return new ItemPurchaseFinalizeResult(null, null, (int)purchaseInfo.Currency, purchaseInfo.Amount, null, ItemPurchaseFinalizeResult.RequestStatus.NotAbleToAfford);
        }

        #endregion

        private bool IsOnStock(PlayerInstance player, ItemInstance item)
        {
            return (player.ShopSession.StockValues.ContainsKey(item.Id) && player.ShopSession.StockValues[item.Id] > 0) || item.GetDefinitionData().AlwaysOnStock;
        }

        public TimeSpan GetTimeLeftUntilRefresh(PlayerInstance player)
        {
            if (ShouldResetShopItems(player))
            {
                ResetShopItems(player);
            }

            TimeSpan retVal = new TimeSpan(0, 0, 0);

            if (player.ShopSession.LastResetDate != null)
            {
                var difference = DateTime.Now - player.ShopSession.LastResetDate.Value;

                var cooldown = System.TimeSpan.FromHours(Settings.ResetHours);
                
                retVal = cooldown.Subtract(difference);
            }
            
            return retVal;
        }

        private List<CostInfo> GetBuyData(ItemInstance item)
        {
            List<CostInfo> retVal = null;

            var itemDef = item.GetDefinitionData();

            if (itemDef.Category == ItemCategory.Collectable)
            {
                retVal = ((CollectableItem)itemDef).ItemLevels[item.CurrentLevel].BuyData;
            }
            else if (itemDef.Category == ItemCategory.Currency)
            {
                retVal = ((CurrencyItem)itemDef).ItemLevels[item.CurrentLevel].BuyData;
            }
            else if(itemDef.Category == ItemCategory.Surprise)
            {
                retVal = ((SurpriseItem)itemDef).ItemLevels[item.CurrentLevel].BuyData;
            }

            return retVal;
        }

        private bool CanAfford(PlayerInstance player, ItemInstance item, Currency currency)
        {
            List<CostInfo> itemBuyData = this.GetBuyData(item);

            if (itemBuyData == null)
            {
                return false;
            }

            var buyCost = itemBuyData.FirstOrDefault(x => x.Currency == currency);

            if(buyCost == null)
            {
                return false;
            }

            float balance = PlayerServer.Instance.GetCurrencyBalance(player, currency);

            return balance >= buyCost.Amount;
        }

        private bool ShouldResetShopItems(PlayerInstance player)
        {
            if(this.Settings.ResetHours == -1)
            {
                return false;
            }

            if (player.ShopSession.LastResetDate != null)
            {
                var now = DateTime.Now;
                var difference = now.Subtract(player.ShopSession.LastResetDate.Value);

                if((this.Settings.ResetHours <= difference.TotalHours))
                {
                    return true;
                }
            }
            else
            {
                return true;
            }

            return false;
        }

        protected void SavePlayerTransactions(PendingPurchaseCollection playerTransactionCollection)
        {
            ServerDatabaseProvider.PlayerDataDb.SaveObject<PendingPurchaseCollection>(playerTransactionCollection);
        }

        protected void ResetShopItems(PlayerInstance player)
        {
            player.ShopSession.StockValues.Clear();
            player.ShopSession.BoughtAmounts.Clear();
            player.ShopSession.ItemInstances.Clear();
            player.ShopSession.ItemToInstanceMap.Clear();
            player.ShopSession.Id = Guid.NewGuid().ToString();

            DoResetShopItems(player);

            player.ShopSession.LastResetDate = DateTime.Now;

            PlayerServer.Instance.SavePlayer(player);
        }
    }
}
