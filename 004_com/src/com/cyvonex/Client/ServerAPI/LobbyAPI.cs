/*
 * Wraps the lobby server requests behind promise-returning methods and turns each reply into
 * client events and cached session state. Each public method calls a protected Do* hook that a
 * subclass implements, then in the promise's Then callback broadcasts events through EventManager.
 * Replies that move currency also broadcast BalanceChangeEventArgs, as a Debit for costs or a
 * Credit for gains. Register and GetAppSettings fill the SessionData, UserProfileData and
 * AppSettings properties that the rest of the client reads. Purchases take two requests:
 * InitializePurchase reserves a purchase, a payment gateway runs it, and its callback leads to
 * FulfillTransaction, which finalizes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

using com.cyvonex.Client.PaymentGateways;
using com.cyvonex.Client.Promises;

using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.App;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Rewards;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.Events.EventArgs.Wallet;

using com.cyvonex.Shared.DTO.App;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Rewards;
using com.cyvonex.Shared.DTO.Shop;

using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.RequestResults.App;
using com.cyvonex.Shared.RequestResults.Player;
using com.cyvonex.Shared.RequestResults.Rewards;
using com.cyvonex.Shared.RequestResults.Shop;

using com.cyvonex.Shared.Types.Equipment;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.PaymentGateways;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.ServerAPI {
    public abstract class LobbyAPI : BaseAPI {


		#region Abstract Methods

		public abstract void ReportException(string problemType, string message, string stackTrace);
        public abstract IPromise<bool> EquipLimitReached(string itemId);

        public abstract void StartTutorial(string id);
        public abstract void CompleteTutorial(string id); 
        public abstract void StartTutorialStep(string tutorialId, string stepId);
        public abstract void CompleteTutorialStep(string tutorialId, string stepId);
        public abstract void SkipTutorials();

        /// <summary>
        /// Do* hooks only perform the request; the public wrappers below add the state updates and
        /// event broadcasts.
        /// </summary>
        protected abstract IPromise<InGamePlayerDTO> DoRegister (UserProfileData usrData);

        protected abstract IPromise<RewardsClaimedResult> DoClaimAllRewards();

        protected abstract IPromise<ItemPurchaseInitResult> DoInitializePurchase (string itemId, Currency currency, PaymentGatewayType gatewayToUse);
        protected abstract IPromise<ItemPurchaseFinalizeResult> DoFinalizePurchase (PaymentGatewayType gateway, string gatewaySpecificPurchaseId, string internalSystemPurchaseId);

        protected abstract IPromise<SurpriseContainerOpenResult> DoOpenSurpriseContainer(string itemId);

        protected abstract IPromise<ItemSellResult> DoSellItem (string itemInstanceId, Currency currency);

        protected abstract IPromise<EquipmentSlotChangeResult> DoEquipItem (string incomingItemInstanceId);

        protected abstract IPromise<SkillUpgradeResult> DoUpgradeSkill (SkillType skillType, Currency currency);

        protected abstract IPromise<AbilityUpgradeResult> DoUpgradeAbility (AbilityType abilityType, Currency currency);

        protected abstract IPromise<AbilityAssignResult> DoAssignAbility (string slotId, AbilityType abilityType);

        protected abstract IPromise<CanStartGameResult> DoCheckIfCanStartGame();

        protected abstract IPromise<ApplicationSettingsDTO> DoGetAppSettings();

        #endregion // Abstract Methods

        private static LobbyAPI _instance;

        /// <summary>
        /// Built lazily on first access from the current Mode, then cached, so a later change to
        /// Mode does not replace the existing instance.
        /// </summary>
        public static LobbyAPI Instance {
            get {
                if(_instance == null) {
                    if(Mode == APIMode.Remote) {
                        _instance = new RemoteLobbyAPI();
                    }
                    else if(Mode == APIMode.Local) {
                        _instance = new LocalLobbyAPI();
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Filled by Register once registration succeeds; it stays null until then.
        /// </summary>
        public InGamePlayerDTO SessionData { get; set; }
        /// <summary>
        /// Filled by GetAppSettings; it stays null until that request succeeds.
        /// </summary>
        public ApplicationSettingsDTO AppSettings { get; set; }
        /// <summary>
        /// Only Register sets this, so it always holds the profile that produced the current
        /// SessionData.
        /// </summary>
        public UserProfileData UserProfileData { get; private set; }

        /// <summary>
        /// Protected, so instances come only from subclasses, such as the ones Instance creates.
        /// </summary>
        protected LobbyAPI() {
            
        }

        #region Session

        /// <summary>
        /// Passes the reply straight through, with no events and no stored state.
        /// </summary>
        public IPromise<CanStartGameResult> CheckIfCanStartGame() {
            return this.DoCheckIfCanStartGame();
        }

        public IPromise<ApplicationSettingsDTO> GetAppSettings() {
            // Caches the settings so later code can read AppSettings without repeating the
            // request.
            return DoGetAppSettings().Then(appSettings => {
                this.AppSettings = appSettings;
            });
        }

        public IPromise<InGamePlayerDTO> Register(UserProfileData usrData) {
            return DoRegister(usrData)
            .Then(session => {
                // Both properties are set before any broadcast, so SessionLoaded and AppStarted
                // handlers can already read them.
                this.SessionData = session;
                this.UserProfileData = usrData;

                EventManager.Broadcast(new SessionLoadedEventArgs(SessionData));
                
                // AppStarted follows SessionLoaded, so session listeners run before app-start
                // listeners.
                EventManager.Broadcast(new AppStartedEventArgs());
            })
            .Catch((Exception ex) => {
                // Registration errors are logged by their message only, and neither event is
                // broadcast.
                Debug.Log(ex.Message);
            });
        }

        #endregion //Session

        #region Rewards

        public IPromise<RewardsClaimedResult> ClaimAllRewards() {
            return DoClaimAllRewards().Then(result => {
                // A null reply produces no events at all, not even RewardsClaimed.
                if(result == null) {
                    return;
                }

                // Only the first package that is both current and claimed is examined; if none
                // matches, no balance events are sent.
                RewardsPackageInstanceDTO claimedPackage = result.RewardSession.RewardPackages.FirstOrDefault(x => x.IsCurrent && x.IsClaimed == true);
                if(claimedPackage != null && claimedPackage.Items != null && claimedPackage.Items.Count > 0) {
                    List<RewardItemDTO> claimedRewards = claimedPackage.Items
                        .Where(x => x.Category == ItemCategory.Currency)
                        .ToList();

                    foreach(RewardItemDTO reward in claimedRewards) {
                        // The cast relies on every reward in the Currency category being a
                        // CurrencyRewardItemDTO.
                        CurrencyRewardItemDTO currReward = (CurrencyRewardItemDTO)reward; 
                        EventManager.Broadcast(new BalanceChangeEventArgs(currReward.Currency, currReward.Amount, BalanceChangeType.Credit, (RequestStatus)result.StatusCode));
                    }
                }

                // Broadcast for every non-null reply, after the credits. For example, a claimed
                // package holding two currency rewards and one other item yields two Credit events
                // followed by this one.
                EventManager.Broadcast(new RewardsClaimedEventArgs(result.RewardSession, result.AffectedInventorySlots, (RequestStatus)result.StatusCode));
            });
        }

        #endregion

        #region ItemPurchase

        public void InitializePurchase(ShopItemDTO itemToBuy, Currency currency, PaymentGatewayType gateway) {
            // Internal purchases use the shop item's own Id; other gateways replace it with their
            // own product id.
            string gatewaySpecificItemId = itemToBuy.Id;
            string gatewayKey = gateway.ToString();
            if(gateway != PaymentGatewayType.Internal) {
                // The lookup key is the enum name, so GatewaySpecificIds must be keyed by the
                // PaymentGatewayType member names exactly.
                if(itemToBuy.GatewaySpecificIds.ContainsKey(gatewayKey)) {
                    gatewaySpecificItemId = itemToBuy.GatewaySpecificIds[gatewayKey];
                }
                else {
                    // No server request is made here: listeners get a failed attempt with no slot,
                    // amount 0 and UnsupportedPaymentGateway.
                    EventManager.Broadcast(new ItemTryPurchaseEventArgs(itemToBuy, null, gateway, currency, 0f, RequestStatus.UnsupportedPaymentGateway));
                    return;
                }
            }

            DoInitializePurchase(gatewaySpecificItemId, currency, gateway).Then(result => {
                // PurchaseAlreadyInProgress is let through like Success, so the gateway step still
                // runs with the reply's PurchaseId; any other status ends the purchase with a
                // failure event.
                if(result.StatusCode != (int)RequestStatus.PurchaseAlreadyInProgress && result.StatusCode != (int)RequestStatus.Success) {
                    EventManager.Broadcast(new ItemTryPurchaseEventArgs(result.Item, null, gateway, (Currency)result.CurrencyCode, result.Amount, (RequestStatus)result.StatusCode));
                    return;
                }

                // The payment gateway is chosen by the gateway enum value, and a new gateway
                // object is created for each purchase.
                IPaymentGateway paymentGateway = null;
                if(gateway == PaymentGatewayType.IMVU) {
                    paymentGateway = new IMVUPaymentGateway();
                }
                else if(gateway == PaymentGatewayType.Internal) {
                    paymentGateway = new InternalPaymentGateway();
                }
                else if(gateway == PaymentGatewayType.AppleStore) {
                    paymentGateway = new AppleStorePaymentGateway();
                }
                else if(gateway == PaymentGatewayType.GooglePlay) {

                    paymentGateway = new GooglePlayPaymentGateway();
                }

                // Buy receives both the shop item id and the gateway product id, plus the server's
                // PurchaseId, which comes back as internalSystemPurchaseId in the callback.
                paymentGateway.Buy(itemToBuy.Id, gatewaySpecificItemId, currency, result.PurchaseId, OnPaymentGatewayBuyCompleted);
            });
        }

        /// <summary>
        /// Gateway completion callback; it hands the ids that the gateway reports to
        /// FulfillTransaction unchanged.
        /// </summary>
        private void OnPaymentGatewayBuyCompleted(PaymentGatewayType gateway, string gatewaySpecificPurchaseId, string internalSystemPurchaseId) {
            this.FulfillTransaction(gateway, gatewaySpecificPurchaseId, internalSystemPurchaseId);
        }

        private void FulfillTransaction(PaymentGatewayType gateway, string gatewaySpecificPurchaseId, string internalSystemPurchaseId) {
            DoFinalizePurchase(gateway, gatewaySpecificPurchaseId, internalSystemPurchaseId).Then(result => {
                // The attempt result is broadcast for every status; balance events follow only for
                // Success.
                EventManager.Broadcast(new ItemTryPurchaseEventArgs(result.Item, result.InventorySlot, gateway, (Currency)result.CurrencyCode, result.Amount, (RequestStatus)result.StatusCode));

                if(result.StatusCode == (int)RequestStatus.Success) {
                    // Debits the price first, then credits the currency bought. For example,
                    // paying 5 of one currency for a pack of 100 of another gives a Debit of 5,
                    // then a Credit of 100.
                    EventManager.Broadcast(new BalanceChangeEventArgs((Currency)result.CurrencyCode, result.Amount, BalanceChangeType.Debit, (RequestStatus)result.StatusCode));

                    if(result.Item.Category == ItemCategory.Currency) {
                        // The Currency category is taken to mean the item is a
                        // CurrencyShopItemDTO, whose Currency and Amount describe what was bought.
                        CurrencyShopItemDTO itemInfo = (CurrencyShopItemDTO)(result.Item as CurrencyShopItemDTO);
                        EventManager.Broadcast(new BalanceChangeEventArgs(itemInfo.Currency, itemInfo.Amount, BalanceChangeType.Credit, (RequestStatus)result.StatusCode));
                    }
                }
            });
        }

        #endregion

        #region Surprise Items

        public IPromise<SurpriseContainerOpenResult> OpenSurpriseContainer(string itemId) {
            return DoOpenSurpriseContainer(itemId).Then(result => {
                // The opened event comes first, then one Credit per currency item obtained; the
                // credits are sent whatever the status code.
                EventManager.Broadcast(new SurpriseItemOpenedEventArgs(result.SurpriseItem, result.AffectedInventorySlots));

                IEnumerable<SurpriseItemDTO> obtainedCurrencies = result.SurpriseItem.ObtainedItems.Where(x => x.Category == ItemCategory.Currency);
                // The foreach casts each currency-category item to CurrencySurpriseItemDTO.
                foreach(CurrencySurpriseItemDTO item in obtainedCurrencies) {
                    EventManager.Broadcast(new BalanceChangeEventArgs(item.Currency, item.Amount, BalanceChangeType.Credit, (RequestStatus)result.StatusCode));
                }
            });
        }

        #endregion //Surprise Items

        #region Player Changes

        public IPromise<ItemSellResult> SellItem(string itemInstanceId, Currency currency) {
            return DoSellItem(itemInstanceId, currency).Then(result => {
                // Broadcast for every status; the sale proceeds are credited only when the sale
                // succeeds.
                EventManager.Broadcast(new ItemTrySellEventArgs(result.SoldItemId, result.Slot, (Currency)result.CurrencyCode, result.CostAmount, (RequestStatus)result.StatusCode));

                if(result.StatusCode == (int)RequestStatus.Success) {
                    EventManager.Broadcast(new BalanceChangeEventArgs((Currency)result.CurrencyCode, result.CostAmount, BalanceChangeType.Credit, (RequestStatus)result.StatusCode));
                }
            });
        }

        public IPromise<EquipmentSlotChangeResult> EquipItem(string incomingItemInstanceId) {
            // Only the slot change is broadcast; equipping moves no currency.
            return DoEquipItem(incomingItemInstanceId).Then(result => {
                EventManager.Broadcast(
                    new TryEquipmentSlotChangeEventArgs(result.EquippedItemTargetSlot, result.UnequippedItemInventorySlot, 
                    (SlotChangeType)result.SlotChangeCode, 
                    (RequestStatus)result.StatusCode
                    )
                );
            });
        }

        public IPromise<SkillUpgradeResult> UpgradeSkill(SkillType skillType, Currency currency) {
            return DoUpgradeSkill(skillType, currency).Then(result => {
                // The attempt is broadcast for any status; the Debit for the upgrade cost follows
                // only on Success.
                EventManager.Broadcast(new SkillTryUpgradeEventArgs(result.Skill, (Currency)result.CurrencyCode, result.Amount, (RequestStatus)result.StatusCode));

                if(result.StatusCode == (int)RequestStatus.Success) {
                    EventManager.Broadcast(new BalanceChangeEventArgs((Currency)result.CurrencyCode, result.Amount, BalanceChangeType.Debit, (RequestStatus)result.StatusCode));
                }
            });
        }

        public IPromise<AbilityUpgradeResult> UpgradeAbility(AbilityType abilityType, Currency currency) {
            return DoUpgradeAbility(abilityType, currency).Then(result => {
                // Like UpgradeSkill, it also reports the upgrade type, and the cost is debited
                // only on Success.
                EventManager.Broadcast(new AbilityTryUpgradeEventArgs(result.Ability, (AbilityUpgradeType)result.UpgradeType, (Currency)result.CurrencyCode, result.Amount, (RequestStatus)result.StatusCode));
                if(result.StatusCode == (int)RequestStatus.Success) {
                    EventManager.Broadcast(new BalanceChangeEventArgs((Currency)result.CurrencyCode, result.Amount, BalanceChangeType.Debit, (RequestStatus)result.StatusCode));
                }
            });
        }

        public IPromise<AbilityAssignResult> AssignAbility(string slotId, AbilityType abilityType) {
            // Only the slot result is broadcast; assigning an ability sends no balance event.
            return DoAssignAbility(slotId, abilityType).Then(result => {
                EventManager.Broadcast(new AbilityTryAssignEventArgs(result.Slot, (RequestStatus)result.StatusCode));
            });
        }

        #endregion //Player Changes
    }
}
