/*
 * Runs the skill-upgrade tab. It builds one grid item per known skill from the session data, keeps
 * track of the selected item and fills the detail panel: level, description, modifiers with their
 * next-level values, and gold and gem costs. Upgrade buttons show a UI mask and send a request
 * through LobbyAPI; the result comes back through ProcessSkillUpgrade, which hides the mask and
 * refreshes the matching items. Breadcrumb markers are set on items from stored breadcrumbs and
 * when the player's level reaches a skill's requirement.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Db;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Components.Abilities
{
    public class SkillGridController : TabController
    {
        #region Delegates

        public delegate void SkillSelectedEvent(SkillGridItemController skillController);

        /// <summary>
        /// Raised after the detail panel has been refreshed for the new selection.
        /// </summary>
        public event SkillSelectedEvent OnSkillSelected;

        #endregion

        #region Properties

        public SkillGridItemController SelectedSkill { get; private set; }

        public UnityEngine.GameObject SkillGridItemPrefab;
        public UISprite SelectedSkillIcon;
        public UILabel SelectedSkillName;
        public UILabel SelectedSkillLevel;
        public UILabel SelectedSkillDescription;
        public UILabel SelectedSkillCommandRequirementLevel;
        public UIGrid DynamicModsGrid;
        public UnityEngine.GameObject DynamicModPrefab;
        public UILabel SelectedSkillGoldCost;
        public UILabel SelectedSkillGemsCost;
        public BreadcrumbController BreadcrumbParent;

        private UITable _slotsTable;
        /// <summary>
        /// Items in creation order. The first one is the default selection.
        /// </summary>
        private List<SkillGridItemController> _gridItemsCollection;
        private UIButton _selectedSkillGoldBtn;
        private UIButton _selectedSkillGemsBtn;

        #endregion

        #region Init



        protected void Awake()
        {
            // Awake finds the table and the upgrade buttons; these come from the hierarchy and are
            // never assigned elsewhere. The buttons are the parents of the cost labels.
            _slotsTable = GetComponentInChildren<UITable>();
            _gridItemsCollection = new List<SkillGridItemController>();
            _selectedSkillGemsBtn = SelectedSkillGemsCost.GetComponentInParent<UIButton>();
            _selectedSkillGoldBtn = SelectedSkillGoldCost.GetComponentInParent<UIButton>();
        }

        public override void OnParentInit()
        {
            base.OnParentInit();
            // The first item is selected automatically only when nothing is selected yet, so
            // coming back to the tab keeps the earlier choice.
            if (_gridItemsCollection.Count > 0 && SelectedSkill == null)
            {
                skillGridItemController_OnSkillSelected(_gridItemsCollection[0]);
            }
        }

        /// <summary>
        /// Clears the previous selection, marks the new item, plays a 0.7 s elastic scale tween
        /// from 1.15, refreshes the details and then notifies listeners.
        /// </summary>
        private void skillGridItemController_OnSkillSelected(SkillGridItemController skillController)
        {
            if (SelectedSkill != null)
            {
                SelectedSkill.Selected = false;
            }
            skillController.Selected = true;
            Go.from(skillController.transform, 0.7f, new GoTweenConfig().scale(1.15f).setEaseType(GoEaseType.ElasticOut));
            this.SelectedSkill = skillController;
            RefreshDetailsOfSelectedSkill();

            if (OnSkillSelected != null)
            {
                OnSkillSelected(skillController);
            }
        }

        private void OnEnable()
        {
            // Re-lays out the table each time the tab becomes active.
            _slotsTable.Reposition();
        }

        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            var skillSet = args.SessionData.SkillsKnown;
            // Breadcrumbs stored in the client database. If the result is null, items are still
            // created, just without markers.
            var triggeredBreadcrumbs = ClientDatabaseProvider.DbInstance.GetAll<Breadcrumb>();

            foreach (SkillDTO skill in skillSet)
            {
                // Each call appends new items without clearing the old ones.
                var slot = NGUITools.AddChild(_slotsTable.gameObject, SkillGridItemPrefab);
                var skillGridItemController = slot.GetComponent<SkillGridItemController>();
                skillGridItemController.Initialize(skill);
                skillGridItemController.OnSkillSelected += skillGridItemController_OnSkillSelected;
                _gridItemsCollection.Add(skillGridItemController);

                if (triggeredBreadcrumbs == null)
                    continue;

                // Matches by the item's identifier, which has the form "DTO type name|skill type".
                var triggeredBreadcrumb = triggeredBreadcrumbs.FirstOrDefault(x => x.Identifier == skillGridItemController.BreadcrumbIdentifier);
                if (triggeredBreadcrumb != null)
                {
                    skillGridItemController.Breadcrumb.Initialize(BreadcrumbParent);
                }
            }

            _slotsTable.Reposition();
        }

        public void ProcessSkillUpgrade(SkillTryUpgradeEventArgs args)
        {
            // The mask is hidden for every status, including ones not handled below.
            GameController.Instance.UIMask.Hide();

            if (args.Status == RequestStatus.MaxUpgradeReached)
            {
                UIStatus.Show(UIStatusType.Error, "Max upgrade level reached!");
                return;
            }

            if (args.Status == RequestStatus.NotEnoughExperience)
            {
                UIStatus.Show(UIStatusType.Error, "Not enough experience. Required: lvl " + args.Skill.NextHeroRequirementLevel);
                return;
            }

            if (args.Status == RequestStatus.NotEnoughMoney)
            {
                UIStatus.Show(UIStatusType.Error, "Not enough money.");
                return;
            }

            if (args.Status == RequestStatus.Success)
            {
                // Every item with the upgraded skill's type gets the new data.
                var slots = _gridItemsCollection.Where(itm => itm.Skill.Type == args.Skill.Type);
                foreach (var slot in slots)
                {
                    slot.UpdateInfo(args.Skill);
                }

                //Update details of the selected skill
                RefreshDetailsOfSelectedSkill();
            }
        }

        /// <summary>
        /// Marks only skills whose requirement equals the new level exactly. Skills unlocked at
        /// earlier levels are not marked again.
        /// </summary>
        public void ProcessPlayerXpLevelAdvanced(PlayerXpLevelAdvancedEventArgs args)
        {
            foreach (var skillGridItemController in _gridItemsCollection)
            {
                if (skillGridItemController.Skill.NextHeroRequirementLevel == args.NewLevel)
                {
                    skillGridItemController.Breadcrumb.Initialize(BreadcrumbParent);
                }
            }

            //Update details if selected
            if (SelectedSkill != null && SelectedSkill.Skill.NextHeroRequirementLevel == args.NewLevel)
            {
                RefreshDetailsOfSelectedSkill();
            }
        }

        /// <summary>
        /// Expects SelectedSkill to be set. Every caller reaches it through a selection or with
        /// SelectedSkill non-null.
        /// </summary>
        private void RefreshDetailsOfSelectedSkill()
        {
            SelectedSkillIcon.spriteName = SelectedSkill.Skill.IconName;
            SelectedSkillName.text = SelectedSkill.Skill.Name;

            // A level of 0 means the skill is not learned yet.
            if (SelectedSkill.Skill.CurrentLevel == 0)
            {
                SelectedSkillLevel.text = "[c][FFEB04FF] NOT LEARNED[-][/c] ";
            }
            else
            {
                SelectedSkillLevel.text = "[c][9FA1A1FF]Level:[-][/c] " + SelectedSkill.Skill.CurrentLevel;
            }

            SelectedSkillDescription.text = SelectedSkill.Skill.Description;
            SelectedSkillCommandRequirementLevel.text = "" + SelectedSkill.Skill.NextHeroRequirementLevel;

            // Modifier rows are rebuilt from scratch on each refresh.
            NGUITools.DestroyChildren(DynamicModsGrid.transform);


            if (SelectedSkill.Skill.CurrentModifiers != null)
            {
                foreach (var mod in SelectedSkill.Skill.CurrentModifiers)
                {
                    var modDisplay = NGUITools.AddChild(DynamicModsGrid.gameObject, DynamicModPrefab);
                    var modDisplayController = modDisplay.GetComponent<ModifierDisplayController>();
                    // Turns the modifier's key into a display name through Attribute.List.
                    var modifierName = Attribute.List.FirstOrDefault(x => x.Key == mod.Name).Value.Name;

                    // A next-level value is shown only when NextModifiers has an entry with the
                    // same name.
                    if (SelectedSkill.Skill.NextModifiers != null)
                    {
                        var modNext = SelectedSkill.Skill.NextModifiers.FirstOrDefault(x => x.Name == mod.Name);
                        if (modNext != null)
                        {
                            modDisplayController.Initialize(modifierName.ToString(), mod.Value, modNext.Value);
                        }
                        else
                        {
                            modDisplayController.Initialize(modifierName.ToString(), mod.Value);
                        }
                    }
                    else
                    {
                        modDisplayController.Initialize(modifierName.ToString(), mod.Value);
                    }
                }
                DynamicModsGrid.Reposition();
            }

            //NextLvlInfo
            if (SelectedSkill.Skill.NextLevelCostInfo != null)
            {
                // Looks for one cost entry per currency. The gem entry feeds the Gems label.
                var costInfoGold = SelectedSkill.Skill.NextLevelCostInfo.FirstOrDefault(x => x.Currency == Currency.Gold);
                var costInfoSoul = SelectedSkill.Skill.NextLevelCostInfo.FirstOrDefault(x => x.Currency == Currency.Gem);

                // If the hero's level is below the requirement, both buttons are disabled and the
                // requirement turns red, but the costs are still shown.
                if (SelectedSkill.Skill.NextHeroRequirementLevel > LobbyAPI.Instance.SessionData.ExperienceLevel)
                {
                    DisableButton(_selectedSkillGemsBtn);
                    DisableButton(_selectedSkillGoldBtn);
                    SelectedSkillCommandRequirementLevel.color = UnityEngine.Color.red;

                    if (costInfoGold != null)
                    {
                        SelectedSkillGoldCost.text = costInfoGold.Amount.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        SelectedSkillGoldCost.text = "-----";
                    }

                    if (costInfoSoul != null)
                    {
                        SelectedSkillGemsCost.text = costInfoSoul.Amount.ToString(CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        SelectedSkillGemsCost.text = "-----";
                    }
                }
                else
                {
                    // Otherwise each button is enabled only when its currency has a cost. For
                    // example, with gold only, the gold button is enabled and the gems label shows
                    // "-----" and stays disabled.
                    SelectedSkillCommandRequirementLevel.color = UnityEngine.Color.green;
                    if (costInfoGold != null)
                    {
                        SelectedSkillGoldCost.text = costInfoGold.Amount.ToString(CultureInfo.InvariantCulture);
                        EnableButton(_selectedSkillGoldBtn);
                    }
                    else
                    {
                        SelectedSkillGoldCost.text = "-----";
                        DisableButton(_selectedSkillGoldBtn);
                    }

                    if (costInfoSoul != null)
                    {
                        SelectedSkillGemsCost.text = costInfoSoul.Amount.ToString(CultureInfo.InvariantCulture);
                        EnableButton(_selectedSkillGemsBtn);
                    }
                    else
                    {
                        SelectedSkillGemsCost.text = "-----";
                        DisableButton(_selectedSkillGemsBtn);
                    }
                }
            }
            else
            {
                // With no cost info, neither button can be used. The requirement color still
                // reflects the hero's level.
                if (SelectedSkill.Skill.NextHeroRequirementLevel > LobbyAPI.Instance.SessionData.ExperienceLevel)
                {
                    SelectedSkillCommandRequirementLevel.color = UnityEngine.Color.red;
                }
                else
                {
                    SelectedSkillCommandRequirementLevel.color = UnityEngine.Color.green;
                }

                SelectedSkillGoldCost.text = "-----";
                SelectedSkillGemsCost.text = "-----";
                DisableButton(_selectedSkillGemsBtn);
                DisableButton(_selectedSkillGoldBtn);
            }
        }

        /// <summary>
        /// Shows the mask and requests a gold upgrade; ProcessSkillUpgrade hides the mask when the
        /// answer arrives.
        /// </summary>
        public void OnUpgradeForGoldPressed()
        {
            if (SelectedSkill == null)
            {
                return;
            }

            ShowSkillUpgradeMask();
            LobbyAPI.Instance.UpgradeSkill(SelectedSkill.Skill.Type, Currency.Gold);
        }

        /// <summary>
        /// Despite the name, this spends the Gem currency.
        /// </summary>
        public void OnUpgradeForSoulsPressed()
        {
            if (SelectedSkill == null)
            {
                return;
            }

            ShowSkillUpgradeMask();
            LobbyAPI.Instance.UpgradeSkill(SelectedSkill.Skill.Type, Currency.Gem);
        }

        /// <summary>
        /// Sets the button's state and its enabled flag, and colors its label white as a visual
        /// cue.
        /// </summary>
        private void EnableButton(UIButton btn)
        {
            btn.SetState(UIButtonColor.State.Normal, true);
            btn.isEnabled = true;
            btn.GetComponentInChildren<UILabel>().color = UnityEngine.Color.white;
        }

        private void DisableButton(UIButton btn)
        {
            btn.SetState(UIButtonColor.State.Disabled, true);
            btn.isEnabled = false;
            btn.GetComponentInChildren<UILabel>().color = UnityEngine.Color.gray;
        }

        /// <summary>
        /// The mask text names the selected skill. Callers check for a selection first.
        /// </summary>
        private void ShowSkillUpgradeMask()
        {
            GameController.Instance.UIMask.Show("Upgrading " + SelectedSkill.Skill.Name);
        }

        #endregion
    }
}
