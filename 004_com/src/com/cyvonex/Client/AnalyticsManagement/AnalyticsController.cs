/*
 * Forwards selected game events to an analytics back end and can also report logged exceptions to
 * the lobby server. Awake picks a provider object from the Provider field. OnEnable then
 * subscribes one callback to an EventManager hook for each enabled Track flag, and OnDisable
 * removes the same set. Each callback casts its event args to the type it expects and usually goes
 * on only when the status shows success. It then adds context read from LobbyAPI session data or
 * from the current game mode's level and passes everything to one provider method.
 */
using System.Linq;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.Events.EventArgs.Tutorial;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using UnityEngine;

namespace com.cyvonex.Client.AnalyticsManagement
{
    public class AnalyticsController : MonoBehaviour
    {
        // EditorProperties

        [Header("Analytics provider")]
        public AnalyticsProviderType Provider;

        /// <summary>
        /// Each flag is read both when subscribing and when unsubscribing, so it must keep the same
        /// value between OnEnable and OnDisable. A flag turned on in between would be unsubscribed
        /// without ever having been subscribed, and one turned off would leave its handler
        /// attached.
        /// </summary>
        [Header("Events")]
        public bool TrackLevelStart;
        public bool TrackLevelComplete;
        public bool TrackPlayerXpAdvance;

        public bool TrackItemPurchase;
        public bool TrackTutorialSkip;
        public bool TrackTutorialStart;
        public bool TrackTutorialComplete;
        public bool TrackAbilityUpgrade;
        public bool TrackSkillUpgrade;
        public bool TrackSurpriseItemOpen;
        public bool TrackRevive;
        public bool TrackItemUse;

        /// <summary>
        /// Each firing of these hooks leads to one provider call; nothing here batches or throttles
        /// them.
        /// </summary>
        [Header("Warning: Frequent events!")]
        public bool TrackAbilityCast;
        public bool TrackLootContainerHit;
        public bool TrackItemSell;

        /// <summary>
        /// Unlike the flags above, this one attaches to Unity's log callback rather than to an
        /// EventManager hook.
        /// </summary>
        [Header("Bug reporting")]
        public bool TrackBugs;

        // Members

        private BaseAnalyticsProvider _analyticsProvider;

        // Init & uninit

        private void Awake()
        {
            // Any other Provider value leaves _analyticsProvider null, and the callbacks call it
            // without checking. Provider must therefore name one of these two types whenever an
            // event flag is on. Unity runs Awake before the first OnEnable, so the provider is in
            // place before any subscription.
            if (Provider == AnalyticsProviderType.GameAnalytics)
            {
                _analyticsProvider = new GameAnalyticsProvider();
            }
            else if (Provider == AnalyticsProviderType.UnityAnalytics)
            {
                _analyticsProvider = new UnityAnalyticsProvider();
            }
        }

        private void OnEnable()
        {
            SubscribeToEvents();
        }

        private void OnDisable()
        {
            UnsubscribeFromEvents();
        }

        private void SubscribeToEvents()
        {
            if (TrackLevelStart)
            {
                // Level start is taken from the TryInitializePlay hook; its callback reports only
                // when the request succeeded.
                EventManager.Subscribe(HookType.TryInitializePlay, OnLevelStarted);
            }

            if (TrackLevelComplete)
            {
                EventManager.Subscribe(HookType.LevelCompleted, OnLevelCompleted);
            }

            if (TrackPlayerXpAdvance)
            {
                EventManager.Subscribe(HookType.PlayerXpLevelAdvanced, OnCharacterXPLevelAdvanced);
            }

            if (TrackItemPurchase)
            {
                EventManager.Subscribe(HookType.ItemTryPurchase, OnItemTryPurchase);
            }

            if (TrackTutorialSkip)
            {
                EventManager.Subscribe(HookType.TutorialsSkipped, OnTutorialsSkipped);
            }

            if (TrackTutorialComplete)
            {
                EventManager.Subscribe(HookType.TutorialCompleted, OnTutorialCompleted);
            }

            if (TrackTutorialStart)
            {
                EventManager.Subscribe(HookType.TutorialStarted, OnTutorialStarted);
            }

            if (TrackAbilityUpgrade)
            {
                EventManager.Subscribe(HookType.AbilityTryUpgrade, OnAbilityTryUpgrade);
            }

            if (TrackSkillUpgrade)
            {
                EventManager.Subscribe(HookType.SkillTryUpgrade, OnSkillTryUpgrade);
            }

            if (TrackSurpriseItemOpen)
            {
                EventManager.Subscribe(HookType.SurpriseItemOpened, OnSurpriseItemOpened);
            }

            if (TrackRevive)
            {
                EventManager.Subscribe(HookType.ReviveRequested, OnReviveRequested);
            }

            if (TrackItemUse)
            {
                // TrackItemUse hooks every TryUseItem event, but the callback reports potions
                // only.
                EventManager.Subscribe(HookType.TryUseItem, OnPotionUsed);
            }

            if (TrackAbilityCast)
            {
                EventManager.Subscribe(HookType.AbilityTryCast, OnAbilityTryCast);
            }

            if (TrackLootContainerHit)
            {
                EventManager.Subscribe(HookType.LootContainerHit, OnLootContainerHit);
            }

            if (TrackItemSell)
            {
                EventManager.Subscribe(HookType.ItemTrySell, OnItemTrySell);
            }

            if (TrackBugs)
            {
                // logMessageReceived is a static Unity event, so OnDisable has to remove this
                // handler to stop it firing for a disabled or destroyed component.
                Application.logMessageReceived += Application_logMessageReceived;
            }
        }

        /// <summary>
        /// Mirrors SubscribeToEvents hook for hook and flag for flag, so a newly tracked event
        /// needs an entry in both methods.
        /// </summary>
        private void UnsubscribeFromEvents()
        {
            if (TrackLevelStart)
            {
                EventManager.Unsubscribe(HookType.TryInitializePlay, OnLevelStarted);
            }

            if (TrackLevelComplete)
            {
                EventManager.Unsubscribe(HookType.LevelCompleted, OnLevelCompleted);
            }

            if (TrackPlayerXpAdvance)
            {
                EventManager.Unsubscribe(HookType.PlayerXpLevelAdvanced, OnCharacterXPLevelAdvanced);
            }

            if (TrackItemPurchase)
            {
                EventManager.Unsubscribe(HookType.ItemTryPurchase, OnItemTryPurchase);
            }

            if (TrackTutorialSkip)
            {
                EventManager.Unsubscribe(HookType.TutorialsSkipped, OnTutorialsSkipped);
            }

            if (TrackTutorialComplete)
            {
                EventManager.Unsubscribe(HookType.TutorialCompleted, OnTutorialCompleted);
            }

            if (TrackTutorialStart)
            {
                EventManager.Unsubscribe(HookType.TutorialStarted, OnTutorialStarted);
            }

            if (TrackAbilityUpgrade)
            {
                EventManager.Unsubscribe(HookType.AbilityTryUpgrade, OnAbilityTryUpgrade);
            }

            if (TrackSkillUpgrade)
            {
                EventManager.Unsubscribe(HookType.SkillTryUpgrade, OnSkillTryUpgrade);
            }

            if (TrackSurpriseItemOpen)
            {
                EventManager.Unsubscribe(HookType.SurpriseItemOpened, OnSurpriseItemOpened);
            }

            if (TrackRevive)
            {
                EventManager.Unsubscribe(HookType.ReviveRequested, OnReviveRequested);
            }

            if (TrackItemUse)
            {
                EventManager.Unsubscribe(HookType.TryUseItem, OnPotionUsed);
            }

            if (TrackAbilityCast)
            {
                EventManager.Unsubscribe(HookType.AbilityTryCast, OnAbilityTryCast);
            }

            if (TrackLootContainerHit)
            {
                EventManager.Unsubscribe(HookType.LootContainerHit, OnLootContainerHit);
            }

            if (TrackItemSell)
            {
                EventManager.Unsubscribe(HookType.ItemTrySell, OnItemTrySell);
            }

            if (TrackBugs)
            {
                Application.logMessageReceived -= Application_logMessageReceived;
            }
        }

        // Internal Methods

        private void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Only LogType.Exception entries are reported; errors, asserts, warnings and plain
            // logs are ignored, so the type string sent is always "Exception".
            if (type == LogType.Exception)
            {
                LobbyAPI.Instance.ReportException(type.ToString(), condition, stackTrace);
            }
        }

        // Event Callbacks

        private void OnLevelStarted(BaseEventArgs args)
        {
            // Every callback casts with as, so a hook that delivers a different args type yields
            // null and the member access that follows throws. Each hook must carry the args type
            // paired with it here.
            var eventArgs = args as TryInitializePlayEventArgs;

            if (eventArgs.Status == RequestStatus.Success)
            {
                // Slot "EQ1" is read as the weapon slot. When that slot is missing or holds no
                // item, the weapon id is reported as an empty string.
                var weaponSlot = LobbyAPI.Instance.SessionData.EquipmentSlots.FirstOrDefault(x => x.SlotId == "EQ1");

                // Update player equipped weapon
                string playerEquippedWeaponId = string.Empty;
                if (weaponSlot != null && weaponSlot.CurrentItem != null)
                {
                    playerEquippedWeaponId = weaponSlot.CurrentItem.Id;
                }

                // Experience level and points come from session data at the moment the hook fires,
                // not from the event args.
                _analyticsProvider.LevelStarted(eventArgs.LevelData.Level.LevelId, eventArgs.LevelData.LevelDifficulty, LobbyAPI.Instance.SessionData.ExperienceLevel, LobbyAPI.Instance.SessionData.ExperiencePoints, playerEquippedWeaponId);
            }
        }

        private void OnLevelCompleted(BaseEventArgs args)
        {
            var eventArgs = args as LevelCompletedEventArgs;

            // There is no status check, so every LevelCompleted firing is reported.
            _analyticsProvider.LevelCompleted(eventArgs.CompletedLevelData.Level.LevelId, eventArgs.CompletedLevelData.LevelDifficulty, LobbyAPI.Instance.SessionData.ExperienceLevel, LobbyAPI.Instance.SessionData.ExperiencePoints);
        }

        private void OnCharacterXPLevelAdvanced(BaseEventArgs args)
        {
            var eventArgs = args as PlayerXpLevelAdvancedEventArgs;

            _analyticsProvider.XpLevelAdvanced(eventArgs.NewLevel);
        }

        private void OnItemTryPurchase(BaseEventArgs args)
        {
            var eventArgs = args as ItemTryPurchaseEventArgs;

            // Only successful purchases are reported; the item id, item type, currency and amount
            // all come from the event args.
            if (eventArgs.Status == RequestStatus.Success)
            {
                _analyticsProvider.ItemPurchased(eventArgs.Item.Id, eventArgs.Item.Type, eventArgs.Currency, eventArgs.Amount);
            }
        }

        private void OnSurpriseItemOpened(BaseEventArgs args)
        {
            var eventArgs = args as SurpriseItemOpenedEventArgs;

            _analyticsProvider.SurpriseItemOpened(eventArgs.SurpriseContainer.Id);
        }

        private void OnAbilityTryCast(BaseEventArgs args)
        {
            var eventArgs = args as AbilityTryCastEventArgs;

            if (eventArgs.Status == RequestStatus.Success)
            {
                // The slot is found by SlotInstanceId in session data, and a missing slot or a
                // slot without an ability skips the report without any message. The level id comes
                // from BaseGameMode.Instance, so this expects a level to be loaded.
                var slot = LobbyAPI.Instance.SessionData.AbilitySlots.FirstOrDefault(x => x.Id == eventArgs.SlotInstanceId);
                if (slot != null && slot.Ability != null)
                {
                    _analyticsProvider.AbilityCast(slot.Ability.Type, BaseGameMode.Instance.CurrentLevel.Level.LevelId);
                }
            }
        }

        private void OnSkillTryUpgrade(BaseEventArgs args)
        {
            var eventArgs = args as SkillTryUpgradeEventArgs;

            if (eventArgs.Status == RequestStatus.Success)
            {
                // The level reported is the CurrentLevel held by the skill object in the args.
                _analyticsProvider.SkillUpgrade(eventArgs.Skill.Type, eventArgs.Skill.CurrentLevel);
            }
        }

        private void OnAbilityTryUpgrade(BaseEventArgs args)
        {
            var eventArgs = args as AbilityTryUpgradeEventArgs;

            if (eventArgs.Status == RequestStatus.Success)
            {
                _analyticsProvider.AbilityUpgrade(eventArgs.Ability.Type, eventArgs.Ability.CurrentLevel, eventArgs.UpgradeType);
            }
        }

		private void OnItemTrySell(BaseEventArgs args)
        {
            var eventArgs = args as ItemTrySellEventArgs;

            if (eventArgs.Status == RequestStatus.Success)
            {
                // Only the sold item's id is sent; price and currency are not.
                _analyticsProvider.ItemSold(eventArgs.SoldItemId);
            }
        }

        private void OnTutorialStarted(BaseEventArgs args)
        {
            var eventArgs = args as TutorialStartedEventArgs;

            _analyticsProvider.TutorialStarted(eventArgs.Tutorial.TutorialId);
        }

        private void OnTutorialCompleted(BaseEventArgs args)
        {
            var eventArgs = args as TutorialCompletedEventArgs;

            _analyticsProvider.TutorialCompleted(eventArgs.Tutorial.TutorialId);
        }

        private void OnTutorialsSkipped(BaseEventArgs args)
        {
            // The provider call takes no arguments, so nothing from these args is sent.
            var eventArgs = args as TutorialsSkippedEventArgs;

            _analyticsProvider.TutorialsSkipped();
        }

        private void OnLootContainerHit(BaseEventArgs args)
        {
            var eventArgs = args as LootContainerHitEventArgs;

            // There is no status check, so every hit is reported along with the current level's
            // id, which requires BaseGameMode.Instance to hold a level.
            _analyticsProvider.LootContainerHit(BaseGameMode.Instance.CurrentLevel.Level.LevelId, eventArgs.ContainerId);
        }

        private void OnReviveRequested(BaseEventArgs args)
        {
            var eventArgs = args as ReviveRequestedEventArgs;

            // Only approved revives are reported; other ReviveRequestStatus values are ignored.
            if (eventArgs.Status == ReviveRequestStatus.Approved)
            {
                _analyticsProvider.ReviveRequested(LobbyAPI.Instance.SessionData.ExperienceLevel, BaseGameMode.Instance.CurrentLevel.Level.LevelId);
            }
        }

        private void OnPotionUsed(BaseEventArgs args)
        {
            var eventArgs = args as TryUseItemEventArgs;

            // Both conditions must hold: a successful use of a non-potion item is not reported,
            // and neither is a failed potion use.
            if ((eventArgs.Status == ItemUsageStatus.Success) && (eventArgs.UsedItem.Type == ItemType.Potion))
            {
                _analyticsProvider.PotionUsed(eventArgs.UsedItem.ItemId, BaseGameMode.Instance.CurrentLevel.Level.LevelId);
            }
        }
    }
}
