/*
 * Popup that shows an ability's upgrade details. Show opens the window through the GUI controller,
 * fills the icon, name and level labels, and rebuilds the modifier grid from a prefab. For learned
 * abilities above level 0, values count up from zero in coroutines started at staggered delays.
 * Otherwise the values are written as plain text. Awake caches the child tweens. Focus changes
 * enable them or disable and rewind them, so each showing replays its effects from the start.
 */
using System.Collections;
using System.Linq;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.UI;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowAbilityUpgradeDetails : BasePopupWindow
    {
        public UISprite SelectedAbilityForUpgradeIcon;
        public UILabel SelectedAbilityForUpgradeName;
        public UILabel SelectedAbilityForUpgradeLevel;
        public UILabel SelectedManacostValue;
        public UILabel SelectedManacostForUpgradeNextLvl;

        public UILabel SelectedAbilityForUpgradeCooldownLbl;
        public UILabel SelectedAbilityForUpgradeDurationLbl;
        public UILabel SelectedAbilityForUpgradeCooldownNextLvlLbl;
        public UILabel SelectedAbilityForUpgradeDurationNextLvlLbl;
        public UILabel SelectedAbilityForUpgradeDynamicModsNextLvlLbl;

        public UIGrid DynamicModsGridForUpgrade;
        public UILabel DynamicModsGridForUpgradeLabel;
        public GameObject DynamicModPrefab;

        /// <summary>
        /// These are filled once in Awake. OnFocused enables the colour and alpha tweens.
        /// OnUnfocused disables and rewinds them, and it also rewinds the scale tween.
        /// </summary>
        private TweenColor[] _tweenColors;
        private TweenScale _tweenScale;
        private TweenAlpha[] _tweenAlpha;

        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowAbilityUpgradeDetails;
            }
        }

        /// <summary>
        /// Assigned in Awake, so it is null until a window has woken. The most recently woken
        /// window replaces any earlier one.
        /// </summary>
        static WindowAbilityUpgradeDetails _instance;
        public static WindowAbilityUpgradeDetails Instance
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
            //Caches components
            _tweenColors = GetComponentsInChildren<TweenColor>();
            _tweenAlpha = GetComponentsInChildren<TweenAlpha>();
            _tweenScale = GetComponentInChildren<TweenScale>();
            // Each alpha tween is played forward and then reset to its beginning, so it rests at
            // its start values until the window is focused.
            foreach (var ta in _tweenAlpha)
            {
                ta.enabled = true;
                ta.PlayForward();
                ta.ResetToBeginning();
            }
        }

        public void Show(Shared.DTO.Player.AbilityDTO ability)
        {
            GameController.Instance.GUI.Show(WindowType.WindowAbilityUpgradeDetails);

            SelectedAbilityForUpgradeIcon.spriteName = ability.IconName;
            SelectedAbilityForUpgradeName.text = ability.Name;
            // The label shows the level the upgrade leads to. For example, CurrentLevel 2 is
            // displayed as "3".
            SelectedAbilityForUpgradeLevel.text = (ability.CurrentLevel + 1).ToString();
            // Rows from the previous ability are cleared before either branch adds new ones.
            NGUITools.DestroyChildren(DynamicModsGridForUpgrade.transform);
            var manacostDifference = ability.NextManaCost - ability.CurrentManaCost;
            var cooldownDifference = ability.NextCooldown - ability.CurrentCooldown;
            // Only a learned ability above level 0 gets the animated count-up. Every other case
            // writes the values directly.
            if (ability.IsLearned && ability.CurrentLevel > 0)
            {
                // The delays stagger the animations: mana cost at 0.35 s, cooldown at 0.65 s,
                // duration at 1.0 s, and each modifier at 1.35 s.
                StartCoroutine(IncrementNumber(ability.CurrentManaCost, 0.35f, SelectedManacostValue));
                StartCoroutine(IncrementNumber(ability.CurrentCooldown, 0.65f, SelectedAbilityForUpgradeCooldownLbl));
                StartCoroutine(IncrementNumber(ability.CurrentDuration, 1.0f, SelectedAbilityForUpgradeDurationLbl));

                if (ability.CurrentModifiers != null)
                {
                    foreach (var mod in ability.CurrentModifiers)
                    {
                        // The display name is taken from the Attribute.List entry whose Key equals
                        // the modifier's Name.
                        string modName = com.cyvonex.Core.Entities.Attribute.List.FirstOrDefault(x => x.Key == mod.Name).Value.Name;
                        var modElement = NGUITools.AddChild(DynamicModsGridForUpgrade.gameObject, DynamicModPrefab);
                        var item = modElement.GetComponent<ModifierDisplayController>();
                        item.Initialize(modName.ToString(), mod.Value);
                        // The row is first initialised with the final value, then its label is
                        // overwritten as it counts up to that same value.
                        StartCoroutine(IncrementNumber(mod.Value, 1.35f, item.ModValue));
                        item.ModValue.GetComponent<TweenColor>().enabled = true;
                    }
                    DynamicModsGridForUpgrade.Reposition();
                }
                else
                {
                    NGUITools.DestroyChildren(DynamicModsGridForUpgrade.transform);
                }
            }
            else
            {
                // Without the animation, current values are written as text, and the next-level
                // cooldown and duration labels are blanked. This branch labels modifiers with
                // their raw Name rather than the Attribute.List name.
                SelectedManacostValue.text = ability.CurrentManaCost.ToString();

                SelectedAbilityForUpgradeCooldownLbl.text = ability.CurrentCooldown.ToString();
                SelectedAbilityForUpgradeDurationLbl.text = ability.CurrentDuration.ToString();
                SelectedAbilityForUpgradeCooldownNextLvlLbl.text = null;
                SelectedAbilityForUpgradeDurationNextLvlLbl.text = null;
                if (ability.CurrentModifiers != null)
                {
                    foreach (var mod in ability.CurrentModifiers)
                    {
                        var upgradeGridModUIElement = NGUITools.AddChild(DynamicModsGridForUpgrade.gameObject, DynamicModPrefab);
                        var modController = upgradeGridModUIElement.GetComponent<ModifierDisplayController>();
                        var modValue = mod.Value.ToString();
                        modController.Initialize(mod.Name.ToString(), modValue);
                        modController.ModValue.GetComponent<TweenColor>().enabled = true;
                    }
                    DynamicModsGridForUpgrade.Reposition();
                }
                else
                {
                    NGUITools.DestroyChildren(DynamicModsGridForUpgrade.transform);
                }
            }
        }

        /// <summary>
        /// Waits for the delay, then steps the label from 0 to targetValue over about 0.5 s. The
        /// number of steps is ceil(0.5 / fixedDeltaTime). For example, with fixedDeltaTime 0.02
        /// there are 25 steps; for a target of 10 each step adds 0.4 and waits 0.02 s.
        /// </summary>
        IEnumerator IncrementNumber(float targetValue, float delay, UILabel label)
        {
            yield return new WaitForSeconds(delay);
            float _counterNum = 0;
            float durationInt = 0.5f;
            float durationFloat = 0.5f;
            float ourDelta = 1 / targetValue;

            float tmpInc = Time.fixedDeltaTime / ourDelta;

            int iterations = Mathf.CeilToInt(durationInt / Time.fixedDeltaTime);
            float buffer = 0;
            float scoreStep = targetValue / iterations;
            // A whole-number target is shown as rounded integers; any other target is shown to one
            // decimal place. For example, 10 counts 0, 1, 2 … 10 and 2.5 counts 0.1, 0.2 … 2.5.
            if (Mathf.Approximately(targetValue, Mathf.RoundToInt(targetValue)))
            {
                // The label starts at 3× scale and shrinks to normal over the count. The Go.to
                // after the loop snaps it back to scale 1 after a further 0.5 s delay.
                Go.from(label.transform, durationInt, new GoTweenConfig().scale(3));
                for (float i = 1; i <= targetValue + .5f; i += scoreStep)
                {
                    _counterNum += scoreStep;
                    buffer += scoreStep;
                    int roundedValue = (int)System.Math.Round(_counterNum);
                    label.text = roundedValue.ToString();
                    yield return new WaitForSeconds(durationInt / iterations);
                }
                Go.to(label.transform, 0.01f, new GoTweenConfig()
                    .setEaseType(GoEaseType.ExpoIn)
                    .setDelay(durationInt)
                    .scale(1));

            }
            else
            {
                //Float
                Go.from(label.transform, durationFloat, new GoTweenConfig().scale(3));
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
                    .scale(1));
            }
            if (buffer < targetValue)
            {
                _counterNum += targetValue - buffer;
            }
            // The exact target is always written last, so any drift from adding float steps never
            // stays visible.
            label.text = targetValue.ToString();
        }

        public override void OnFocused()
        {
            base.OnFocused();
            foreach (var tc in _tweenColors)
            {
                tc.enabled = true;
            }
            foreach (var ta in _tweenAlpha)
            {
                ta.enabled = true;
            }
        }

        /// <summary>
        /// Disabling and rewinding every tween here leaves them at their start values, so the next
        /// focus replays the fade and colour effects from the beginning.
        /// </summary>
        public override void OnUnfocused()
        {
            base.OnUnfocused();
            foreach (var tc in _tweenColors)
            {
                tc.enabled = false;
                tc.PlayForward();
                tc.ResetToBeginning();
            }

            foreach (var ta in _tweenAlpha)
            {
                ta.enabled = false;
                ta.PlayForward();
                ta.ResetToBeginning();
            }

            _tweenScale.PlayForward();
            _tweenScale.ResetToBeginning();
        }
    }
}
