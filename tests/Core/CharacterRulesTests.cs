/*
 * Unit tests for character stat rules. An enemy built from a definition takes the modifiers of the
 * level entry that matches its experience level. A player's rage adds a percentage to attack and
 * fixed amounts to defense and rage duration. The max level of an ability or skill comes from its
 * upgrade list. Each test builds its objects in memory and checks the derived values against exact
 * numbers.
 */
using System.Collections.Generic;
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Upgrades;
using com.cyvonex.Shared.Utilities.Stats;
using Xunit;

namespace com.cyvonex.Tests.Core
{
    public class CharacterRulesTests
    {
        /// <summary>
        /// Builds one level entry with a HealthMax and an Attack modifier but no Defense modifier,
        /// so enemies made from these entries are expected to have zero defense.
        /// </summary>
        private static EnemyUpgradeInfo EnemyLevel(int level, float hp, float attack)
        {
            return new EnemyUpgradeInfo
            {
                TargetLevel = level,
                Modifiers = new List<AttributeValueModifier>
                {
                    new AttributeValueModifier { Name = AttributeType.HealthMax, Value = hp },
                    new AttributeValueModifier { Name = AttributeType.Attack, Value = attack }
                }
            };
        }

        [Fact]
        public void EnemyTakesTheAttributesOfItsLevelAndStartsWithFullHealth()
        {
            var definition = new EnemyCharacter { Id = "Wolf", Leveling = new List<EnemyUpgradeInfo> { EnemyLevel(1, 50, 5), EnemyLevel(2, 80, 9), EnemyLevel(3, 120, 14) } };
            // Experience level 2 selects the middle entry (80 health, 9 attack) among the entries
            // for levels 1 to 3.
            var enemy = new InGameEnemyInfo { CharacterId = "Wolf", ExperienceLevel = 2 }.Clone();

            enemy.Initialize(definition);

            // MaxHP and HP both equal the level's HealthMax of 80, so a new enemy starts at full
            // health.
            Assert.Equal(80f, enemy.MaxHP);
            Assert.Equal(80f, enemy.HP);
            Assert.Equal(9f, enemy.TotalAttackPoints);
            Assert.Equal(0f, enemy.TotalDefensePoints);
            Assert.NotNull(enemy.InstanceId);
        }

        [Fact]
        public void PlayerRageRaisesAttackByAPercentageAndDefenseByAnAmount()
        {
            var player = new InGamePlayer { Attributes = new Dictionary<string, float>() };
            // Every known attribute name is set to 0 first, so the totals read only the six values
            // set below.
            foreach (var name in AttributeManager.AttributeNamesIndex.Values)
                player.Attributes[name] = 0;
            player.Attributes["Attack"] = 20;
            player.Attributes["Defense"] = 10;
            player.Attributes["RageAttackGain"] = 50;
            player.Attributes["RageDefenseGain"] = 4;
            player.Attributes["RageDuration"] = 5;
            player.Attributes["RageDurationGain"] = 2;

            Assert.Equal(20f, player.TotalAttackPoints);
            Assert.Equal(10f, player.TotalDefensePoints);

            // With rage on, attack is 20 plus 50 percent of 20, giving 30; defense is 10 plus 4,
            // giving 14; and rage duration is 5 plus 2, giving 7.
            player.IsInRage = true;
            Assert.Equal(30f, player.TotalAttackPoints);
            Assert.Equal(14f, player.TotalDefensePoints);
            Assert.Equal(7f, player.TotalRageDuration);
        }

        [Fact]
        public void AbilityAndSkillMaxLevelIsTheHighestTargetLevel()
        {
            // With no upgrade data, the max level is 0.
            Assert.Equal(0, new Ability().MaxLevel);
            Assert.Equal(0, new Skill().MaxLevel);

            // The entries are out of order (3 then 1, and 2 then 4), so the expected maxima of 3
            // and 4 come from the highest TargetLevel, not from the first or last entry.
            var ability = new Ability { UpgradeData = new List<AbilityUpgradeInfo> { new AbilityUpgradeInfo { TargetLevel = 3 }, new AbilityUpgradeInfo { TargetLevel = 1 } } };
            var skill = new Skill { UpgradeData = new List<SkillUpgradeInfo> { new SkillUpgradeInfo { TargetLevel = 2 }, new SkillUpgradeInfo { TargetLevel = 4 } } };

            Assert.Equal(3, ability.MaxLevel);
            Assert.Equal(4, skill.MaxLevel);
        }
    }
}
