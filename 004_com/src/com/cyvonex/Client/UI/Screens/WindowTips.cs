/*
 * Runs the loading screen for a level. When shown, it resets the progress bar and hides the tip;
 * when focused, it picks a random tip and fades it in. Show stores the level data, opens the
 * window, and starts preparing the level in the GUI callback. While that runs, Update polls the
 * asset bundle load progress every frame. On success the window hides itself and the in-game view
 * is shown. Update relies on _levelPlayData already being set whenever _levelLoadStarted is true.
 */
using com.cyvonex.Client.AssetBundles;
using com.cyvonex.Shared.UI;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowTips : BaseWindow
    {
        #region Screen elements
        public UILabel Tip;
        public UISlider Progress;
        #endregion

        #region Tips
        /// <summary>
        /// Holds the highest progress shown so far, so the bar only ever moves forward.
        /// </summary>
        private float _lastProgress;
        private float _newProgress;
        /// <summary>
        /// Gates the polling in Update. It is cleared in OnShowBegin and set only inside Show's
        /// callback, after _levelPlayData has been stored.
        /// </summary>
        private bool _levelLoadStarted;
        private LevelPlayDataDTO _levelPlayData;
        private System.Collections.Generic.List<string> _tipsList = new System.Collections.Generic.List<string>()
        {
            "Some enemies decrease your speed",
            "Some enemies can stun you for few seconds",
            "Make as many hits as you can to activate Rage mode",
            "While you are in the Rage mode, damage and speed are increased",
            "Login daily to get free rewards",
            "Some enemies are spawners",
            "Hard mode gives you more XP points and better rewards!",
            "You can find gems somewhere in the level",
            "Use potions to refill Hitpoints or Mana",
            "Some enemies are healers"
        };
        #endregion

        #region Instance
        static WindowTips _instance = null;
        #endregion

        #region BaseWindow
        public override WindowType WindowType => WindowType.WindowTips;
        public override bool? ShowTopMenuBar => false;
        #endregion

        #region Instance
        public static WindowTips Instance => _instance;
        #endregion

        #region Unity
        protected override void Awake()
        {
            base.Awake();
            _instance = this;
        }

        public override void OnShowBegin()
        {
            base.OnShowBegin();
            _levelLoadStarted = false;
            _lastProgress = 0f;
            Progress.value = 0f;
            // The tip starts fully transparent so that the tween in OnFocused can fade it in from
            // zero.
            Tip.alpha = 0f;
            Tip.text = string.Empty;
        }

        public override void OnFocused()
        {
            base.OnFocused();
            // The integer overload of Random.Range excludes its upper bound, so with ten tips the
            // index is 0 to 9.
            Tip.text = _tipsList[UnityEngine.Random.Range(0, _tipsList.Count)];
            // Fades the tip's alpha from 0 to 1 over half a second.
            Go.to(Tip, 0.5f, new GoTweenConfig()
                .floatProp("alpha", 1f));
        }

        private void Update()
        {
            if (IsDisplayed && _levelLoadStarted)
            {
                _newProgress = AssetBundleManager.GetLoadProgressForScene(_levelPlayData.Level.SceneToLoad, _levelPlayData.Level.SceneBundleName);
                // Only a rise is accepted: if the readings go 0.4 and then 0.3, the bar stays at
                // 0.4.
                if (_newProgress > _lastProgress)
                {
                    _lastProgress = _newProgress;
                    Progress.value = _lastProgress;
                }
            }
        }
        #endregion

        #region Public
        public void Show(LevelPlayDataDTO level)
        {
            // Stored before the window opens, because Update reads it as soon as _levelLoadStarted
            // becomes true.
            _levelPlayData = level;
            GameController.Instance.GUI.Show(this.WindowType, () =>
            {
                GameController.Instance.DisableDefaultAmbient();
                _levelLoadStarted = true;
                // The continuation receives whether preparation succeeded.
                BaseGameMode.Instance.PrepareLevel(level).Then((bool success) =>
                {
                    if (success)
                    {
                        GameController.Instance.GUI.Hide(WindowType);
                        GameController.Instance.WindowInGameShow();
                    }
                    else
                    {
                        // On failure the window stays open and _levelLoadStarted stays true, so
                        // Update keeps polling.
                        UnityEngine.Debug.Log("Level cannot be loaded due to unexpected bug.");
                    }
                });
            });
        }
        #endregion
    }
}
