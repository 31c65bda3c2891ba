/*
 * Revive countdown shown when the player dies. OnShowBegin shows the revive cost and balance,
 * empties the timer fill and enables the tweener. OnFocused starts the countdown from
 * TimerDuration. Update fills the sprite with the elapsed fraction, and when time runs out it
 * saves play data and returns to the map. Pressing revive stops the countdown and, if time
 * remains, asks the campaign mode to revive. ProcessReviveRequested swaps windows on approval; any
 * refusal shows a message and resumes the countdown from the time that was left.
 */
namespace com.cyvonex.Client.UI.Screens
{
    using com.cyvonex.Client.Components;
    using com.cyvonex.Client.Events.EventArgs.GamePlay;
    using com.cyvonex.Client.ServerAPI;
    using com.cyvonex.Shared.Types.GamePlay;
    using com.cyvonex.Shared.UI;
    using UnityEngine;

    public class WindowPlayerRevive : BaseWindow
    {
        public UISprite TimerSprite;

        /// <summary>
        /// Gates Update: cleared by a revive press, by expiry and by unfocus, and set again when a
        /// revive request is refused.
        /// </summary>
        private bool _startTimer = false;

        /// <summary>
        /// Seconds remaining. It is reset only on focus, so a countdown resumed after a refusal
        /// continues from where it stopped.
        /// </summary>
        private float _timeLeft;
        public float TimerDuration = 5;
        public UITweener Tweener;
        public UISprite Timer;
        public UILabel CostLabel;
        public UILabel CurrencyBalance;
        private Transform _sound;

        public WindowPlayerRevive()
        {
        }
        
        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowPlayerRevive;
            }
        }
        
        public override bool? ShowTopMenuBar
        {
            get
            {
                return false;
            }
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();

            this.SetReviveCost();
            this.TimerSprite.fillAmount = 0;
            Timer.transform.localScale = Vector3.one;
            this.Tweener.enabled = true;


        }

        public override void OnFocused()
        {
            this._startTimer = true;
            this._timeLeft = this.TimerDuration;
        }

        public override void OnUnfocused()
        {
            this._startTimer = false;
            this.Tweener.enabled = false;
            this.TimerSprite.fillAmount = 0;
        }

        private void SetReviveCost()
        {
            // BaseGameMode.Instance must be a CampaignGameMode here, or the cast throws.
            var cost = ((CampaignGameMode)BaseGameMode.Instance).GetReviveCost();

            this.CostLabel.text = cost.Amount.ToString();
            // The balance is looked up in the wallet by the currency's name string.
            this.CurrencyBalance.text = LobbyAPI.Instance.SessionData.Wallet[cost.Currency.ToString()].ToString();
        }

        public void OnPlayerRevive()
        {
            this._startTimer = false;

            // After expiry the press only clears the flag, which is already false.
            if (this._timeLeft > 0)
            {
                ((CampaignGameMode)BaseGameMode.Instance).Revive();
            }
        }

        public void ProcessReviveRequested(ReviveRequestedEventArgs args)
        {
            if (args.Status == ReviveRequestStatus.Approved)
            {
                GameController.Instance.WindowInGameShow();
                GameController.Instance.WindowReviveHide();
                GameController.Instance.Player.Revive();
            }
            else if (args.Status == ReviveRequestStatus.MaxRevivesUsed)
            {
                UIStatus.Show(UIStatusType.Error, "You have reached revive limit.");
                this._startTimer = true;
            }
            else if (args.Status == ReviveRequestStatus.NotEnoughMoney)
            {
                UIStatus.Show(UIStatusType.Error, "Not enough lives to revive.");
                this._startTimer = true;
            }
            else
            {
                UIStatus.Show(UIStatusType.Error, "General failure. Sorry for inconvenience.");
                this._startTimer = true;
            }
        }

        void Update()
        {
            if (!this._startTimer)
            {
                return;
            }

            this._timeLeft -= Time.deltaTime;

            if (this._timeLeft > 0)
            {
                // Fill is the elapsed fraction; with a duration of 5 and 2 seconds left, 1 - 2/5 =
                // 0.6.
                float progressSpan = 1 - this._timeLeft / this.TimerDuration;
                this.TimerSprite.fillAmount = progressSpan;
            }
            else
            {
                // The flag is cleared first so the save and return run only once, not on every
                // following frame.
                this._startTimer = false;
                GameController.Instance.UIMask.Show("Saving data...");
                BaseGameMode.Instance.SavePlayData(false).Then((Shared.RequestResults.GamePlay.TryPlayDataSaveResult result) =>
                {
                    GameController.Instance.BackToMap();
                    TimerSprite.fillAmount = 0;
                    // Both outcomes go back to the map, reset the fill, hide the window and remove
                    // the mask; a failure also shows an error.
                    Hide();
                    GameController.Instance.UIMask.Hide();
                }).Catch(ex =>
                {
                    UIStatus.Show(UIStatusType.Error, "Saving data failed. Sorry for inconvenience.");
                    GameController.Instance.BackToMap();
                    TimerSprite.fillAmount = 0;
                    Hide();
                    GameController.Instance.UIMask.Hide();
                });
            }
        }
    }
}
