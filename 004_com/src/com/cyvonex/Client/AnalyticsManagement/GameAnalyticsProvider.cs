/*
 * Forwards each reported event to the GameAnalytics SDK, using progression events for level start
 * and completion and design events for everything else. Design event ids are built by joining a
 * fixed event name and the argument values with colons, so each colon-separated part becomes one
 * level of the event hierarchy, and enum arguments appear by their names. Calls go straight
 * through to the SDK with no buffering or state of their own.
 */
using GameAnalyticsSDK;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.AnalyticsManagement
{
    public class GameAnalyticsProvider : BaseAnalyticsProvider
    {
        public GameAnalyticsProvider()
        {
        }

        public override void LevelStarted(string levelId, PlayDifficulty difficulty, int xpLevel, int xpPoints, string weaponId)
        {
            // Difficulty and hero xp level become the second and third progression parts, so a
            // start at xp level 5 reports the level id, the difficulty name and "5".
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Start, levelId, difficulty.ToString(), xpLevel.ToString());
        }

        public override void LevelCompleted(string levelId, PlayDifficulty difficulty, int xpLevel, int xpPoints)
        {
            GameAnalytics.NewProgressionEvent(GAProgressionStatus.Complete, levelId, difficulty.ToString(), xpLevel.ToString());
        }

        public override void XpLevelAdvanced(int newLevel)
        {
            // The new level is sent as the numeric event value here, not as part of the event id.
            GameAnalytics.NewDesignEvent("XpLevelAdvanced", newLevel);
        }

        public override void ItemPurchased(string itemId, ItemType itemType, Currency currency, float amount)
        {
            // The int cast truncates the amount, so a price of 2.99 becomes 2 in the event id.
            GameAnalytics.NewDesignEvent("ItemPurchased:" + itemType + ":" + itemId + ":" + currency + ":" + (int)amount);
        }

        public override void ItemSold(string itemId)
        {
            GameAnalytics.NewDesignEvent("ItemSold:" + itemId);
        }

        public override void SurpriseItemOpened(string itemId)
        {
            GameAnalytics.NewDesignEvent("SurpriseItemOpened:" + itemId);
        }

        public override void AbilityCast(AbilityType abilityId, string levelId)
        {
            GameAnalytics.NewDesignEvent("AbilityCast:" + abilityId + ":" + levelId);
        }

        public override void AbilityUpgrade(AbilityType abilityId, int newLevel, AbilityUpgradeType upgradeType)
        {
            GameAnalytics.NewDesignEvent("AbilityUpgrade:" + abilityId + ":" + newLevel);
        }

        public override void SkillUpgrade(SkillType skillId, int newLevel)
        {

            GameAnalytics.NewDesignEvent("SkillUpgrade:" + skillId + ":" + newLevel);
        }

        public override void TutorialStarted(string tutorialId)
        {
            GameAnalytics.NewDesignEvent("TutorialStarted:" + tutorialId);
        }

        public override void TutorialCompleted(string tutorialId)
        {
            GameAnalytics.NewDesignEvent("TutorialCompleted:" + tutorialId);
        }

        public override void TutorialsSkipped()
        {
            GameAnalytics.NewDesignEvent("TutorialsSkipped");
        }

        public override void LootContainerHit(string levelId, string containerId)
        {
            // The container id comes before the level id, the reverse of the parameter order, and
            // this decides how the hierarchy groups these events.
            GameAnalytics.NewDesignEvent("LootContainerHit:" + containerId + ":" + levelId);
        }

        public override void ReviveRequested(int heroXpLevel, string levelId)
        {
            // The level id comes before the xp level in the id, so revives group by level first.
            GameAnalytics.NewDesignEvent("ReviveRequested:"+levelId + ":"+ heroXpLevel);
        }

        public override void PotionUsed(string potionId, string levelId)
        {
            GameAnalytics.NewDesignEvent("PotionUsed:" + potionId + ":" + levelId);
        }
    }
}
