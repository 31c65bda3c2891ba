/*
 * Sends each reported event to Unity Analytics as a named custom event whose parameters are a
 * dictionary built on every call. Unlike the GameAnalytics path, values keep their own types, so
 * amounts stay fractional and numbers are not folded into the event name. The result of each
 * CustomEvent call is discarded, so the caller never learns whether an event was rejected. Event
 * names and keys are the strings that dashboards see, and several of them differ from the method
 * names.
 */
using System.Collections.Generic;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using UnityEngine.Analytics;

namespace com.cyvonex.Client.AnalyticsManagement
{
    public class UnityAnalyticsProvider : BaseAnalyticsProvider
    {
        public UnityAnalyticsProvider()
        {
        }

        public override void LevelStarted(string levelId, PlayDifficulty difficulty, int xpLevel, int xpPoints, string weaponId)
        {
            // Difficulty is stored as the enum value itself, while ability and skill ids further
            // down are converted with ToString first.
            Analytics.CustomEvent("LevelStarted", new Dictionary<string, object>
                {
                    {"LevelId", levelId}, {"Difficulty", difficulty}, {"XPLevel", xpLevel}, {"XPPoints", xpPoints},
                    {"WeaponId", weaponId}
                });
        }

        public override void LevelCompleted(string levelId, PlayDifficulty difficulty, int xpLevel, int xpPoints)
        {
            // The keys here are HeroXPLevel and HeroXPPoints, not the XPLevel and XPPoints used at
            // level start, so the two events do not share parameter names.
            Analytics.CustomEvent("LevelCompleted", new Dictionary<string, object>
                {
                    {"LevelId", levelId}, {"Difficulty", difficulty}, {"HeroXPLevel", xpLevel}, {"HeroXPPoints", xpPoints}
                });
        }

        public override void XpLevelAdvanced(int newLevel)
        {
            // Reported under the name HeroXPLevelAdvanced, not the method name.
            Analytics.CustomEvent("HeroXPLevelAdvanced", new Dictionary<string, object>
            {
                {"NewLevel", newLevel}
            });
        }

        public override void ItemPurchased(string itemId, ItemType itemType, Currency currency, float amount)
        {
            // The amount stays the float passed in, so 2.99 is reported as 2.99.
            Analytics.CustomEvent("ItemPurchased", new Dictionary<string, object>
            {
                {"ItemId", itemId}, {"ItemType", itemType}, {"Currency", currency}, {"Amount", amount}
            });
        }

        public override void ItemSold(string itemId)
        {
            // The event name is ItemSell, not ItemSold.
            Analytics.CustomEvent("ItemSell", new Dictionary<string, object> { { "ItemId", itemId } });
        }

        public override void SurpriseItemOpened(string itemId)
        {
            Analytics.CustomEvent("SurpriseItemOpened", new Dictionary<string, object> { {"ItemId", itemId}});
        }

        public override void AbilityCast(AbilityType abilityId, string levelId)
        {
            Analytics.CustomEvent("AbilityCast", new Dictionary<string, object>
            {
                {"AbilityId", abilityId.ToString()}, {"LevelId", levelId}
            });
        }

        public override void AbilityUpgrade(AbilityType abilityId, int newLevel, AbilityUpgradeType upgradeType)
        {
            // The upgrade type goes in as its enum value, next to the ability id converted to a
            // string.
            Analytics.CustomEvent("AbilityUpgrade", new Dictionary<string, object>
            {
                {"AbilityId", abilityId.ToString()}, {"NewLevel", newLevel}, {"UpgradeType", upgradeType}
            });
        }

        public override void SkillUpgrade(SkillType skillId, int newLevel)
        {
            Analytics.CustomEvent("SkillUpgrade", new Dictionary<string, object>
            {
                {"SkillId", skillId.ToString()}, {"NewLevel", newLevel}
            });
        }

        public override void TutorialStarted(string tutorialId)
        {
            Analytics.CustomEvent("TutorialStarted", new Dictionary<string, object>
            {
                {"TutorialId", tutorialId}
            });
        }

        public override void TutorialCompleted(string tutorialId)
        {
            Analytics.CustomEvent("TutorialCompleted", new Dictionary<string, object>
            {
                {"TutorialId", tutorialId}
            });
        }

        public override void TutorialsSkipped()
        {
            // An empty dictionary is passed, so the event carries only its name.
            Analytics.CustomEvent("TutorialsSkipped", new Dictionary<string, object>());
        }

        public override void LootContainerHit(string levelId, string containerId)
        {
            Analytics.CustomEvent("LootContainerHit", new Dictionary<string, object>()
            {
                {"LevelId", levelId }, {"ContainerId", containerId}
            });
        }

        public override void ReviveRequested(int heroXpLevel, string levelId)
        {
            Analytics.CustomEvent("ReviveRequested", new Dictionary<string, object>()
            {
                {"HeroXpLevel", heroXpLevel }, {"LevelId", levelId}
            });
        }

        public override void PotionUsed(string potionId, string levelId)
        {
            // The potion id is stored under the ItemId key, the same key that item purchases use.
            Analytics.CustomEvent("PotionUsed", new Dictionary<string, object>()
            {
                {"ItemId", potionId }, {"LevelId", levelId}
            });
        }
    }
}
