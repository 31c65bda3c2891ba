/*
 * Drives the shop's tabbed window: a live countdown to the next shop refresh, and handling of
 * purchase results. Awake publishes the window through the static Instance so other code can route
 * session and purchase events to it. Focusing starts a one-second coroutine that counts down a
 * TimeSpan parsed from the session's NextShopRefresh and also schedules a local notification. When
 * the countdown drops below zero the coroutine calls RestartCountdown again, which reparses the
 * session value. Unfocusing stops the coroutine. A purchase result updates or removes the matching
 * item entry in its category tab, then shows a colored status message.
 */
using com.cyvonex.Client.Events.EventArgs.Shop;
using com.cyvonex.Client.Notifications;
using com.cyvonex.Shared;
using com.cyvonex.Shared.DTO;
using com.cyvonex.Shared.RequestResults;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using com.cyvonex.Client.UI;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.Components;
using com.cyvonex.Shared.UI;
using com.cyvonex.Client.Components.Shop;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowShopMenu : BaseTabbedWindow
    {
        #region Properties
        public override WindowType WindowType
        {
            get { return WindowType.WindowShop; }
        }

        public override bool? ShowTopMenuBar
        {
            get { return true; }
        }
        #endregion

        #region Fields
        /// <summary>
        /// Tick length in seconds. Both the amount subtracted from the countdown and the wait
        /// between ticks use it, so they stay in step.
        /// </summary>
        private int _refreshRateInSeconds = 1;
        private bool _validResetTimeReceived;
        /// <summary>
        /// Handle of the running countdown. It is replaced each time RestartCountdown runs,
        /// including the restart from inside the coroutine.
        /// </summary>
        private Coroutine _timerCoroutine;
        #endregion

        #region Members
        public UILabel LastResetInfoLabel;
        #endregion

        /// <summary>
        /// Assigned in Awake, so it refers to the most recently awakened shop window.
        /// </summary>
        public static WindowShopMenu Instance { get; private set; }

        #region State
        protected override void Awake()
        {
            base.Awake();
            WindowShopMenu.Instance = this;
        }

        public override void OnFocused()
        {
            base.OnFocused();
            RestartCountdown();
        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
            // Stops the countdown started on focus, so the label is not updated while the window
            // is in the background.
            StopCoroutine(_timerCoroutine);
        }
        #endregion

        #region View Update
        private void RestartCountdown()
        {
            var timeUntilNextReset = new TimeSpan(0);
            // If the string does not parse, TryParse sets the result to zero. The label then shows
            // 00h 00m 00s, and after one tick the value is −1s, so the loop ends and parsing is
            // tried again.
            TimeSpan.TryParse(LobbyAPI.Instance.SessionData.ShopSession.NextShopRefresh,out timeUntilNextReset);
            _timerCoroutine = StartCoroutine(RefreshTime(timeUntilNextReset));
            // The notification fires at the local time now plus the remaining span. A new one is
            // scheduled on every restart.
            NotificationServiceProvider.Instance.ScheduleNotification(DateTime.Now + timeUntilNextReset, "New items are in the shop!", "Check them out.", 2);
        }

        private IEnumerator RefreshTime(TimeSpan timeUntilNextReset)
        {
            // Runs while the remaining time is zero or more. For example, starting at 2s the label
            // shows 02s, 01s and 00s; then the value becomes −1s and the loop exits.
            while (timeUntilNextReset.TotalMilliseconds >= 0)
            {
                if (this.LastResetInfoLabel != null)
                {
                    // Only the Hours, Minutes and Seconds components are used. A span of
                    // 1.02:03:04 therefore displays as "02h 03m 04s".
                    var niceTime = timeUntilNextReset.Hours.ToString("00") + "h " + timeUntilNextReset.Minutes.ToString("00") + "m " + timeUntilNextReset.Seconds.ToString("00") + "s";
                    this.LastResetInfoLabel.text = niceTime;
                }
                timeUntilNextReset = timeUntilNextReset.Subtract(new TimeSpan(0, 0, _refreshRateInSeconds));

                yield return new WaitForSeconds(_refreshRateInSeconds);
            }

            // Starts a fresh coroutine from the current session data, which overwrites
            // _timerCoroutine.
            RestartCountdown();
        }
        #endregion

        #region Controller
        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            // Every tab is cast to ShopTabController. A tab of any other type makes the cast
            // throw.
            foreach (var tab in Tabs)
            {
                ((ShopTabController)tab).ProcessSessionDataLoaded(args);
            }
        }

        public void ProcessItemTryPurchase(ItemTryPurchaseEventArgs args)
        {
            // The mask is hidden first, so it is cleared even on the early returns below.
            GameController.Instance.UIMask.Hide();
            var message = string.Empty;
            var messageStatusType = UIStatusType.Error;

            switch (args.Status)
            {
                case RequestStatus.Success:
                    // The tab is matched by the item's category. If no tab matches, the method
                    // returns without a message or a sound.
                    var changedTab = Tabs.FirstOrDefault(t => ((ShopTabController)t).Category == args.Item.Category) as ShopTabController;

                    if (changedTab == null)
                        return;

                    // Items that are always in stock keep their display unchanged. Only the
                    // message below is produced for them.
                    if (!args.Item.AlwaysOnStock)
                    {
                        var itmCtrl = changedTab.Items.FirstOrDefault(ctrl => ctrl.Item.Id == args.Item.Id);

                        if (itmCtrl == null)
                            return;

                        // When the tab filters to in-stock items and this item just sold out, the
                        // entry shrinks over 0.3s. Only after the tween completes is it removed
                        // from the list, destroyed, and the table and scroll view relaid out.
                        if (changedTab.ApplyOnStockFilter && !changedTab.IncludeOutOfStockFilter && args.Item.OnStock <= 0)
                        {
                            Go.to(
                                itmCtrl.transform,
                                0.3f,
                                new GoTweenConfig()
                                .scale(0.001f, false)
                                .onComplete(
                                    t =>
                                    {
                                        changedTab.Items.Remove(itmCtrl);
                                        NGUITools.Destroy(itmCtrl.gameObject);
                                        changedTab.ItemsTable.Reposition();
                                        changedTab.ScrollView.ResetPosition();
                                    }));
                        }
                        else
                        {
                            // In every other case the existing entry is refreshed in place with
                            // the updated item data.
                            itmCtrl.RefreshItemDetails(args.Item);
                        }
                    }

                    // Wraps the name in NGUI color markup chosen by rarity. Rarities not listed
                    // fall through to the plain name.
                    switch (args.Item.Rarity)
                    {
                        case Shared.Types.Items.ItemRarity.Common:
                            message = "[c][57c0fc]" + args.Item.Name + "[-][/c]";
                            break;
                        case Shared.Types.Items.ItemRarity.Rare:
                            message = "[c][ff9933]" + args.Item.Name + "[-][/c]";
                            break;
                        case Shared.Types.Items.ItemRarity.Epic:
                            message = "[c][e28bfe]" + args.Item.Name + "[-][/c]";
                            break;
                        default:
                            message = args.Item.Name;
                            break;
                    }

                    // The price entry is looked up in Pricelist using the gateway enum's name as
                    // the key. The message then reads name + " purchased for " + amount + " " +
                    // currency.
                    message += " purchased for " + args.Item.Pricelist[args.Gateway.ToString()].Amount + " " + args.Item.Pricelist[args.Gateway.ToString()].Currency;
                    messageStatusType = UIStatusType.Success;
                    GameController.Instance.GameAudio.PlayUICoinSound();
                    break;
                case RequestStatus.OutOfStock:
                    message = "Item out of stock.";
                    messageStatusType = UIStatusType.Error;
                    GameController.Instance.GameAudio.PlayUIErrorSound();
                    break;
                case RequestStatus.NotEnoughMoney:
                    message = "Not enough credit to buy this item.";
                    messageStatusType = UIStatusType.Error;
                    GameController.Instance.GameAudio.PlayUIErrorSound();
                    break;
                case RequestStatus.UnsupportedPaymentGateway:
                    message = "Payment processor not supported.";
                    messageStatusType = UIStatusType.Error;
                    GameController.Instance.GameAudio.PlayUIErrorSound();
                    break;
                default:
                    message = "General failure.";
                    messageStatusType = UIStatusType.Error;
                    GameController.Instance.GameAudio.PlayUIErrorSound();
                    break;
            }

            // The status popup appears only while the window is displayed, but the sounds above
            // play either way.
            if (this.IsDisplayed)
            {
                UIStatus.Show(messageStatusType, message);
            }
        }
        #endregion
    }
}
