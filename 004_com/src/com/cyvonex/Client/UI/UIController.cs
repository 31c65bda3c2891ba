/*
 * Keeps one BaseWindow per WindowType, collected from this object's children in Initialize, and
 * forwards game events from the Process methods to the windows, HUD, top bar and tutorials
 * controller that use them. Show and Hide run windows through the shared TransitionEngine. Showing
 * any window hides the other displayed popups, showing a full window also hides the other
 * displayed full windows, and the top bar follows the new window's ShowTopMenuBar setting.
 * Initialize must run before anything else, since every other method relies on the dictionary and
 * child references it fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using com.cyvonex.Client.Components;
using com.cyvonex.Client.Components.Tutorial;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Client.UI.Transitions;
using com.cyvonex.Shared.UI;

using UnityEngine;

namespace com.cyvonex.Client.UI
{
    public class UIController : MonoBehaviour
    {
        #region Private fields

        private AtlasSwitch _atlasSwitch;

        private TopBarController _topBar;

        private TutorialsController _tutorialsController;

        /// <summary>
        /// Set once the avatar is loaded; until then, claimed rewards are shown but not passed to
        /// the inventory window.
        /// </summary>
        private bool _avatarLoaded;

        #endregion

        #region Protected fields

        /// <summary>
        /// Keyed by each window's own WindowType; Dictionary.Add in Initialize throws if two
        /// children report the same type.
        /// </summary>
        protected Dictionary<WindowType, BaseWindow> UIs;

        #endregion

        #region Public fields

        /// <summary>
        /// Replaced in Initialize by a 0.3-second linear AlphaTransition, so any value assigned
        /// earlier is overwritten.
        /// </summary>
        public AbstractTransition TransitionEngine;

        public bool InTransition
        {
            get
            {
                // A show is tracked with a flag but hides with a counter, because several hides
                // can run at once; a Show that hides two windows holds _inHide at 2 until both
                // finish.
                return _inShow || _inHide > 0;
            }
        }
        
        private bool _inShow;
        /// <summary>
        /// Incremented when each Hide starts and decremented in that hide's completion callback.
        /// </summary>
        private int _inHide;

        #endregion

        #region Public properties

        /// <summary>
        /// Changes only when a show transition completes, so while one runs it still names the
        /// previous window; popups become CurrentWindow too.
        /// </summary>
        public BaseWindow CurrentWindow { get; private set; }

        #endregion

        #region Public methods

        /// <summary>
        /// Like the other Process methods, this casts the looked-up window to its concrete class. A
        /// WindowType missing from UIs throws KeyNotFoundException, and a window of another class
        /// throws InvalidCastException.
        /// </summary>
        public void ProcessSessionUpdated(SessionUpdatedEventArgs args)
        {
            _topBar.ProcessSessionDataUpdated(args);
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessSessionDataUpdated(args);
        }

        public void ProcessSessionLoaded(SessionLoadedEventArgs args)
        {
            _topBar.ProcessSessionDataLoaded(args);
            _tutorialsController.ProcessSessionDataLoaded(args);
            ((WindowShopMenu)this.UIs[WindowType.WindowShop]).ProcessSessionDataLoaded(args);
            ((WindowSkills)this.UIs[WindowType.WindowAbilities]).ProcessSessionDataLoaded(args);
            ((WindowInGame)this.UIs[WindowType.WindowInGame]).Hud.ProcessSessionDataLoaded(args);
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessSessionDataLoaded(args);
            ((WindowMap)this.UIs[WindowType.WindowMap]).ProcessSessionDataLoaded(args);
        }

        public void ProcessAbilityCast(AbilityTryCastEventArgs args)
        {
            ((WindowInGame)this.UIs[WindowType.WindowInGame]).Hud.ProcessAbilityCast(args);
        }

        public void ProcessAbilityAssign(AbilityTryAssignEventArgs args)
        {
            ((WindowSkills)this.UIs[WindowType.WindowAbilities]).ProcessAbilityAssign(args);
            ((WindowInGame)this.UIs[WindowType.WindowInGame]).Hud.ProcessAbilityAssign(args);
        }

        public void ProcessAbilityUpgrade(AbilityTryUpgradeEventArgs args)
        {
            ((WindowSkills)this.UIs[WindowType.WindowAbilities]).ProcessAbilityUpgrade(args);
        }

        public void ProcessSkillUpgrade(SkillTryUpgradeEventArgs args)
        {
            ((WindowSkills)this.UIs[WindowType.WindowAbilities]).ProcessSkillUpgrade(args);
        }

        public void ProcessBalanceChanged(Events.EventArgs.Wallet.BalanceChangeEventArgs args)
        {
            _topBar.ProcessBalanceChanged(args);
        }

        public void ProcessItemTryPurchase(Events.EventArgs.Shop.ItemTryPurchaseEventArgs args)
        {
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessItemTryPurchase(args);
			((WindowCheckpoint)this.UIs[WindowType.WindowCheckpoint]).ProcessItemTryPurchase(args);
			((WindowShopMenu)this.UIs[WindowType.WindowShop]).ProcessItemTryPurchase(args);
        }

        public void ProcessItemTrySell(ItemTrySellEventArgs args)
        {
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessItemTrySell(args);
        }

        public void ProcessSurpriseItemOpened(SurpriseItemOpenedEventArgs args)
        {
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessSurpriseItemOpened(args);
        }

        public void ProcessTryInitializePlay(Events.EventArgs.GamePlay.TryInitializePlayEventArgs args)
        {
            ((WindowCheckpoint)this.UIs[WindowType.WindowCheckpoint]).ProcessTryInitializePlay(args);
        }

        public void ProcessRewardsClaimed(Events.EventArgs.Rewards.RewardsClaimedEventArgs args)
        {
            var rewardsWindow = WindowRewards.Instance;
            // The rewards window is reached as a singleton through WindowRewards.Instance, not
            // through UIs.
            rewardsWindow.Show(args.RewardSession);

            if (_avatarLoaded)
            {
                ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessRewardsClaimed(args);
            }
        }

        public void ProcessAvatarLoaded()
        {
            _avatarLoaded = true;
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessAvatarLoaded();
            ((WindowChoosePlayer)this.UIs[WindowType.WindowChoosePlayer]).ProcessAvatarLoaded();
        }

        public void ProcessLevelCompleted(Events.EventArgs.GamePlay.LevelCompletedEventArgs args)
        {
            ((WindowMap)this.UIs[WindowType.WindowMap]).ProcessLevelCompleted(args);
        }

        public void ProcessLootItemCollected(Events.EventArgs.GamePlay.LootItemCollectedEventArgs args)
        {
        }

        public void ProcessEquipmentSlotChange(TryEquipmentSlotChangeEventArgs args)
        {
			((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessSlotChange(args);
            ((WindowInGame)this.UIs[WindowType.WindowInGame]).Hud.ProcessEquipmentSlotChange(args);
            ((WindowCheckpoint)this.UIs[WindowType.WindowCheckpoint]).ProcessEquipmentSlotChange(args);
        }

        public void ProcessUseItem(Events.EventArgs.GamePlay.TryUseItemEventArgs args)
        {
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessUseItem(args);
            ((WindowInGame)this.UIs[WindowType.WindowInGame]).Hud.ProcessUseItem(args);
        }

        public void ProcessPlayerXpLevelAdvanced(Events.EventArgs.GamePlay.PlayerXpLevelAdvancedEventArgs args)
        {
            ((WindowInventory)this.UIs[WindowType.WindowInventory]).ProcessPlayerXpLevelAdvanced(args);
            ((WindowSkills)this.UIs[WindowType.WindowAbilities]).ProcessPlayerXpLevelAdvanced(args);
        }

        public void ProcessReviveRequested(Events.EventArgs.GamePlay.ReviveRequestedEventArgs args)
        {
            ((WindowPlayerRevive)this.UIs[WindowType.WindowPlayerRevive]).ProcessReviveRequested(args);
        }

        /// <summary>
        /// Collects the windows, hides them, starts the atlas switch, runs the anchor setups, and
        /// caches the top bar and tutorials controller.
        /// </summary>
        public virtual void Initialize()
        {
            UIs = new Dictionary<WindowType, BaseWindow>();
            TransitionEngine = new AlphaTransition(0.3f, GoEaseType.Linear);

            // includeInactive defaults to false here, so only windows active at this moment are
            // collected; a window already inactive never enters UIs.
            List<BaseWindow> uiScreens = gameObject.GetComponentsInChildren<BaseWindow>().ToList();
            uiScreens.ForEach(ui =>
            {
                this.UIs.Add(ui.WindowType, ui);
                
                // Every collected window starts transparent and deactivated, whatever state it had
                // in the scene.
                ui.Panel.alpha = 0;
                ui.gameObject.SetActive(false);
            });

            _atlasSwitch = GetComponentInChildren<AtlasSwitch>();
            if (_atlasSwitch != null)
            {
                // AtlasSwitch.Initialize runs as a coroutine, so it may still be running when
                // Initialize returns.
                StartCoroutine(_atlasSwitch.Initialize());
            }

            // Passes true to include inactive objects, so anchors are set up even on the windows
            // deactivated just above.
            var anchorSetups = GetComponentsInChildren<AnchorSetup>(true);
            if (anchorSetups.Length > 0)
            {
                foreach (var anchorSetup in anchorSetups)
                {
                    anchorSetup.Setup();
                }
            }

            _topBar = GetComponentInChildren<TopBarController>();
            _tutorialsController = GetComponentInChildren<TutorialsController>();
        }

        public void Show(WindowType windowType, Action onComplete = null)
        {
            var showingWindow = this.UIs[windowType];
            showingWindow.gameObject.SetActive(true);

            // A window already displayed gets its callback immediately, with no transition, no
            // hiding of other windows and no change to _inShow.
            if (showingWindow.IsDisplayed)
            {
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }

            _inShow = true;

            // Other displayed popups are hidden whether the new window is a popup or a full
            // window.
            var popups = this.UIs.Where(x => x.Value.IsPopup);
            foreach (var popup in popups)
            {
                if (popup.Key != windowType && popup.Value.IsDisplayed)
                {
                    this.Hide(popup.Key, null);
                }
            }

            showingWindow.OnShowBegin();
            TransitionEngine.Show(this.UIs[windowType].CachedTransform, (t) =>
            {
                showingWindow.OnFocused();
                CurrentWindow = showingWindow;

                // Only full windows drive the top bar; a null ShowTopMenuBar leaves it as it is,
                // and so does a value that already matches its state.
                if (!showingWindow.IsPopup)
                {
                    if (CurrentWindow.ShowTopMenuBar.HasValue)
                    {
                        if (_topBar.IsDisplayed != CurrentWindow.ShowTopMenuBar.Value)
                        {
                            if (CurrentWindow.ShowTopMenuBar.Value)
                            {
                                ShowTopMenuBar();
                            }
                            else
                            {
                                HideTopMenuBar();
                            }
                        }
                    }
                }

                if (onComplete != null)
                {
                    onComplete();
                }

                _inShow = false;
            });
            // OnShowEnd is called as soon as TransitionEngine.Show returns, independent of the
            // completion callback above.
            showingWindow.OnShowEnd();

            // Other full windows are hidden only after the new window's transition has been
            // started, so their hides run alongside it.
            if (!showingWindow.IsPopup)
            {
                var nonPopups = this.UIs.Where(x => !x.Value.IsPopup);
                foreach (var window in nonPopups)
                {
                    if (window.Key != windowType && window.Value.IsDisplayed)
                    {
                        this.Hide(window.Key, null);
                    }
                }
            }
        }

        /// <summary>
        /// There is no IsDisplayed check, so hiding a window that is already hidden still plays the
        /// transition and deactivates it at the end.
        /// </summary>
        public void Hide(WindowType windowType, Action onComplete = null)
        {
            _inHide++;

            var hidingScreen = this.UIs[windowType];
            TransitionEngine.Hide(hidingScreen.CachedTransform, (t) =>
            {
                hidingScreen.OnUnfocused();
                if (onComplete != null)
                {
                    // The caller's callback runs while the window is still active; it is
                    // deactivated right after.
                    onComplete();
                }

                hidingScreen.gameObject.SetActive(false);

                _inHide--;
            });
        }

        #endregion

        #region Private methods

        private void ShowTopMenuBar()
        {
            // The top bar appears 0.4 seconds after the window finishes showing, while hiding it
            // is immediate.
            StartCoroutine(WaitAndShowTopBar(0.4f));
        }

        private void HideTopMenuBar()
        {
            _topBar.Hide();
        }

        private IEnumerator WaitAndShowTopBar(float time)
        {
            yield return new WaitForSeconds(time);
            _topBar.Show();
        }

        #endregion
    }
}
