/*
 * Fills one row of a reward package list from a package instance: an index label, a pointer shown
 * only for the current package, and the claimed status. It also adds one child per reward item,
 * built from the prefab and filled in by ItemInRewardPackageController.
 */
using UnityEngine;
using com.cyvonex.Shared.DTO.Rewards;

namespace com.cyvonex.Client.Components.Rewards
{
    public class RewardPackageController : MonoBehaviour
    {
        public UISprite CurrentPointer;
        public UILabel PackageIndexLabel;
        public UIGrid RewardsGrid;
        public GameObject RewardItemPrefab;
        public UISprite StatusIcon;
        public string CheckmarkSprite;
        public UISprite BackgroundSprite;
        public string BackgroundActiveSprite;
        public UILabel StatusLabel;
        public string HourglassSprite;

        public void Initialize(RewardsPackageInstanceDTO packageInstance)
        {
            // Adds one to Order, so a package with Order 0 is labelled "1".
            PackageIndexLabel.text = (packageInstance.Order + 1).ToString();

            CurrentPointer.gameObject.SetActive(packageInstance.IsCurrent);

            if (packageInstance.IsClaimed)
            {
                //set active bckg
                BackgroundSprite.spriteName = BackgroundActiveSprite;
                StatusIcon.spriteName = CheckmarkSprite;
                StatusLabel.text = "CLAIMED";
            }
            else
            {
                // An unclaimed package clears the status icon and keeps whatever background sprite
                // it already had.
                StatusLabel.text = "NOT CLAIMED";
                StatusIcon.spriteName = null;
            }


            foreach (var item in packageInstance.Items)
            {
                // Each item becomes a new child of the grid, and calling Initialize again adds
                // more children without removing earlier ones.
                var rewardItemObject = NGUITools.AddChild(RewardsGrid.gameObject, RewardItemPrefab);
                var itemController = rewardItemObject.GetComponent<ItemInRewardPackageController>();
                itemController.Initialize(item);
            }


        }
    }
}
