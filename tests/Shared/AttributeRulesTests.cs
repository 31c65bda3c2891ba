/*
 * Tests for the AttributeManager helpers and the level-up fields of the player DTO. The attribute
 * tests start from a dictionary that has every known attribute name set to zero. They apply
 * modifiers through AddAttributes and read the results back by name or through the DTO's health
 * and mana properties.
 */
using System.Collections.Generic;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Utilities.Stats;
using Xunit;

namespace com.cyvonex.Tests.Shared
{
    public class AttributeRulesTests
    {
        /// <summary>
        /// Builds a dictionary that holds every name in AttributeNamesIndex with the value 0, as a
        /// clean starting point.
        /// </summary>
        private static Dictionary<string, float> EmptyAttributes()
        {
            var attributes = new Dictionary<string, float>();
            foreach (var name in AttributeManager.AttributeNamesIndex.Values)
                attributes.Add(name, 0f);
            return attributes;
        }

        private static AttributeValueModifier Mod(AttributeType type, float value)
        {
            return new AttributeValueModifier { Name = type, Value = value };
        }

        [Fact]
        public void AddAttributesSumsEveryModifierOntoItsAttributeAndAddsMissingKeys()
        {
            var attributes = EmptyAttributes();
            // Defense is removed first to show that AddAttributes creates a missing key rather
            // than failing.
            attributes.Remove("Defense");

            AttributeManager.AddAttributes(attributes, new List<AttributeValueModifier> { Mod(AttributeType.Attack, 10), Mod(AttributeType.Defense, 4) });
            AttributeManager.AddAttributes(attributes, new List<AttributeValueModifier> { Mod(AttributeType.Attack, 5) });
            AttributeManager.AddAttributes(attributes, null);

            // Attack gathers 10 and then 5 to give 15, Defense is recreated as 4, and the null
            // modifier list changed nothing.
            Assert.Equal(15f, attributes["Attack"]);
            Assert.Equal(4f, attributes["Defense"]);
        }

        [Fact]
        public void ResetVitalsFillsHealthAndManaToTheirMaximum()
        {
            var player = new InGamePlayerDTO { Attributes = EmptyAttributes() };
            AttributeManager.AddAttributes(player.Attributes, new List<AttributeValueModifier> { Mod(AttributeType.HealthMax, 120), Mod(AttributeType.ManaMax, 40) });
            player.HP = 3;

            // HP, MP and MaxHP on the DTO read the same attributes dictionary that ResetVitals
            // changes, so HP goes from 3 back to the 120 maximum.
            AttributeManager.ResetVitals(player.Attributes);

            Assert.Equal(120f, player.HP);
            Assert.Equal(40f, player.MP);
            Assert.Equal(120f, player.MaxHP);
        }

        [Fact]
        public void PlayerDtoNextLevelDataEndsAtTheLastLevel()
        {
            var player = new InGamePlayerDTO
            {
                ExperienceLevel = 0,
                UpgradeData = new List<PlayerUpgradeInfo>
                {
                    new PlayerUpgradeInfo { TargetXpPoints = 0, Modifiers = new List<AttributeValueModifier>() },
                    new PlayerUpgradeInfo { TargetXpPoints = 100, Modifiers = new List<AttributeValueModifier> { Mod(AttributeType.Attack, 2) } }
                }
            };

            // At experience level 0, the next level data comes from the upgrade entry at index 1:
            // a target of 100 points and its single modifier.
            Assert.Equal(100f, player.NextLevelTargetPoints);
            Assert.Single(player.NextLevelModifiers);

            player.ExperienceLevel = 1;
            // At level 1 no later entry exists, so the target reads -1 and the modifiers read
            // null.
            Assert.Equal(-1f, player.NextLevelTargetPoints);
            Assert.Null(player.NextLevelModifiers);
        }
    }
}
