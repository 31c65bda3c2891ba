/*
 * Routes the abilities screen's events: session load, XP level-up, upgrade and assign results.
 * Each goes to the ability grid, the skill grid, or both; Awake finds the two grids among the
 * window's children. On a successful upgrade the window also plays the learned sound and opens the
 * matching details popup through that popup's static Instance.
 */
using System;
using com.cyvonex.Client.Components.Shop;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.UI;
using com.cyvonex.Shared.UI;
using UnityEngine;


namespace com.cyvonex.Client.UI.Screens
{
    public class WindowSkills : BaseTabbedWindow
    {
        #region Fields
        /// <summary>
        /// Set in Awake to the first matching component under this window. It stays null if none
        /// exists.
        /// </summary>
        private Components.Abilities.AbilityGridController _abilitiesGrid;
        private Components.Abilities.SkillGridController _skillsGrid;

        #endregion

        #region Properties

        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowAbilities;
            }
        }


        public override bool? ShowTopMenuBar
        {
            get { return true; }
        }
        #endregion

        #region Unity Lifetime
        protected override void Awake()
        {
            base.Awake();
            _abilitiesGrid = GetComponentInChildren<Components.Abilities.AbilityGridController>();
            _skillsGrid = GetComponentInChildren<Components.Abilities.SkillGridController>();
        }
        #endregion

        #region Controller
        public void ProcessSessionDataLoaded(SessionLoadedEventArgs args)
        {
            _abilitiesGrid.ProcessSessionDataLoaded(args);
            _skillsGrid.ProcessSessionDataLoaded(args);
        }

        public void ProcessPlayerXpLevelAdvanced(Events.EventArgs.GamePlay.PlayerXpLevelAdvancedEventArgs args)
        {
            _abilitiesGrid.ProcessPlayerXpLevelAdvanced(args);
            _skillsGrid.ProcessPlayerXpLevelAdvanced(args);
        }

        public void ProcessAbilityUpgrade(AbilityTryUpgradeEventArgs args)
        {
            _abilitiesGrid.ProcessAbilityUpgrade(args);
            // The grid receives every result, but the sound and popup happen only on Success.
            if (args.Status == Shared.RequestResults.RequestStatus.Success)
            {
                GameController.Instance.GameAudio.PlayUISkillLearnedSound();
                // Depends on the details popup's Awake having run, because that is where its
                // Instance is assigned.
                WindowAbilityUpgradeDetails.Instance.Show(args.Ability);
            }
        }

        public void ProcessSkillUpgrade(SkillTryUpgradeEventArgs args)
        {
            _skillsGrid.ProcessSkillUpgrade(args);
            if (args.Status == Shared.RequestResults.RequestStatus.Success)
            {
                GameController.Instance.GameAudio.PlayUISkillLearnedSound();
                // Same reliance on WindowSkillUpgradeDetails.Instance, which is set in that
                // popup's Awake.
                WindowSkillUpgradeDetails.Instance.Show(args.Skill);
            }
        }

        public void ProcessAbilityAssign(AbilityTryAssignEventArgs args)
        {
            // Assign results update only the ability grid, with no sound or popup.
            _abilitiesGrid.ProcessAbilityAssign(args);
        }
        #endregion
    }
}
