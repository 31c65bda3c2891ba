using UnityEngine;
using com.cyvonex.Shared.DTO.Levels;

namespace com.cyvonex.Client.Components.Levels
{
    /// <summary>
    /// This class handles a button in the level list.
    /// It shows the level name and stars, and uses the unlocked sprite when the level is unlocked.
    /// </summary>
    public class LevelItemController : MonoBehaviour
    {
        public delegate void LevelSelectedEvent(LevelItemController levelInfo);

        #region UI elements

        public string LevelId;

        public string UnlockedNormalButtonSpriteName;
        public string UnlockedHardButtonSpriteName;

        public UILabel LevelNameLabel;

        public UIGrid Stars;

        public GameObject AvatarPlaceholder;

        public GameObject InboundConnection;

        public GameObject OutboundConnection;

        public string ActiveStarSpriteName;

        public string InactiveStarSpriteName;

        #endregion

        private LevelDTO _level;

        public LevelDTO Level
        {
            get { return _level; }
        }

        public LevelSelectedEvent OnLevelSelected;

        public void Initialize(LevelDTO level)
        {
            _level = level;
            RefreshDisplay();
        }

        public void OnLevelClicked()
        {
            if (OnLevelSelected != null)
            {
                OnLevelSelected(this);
            }
        }

        /// <summary>
        /// Updates the level name and stars, and changes the button background sprite if the level is unlocked.
        /// </summary>
        public void RefreshDisplay()
        {
            LevelNameLabel.text = _level.Name;
            UISprite[] sprites = Stars.GetComponentsInChildren<UISprite>();
            foreach (UISprite sprite in sprites)
            {
                sprite.spriteName = InactiveStarSpriteName;
            }
            for (int crtStarIndex = 0; crtStarIndex < _level.Stars; crtStarIndex++)
            {
                sprites[crtStarIndex].spriteName = ActiveStarSpriteName;
            }

            //if its unlocked update the default state sprite
            var levelBackground = GetComponent<UISprite>();
            if (Level.IsUnlocked)
            {
                levelBackground.GetComponent<UIButton>().normalSprite = UnlockedNormalButtonSpriteName;
                levelBackground.spriteName = UnlockedNormalButtonSpriteName;
            }



        }
    }
}
