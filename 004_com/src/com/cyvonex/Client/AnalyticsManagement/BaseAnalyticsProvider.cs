/*
 * Declares the set of gameplay and economy events the client reports, with one abstract method per
 * event. Each analytics back end subclasses it and maps the same calls onto its own service, so
 * callers can hold a provider through this type without knowing which service receives the data.
 */
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.AnalyticsManagement
{
    public abstract class BaseAnalyticsProvider
    {
        /// <summary>
        /// Level start and level completion share the level id, difficulty and hero experience
        /// values; only the start also carries a weapon id.
        /// </summary>
        public abstract void LevelStarted(string levelId, PlayDifficulty difficulty, int xpLevel, int xpPoints, string weaponId);
        public abstract void LevelCompleted(string levelId, PlayDifficulty difficulty, int xpLevel, int xpPoints);

        public abstract void XpLevelAdvanced(int newLevel);
        public abstract void ItemPurchased(string itemId, ItemType itemType, Currency currency, float amount);
        public abstract void ItemSold(string itemId);
        public abstract void SurpriseItemOpened(string itemId);
        public abstract void AbilityCast(AbilityType abilityId, string levelId);
        public abstract void AbilityUpgrade(AbilityType abilityId, int newLevel, AbilityUpgradeType upgradeType);
        public abstract void SkillUpgrade(SkillType skillId, int newLevel);
        public abstract void TutorialStarted(string tutorialId);
        public abstract void TutorialCompleted(string tutorialId);
        public abstract void TutorialsSkipped();
        public abstract void LootContainerHit(string levelId, string containerId);
        public abstract void ReviveRequested(int heroXpLevel, string levelId);
        public abstract void PotionUsed(string potionId, string levelId);
    }
}
