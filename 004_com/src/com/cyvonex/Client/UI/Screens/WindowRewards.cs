/*
 * Pops up the daily reward window: the previous package entries are cleared, the GUI is asked to
 * show this window, and its callback spawns one package entry per reward and schedules a reminder
 * notification. A static reference, set in Awake, gives other code access to the window through
 * Instance.
 */
using com.cyvonex.Client.Components.Rewards;
using com.cyvonex.Client.Notifications;
using com.cyvonex.Shared.DTO.Rewards;
using com.cyvonex.Shared.UI;
using UnityEngine;

namespace com.cyvonex.Client.UI.Screens
{
    public class WindowRewards : BasePopupWindow
    {
        #region Instance
        /// <summary>
        /// Assigned in Awake, so it holds whichever instance woke last.
        /// </summary>
        private static WindowRewards _instance;
        #endregion

        #region Screen elements
        public UIGrid RewardPackagesGrid;
        public GameObject RewardPackagePrefab;
        #endregion

        #region BaseWindow
        public override WindowType WindowType => WindowType.WindowRewards;
        #endregion

        #region Instance
        public static WindowRewards Instance => _instance;
        #endregion

        #region Unity
        protected override void Awake()
        {
            base.Awake();
            _instance = this;
        }
        #endregion

        #region Public
        public void Show(RewardSessionDTO rewardSession)
        {
            GameController.Instance.CurrentCamera.ShakeCamera(0.1f, 0.3f);
            // The grid is emptied before showing, so packages from an earlier session do not pile
            // up beside the new ones.
            NGUITools.DestroyChildren(RewardPackagesGrid.transform);
            GameController.Instance.GUI.Show(WindowType, () =>
            {               
                // With a null session or no packages, the window still opens but stays empty, and
                // no reminder is scheduled.
                if(rewardSession != null && rewardSession.RewardPackages.Count > 0)
                {
                    foreach(RewardsPackageInstanceDTO rewardPackage in rewardSession.RewardPackages)
                    {
                        var rewardPackageObject = NGUITools.AddChild(RewardPackagesGrid.gameObject, RewardPackagePrefab);
                        var rewardPackageUI = rewardPackageObject.GetComponent<RewardPackageController>();
                        rewardPackageUI.Initialize(rewardPackage);
                    }
                    // The children were just added, so the grid must reposition them before they
                    // are laid out.
                    RewardPackagesGrid.Reposition();
                    // The reward cycle is given in hours and converted to seconds for the
                    // notification delay; for example, 24 hours gives 86400.
                    NotificationServiceProvider.Instance.ScheduleNotification(rewardSession.RewardCycleHours * 3600,
                                                                                            "Daily energy refilled",
                                                                                            "Login to claim reward.");
                }
            });
        }
        #endregion
    }
}
