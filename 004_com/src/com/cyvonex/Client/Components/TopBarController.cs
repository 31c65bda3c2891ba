/*
 * Shows the player's four currency balances and slides the bar between a hidden and a shown
 * position with GoKit tweens. Awake takes the starting local position as hidden and places the
 * shown position 130 units lower; both tween configs are built once and reused. Labels are all
 * refreshed on session load or update, or one at a time after a successful balance change, always
 * reading the wallet by the currency's enum name.
 */
using System.Globalization;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Client.Events.EventArgs.Wallet;
using com.cyvonex.Shared.DTO.GamePlay;

namespace com.cyvonex.Client.Components
{
    /// <summary>
    /// Manages objects in game top bar
    /// </summary>
    public class TopBarController : UnityEngine.MonoBehaviour
    {

        // Structure
        
        private GoTweenConfig _showConfig, _hideConfig;
        
        /// <summary>
        /// Both positions are set once in Awake and never change afterwards.
        /// </summary>
        private UnityEngine.Vector3 _hiddenVector3, _shownVector3;

        /// <summary>
        /// Seconds used by both the show and hide tweens.
        /// </summary>
        private float _tweenDuration = 0.8f;
    
        // Public Field
        public bool IsDisplayed { get; private set; }
       
        public UILabel SoulsLabel;
        public UILabel GoldLabel;
        public UILabel EnergyLabel;
        public UILabel LivesLabel;

        /// <summary>
        /// Awake is called before the first frame update
        /// </summary>
        void Awake()
        {
            // For a bar starting at local y 400, the shown position is y 270; x and z stay the
            // same.
            float valueToPositionWidget = 130;
            
            _hiddenVector3 = gameObject.transform.localPosition;
            _shownVector3 = new UnityEngine.Vector3(_hiddenVector3.x, _hiddenVector3.y - valueToPositionWidget, _hiddenVector3.z);

            _showConfig = new GoTweenConfig()
                .localPosition(_shownVector3)
                .setEaseType(GoEaseType.ExpoInOut);
        
            _hideConfig = new GoTweenConfig()
                .localPosition(_hiddenVector3)
                .setEaseType(GoEaseType.ExpoInOut);
            
            
        }
        
        public void ProcessSessionDataUpdated(SessionUpdatedEventArgs args)
        {
            // The update handler reads the current LobbyAPI session data, while the load handler
            // below uses the data carried in its event args.
            InGamePlayerDTO playerData = LobbyAPI.Instance.SessionData;

            GoldLabel.text = playerData.Wallet[Currency.Gold.ToString()].ToString(CultureInfo.InvariantCulture);
            SoulsLabel.text = playerData.Wallet[Currency.Gem.ToString()].ToString(CultureInfo.InvariantCulture);
            EnergyLabel.text = playerData.Wallet[Currency.Energy.ToString()].ToString(CultureInfo.InvariantCulture);
            LivesLabel.text = playerData.Wallet[Currency.Life.ToString()].ToString(CultureInfo.InvariantCulture);
        }
        
        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            InGamePlayerDTO playerData = args.SessionData;

            GoldLabel.text = playerData.Wallet[Currency.Gold.ToString()].ToString(CultureInfo.InvariantCulture);
            SoulsLabel.text = playerData.Wallet[Currency.Gem.ToString()].ToString(CultureInfo.InvariantCulture);
            EnergyLabel.text = playerData.Wallet[Currency.Energy.ToString()].ToString(CultureInfo.InvariantCulture);
            LivesLabel.text = playerData.Wallet[Currency.Life.ToString()].ToString(CultureInfo.InvariantCulture);
        }
        

        /// <summary>
        /// Listens for event that a player has spent any currency in the shop.
        /// Refreshes the label of the currency that got updated.
        /// </summary>
        /// <param name="args"></param>
        public void ProcessBalanceChanged(BalanceChangeEventArgs args)
        {
            // Failed requests leave every label unchanged.
            if (args.Status != RequestStatus.Success)
            {
                return;   
            }
            
            // Refresh player balance UI after item purchased
            switch (args.Currency)
            {
                case Currency.Gold:
                    float gold = LobbyAPI.Instance.SessionData.Wallet[Currency.Gold.ToString()];
                    GoldLabel.text = gold.ToString(CultureInfo.InvariantCulture);
                    break;
                case Currency.Gem:
                    float souls = LobbyAPI.Instance.SessionData.Wallet[Currency.Gem.ToString()];
                    SoulsLabel.text = souls.ToString(CultureInfo.InvariantCulture);
                    break;
                case Currency.Energy:
                    float energy = LobbyAPI.Instance.SessionData.Wallet[Currency.Energy.ToString()];
                    EnergyLabel.text = energy.ToString(CultureInfo.InvariantCulture);
                    break;
                case Currency.Life:
                    float lives = LobbyAPI.Instance.SessionData.Wallet[Currency.Life.ToString()];
                    LivesLabel.text = lives.ToString(CultureInfo.InvariantCulture);
                    break;
                // Any other currency has no label, so nothing is refreshed.
                default:
                    break;
            }

        }

        public void Show()
        {

            // IsDisplayed turns true only when the tween finishes, and every completed show also
            // calls ClaimAllRewards.
            Go.to(gameObject.transform, _tweenDuration, _showConfig).setOnCompleteHandler(t =>
            {
                LobbyAPI.Instance.ClaimAllRewards();
                IsDisplayed = true;
            });
        }

        public void Hide()
        {
            // IsDisplayed keeps its old value until the hide tween completes.
            Go.to(gameObject.transform, _tweenDuration, _hideConfig).setOnCompleteHandler(t => IsDisplayed = false);
        }
    }
}
