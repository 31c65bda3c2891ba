/*
 * One skill cell in the upgrade grid. It shows the skill icon and a level progress bar, and
 * toggles a selection background. It also gives a breadcrumb identifier for SkillGridController
 * and raises OnSkillSelected when clicked.
 */
using com.cyvonex.Client.Components.Breadcrumbs;
using com.cyvonex.Client.Components.Inventory;
using com.cyvonex.Client.Components.Shop;
using com.cyvonex.Shared.DTO.Player;

namespace com.cyvonex.Client.Components.Abilities
{
    public class SkillGridItemController : UnityEngine.MonoBehaviour, IBreadcrumbInitiatorController
    {
        #region Events

        public delegate void SkillSelectedEvent(SkillGridItemController skillController);
        public event SkillSelectedEvent OnSkillSelected;

        #endregion

        #region Properties

        public string BreadcrumbIdentifier
        {
            // Combines the DTO's runtime type name with the skill type. It is empty when no skill
            // is set.
            get { return Skill != null ? Skill.GetType().Name + "|" + Skill.Type : string.Empty; }
        }

        public BreadcrumbController Breadcrumb
        {
            get
            {
                // The component is looked up on first use and then reused.
                if (_breadcrumb == null)
                {
                    _breadcrumb = GetComponent<BreadcrumbController>();
                }
                return _breadcrumb;
            }
        }

        private BreadcrumbController _breadcrumb;

        public UISprite Icon;
        public UISprite IconSelectionBackground;
        public UISlider LevelIndicator;

        private string _defaultSpriteName;
        private UnityEngine.Color _defaultTextColor;
        private bool _selected;
        private readonly UnityEngine.Color _selectedTextColor = UnityEngine.Color.blue;

        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // The background object's active state is the only visual sign of selection.
                IconSelectionBackground.gameObject.SetActive(value);
            }
        }

        public SkillDTO Skill { get; private set; }

        #endregion

        #region Init

        private void Awake()
        {
            // The prefab's sprite is saved so that a null skill can restore it.
            _defaultSpriteName = Icon.spriteName;
        }

        public SkillGridItemController Initialize(SkillDTO skill)
        {
            UpdateInfo(skill);
            return this;
        }

        #endregion

        #region Public Methods

        public void UpdateInfo(SkillDTO skill)
        {
            this.Skill = skill;

            if (Skill != null)
            {
                Icon.spriteName = Skill.IconName;

                // Float division of current level by max level. For example, level 3 of 5 gives
                // 0.6, tweened over 0.2 s. A max level of 0 gives NaN or infinity rather than an
                // exception.
                float value = (float)Skill.CurrentLevel / (float)Skill.MaxLevel;
                Go.to(LevelIndicator, 0.2f, new GoTweenConfig().floatProp("value", value));
            }
            else
            {
                // A null skill resets the icon and empties the bar at once, without a tween.
                Icon.spriteName = _defaultSpriteName;
                LevelIndicator.value = 0;
            }
        }

        #endregion

        #region OnClick Event Triggers

        public void OnClick()
        {
            // The click sound plays even when nothing is subscribed.
            GameController.Instance.GameAudio.PlayUITopBarSound();

            if (OnSkillSelected != null)
            {
                OnSkillSelected(this);
            }
        }

        #endregion

    }
}
