/*
 * Answers lobby requests in-process instead of over the network: each promise-returning method
 * calls straight into the PlayerServer, ShopServer or RewardServer singleton and wraps the
 * returned value in a Promise that is already resolved when handed back. Code written against
 * LobbyAPI's promise interface can therefore use this class or the HTTP-based one without change.
 * Player-scoped calls identify the player through SessionData.PlayerId, and app-scoped ones pass
 * GameController.Instance.App. The tutorial and error-report methods return nothing and do their
 * work immediately.
 */
using UnityEngine;
using com.cyvonex.Client.Promises;
using com.cyvonex.Server;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.DTO.App;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.RequestResults.App;
using com.cyvonex.Shared.RequestResults.Player;
using com.cyvonex.Shared.RequestResults.Rewards;
using com.cyvonex.Shared.RequestResults.Shop;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.ServerAPI
{
    /// <summary>
    /// Holds no fields of its own, so every call reads SessionData and the server singletons at the
    /// moment it runs.
    /// </summary>
    public class LocalLobbyAPI : LobbyAPI
    {
        #region CONSTRUCTORS

        public LocalLobbyAPI()
        {

        }
        
        #endregion

        #region METHODS

        /// <summary>
        /// Joins the player using the login data's provider type, provider-specific id and name,
        /// with string.Empty as the last argument; the DTO returned by PlayerJoin becomes the
        /// promise's value.
        /// </summary>
        protected override IPromise<InGamePlayerDTO> DoRegister(UserProfileData usrData)
        {
            Promise<InGamePlayerDTO> promise = new Promise<InGamePlayerDTO>();

            // The server call runs synchronously while the argument to Resolve is evaluated, so an
            // exception it throws propagates out of DoRegister instead of arriving through the
            // promise.
            promise.Resolve(PlayerServer.Instance.PlayerJoin(
                                    GameController.Instance.App,
                                    usrData.LoginData.ProviderType,
                                    usrData.LoginData.ProviderSpecificUserId,
                                    usrData.LoginData.ProviderSpecificName,
                                    string.Empty));

            return promise;
        }

        /// <summary>
        /// Starts a purchase for the current player in the current app; the shop server's init
        /// result fills the promise directly, with no network round trip.
        /// </summary>
        protected override IPromise<ItemPurchaseInitResult> DoInitializePurchase(string itemId, Currency currency, Shared.Types.PaymentGateways.PaymentGatewayType gatewayToUse)
        {
            Promise<ItemPurchaseInitResult> promise = new Promise<ItemPurchaseInitResult>();

            promise.Resolve(ShopServer.Instance.InitPurchase(
                                    SessionData.PlayerId,
                                    GameController.Instance.App,
                                    itemId,
                                    currency,
                                    gatewayToUse));

            return promise;
        }

        /// <summary>
        /// Only the player id and internalSystemPurchaseId reach ShopServer.FinalizePurchase; the
        /// gateway and gatewaySpecificPurchaseId parameters belong to the overridden signature but
        /// are not passed on.
        /// </summary>
        protected override IPromise<ItemPurchaseFinalizeResult> DoFinalizePurchase(Shared.Types.PaymentGateways.PaymentGatewayType gateway,
                                                                                    string gatewaySpecificPurchaseId,
                                                                                    string internalSystemPurchaseId)
        {
            Promise<ItemPurchaseFinalizeResult> promise = new Promise<ItemPurchaseFinalizeResult>();

            promise.Resolve(ShopServer.Instance.FinalizePurchase(SessionData.PlayerId, internalSystemPurchaseId));

            return promise;
        }

        /// <summary>
        /// Resolves with the result of opening the given container item for the current player.
        /// </summary>
        protected override IPromise<SurpriseContainerOpenResult> DoOpenSurpriseContainer(string itemId)
        {
            Promise<SurpriseContainerOpenResult> promise = new Promise<SurpriseContainerOpenResult>();

            promise.Resolve(PlayerServer.Instance.OpenSurpriseContainer(SessionData.PlayerId, itemId));

            return promise;
        }

        /// <summary>
        /// Passes the item instance id and currency straight to PlayerServer.SellItem for the
        /// current player.
        /// </summary>
        protected override IPromise<ItemSellResult> DoSellItem(string itemInstanceId, Currency currency)
        {
            Promise<ItemSellResult> promise = new Promise<ItemSellResult>();

            promise.Resolve(PlayerServer.Instance.SellItem(SessionData.PlayerId,
                                                            itemInstanceId,
                                                            currency));

            return promise;
        }

        protected override IPromise<EquipmentSlotChangeResult> DoEquipItem(string incomingItemInstanceId)
        {
            Promise<EquipmentSlotChangeResult> promise = new Promise<EquipmentSlotChangeResult>();

            promise.Resolve(PlayerServer.Instance.Equip(SessionData.PlayerId, incomingItemInstanceId));

            return promise;
        }

        /// <summary>
        /// Skill and ability upgrades follow the same pattern: the current player, the type being
        /// upgraded and the currency argument, with the server's result as the promise value.
        /// </summary>
        protected override IPromise<SkillUpgradeResult> DoUpgradeSkill(SkillType skillType, Currency currency)
        {
            Promise<SkillUpgradeResult> promise = new Promise<SkillUpgradeResult>();

            promise.Resolve(PlayerServer.Instance.UpgradeSkill(SessionData.PlayerId,
                                                               skillType,
                                                               currency));

            return promise;
        }

        protected override IPromise<AbilityUpgradeResult> DoUpgradeAbility(AbilityType abilityType, Currency currency)
        {
            Promise<AbilityUpgradeResult> promise = new Promise<AbilityUpgradeResult>();

            promise.Resolve(PlayerServer.Instance.UpgradeAbility(SessionData.PlayerId,
                                                               abilityType,
                                                               currency));

            return promise;
        }

        /// <summary>
        /// Assigns abilityType to the slot named by slotId for the current player.
        /// </summary>
        protected override IPromise<AbilityAssignResult> DoAssignAbility(string slotId, AbilityType abilityType)
        {
            Promise<AbilityAssignResult> promise = new Promise<AbilityAssignResult>();

            promise.Resolve(PlayerServer.Instance.AssignAbility(SessionData.PlayerId, slotId, abilityType));

            return promise;
        }

        /// <summary>
        /// Claims all rewards through RewardServer using only the player id; no selection happens
        /// on this side.
        /// </summary>
        protected override IPromise<RewardsClaimedResult> DoClaimAllRewards()
        {
            Promise<RewardsClaimedResult> promise = new Promise<RewardsClaimedResult>();

            promise.Resolve(RewardServer.Instance.ClaimAllRewards(SessionData.PlayerId));

            return promise;
        }

        /// <summary>
        /// Resolves with the bool from PlayerServer.IsItemEquipLimitReached for the given shop item
        /// instance.
        /// </summary>
        public override IPromise<bool> EquipLimitReached(string shopItemInstanceId)
        {
            Promise<bool> promise = new Promise<bool>();

            promise.Resolve(PlayerServer.Instance.IsItemEquipLimitReached(SessionData.PlayerId, shopItemInstanceId));

            return promise;
        }

        /// <summary>
        /// The tutorial methods return void: they change server state at once and give the caller
        /// nothing to wait on.
        /// </summary>
        public override void StartTutorial(string id)
        {
            PlayerServer.Instance.StartTutorial(SessionData.PlayerId, id);
        }

        public override void CompleteTutorial(string id)
        {
            PlayerServer.Instance.CompleteTutorial(SessionData.PlayerId, id);
        }

        public override void StartTutorialStep(string tutorialId, string stepId)
        {
            PlayerServer.Instance.StartStep(SessionData.PlayerId, tutorialId, stepId);
        }

        public override void CompleteTutorialStep(string tutorialId, string stepId)
        {
            PlayerServer.Instance.CompleteStep(SessionData.PlayerId, tutorialId, stepId);
        }

        public override void SkipTutorials()
        {
            PlayerServer.Instance.SkipTutorials(SessionData.PlayerId);
        }

        /// <summary>
        /// Only writes the problem type, message and stack trace to the Unity console, joined by "
        /// | "; nothing is sent anywhere.
        /// </summary>
        public override void ReportException(string problemType, string message, string stackTrace)
        {
            Debug.Log("PROBLEM FOUND >> " + problemType + " | " + message + " | " + stackTrace);
        }

        /// <summary>
        /// Always resolves with RequestStatus.Success without consulting any server, so the
        /// start-game check never refuses in this mode.
        /// </summary>
        protected override IPromise<CanStartGameResult> DoCheckIfCanStartGame()
        {
            Promise<CanStartGameResult> promise = new Promise<CanStartGameResult>();

            promise.Resolve(new CanStartGameResult(Shared.RequestResults.RequestStatus.Success));
            
            return promise;
        }

        /// <summary>
        /// Settings come from PlayerServer for the current app.
        /// </summary>
        protected override IPromise<ApplicationSettingsDTO> DoGetAppSettings()
        {
            Promise<ApplicationSettingsDTO> promise = new Promise<ApplicationSettingsDTO>();

            promise.Resolve(PlayerServer.Instance.GetAppSettingsDTO(GameController.Instance.App));

            return promise;
        }

        #endregion
    }
}
