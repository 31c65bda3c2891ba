/*
 * One ability slot button. It holds the slot data, shows the ability icon and raises a press event
 * that InGameAbilitySlotsController handles. It also carries the cooldown and expired flags that
 * the controller reads and writes while a cast is running.
 */
using com.cyvonex.Shared.DTO.Player;

namespace com.cyvonex.Client.Components.Abilities
{
    public class InGameSingleAbilitySlotController : UnityEngine.MonoBehaviour
    {
        #region Events

        public delegate void AbilityInGameButtonPressEvent(InGameSingleAbilitySlotController clickedAbilityController);
        public event AbilityInGameButtonPressEvent OnAbilityInGameButtonPressed;

        #endregion

        #region Properties

        public UISprite Icon;
        public UILabel Counter;

        public bool IsInCooldown { get; set; }
        public bool IsExpired { get; set; }

        public AbilitySlotDTO Slot { get; private set; }

        public AbilityDTO Ability
        {
            // Null when the slot is empty or has no ability, which the press handler reports as
            // "Slot is empty."
            get { return Slot != null ? Slot.Ability : null; }
        }

        #endregion

        #region Init

        private void Awake()
        {
            // The counter stays hidden until a cooldown turns it on.
            if (Counter.enabled)
            {
                Counter.enabled = false;
            }
        }

        public void Initialize(AbilitySlotDTO slot)
        {
            // Refresh comes first, then Reset, so a newly assigned slot starts out ready to cast.
            RefreshSlotDetails(slot);
            Reset();
        }

        #endregion

        #region Public Methods

        public void RefreshSlotDetails(AbilitySlotDTO slot)
        {
            Slot = slot;
            Icon.spriteName = Ability != null ? Ability.IconName : null;
        }

        /// <summary>
        /// Only raises the event. All checks are done in the subscribed handler.
        /// </summary>
        public void CastAbility()
        {
            if (OnAbilityInGameButtonPressed != null)
            {
                OnAbilityInGameButtonPressed(this);
            }
        }

        public void Reset()
        {
            IsInCooldown = false;
            // IsExpired true means no cast from this slot is active.
            IsExpired = true;
        }

        #endregion
    }
}
