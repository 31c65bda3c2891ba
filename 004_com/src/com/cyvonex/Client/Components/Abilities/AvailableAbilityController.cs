/*
 * Shows one ability within a slot row: an icon that is black-and-white until the ability is
 * learned, a level slider, and a selection highlight. It raises OnClicked when pressed, and it
 * supplies the identifier and component used for its breadcrumb.
 */
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Shared.DTO.Player;
using System;
using UnityEngine;

namespace com.cyvonex.Client.Components.Abilities
{
	public class AvailableAbilityController : MonoBehaviour, IBreadcrumbInitiatorController
	{
		public delegate void AvailableAbilitySelectedEvent(AvailableAbilityController abilityController);

		private BreadcrumbController _breadcrumb;

		public UISprite Icon;

		public UISprite IconSelectionBackground;

		public UISlider LevelIndicator;

		private string _defaultSpriteName;

		private Color _defaultTextColor;

		private bool _selected;

		private readonly Color _selectedTextColor = Color.blue;

		public event AvailableAbilityController.AvailableAbilitySelectedEvent OnClicked;

		/// <summary>
		/// Built from the ability's runtime type name, a "|" separator and its Type; it is empty
		/// when there is no ability.
		/// </summary>
		public string BreadcrumbIdentifier
		{
			get
			{
				return (this.Ability != null) ? (this.Ability.GetType().Name + "|" + this.Ability.Type) : string.Empty;
			}
		}

		/// <summary>
		/// Looks up the BreadcrumbController on the same GameObject on first use and caches it.
		/// </summary>
		public BreadcrumbController Breadcrumb
		{
			get
			{
				if (this._breadcrumb == null)
				{
					this._breadcrumb = base.GetComponent<BreadcrumbController>();
				}
				return this._breadcrumb;
			}
		}

		/// <summary>
		/// Setting this also shows or hides the highlight background, so the two never disagree.
		/// </summary>
		public bool Selected
		{
			get
			{
				return this._selected;
			}
			set
			{
				this._selected = value;
				this.IconSelectionBackground.gameObject.SetActive(value);
			}
		}

		public AbilityDTO Ability
		{
			get;
			private set;
		}

		public AbilitySlotDTO ParentSlot
		{
			get;
			private set;
		}

		private void Awake()
		{
			this._defaultSpriteName = this.Icon.spriteName;
		}

		public AvailableAbilityController Initialize(AbilitySlotDTO parentSlot, AbilityDTO ability)
		{
			this.ParentSlot = parentSlot;
			this.UpdateInfo(ability);
			return this;
		}

		/// <summary>
		/// The slider value is CurrentLevel divided by MaxLevel, tweened over 0.2 seconds; level 2
		/// of 5 gives 0.4. An unlearned ability uses the icon name plus "_BW", and a learned
		/// ability at level 0 keeps the slider at 0.
		/// </summary>
		public void UpdateInfo(AbilityDTO ability)
		{
			this.Ability = ability;
			if (this.Ability != null)
			{
				float value = 0f;
				string iconName = string.Empty;
				if (!ability.IsLearned)
				{
					iconName = this.Ability.IconName + "_BW";
				}
				else
				{
					if (ability.IsLearned && ability.CurrentLevel == 0)
					{
						iconName = this.Ability.IconName;
					}
					else
					{
						if (this.Ability.CurrentLevel > 0)
						{
							value = (float)this.Ability.CurrentLevel / (float)this.Ability.MaxLevel;
							iconName = this.Ability.IconName;
						}
					}
				}
				this.Icon.spriteName = iconName;
				Go.to(this.LevelIndicator, 0.2f, new GoTweenConfig().floatProp("value", value, false));
				return;
			}
			// Without an ability, the icon is cleared and the slider is set to 0 right away,
			// without a tween.
			this.Icon.spriteName = null;
			this.LevelIndicator.value = 0f;
		}

		public void OnClick()
		{
			if (this.OnClicked != null)
			{
				this.OnClicked(this);
			}
		}
	}
}
