/*
 * Sends each lobby request over HTTP to a fixed controller root, building the query string by hand
 * and handing the URL to WebRequest. The promise-returning methods pass back the typed promise
 * from WebRequest.Get<T> unchanged; the tutorial methods fire an untyped Get and ignore the
 * outcome. Player-scoped requests carry SessionData.PlayerId in a player parameter. Enums are sent
 * as their integer values, so both sides need the same numbering. ReportException is the one POST,
 * sending a form of login and device details to a separate script under the app root.
 */
using UnityEngine;
using System.Collections.Generic;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.Utilities.Net;
using com.cyvonex.Client.Promises;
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
    /// Holds no state of its own; URLs are rebuilt from the constants and SessionData on every
    /// call.
    /// </summary>
    public class RemoteLobbyAPI : LobbyAPI
    {
        #region CONSTANTS

        /// <summary>
        /// Base address shared by the lobby API paths and the error-report script.
        /// </summary>
        private const string LOBBY_APP_ROOT = "http://games.example/svarog/";
        /// <summary>
        /// Every lobby endpoint is this root plus an action name and its query, e.g. root +
        /// "equip?player=...&amp;itm=...".
        /// </summary>
        private const string LOBBY_CONTROLLER_ROOT = LOBBY_APP_ROOT + "api/lobby/";

        #endregion

        #region CONSTRUCTORS

        public RemoteLobbyAPI()
        {
        }

        #endregion

        #region METHODS

        /// <summary>
        /// This request carries no query parameters at all.
        /// </summary>
        protected override IPromise<CanStartGameResult> DoCheckIfCanStartGame()
        {
            string url = LOBBY_CONTROLLER_ROOT + "canstartgame";

            return WebRequest.Get<CanStartGameResult>(url);
        }

        protected override IPromise<ApplicationSettingsDTO> DoGetAppSettings()
        {
            string url = LOBBY_CONTROLLER_ROOT + "getappsettings";

            return WebRequest.Get<ApplicationSettingsDTO>(url);
        }

        /// <summary>
        /// Example: provider type 2, id "42" and name "Ann Lee" give
        /// join?provider=2&amp;id=42&amp;name=Ann%20Lee followed by the fixed token parameter. In
        /// this URL only the name goes through Uri.EscapeDataString, so spaces or symbols in a
        /// display name don't split the query.
        /// </summary>
        protected override IPromise<InGamePlayerDTO> DoRegister(UserProfileData usrData)
        {
            string url = LOBBY_CONTROLLER_ROOT + "join?" +
                "provider=" + (int)usrData.LoginData.ProviderType +
                "&id=" + usrData.LoginData.ProviderSpecificUserId +
                "&name=" + System.Uri.EscapeDataString(usrData.LoginData.ProviderSpecificName) +
                "&token=X";

            return WebRequest.Get<InGamePlayerDTO>(url);
        }

        /// <summary>
        /// Item id, currency and gateway are all sent; currency and gateway are cast to int, e.g.
        /// itm=sword&amp;curr=1&amp;gtw=0.
        /// </summary>
        protected override IPromise<ItemPurchaseInitResult> DoInitializePurchase(string itemId, Currency currency, Shared.Types.PaymentGateways.PaymentGatewayType gatewayToUse)
        {
            string url = LOBBY_CONTROLLER_ROOT + "initpurchase?" +
                "player=" + SessionData.PlayerId +
                "&itm=" + itemId +
                "&curr=" + (int)currency +
                "&gtw=" + (int)gatewayToUse;

            return WebRequest.Get<ItemPurchaseInitResult>(url);
        }

        /// <summary>
        /// Only player and purchase (the internal purchase id) go into the URL; the gateway and
        /// gatewaySpecificPurchaseId arguments are not sent.
        /// </summary>
        protected override IPromise<ItemPurchaseFinalizeResult> DoFinalizePurchase(Shared.Types.PaymentGateways.PaymentGatewayType gateway,
                                                                                    string gatewaySpecificPurchaseId,
                                                                                    string internalSystemPurchaseId)
        {
            string url = LOBBY_CONTROLLER_ROOT + "finalizepurchase?" +
                "player=" + SessionData.PlayerId +
                "&purchase=" + internalSystemPurchaseId;

            return WebRequest.Get<ItemPurchaseFinalizeResult>(url);
        }

        protected override IPromise<SurpriseContainerOpenResult> DoOpenSurpriseContainer(string itemId)
        {
            string url = LOBBY_CONTROLLER_ROOT + "opensurprise?" +
                "player=" + SessionData.PlayerId +
                "&itm=" + itemId;

            return WebRequest.Get<SurpriseContainerOpenResult>(url);
        }

        /// <summary>
        /// The short parameter names (itm, curr, skill, ability, slot, tut, step) are reused across
        /// endpoints and must match what the controller reads.
        /// </summary>
        protected override IPromise<ItemSellResult> DoSellItem(string itemInstanceId, Currency currency)
        {
            string url = LOBBY_CONTROLLER_ROOT + "sell?" +
                "player=" + SessionData.PlayerId +
                "&itm=" + itemInstanceId +
                "&curr=" + (int)currency;

            return WebRequest.Get<ItemSellResult>(url);
        }

        protected override IPromise<EquipmentSlotChangeResult> DoEquipItem(string incomingItemInstanceId)
        {
            string url = LOBBY_CONTROLLER_ROOT + "equip?" +
                "player=" + SessionData.PlayerId +
                "&itm=" + incomingItemInstanceId;

            return WebRequest.Get<EquipmentSlotChangeResult>(url);
        }

        /// <summary>
        /// Skill and ability upgrades send both the enum being upgraded and the currency as integer
        /// values.
        /// </summary>
        protected override IPromise<SkillUpgradeResult> DoUpgradeSkill(SkillType skillType, Currency currency)
        {
            string url = LOBBY_CONTROLLER_ROOT + "upgradeskill?" +
                "player=" + SessionData.PlayerId +
                "&skill=" + (int)skillType +
                "&curr=" + (int)currency;

            return WebRequest.Get<SkillUpgradeResult>(url);
        }

        protected override IPromise<AbilityUpgradeResult> DoUpgradeAbility(AbilityType abilityType, Currency currency)
        {
            string url = LOBBY_CONTROLLER_ROOT + "upgradeability?" +
                "player=" + SessionData.PlayerId +
                "&ability=" + (int)abilityType +
                "&curr=" + (int)currency;

            return WebRequest.Get<AbilityUpgradeResult>(url);
        }

        /// <summary>
        /// slotId is inserted as given, and the ability as its integer value.
        /// </summary>
        protected override IPromise<AbilityAssignResult> DoAssignAbility(string slotId, AbilityType abilityType)
        {
            string url = LOBBY_CONTROLLER_ROOT + "assignability?" +
                "player=" + SessionData.PlayerId +
                "&slot=" + slotId +
                "&ability=" + (int) abilityType;

            return WebRequest.Get<AbilityAssignResult>(url);
        }

        /// <summary>
        /// Only the player id is sent; the client does not choose which rewards are claimed.
        /// </summary>
        protected override IPromise<RewardsClaimedResult> DoClaimAllRewards()
        {
            string url = LOBBY_CONTROLLER_ROOT + "claimrewards?" +
                "player=" + SessionData.PlayerId;

            return WebRequest.Get<RewardsClaimedResult>(url);
        }

        /// <summary>
        /// The response body is read as a bool through WebRequest.Get&lt;bool&gt;.
        /// </summary>
        public override IPromise<bool> EquipLimitReached(string shopItemInstanceId)
        {
            string url = LOBBY_CONTROLLER_ROOT + "checkequiplimit?" +
                "player=" + SessionData.PlayerId +
                "&itm=" + shopItemInstanceId;

            return WebRequest.Get<bool>(url);
        }

        /// <summary>
        /// The tutorial calls use the untyped WebRequest.Get and return void, so the caller gets no
        /// promise and cannot learn whether the server recorded the change.
        /// </summary>
        public override void StartTutorial(string id)
        {
            string url = LOBBY_CONTROLLER_ROOT + "starttutorial?" + 
                "player=" + SessionData.PlayerId + 
                "&tut=" + id;

            WebRequest.Get(url);
        }

        public override void CompleteTutorial(string id)
        {
            string url = LOBBY_CONTROLLER_ROOT + "completetutorial?" + 
                "player=" + SessionData.PlayerId + 
                "&tut=" + id;

            WebRequest.Get(url);
        }

        /// <summary>
        /// Steps are addressed by both the tutorial id and the step id.
        /// </summary>
        public override void StartTutorialStep(string tutorialId, string stepId)
        {
            string url = LOBBY_CONTROLLER_ROOT + "starttutorialstep?" +
                "player=" + SessionData.PlayerId + 
                "&tut=" + tutorialId + 
                "&step=" + stepId;

            WebRequest.Get(url);
        }

        public override void CompleteTutorialStep(string tutorialId, string stepId)
        {
            string url = LOBBY_CONTROLLER_ROOT + "completetutorialstep?" +
                "player=" + SessionData.PlayerId + 
                "&tut=" + tutorialId + 
                "&step=" + stepId;

            WebRequest.Get(url);
        }

        public override void SkipTutorials()
        {
            string url = LOBBY_CONTROLLER_ROOT + "skiptutorials?" +
                "player=" + SessionData.PlayerId;

            WebRequest.Get(url);
        }

        /// <summary>
        /// Posts to a script outside the api/lobby path. The user is identified by login provider
        /// and provider user id taken from UserProfileData, not by SessionData.PlayerId.
        /// </summary>
        public override void ReportException(string problemType, string message, string stackTrace)
        {
            string url = LOBBY_APP_ROOT + "php_scripts" + "/errorreport.php";

            // Every form field is sent as a string; numeric and enum values, including those from
            // SystemInfo, go through ToString().
            List<BaseRequestField> form = new List<BaseRequestField>();
            form.Add(new BasicRequestField("loginProvider", UserProfileData.LoginData.ProviderType.ToString()));
            form.Add(new BasicRequestField("providerSpecificUserId", UserProfileData.LoginData.ProviderSpecificUserId));
            form.Add(new BasicRequestField("logType", problemType));
            form.Add(new BasicRequestField("condition", message));
            form.Add(new BasicRequestField("stackTrace", stackTrace));
            // The remaining fields describe the device from Unity's SystemInfo: hardware,
            // graphics, memory, processor and operating system.
            form.Add(new BasicRequestField("deviceType", SystemInfo.deviceType.ToString()));
            form.Add(new BasicRequestField("deviceModel", SystemInfo.deviceModel));
            form.Add(new BasicRequestField("graphicsDeviceType", SystemInfo.graphicsDeviceType.ToString()));
            form.Add(new BasicRequestField("graphicsDeviceName", SystemInfo.graphicsDeviceName));
            form.Add(new BasicRequestField("graphicsDeviceVendor", SystemInfo.graphicsDeviceVendor));
            form.Add(new BasicRequestField("graphicsMemorySize", SystemInfo.graphicsMemorySize.ToString()));
            form.Add(new BasicRequestField("maxTextureSize", SystemInfo.maxTextureSize.ToString()));
            form.Add(new BasicRequestField("os", SystemInfo.operatingSystem));
            form.Add(new BasicRequestField("processorCount", SystemInfo.processorCount.ToString()));
            form.Add(new BasicRequestField("processorFreq", SystemInfo.processorFrequency.ToString()));
            form.Add(new BasicRequestField("processorType", SystemInfo.processorType));
            form.Add(new BasicRequestField("systemMemorySize", SystemInfo.systemMemorySize.ToString()));

            WebRequest.Post(url, form);
        }

        #endregion
    }
}
