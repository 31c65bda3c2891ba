/*
 * Shows the results screen after a level. Show must run first: it stores the completed level data,
 * resets the labels and stars, rebuilds reward items, sets the XP labels and slider, disables
 * player input and asks the GUI to display the window. OnFocused reads that data and runs
 * staggered tweens for the XP bar, clear time, damage counters, stars and rewards, and it starts
 * saving play data. Either outcome of the save sets _playDataSaved. Hide starts a coroutine that
 * waits for that flag, masking the UI meanwhile, and then returns to the map.
 */
namespace com.cyvonex.Client.UI.Screens
{
    using System.Collections;
    using System.Collections.Generic;
    using com.cyvonex.Client.Components;
    using com.cyvonex.Client.Events.EventArgs.GamePlay;
    using com.cyvonex.Client.Pooling;
    using com.cyvonex.Client.ServerAPI;
    using com.cyvonex.Client.Utilities;
    using com.cyvonex.Shared.DTO.GamePlay;
    using com.cyvonex.Shared.RequestResults.GamePlay;
    using com.cyvonex.Shared.UI;
    using UnityEngine;

    public class WindowLevelResults : BaseWindow
    {
        public UILabel CurrentXPLevel;
        public UILabel NextXPLevel;
        public UISlider XPSlider;
        public UILabel CurrentXP;
        public UILabel NextLvlXP;
        public UILabel ClearTimeLbl, TotalDamageMadeLbl, TotalDamageReceivedLbl;
        public UIGrid StarsGrid;
        public UIGrid RewardsGrid;
        public GameObject RewardItemPrefab;
        public string ActiveStarSpriteName;

        /// <summary>
        /// Set in Awake, so Instance is null until a results window has awakened; the last one to
        /// awaken wins.
        /// </summary>
        private static WindowLevelResults _instance;
        private LevelPlayDataDTO _completedLevelData;
        private List<RewardItemController> _rewardObjects;
        private UISprite[] _starSprites;
        /// <summary>
        /// Set true by both the success and failure branches of the save; ProcessBackToMap waits on
        /// it and then clears it for the next results screen.
        /// </summary>
        private bool _playDataSaved;

        public WindowLevelResults()
        {
        }

        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowLevelResults;
            }
        }

        public override bool? ShowTopMenuBar
        {
            get
            {
                return false;
            }
        }

        public static WindowLevelResults Instance
        {
            get
            {
                return _instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            _instance = this;
            // Star sprites are collected once; WaitAndShowStars indexes them by stars won, so a
            // star count must not exceed the number of sprites found here.
            this._starSprites = this.StarsGrid.GetComponentsInChildren<UISprite>();
        }

        public void Show(LevelPlayDataDTO completedLevelData)
        {
            _completedLevelData = completedLevelData;

            var playerData = LobbyAPI.Instance.SessionData;

            this.ClearTimeLbl.text = "0m 00s";
            this.TotalDamageMadeLbl.text = "0";
            this.TotalDamageReceivedLbl.text = "0";

            // Clears reward items left from an earlier Show, so repeated results screens do not
            // pile up.
            NGUITools.DestroyChildren(this.RewardsGrid.transform);

            this.XPSlider.value = 0f;

            this.CurrentXPLevel.text = playerData.ExperienceLevel.ToString();
            for (int i = 0; i < _starSprites.Length; i++)
            {
                // Black marks every star as unearned; WaitAndShowStars turns the earned ones
                // white.
                this._starSprites[i].color = Color.black;
            }

            this._rewardObjects = new List<RewardItemController>();
            foreach (var reward in completedLevelData.RewardsToWinOnCompletion)
            {
                var rewardObject = NGUITools.AddChild(this.RewardsGrid.gameObject, this.RewardItemPrefab);
                var reawardController = rewardObject.GetComponent<RewardItemController>();
                // A prefab instance without a controller stays in the grid but is neither
                // initialized nor animated.
                if (reawardController == null)
                {
                    continue;
                }

                reawardController.Initialize(reward);
                this._rewardObjects.Add(reawardController);
            }

            this.RewardsGrid.Reposition();

            // When points are still under the next target, the labels read level and level+1.
            // Otherwise they shift back one: with level 5, points 1200 and target 1000, they show
            // 4 and 5 and the slider is full.
            if (playerData.NextLevelTargetPoints > playerData.ExperiencePoints)
            {
                this.NextXPLevel.text = (playerData.ExperienceLevel + 1).ToString();
            }
            else
            {
                this.CurrentXPLevel.text = (playerData.ExperienceLevel - 1).ToString();
                this.NextXPLevel.text = playerData.ExperienceLevel.ToString();
                this.XPSlider.value = 1 * 1;
            }

            this.CurrentXP.text = playerData.ExperiencePoints.ToString();
            this.NextLvlXP.text = playerData.NextLevelTargetPoints.ToString();

            // Input is disabled before the window is shown, so the player cannot act behind the
            // results screen.
            GameController.Instance.Player.DisableInput();
            GameController.Instance.GUI.Show(WindowType.WindowLevelResults);
        }

        private void WaitAndShowStars(float time, int starsWon)
        {
            // Each star tweens from a -72 degree tilt and scale 2 back to its current pose; the
            // delay is 0.5 + 0.5*i, so stars start at 0.5, 1.0 and 1.5 seconds.
            float timer = 0.5f;
            for (int i = 0; i < starsWon; i++)
            {
                _starSprites[i].color = Color.white;
                _starSprites[i].spriteName = ActiveStarSpriteName.Trim();
                Go.from(_starSprites[i].transform, 1f,
                    new GoTweenConfig().setDelay(timer + timer * i)
                    .setEaseType(GoEaseType.ElasticOut)
                    .eulerAngles(new Vector3(0f, 0f, -72), false)
                    .scale(2f));
            }
        }

        private void WaitAndShowRewards(float time, List<RewardItemController> rewardObjects)
        {
            // The delay is time + 0.2*i; with time 1.5 the rewards start at 1.5, 1.7, 1.9 and so
            // on, each popping in from scale 1.4.
            float timer = 0.2f;
            for (int i = 0; i < rewardObjects.Count; i++)
            {
                Go.from(rewardObjects[i].transform, 1f,
                    new GoTweenConfig().setDelay(timer * i + time)
                    .setEaseType(GoEaseType.ElasticOut)
                    .scale(1.4f));
            }
        }

        public void LevelUp()
        {
            GameController.Instance.GameAudio.PlayUILevelUpSound();
            // The pooled level-up effect spawns just beside the next-level label and is handed
            // back to the pool with a despawn delay of 3.
            GameObject levelUp = PoolController.Instance.Pools[PoolType.UI].Spawn("LevelUpWIN", this.NextXPLevel.transform.position + new Vector3(0.1f, 0f, -1f), Quaternion.identity);
            PoolController.Instance.Pools[PoolType.UI].Despawn(levelUp, 3);
        }

        private void IncrementNumber(float value, float delay, UILabel label)
        {
            float timer = 0.5f;

            // The final value appears at once. From delay to delay+0.5 it tweens from scale 1.5 to
            // its current scale, and then to scale 1 over the next 0.5; with delay 1.5 that is 1.5
            // to 2.0, then 2.0 to 2.5.
            label.text = value.ToString();
            Go.from(label.transform, timer,
              new GoTweenConfig().setDelay(delay).scale(1.5f));
            Go.to(label.transform, .5f,
               new GoTweenConfig().setEaseType(GoEaseType.ExpoIn)
              .setDelay(timer + delay)
              .scale(1f));
        }

        private void TimeCounter(int Minutes, int Seconds, float delay)
        {
            float timer = 0.5f;
            // Seconds are not zero-padded, so 2 minutes 5 seconds reads "2m 5s", unlike the "0m
            // 00s" placeholder set in Show.
            this.ClearTimeLbl.text = Minutes + "m " + Seconds + "s";
            Go.from(ClearTimeLbl.transform, timer, new GoTweenConfig().setDelay(delay).scale(1.5f));
            Go.to(this.ClearTimeLbl.transform, timer, new GoTweenConfig().setEaseType(GoEaseType.ExpoIn).setDelay(timer + delay).scale(1f));
        }

        public override void OnFocused()
        {
            base.OnFocused();

            var sessionData = LobbyAPI.Instance.SessionData;

            // The slider animates, and a level-up can fire, only while points are below the next
            // target; otherwise Show has already filled the slider.
            if (sessionData.NextLevelTargetPoints > sessionData.ExperiencePoints)
            {
                // Subtracts this run's XP gain to get the points held before the level. With 1200
                // points, 300 gained and a current-level target of 1000, 900 < 1000, so the target
                // was crossed during this run.
                if (sessionData.ExperiencePoints - _completedLevelData.TotalXPGained < sessionData.UpgradeData[sessionData.ExperienceLevel].TargetXpPoints)
                {
                    this.LevelUp();
                }

                // Tweens the slider to the points-to-target ratio, for example 450 / 1000 = 0.45.
                Go.to(this.XPSlider, .75f, new GoTweenConfig().floatProp("value", (float)sessionData.ExperiencePoints / sessionData.NextLevelTargetPoints, false).setEaseType(GoEaseType.ExpoIn).setDelay(.1f));
            }

            // Delays stagger the reveal: clear time at 1, damage made at 1.5, damage received at
            // 2.5, with rewards also starting at 1.5.
            this.TimeCounter(_completedLevelData.TimeElapsed.Minutes, _completedLevelData.TimeElapsed.Seconds, 1);
            this.IncrementNumber((int)_completedLevelData.TotalDamageMade, 1.5f, TotalDamageMadeLbl);
            this.IncrementNumber((int)_completedLevelData.TotalDamageReceived, 2.5f, TotalDamageReceivedLbl);
            this.WaitAndShowStars(3.0f, _completedLevelData.Stars);

            if (this._rewardObjects != null && this._rewardObjects.Count > 0)
            {
                this.WaitAndShowRewards(1.5f, _rewardObjects);
            }

            // The save starts on every focus. Both branches set the flag so Hide can continue; a
            // failure adds an error message.
            BaseGameMode.Instance.SavePlayData(true).Then((TryPlayDataSaveResult saveResult) =>
            {
                _playDataSaved = true;
            }).Catch(ex =>
            {
                UIStatus.Show(UIStatusType.Error, "Saving data failed. Sorry for inconvenience.");
                _playDataSaved = true;
            });
        }

        public override void Hide()
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
            // The level data and reward list are dropped before the coroutine starts; the next
            // Show sets them again.
            _completedLevelData = null;
            _rewardObjects = null;

            StartCoroutine(this.ProcessBackToMap());
        }

        IEnumerator ProcessBackToMap()
        {
            // The mask appears only when the save is still pending; the loop below checks the flag
            // every 0.2 seconds.
            if (!_playDataSaved)
            {
                GameController.Instance.UIMask.Show("Saving data. Please wait...");
            }

            while (!_playDataSaved)
            {
                yield return new WaitForSeconds(0.2f);
            }

            GameController.Instance.UIMask.Hide();
            // The flag is reset so the next results screen waits for its own save.
            _playDataSaved = false;

            base.Hide();
            GameController.Instance.BackToMap();
        }
    }
}
