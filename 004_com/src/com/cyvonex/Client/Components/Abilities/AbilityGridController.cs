/*
 * Drives the abilities tab: it builds one slot row per ability slot in the session data and shows
 * a details panel for the chosen ability. ProcessSessionDataLoaded creates the rows, subscribes to
 * their selection events and restores saved breadcrumbs, and OnParentInit selects the first
 * ability if nothing is selected yet. Selecting an ability stores it in SelectedAvailableAbility
 * and redraws the panel through RefreshDetailsOfSelectedAbility. The button handlers show the UI
 * mask and send requests through LobbyAPI. The matching Process* handlers hide the mask, report
 * failures, and update the rows and panel from the result.
 */
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Db;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Wallet;
using System.Linq;
using UnityEngine;

namespace com.cyvonex.Client.Components.Abilities
{
	public class AbilityGridController : TabController
	{
		/// <summary>
		/// Found among the children in Awake; the slot rows are added under it and it is
		/// repositioned after they are built and on each enable.
		/// </summary>
		private UITable _slotsTable;

		/// <summary>
		/// Holds one row per session ability slot, in session order; only ProcessSessionDataLoaded
		/// fills it.
		/// </summary>
		private System.Collections.Generic.List<AbilityGridItemController> _gridItemsCollection;

		public UnityEngine.GameObject AbilityGridItemPrefab;

		public UISprite SelectedAbilityIcon;

		public UILabel SelectedAbilityName;

		public UILabel SelectedAbilityLevel;

		public UILabel SelectedAbilityDescription;

		public UILabel SelectedAbilityManacostLbl;

		public UILabel SelectedAbilityCooldownLbl;

		public UILabel SelectedAbilityDurationLbl;

		public UILabel SelectedAbilityManacostNextLvlLbl;

		public UILabel SelectedAbilityCooldownNextLvlLbl;

		public UILabel SelectedAbilityDurationNextLvlLbl;

		public UILabel SelectedAbilityDynamicModsNextLvlLbl;

		public UIGrid DynamicModsGrid;

		public UnityEngine.GameObject DynamicModPrefab;

		public UILabel SelectedAbilityGoldCost;

		public UILabel SelectedAbilityGemsCost;

		public UIButton SelectedAbilityAssignButton;

		public UILabel SelectedAbilityCommandName;

		public UILabel SelectedAbilityCommandRequirementLevel;

		public BreadcrumbController BreadcrumbParent;

		/// <summary>
		/// The cost buttons are not assigned in the inspector; Awake finds each one as the nearest
		/// UIButton on or above its cost label.
		/// </summary>
		private UIButton _selectedAbilityGoldBtn;

		private UIButton _selectedAbilityGemsBtn;

		/// <summary>
		/// Stays null until the first selection; RefreshDetailsOfSelectedAbility and
		/// ShowAbilityUpgradeMask read it without a null check, so callers must set it first.
		/// </summary>
		public AvailableAbilityController SelectedAvailableAbility
		{
			get;
			private set;
		}

		protected void Awake()
		{
			this._slotsTable = base.GetComponentInChildren<UITable>();
			this._gridItemsCollection = new System.Collections.Generic.List<AbilityGridItemController>();
			this._selectedAbilityGemsBtn = this.SelectedAbilityGemsCost.GetComponentInParent<UIButton>();
			this._selectedAbilityGoldBtn = this.SelectedAbilityGoldCost.GetComponentInParent<UIButton>();
		}

		public override void OnParentInit()
		{
			base.OnParentInit();
			// Auto-selects only when rows exist, the first row has at least one ability, and
			// nothing is selected yet, so returning to the tab keeps the user's choice.
			if (this._gridItemsCollection.Count > 0 && this._gridItemsCollection[0].AvailableAbilityControllers != null && this._gridItemsCollection[0].AvailableAbilityControllers.Count > 0 && this.SelectedAvailableAbility == null)
			{
				this.abilityGridItemController_OnAbilitySelected(this._gridItemsCollection[0].AvailableAbilityControllers[0]);
			}
		}

		/// <summary>
		/// Clears the old highlight before setting the new one, so only one ability looks selected.
		/// The tween starts the icon at 1.15 scale and springs it back over 0.7 seconds.
		/// </summary>
		private void abilityGridItemController_OnAbilitySelected(AvailableAbilityController abilityController)
		{
			if (this.SelectedAvailableAbility != null)
			{
				this.SelectedAvailableAbility.Selected = false;
			}
			abilityController.Selected = true;
			Go.from(abilityController.transform, 0.7f, new GoTweenConfig().scale(1.15f, false).setEaseType(GoEaseType.ElasticOut));
			this.SelectedAvailableAbility = abilityController;
			this.RefreshDetailsOfSelectedAbility();
		}

		/// <summary>
		/// Redraws the whole details panel from the selected ability's data: header, stats,
		/// modifier rows, assign button, cost labels and cost buttons. It runs on selection, after
		/// a successful upgrade, and after a level-up that affects the selected ability.
		/// </summary>
		private void RefreshDetailsOfSelectedAbility()
		{
			this.SelectedAbilityIcon.spriteName = this.SelectedAvailableAbility.Ability.IconName;
			this.SelectedAbilityName.text = this.SelectedAvailableAbility.Ability.Name;
			this.SelectedAbilityDescription.text = this.SelectedAvailableAbility.Ability.Description;
			this.SelectedAbilityCommandRequirementLevel.text = this.SelectedAvailableAbility.Ability.NextHeroRequirementLevel.ToString();
			// Removes the previous ability's modifier rows first; without this, each refresh would
			// stack new rows on top of the old ones.
			this.DynamicModsGrid.transform.DestroyChildren();
			// Each difference is the next-level value minus the current one; for example, a next
			// mana cost of 30 and a current cost of 25 gives 5.
			float manaCostDifference = this.SelectedAvailableAbility.Ability.NextManaCost - this.SelectedAvailableAbility.Ability.CurrentManaCost;
			float cooldownDifference = this.SelectedAvailableAbility.Ability.NextCooldown - this.SelectedAvailableAbility.Ability.CurrentCooldown;
			float durationDifference = this.SelectedAvailableAbility.Ability.NextDuration - this.SelectedAvailableAbility.Ability.CurrentDuration;
			if (this.SelectedAvailableAbility.Ability.IsLearned)
			{
				// CurrentLevel is shown plus one, so an ability learned at CurrentLevel 0 reads
				// "Level: 1".
				this.SelectedAbilityLevel.text = "[c][9FA1A1FF]Level:[-][/c] " + (this.SelectedAvailableAbility.Ability.CurrentLevel + 1);
				this.SelectedAbilityLevel.color = Color.white;
				this.SelectedAbilityCommandName.text = "Upgrade:";
				this.EnableButton(this.SelectedAbilityAssignButton);
				this.SelectedAbilityManacostLbl.text = this.SelectedAvailableAbility.Ability.CurrentManaCost.ToString();
				this.SelectedAbilityCooldownLbl.text = this.SelectedAvailableAbility.Ability.CurrentCooldown.ToString();
				this.SelectedAbilityDurationLbl.text = this.SelectedAvailableAbility.Ability.CurrentDuration.ToString();
				// At max level there is no next level to compare against, so the three next-level
				// labels are cleared.
				if (this.SelectedAvailableAbility.Ability.CurrentLevel != this.SelectedAvailableAbility.Ability.MaxLevel)
				{
					// Only non-negative differences get an explicit "+". Negative ones already
					// carry their minus sign from number formatting, so -2 shows as "(-2)" and 5
					// as "(+5)".
					if (manaCostDifference >= 0f)
					{
						this.SelectedAbilityManacostNextLvlLbl.text = "[c][00FF41FF](+[-][/c]" + manaCostDifference + "[c][00FF41FF])[-][/c]";
					}
					else
					{
						this.SelectedAbilityManacostNextLvlLbl.text = "[c][00FF41FF]([-][/c]" + manaCostDifference + "[c][00FF41FF])[-][/c]";
					}
					if (cooldownDifference >= 0f)
					{
						this.SelectedAbilityCooldownNextLvlLbl.text = "[c][00FF41FF](+[-][/c]" + cooldownDifference + "[c][00FF41FF])[-][/c]";
					}
					else
					{
						this.SelectedAbilityCooldownNextLvlLbl.text = "[c][00FF41FF]([-][/c]" + cooldownDifference + "[c][00FF41FF])[-][/c]";
					}
					if (durationDifference >= 0f)
					{
						this.SelectedAbilityDurationNextLvlLbl.text = "[c][00FF41FF](+[-][/c]" + durationDifference + "[c][00FF41FF])[-][/c]";
					}
					else
					{
						this.SelectedAbilityDurationNextLvlLbl.text = "[c][00FF41FF]([-][/c]" + durationDifference + "[c][00FF41FF])[-][/c]";
					}
				}
				else
				{
					this.SelectedAbilityManacostNextLvlLbl.text = null;
					this.SelectedAbilityCooldownNextLvlLbl.text = null;
					this.SelectedAbilityDurationNextLvlLbl.text = null;
				}
				if (this.SelectedAvailableAbility.Ability.CurrentModifiers != null)
				{
					using (System.Collections.Generic.IEnumerator<AttributeValueModifier> enumerator = this.SelectedAvailableAbility.Ability.CurrentModifiers.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							AttributeValueModifier mod = enumerator.Current;
							GameObject modObject = this.DynamicModsGrid.gameObject.AddChild(this.DynamicModPrefab);
							ModifierDisplayController modDisplay = modObject.GetComponent<ModifierDisplayController>();
							// Gets the display name by matching the modifier's Name against the
							// keys of Attribute.List.
							string attributeName = Attribute.List.FirstOrDefault((System.Collections.Generic.KeyValuePair<AttributeType, Attribute> x) => x.Key == mod.Name).Value.Name;
							// When the next level has a modifier for the same attribute, the row
							// shows both the current and the next value; otherwise it shows only
							// the current value.
							if (this.SelectedAvailableAbility.Ability.NextModifiers != null)
							{
								AttributeValueModifier nextMod = this.SelectedAvailableAbility.Ability.NextModifiers.FirstOrDefault((AttributeValueModifier x) => x.Name == mod.Name);
								if (nextMod != null)
								{
									modDisplay.Initialize(attributeName.ToString(), mod.Value, nextMod.Value);
								}
								else
								{
									modDisplay.Initialize(attributeName.ToString(), mod.Value);
								}
							}
							else
							{
								modDisplay.Initialize(attributeName.ToString(), mod.Value);
							}
						}
					}
					this.DynamicModsGrid.Reposition();
				}
			}
			else
			{
				// An unlearned ability has no current stats, so the next-level values are shown as
				// the base figures. The next-level labels are left empty and assigning is
				// disabled.
				this.SelectedAbilityLevel.text = "NOT LEARNED";
				this.SelectedAbilityLevel.color = Color.yellow;
				this.SelectedAbilityCommandName.text = "Learn:";
				this.DisableButton(this.SelectedAbilityAssignButton);
				this.SelectedAbilityManacostLbl.text = this.SelectedAvailableAbility.Ability.NextManaCost.ToString();
				this.SelectedAbilityCooldownLbl.text = this.SelectedAvailableAbility.Ability.NextCooldown.ToString();
				this.SelectedAbilityDurationLbl.text = this.SelectedAvailableAbility.Ability.NextDuration.ToString();
				this.SelectedAbilityManacostNextLvlLbl.text = null;
				this.SelectedAbilityCooldownNextLvlLbl.text = null;
				this.SelectedAbilityDurationNextLvlLbl.text = null;
				if (this.SelectedAvailableAbility.Ability.NextModifiers != null)
				{
					using (System.Collections.Generic.IEnumerator<AttributeValueModifier> enumerator2 = this.SelectedAvailableAbility.Ability.NextModifiers.GetEnumerator())
					{
						while (enumerator2.MoveNext())
						{
							AttributeValueModifier mod = enumerator2.Current;
							string name = Attribute.List.FirstOrDefault((System.Collections.Generic.KeyValuePair<AttributeType, Attribute> x) => x.Key == mod.Name).Value.Name;
							GameObject modObject = this.DynamicModsGrid.gameObject.AddChild(this.DynamicModPrefab);
							ModifierDisplayController modDisplay = modObject.GetComponent<ModifierDisplayController>();
							modDisplay.Initialize(name, mod.Value);
						}
					}
					this.DynamicModsGrid.Reposition();
				}
				else
				{
					this.DynamicModsGrid.transform.DestroyChildren();
				}
			}
			// Cost display: the first Gold entry and the first Gem entry in NextLevelCostInfo fill
			// the two cost labels, and "-----" marks a currency with no entry.
			if (this.SelectedAvailableAbility.Ability.NextLevelCostInfo != null)
			{
				CostInfo gold = this.SelectedAvailableAbility.Ability.NextLevelCostInfo.FirstOrDefault((CostInfo x) => x.Currency == Shared.Types.Wallet.Currency.Gold);
				CostInfo gemInfo = this.SelectedAvailableAbility.Ability.NextLevelCostInfo.FirstOrDefault((CostInfo x) => x.Currency == Shared.Types.Wallet.Currency.Gem);
				// Below the required hero level, both cost buttons are disabled even if prices
				// exist. The prices are still shown, and the requirement label turns red.
				if (this.SelectedAvailableAbility.Ability.NextHeroRequirementLevel > LobbyAPI.Instance.SessionData.ExperienceLevel)
				{
					this.DisableButton(this._selectedAbilityGemsBtn);
					this.DisableButton(this._selectedAbilityGoldBtn);
					this.SelectedAbilityCommandRequirementLevel.color = Color.red;
					if (gold != null)
					{
						this.SelectedAbilityGoldCost.text = gold.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						this.SelectedAbilityGoldCost.text = "-----";
					}
					if (gemInfo != null)
					{
						this.SelectedAbilityGemsCost.text = gemInfo.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
					}
					else
					{
						this.SelectedAbilityGemsCost.text = "-----";
					}
				}
				else
				{
					// Once the level requirement is met, each cost button is enabled only when its
					// currency has an entry, so an ability priced only in gold keeps the gem
					// button disabled.
					this.SelectedAbilityCommandRequirementLevel.color = Color.green;
					if (gold != null)
					{
						this.SelectedAbilityGoldCost.text = gold.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
						this.EnableButton(this._selectedAbilityGoldBtn);
					}
					else
					{
						this.SelectedAbilityGoldCost.text = "-----";
						this.DisableButton(this._selectedAbilityGoldBtn);
					}
					if (gemInfo != null)
					{
						this.SelectedAbilityGemsCost.text = gemInfo.Amount.ToString(System.Globalization.CultureInfo.InvariantCulture);
						this.EnableButton(this._selectedAbilityGemsBtn);
					}
					else
					{
						this.SelectedAbilityGemsCost.text = "-----";
						this.DisableButton(this._selectedAbilityGemsBtn);
					}
				}
			}
			else
			{
				// Without any cost info, both buttons stay disabled and show "-----"; only the
				// requirement colour still reflects the hero's level.
				if (this.SelectedAvailableAbility.Ability.NextHeroRequirementLevel > LobbyAPI.Instance.SessionData.ExperienceLevel)
				{
					this.SelectedAbilityCommandRequirementLevel.color = Color.red;
				}
				else
				{
					this.SelectedAbilityCommandRequirementLevel.color = Color.green;
				}
				this.SelectedAbilityGoldCost.text = "-----";
				this.SelectedAbilityGemsCost.text = "-----";
				this.DisableButton(this._selectedAbilityGemsBtn);
				this.DisableButton(this._selectedAbilityGoldBtn);
			}
		}

		/// <summary>
		/// Sets the visual state, the clickable flag and the colour of the first child UILabel
		/// together. The button must have a UILabel somewhere under it.
		/// </summary>
		private void EnableButton(UIButton btn)
		{
			btn.SetState(UIButtonColor.State.Normal, true);
			btn.isEnabled = true;
			btn.GetComponentInChildren<UILabel>().color = Color.white;
		}

		private void DisableButton(UIButton btn)
		{
			btn.SetState(UIButtonColor.State.Disabled, true);
			btn.isEnabled = false;
			btn.GetComponentInChildren<UILabel>().color = Color.gray;
		}

		/// <summary>
		/// Shows a breadcrumb on every ability whose requirement equals the new level exactly.
		/// Reaching level 5 marks abilities that need level 5, not those that need level 3. The
		/// panel is redrawn only when the selected ability's requirement matches, so its colour and
		/// buttons change.
		/// </summary>
		public void ProcessPlayerXpLevelAdvanced(PlayerXpLevelAdvancedEventArgs args)
		{
			foreach (AbilityGridItemController gridItem in this._gridItemsCollection)
			{
				foreach (AvailableAbilityController availableAbility in gridItem.AvailableAbilityControllers)
				{
					if (availableAbility.Ability.NextHeroRequirementLevel == args.NewLevel)
					{
						availableAbility.Breadcrumb.Initialize(this.BreadcrumbParent);
					}
				}
			}
			if (this.SelectedAvailableAbility != null && this.SelectedAvailableAbility.Ability.NextHeroRequirementLevel == args.NewLevel)
			{
				this.RefreshDetailsOfSelectedAbility();
			}
		}

		/// <summary>
		/// Hides the mask before checking the status, so every response dismisses it. Three failure
		/// statuses show a message, and any other non-success status returns without one.
		/// </summary>
		public void ProcessAbilityUpgrade(AbilityTryUpgradeEventArgs args)
		{
			GameController.Instance.UIMask.Hide();
			if (args.Status == RequestStatus.MaxUpgradeReached)
			{
				UIStatus.Show(UIStatusType.Error, "Max upgrade level reached!");
				return;
			}
			if (args.Status == RequestStatus.NotEnoughExperience)
			{
				UIStatus.Show(UIStatusType.Error, "Not enough experience. Required: lvl " + args.Ability.NextHeroRequirementLevel);
				return;
			}
			if (args.Status == RequestStatus.NotEnoughMoney)
			{
				UIStatus.Show(UIStatusType.Error, "Not enough money.");
				return;
			}
			if (args.Status != RequestStatus.Success)
			{
				return;
			}
			// Every controller whose ability Type matches is updated in every row, since the same
			// ability can appear under more than one slot. The panel is then redrawn for whichever
			// ability is selected.
			foreach (AbilityGridItemController gridItem in this._gridItemsCollection)
			{
				using (System.Collections.Generic.IEnumerator<AvailableAbilityController> enumerator2 = (from ctrl in gridItem.AvailableAbilityControllers
				where ctrl.Ability.Type == args.Ability.Type
				select ctrl).GetEnumerator())
				{
					while (enumerator2.MoveNext())
					{
						AvailableAbilityController availableAbility = enumerator2.Current;
						availableAbility.UpdateInfo(args.Ability);
					}
				}
			}
			this.RefreshDetailsOfSelectedAbility();
		}

		/// <summary>
		/// On success, the slot's state is read from LobbyAPI's session data by the slot Id, not
		/// from args.Slot. If no session slot has that Id, nothing is updated.
		/// </summary>
		public void ProcessAbilityAssign(AbilityTryAssignEventArgs args)
		{
			GameController.Instance.UIMask.Hide();
			if (args.Status == RequestStatus.NotLearned)
			{
				UIStatus.Show(UIStatusType.Error, "Ability not learned, so it cannot be assigned.");
				return;
			}
			if (args.Status != RequestStatus.Success)
			{
				return;
			}
			AbilitySlotDTO abilitySlotDTO = LobbyAPI.Instance.SessionData.AbilitySlots.FirstOrDefault((AbilitySlotDTO x) => x.Id == args.Slot.Id);
			if (abilitySlotDTO == null)
			{
				return;
			}
			// Only rows whose Slot Id matches the assigned slot get the new equipped ability.
			foreach (AbilityGridItemController gridItem in from item in this._gridItemsCollection
			where item.Slot.Id == args.Slot.Id
			select item)
			{
				gridItem.UpdateInfo(abilitySlotDTO);
			}
		}

		private void OnEnable()
		{
			// Repositions the slot table each time the tab becomes active; Awake has already found
			// the table by then.
			this._slotsTable.Reposition();
		}

		/// <summary>
		/// Expects the grid to be empty, since each call adds a row and a subscription for every
		/// slot without removing old ones.
		/// </summary>
		public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
		{
			InGamePlayerDTO sessionData = LobbyAPI.Instance.SessionData;
			System.Collections.Generic.List<AbilitySlotDTO> abilitySlots = sessionData.AbilitySlots;
			System.Collections.Generic.List<AbilityDTO> abilitiesKnown = sessionData.AbilitiesKnown;
			System.Collections.Generic.List<Breadcrumb> breadcrumbs = ClientDatabaseProvider.DbInstance.GetAll<Breadcrumb>();
			foreach (AbilitySlotDTO aSlot in abilitySlots)
			{
				GameObject gridItemObject = this._slotsTable.gameObject.AddChild(this.AbilityGridItemPrefab);
				AbilityGridItemController gridItem = gridItemObject.GetComponent<AbilityGridItemController>();
				// Each row gets the known abilities that share its slot's GroupId, sorted by
				// IndexInGroup. For example, abilities with indexes 2, 0 and 1 appear in the order
				// 0, 1, 2.
				gridItem.Initialize(aSlot, (from a in abilitiesKnown
				where a.GroupId == aSlot.GroupId
				select a).ToArray<AbilityDTO>().OrderBy((AbilityDTO x) => x.IndexInGroup).ToArray<AbilityDTO>());
				gridItem.OnAbilitySelected += new AbilityGridItemController.AvailableAbilitySelectedEvent(this.abilityGridItemController_OnAbilitySelected);
				this._gridItemsCollection.Add(gridItem);
				// A breadcrumb stored in the client database is shown again when its Identifier
				// equals the ability controller's BreadcrumbIdentifier.
				if (breadcrumbs != null)
				{
					foreach (AvailableAbilityController availableAbility in gridItem.AvailableAbilityControllers)
					{
						Breadcrumb breadcrumb = breadcrumbs.FirstOrDefault((Breadcrumb x) => x.Identifier == availableAbility.BreadcrumbIdentifier);
						if (breadcrumb != null)
						{
							availableAbility.Breadcrumb.Initialize(this.BreadcrumbParent);
						}
					}
				}
			}
			this._slotsTable.Reposition();
		}

		/// <summary>
		/// Does nothing without a selection. Otherwise it masks the UI and asks to assign the
		/// selected ability to the slot it was listed under; ProcessAbilityAssign later removes the
		/// mask.
		/// </summary>
		public void OnEquipPressed()
		{
			if (this.SelectedAvailableAbility == null)
			{
				return;
			}
			GameController.Instance.UIMask.Show("Assigning " + this.SelectedAvailableAbility.Ability.Name);
			LobbyAPI.Instance.AssignAbility(this.SelectedAvailableAbility.ParentSlot.Id, this.SelectedAvailableAbility.Ability.Type);
		}

		public void OnUpgradeForGoldPressed()
		{
			if (this.SelectedAvailableAbility == null)
			{
				return;
			}
			this.ShowAbilityUpgradeMask();
			LobbyAPI.Instance.UpgradeAbility(this.SelectedAvailableAbility.Ability.Type, Shared.Types.Wallet.Currency.Gold);
		}

		/// <summary>
		/// Requests an upgrade paid in the Gem currency; the result arrives in
		/// ProcessAbilityUpgrade, which removes the mask.
		/// </summary>
		public void OnUpgradeForSoulsPressed()
		{
			if (this.SelectedAvailableAbility == null)
			{
				return;
			}
			this.ShowAbilityUpgradeMask();
			LobbyAPI.Instance.UpgradeAbility(this.SelectedAvailableAbility.Ability.Type, Shared.Types.Wallet.Currency.Gem);
		}

		/// <summary>
		/// Uses the selected ability's name in the mask text, so callers check for a selection
		/// first.
		/// </summary>
		private void ShowAbilityUpgradeMask()
		{
			GameController.Instance.UIMask.Show("Upgrading " + this.SelectedAvailableAbility.Ability.Name);
		}
	}
}
