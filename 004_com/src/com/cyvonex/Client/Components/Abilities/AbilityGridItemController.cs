/*
 * Shows one ability slot as a row: its equipped ability's icon and name, plus a grid of the
 * abilities that can go into it. Initialize fills the row and creates one
 * AvailableAbilityController per ability. Clicks on those controllers play a UI sound and are
 * passed on through OnAbilitySelected to whoever subscribed. UpdateInfo redraws the equipped part
 * when the slot's assignment changes.
 */
using com.cyvonex.Shared.DTO.Player;
using UnityEngine;

namespace com.cyvonex.Client.Components.Abilities
{
	public class AbilityGridItemController : MonoBehaviour
	{
		public delegate void AvailableAbilitySelectedEvent(AvailableAbilityController abilityController);

		public UISprite Icon;

		public UILabel EquippedAbilityName;

		public UIGrid AvailableAbilitiesTable;

		public UnityEngine.GameObject AvailableAbilityPrefab;

		private AbilityDTO[] _availableAbilities;

		private string _defaultSpriteName;

		public System.Collections.Generic.List<AvailableAbilityController> AvailableAbilityControllers
		{
			get;
			private set;
		}

		public AbilitySlotDTO Slot
		{
			get;
			private set;
		}

		public event AbilityGridItemController.AvailableAbilitySelectedEvent OnAbilitySelected;

		/// <summary>
		/// Captures the icon's starting sprite before UpdateInfo can replace it, so an empty slot
		/// can fall back to it later.
		/// </summary>
		public AbilityGridItemController Initialize(AbilitySlotDTO slot, AbilityDTO[] availableAbilities)
		{
			if (this.Icon != null)
			{
				this._defaultSpriteName = this.Icon.spriteName;
			}
			this.UpdateInfo(slot);
			// With a null array, AvailableAbilityControllers is never created and stays null.
			if (availableAbilities != null)
			{
				this.AvailableAbilityControllers = new System.Collections.Generic.List<AvailableAbilityController>();
				for (int i = 0; i < availableAbilities.Length; i++)
				{
					AbilityDTO availableAbility = availableAbilities[i];
					GameObject availableAbilityObject = this.AvailableAbilitiesTable.gameObject.AddChild(this.AvailableAbilityPrefab);
					AvailableAbilityController availableAbilityCtrl = availableAbilityObject.GetComponent<AvailableAbilityController>();
					// Subscribes before Initialize, so the controller is already wired when it is
					// set up.
					availableAbilityCtrl.OnClicked += new AvailableAbilityController.AvailableAbilitySelectedEvent(this.abilityController_OnClicked);
					availableAbilityCtrl.Initialize(slot, availableAbility);
					this.AvailableAbilityControllers.Add(availableAbilityCtrl);
				}
			}
			this.AvailableAbilitiesTable.Reposition();
			return this;
		}

		private void abilityController_OnClicked(AvailableAbilityController abilityController)
		{
			GameController.Instance.GameAudio.PlayUITopBarSound();
			if (this.OnAbilitySelected != null)
			{
				this.OnAbilitySelected(abilityController);
			}
		}

		/// <summary>
		/// An empty slot, or one whose Ability is null, shows the default sprite at zero alpha,
		/// which hides the icon, along with the "&lt;EMPTY&gt;" label. An equipped slot sets alpha
		/// to 1.
		/// </summary>
		public void UpdateInfo(AbilitySlotDTO slot)
		{
			this.Slot = slot;
			if (this.Slot != null && this.Slot.Ability != null)
			{
				if (this.Icon != null)
				{
					this.Icon.spriteName = this.Slot.Ability.IconName;
					this.Icon.color = new Color(this.Icon.color.r, this.Icon.color.g, this.Icon.color.b, 1f);
				}
				this.EquippedAbilityName.text = this.Slot.Ability.Name;
				return;
			}
			if (this.Icon != null)
			{
				this.Icon.spriteName = this._defaultSpriteName;
				this.Icon.color = new Color(this.Icon.color.r, this.Icon.color.g, this.Icon.color.b, 0f);
			}
			this.EquippedAbilityName.text = "<EMPTY>";
		}
	}
}
