/*
 * Runs the in-game window. On wake it creates a mobile HUD under itself and exposes the window
 * through a static instance. It keeps the HUD's gold and gem labels in line with the session
 * wallet. While enabled, it listens for rage-start and loot-collected events. A rage event plays
 * the player's rage effect for the event's duration, and collected gold or gems show the wallet
 * amount plus the amount picked up.
 */
using System.Collections;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.UI;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowInGame : BaseWindow
    {
        public GameObject HudDesktop;
        public GameObject HudMobile;
        public GameObject Joystick;
        
        public override WindowType WindowType
        {
            get { return WindowType.WindowInGame; }
        }

        public override bool? ShowTopMenuBar
        {
            get { return false; }
        }
        
        private GameObject _activeHud;

        [HideInInspector] public HUDController Hud;

        public static WindowInGame Instance { get; private set; }  
        
        protected override void Awake()
        {
            base.Awake();

            // Instance points to the window that woke most recently, so a later copy replaces it.
            Instance = this;

            if (_activeHud == null)
            {
                // Create the mobile HUD as a child, then reset its local position to zero and
                // scale to one so it sits at the window's origin.
                _activeHud = Instantiate(HudMobile, gameObject.transform);
                _activeHud.transform.localPosition = new Vector3(0, 0, 0);
                _activeHud.transform.localScale = new Vector3(1, 1, 1);
            }

            // Hud is read by the focus and event handlers, so Awake must run before any of them.
            Hud = _activeHud.GetComponent<HUDController>();
        }

        private void OnEnable()
        {
            // These are paired with the unsubscriptions in OnDisable, so the handlers run only
            // while the window is enabled.
            EventManager.Subscribe(Shared.Events.HookType.RageStarted, RageStarted);
            EventManager.Subscribe(Shared.Events.HookType.LootItemCollected, LootItemCollected);
        }

        private void OnDisable()
        {
            EventManager.Unsubscribe(Shared.Events.HookType.RageStarted, RageStarted);
            EventManager.Unsubscribe(Shared.Events.HookType.LootItemCollected, LootItemCollected);
        }

        public override void OnFocused()
        {
            base.OnFocused();
            
            Hud.GoldAmountLabel.text = LobbyAPI.Instance.SessionData.Wallet[Currency.Gold.ToString()].ToString();
            Hud.GemsAmountLabel.text = LobbyAPI.Instance.SessionData.Wallet[Currency.Gem.ToString()].ToString();

        }

        public override void OnUnfocused()
        {
            base.OnUnfocused();
            
            // Stop the low-health tween while another window has focus.
            Hud.LowHealthTweener.enabled = false;
            
            Hud.GoldAmountLabel.text = LobbyAPI.Instance.SessionData.Wallet[Currency.Gold.ToString()].ToString();
            Hud.GemsAmountLabel.text = LobbyAPI.Instance.SessionData.Wallet[Currency.Gem.ToString()].ToString();
        
        }
        
        private void RageStarted(BaseEventArgs args)
        {
            // Each rage event starts its own coroutine, and the cast expects RageStartedEventArgs.
            StartCoroutine(DoProcessRage(((RageStartedEventArgs) args).Duration));
        }
        
        private void LootItemCollected(BaseEventArgs args)
        {
            var lootArgs = args as LootItemCollectedEventArgs;

            if (lootArgs.Item.Category == Shared.Types.Items.ItemCategory.Currency && lootArgs.Item.Currency == Currency.Gold)
            {
                // This shows a predicted total without changing the wallet. For example, a wallet
                // of 120 gold plus 30 collected shows 150.
                Hud.GoldAmountLabel.text =  (LobbyAPI.Instance.SessionData.Wallet[Currency.Gold.ToString()] + lootArgs.Item.AmountToCollect).ToString();

            }
            else if (lootArgs.Item.Category == Shared.Types.Items.ItemCategory.Currency && lootArgs.Item.Currency == Currency.Gem)
            {
                Hud.GemsAmountLabel.text = (LobbyAPI.Instance.SessionData.Wallet[Currency.Gem.ToString()] + lootArgs.Item.AmountToCollect).ToString();
            }
        }
        
        /// <summary>
        /// Plays the rage effect, waits the given seconds of scaled game time, then stops it.
        /// </summary>
        private IEnumerator DoProcessRage(float duration)
        {
            GameController.Instance.Player.PlayRageEffect();
            
            yield return new WaitForSeconds(duration);
            
            GameController.Instance.Player.StopRageEffect();
        }
    }
}
