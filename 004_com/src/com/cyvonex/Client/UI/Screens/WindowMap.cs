/*
 * Level-selection map. Awake collects the LevelItemController children once and sets the static
 * Instance; OnEnable and OnDisable attach and detach the click handler on every collected
 * controller. When session data loads, each controller with a matching level entry is initialized
 * and the avatar moves to the current level. When a level is completed, its best star count is
 * kept, the level with the next Order is unlocked and made current, and the avatar moves there. A
 * click records the level in SelectedLevel, moves the avatar and opens the checkpoint window.
 */
namespace com.cyvonex.Client.UI.Screens
{
    using System.Collections.Generic;
    using System.Linq;
    using com.cyvonex.Client.Components;
    using com.cyvonex.Client.Components.Levels;
    using com.cyvonex.Client.Events.EventArgs.GamePlay;
    using com.cyvonex.Client.ServerAPI;
    using com.cyvonex.Shared.DTO.Levels;
    using com.cyvonex.Shared.Types.Characters;
    using com.cyvonex.Shared.Types.GamePlay;
    using com.cyvonex.Shared.UI;
    using UnityEngine;

    public class WindowMap : BaseWindow
    {
        public UITexture CharacterAvatar;

        private List<LevelItemController> _levelControllers;

        public WindowMap()
        {
        }
        
        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowMap;
            }
        }
        
        public override bool? ShowTopMenuBar
        {
            get
            {
                return true;
            }
        }

        public static WindowMap Instance { get; set; }

        public static LevelItemController SelectedLevel { get; set; }

        public static PlayDifficulty SelectedDifficulty { get; set; }

        protected override void Awake()
        {
            base.Awake();

            // Controllers are gathered only here, with Unity's default of skipping inactive
            // children, so those inactive at Awake or added later are never tracked.
            this._levelControllers = base.GetComponentsInChildren<LevelItemController>().ToList();
            Instance = this;
        }

        private void OnEnable()
        {
            foreach (var controller in this._levelControllers)
            {
                controller.OnLevelSelected += this.OnLevelClicked;
            }
        }

        private void OnDisable()
        {
            foreach (var controller in this._levelControllers)
            {
                controller.OnLevelSelected -= this.OnLevelClicked;
            }
        }

        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            var playerLevels = args.SessionData.Levels;
           
            // update level controller
            foreach (var controller in this._levelControllers)
            {
                // A controller without a matching session entry keeps its existing state.
                var levelData = playerLevels.FirstOrDefault(x => x.LevelId == controller.LevelId);
                if (levelData == null)
                {
                    continue;
                }
                
                controller.Initialize(levelData);
                // If several levels are flagged current, the avatar ends on the last one in list
                // order.
                if (levelData.IsCurrent)
                {
                    SetAvatarOnLevel(controller);
                }
            }
        }

        public void ProcessLevelCompleted(LevelCompletedEventArgs args)
        {
            var controller = this._levelControllers.FirstOrDefault(x => x.LevelId == args.CompletedLevelData.Level.LevelId);
            if (controller == null)
            {
                return;
            }

            // Keeps the best result: stored 2 and new 3 gives 3, while stored 3 and new 1 leaves
            // 3.
            if (controller.Level.Stars <= args.CompletedLevelData.Stars)
            {
                controller.Level.Stars = args.CompletedLevelData.Stars;
            }

            controller.Level.IsCurrent = false;
            controller.RefreshDisplay();

            // The next level is found by Order + 1, not by list position; if there is none, the
            // method stops with the avatar left where it was.
            var nextLevelController = this._levelControllers.FirstOrDefault(x => x.Level.Order == (args.CompletedLevelData.Level.Order + 1));
            if (nextLevelController == null)
            {
                return;
            }

            nextLevelController.Level.IsUnlocked = true;
            nextLevelController.Level.IsCurrent = true;
            nextLevelController.RefreshDisplay();

            SetAvatarOnLevel(nextLevelController);
        }

        private void OnLevelClicked(LevelItemController level)
        {
            GameController.Instance.GameAudio.PlayUITopBarSound();
            SelectedLevel = level;
                        
            this.SetAvatarOnLevel(level);
            GameController.Instance.WindowCheckpointShow(level);
        }

        private void SetAvatarOnLevel(LevelItemController level)
        {
            CharacterAvatar.gameObject.SetActive(true);
            CharacterAvatar.transform.position = level.AvatarPlaceholder.transform.position;
            // The position is copied first, then the avatar is parented to the placeholder so it
            // follows that level marker.
            CharacterAvatar.transform.parent = level.AvatarPlaceholder.transform;
        }
    }
}
