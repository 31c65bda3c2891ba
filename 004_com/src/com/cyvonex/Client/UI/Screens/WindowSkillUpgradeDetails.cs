/*
 * Shows a popup describing a skill after it is upgraded: its icon, name and level, plus one row
 * per current modifier. Each row's value animates by counting up from zero. Show opens the window
 * through the GUI controller, rebuilds the modifier grid from a prefab, and starts one
 * IncrementNumber coroutine per row, each delayed a little more than the last. Focus enables the
 * child TweenColor components; unfocus disables and rewinds them along with the TweenScale. The
 * static Instance, set in Awake, is how other screens reach this popup.
 */
using System.Collections;
using System.Linq;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.UI;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{


    public class WindowSkillUpgradeDetails : BasePopupWindow
    {

        public override WindowType WindowType
        {
            get { return WindowType.WindowSkillUpgradeDetails; }
        }

        #region Members
        public UISprite SelectedSkillForUpgradeIcon;
        public UILabel SelectedSkillForUpgradeName;
        public UILabel SelectedSkillForUpgradeLevel;
        public UIGrid DynamicModsGridForUpgrade;
        public GameObject DynamicModPrefab;
        #endregion

        #region Fields
        /// <summary>
        /// Collected once in Awake, so components on modifier rows added later by Show are not in
        /// this array.
        /// </summary>
        TweenColor[] _tweenColors;
        TweenScale _tweenScale;
        #endregion

        /// <summary>
        /// Counts rows within a single Show call so each can get a longer delay. It is reset to
        /// zero after the loop.
        /// </summary>
        private int _modCount = 0;
        private static WindowSkillUpgradeDetails _instance;
        public static WindowSkillUpgradeDetails Instance
        {
            get
            {
                return _instance;
            }
        }



        #region Controller
        protected override void Awake()
        {
            base.Awake();
            _instance = this;
            _tweenColors = this.GetComponentsInChildren<TweenColor>();
            _tweenScale = this.GetComponentInChildren<TweenScale>();
        }

        public void Show(SkillDTO skill)
        {
            GameController.Instance.GUI.Show(WindowType.WindowSkillUpgradeDetails);
            SelectedSkillForUpgradeIcon.spriteName = skill.IconName;
            SelectedSkillForUpgradeName.text = skill.Name;
            SelectedSkillForUpgradeLevel.text = skill.CurrentLevel.ToString();

            // Clear and refresh
            NGUITools.DestroyChildren(DynamicModsGridForUpgrade.transform);
            if (skill.CurrentModifiers != null)
            {
                foreach (var mod in skill.CurrentModifiers)
                {
                    _modCount++;
                    // The display name comes from the Attribute.List entry whose key equals the
                    // modifier's name.
                    var modText = Attribute.List.FirstOrDefault(x => x.Key == mod.Name).Value.Name;

                    var go = NGUITools.AddChild(DynamicModsGridForUpgrade.gameObject, DynamicModPrefab);
                    var ctrl = go.GetComponent<ModifierDisplayController>();
                    ctrl.Initialize(modText.ToString(), mod.Value);
                    // The delay grows by 0.5s per row: the first row starts at 0.5s, the second at
                    // 1.0s, the third at 1.5s.
                    StartCoroutine(IncrementNumber(mod.Value, 0.5f * _modCount, ctrl.ModValue));
                    ctrl.ModValue.GetComponent<TweenColor>().enabled = true;
                }
                _modCount = 0;
                // Repositioned once, after all rows exist, so the grid lays them out together.
                DynamicModsGridForUpgrade.Reposition();
            }
            else { NGUITools.DestroyChildren(DynamicModsGridForUpgrade.transform); }
        }

        IEnumerator IncrementNumber(float targetValue, float delay, UILabel label)
        {
            // Wait for effect
            yield return new WaitForSeconds(delay);
            // The actual displayed value
            float _counterNum = 0;
            // Our number increment duration
            float durationInt = 0.5f;
            float durationFloat = 0.5f;
            // Split the target value by duration time and iterations number
            float ourDelta = (1.0f) / targetValue;
            float tmpInc = Time.fixedDeltaTime / ourDelta;
            // The step count comes from the fixed timestep. With 0.02s, 0.5 / 0.02 gives 25 steps.
            int iterations = Mathf.CeilToInt(durationInt / Time.fixedDeltaTime);
            float buffer = 0f;
            // The per-step increment. For a target of 10 over 25 steps it is 0.4.
            float scoreStep = targetValue / iterations;

            // Determine if the target value is float or int
            if (Mathf.Approximately(targetValue, Mathf.RoundToInt(targetValue)))
            {
                // The label starts at 3× scale and tweens back to its normal scale over the count
                // duration.
                Go.from(label.transform, durationInt, new GoTweenConfig()
                .scale(3f));
                // For a target of 10 with step 0.4, i runs 1, 1.4, … 10.2: 24 passes. The counter
                // reaches 9.6, which rounds to 10. Each pass waits 0.5/25 = 0.02s.
                for (float i = 1; i <= targetValue + 0.5f; i += scoreStep)
                {
                    _counterNum += scoreStep;
                    buffer += scoreStep;
                    int roundedValue = (int)System.Math.Round(_counterNum);
                    label.text = roundedValue.ToString();
                    yield return new WaitForSeconds(durationInt / iterations);
                }
                // A 0.01s tween delayed by the count duration puts the scale back to 1 after the
                // count-up.
                Go.to(label.transform, 0.01f, new GoTweenConfig()
               .setEaseType(GoEaseType.ExpoIn)
               .setDelay(durationInt)
               .scale(1f));

            }
            else
            {
                Go.from(label.transform, durationFloat, new GoTweenConfig()
                .scale(3f));
                // For a target of 2.5 with step 0.1, i runs 0 … 2.4, about 25 passes (float error
                // can shift this by one). The counter is rounded to one decimal each time.
                for (float i = 0; i <= targetValue - 0.05f; i += scoreStep)
                {
                    _counterNum += scoreStep;
                    buffer += scoreStep;
                    float roundedValue = (float)System.Math.Round(_counterNum, 1);
                    label.text = roundedValue.ToString();
                    yield return new WaitForSeconds(durationFloat / iterations);
                }
                Go.to(label.transform, 0.01f, new GoTweenConfig()
               .setEaseType(GoEaseType.ExpoIn)
               .setDelay(durationFloat)
               .scale(1f));
            }

            if (buffer < targetValue)
            {
                _counterNum += (targetValue - buffer);
            }
            // The exact target is written last, so the label ends on the true value whatever
            // rounding the steps produced.
            label.text = targetValue.ToString();
        }

        public override void OnFocused()
        {
            base.OnFocused();
            // Starts the color tweens each time the popup gains focus.
            foreach (var t in _tweenColors)
            {
                t.enabled = true;
            }

        }
        public override void OnUnfocused()
        {
            base.OnUnfocused();
            // Each tween is disabled and rewound to its beginning so the next focus replays it
            // from the start.
            foreach (var t in _tweenColors)
            {
                t.enabled = false;
                t.PlayForward();
                t.ResetToBeginning();
            }
            // The scale tween is rewound the same way.
            _tweenScale.PlayForward();
            _tweenScale.ResetToBeginning();

        }
        #endregion
    }
}
