using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Player
{
    /// <summary>
    /// Defines an ability
    /// </summary>
    public class AbilityDTO
    {
        /// <summary>
        /// The type of the ability
        /// </summary>
        public AbilityType Type { get; set; }

        /// <summary>
        /// The name of the ability
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// An description of the skill
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The group of the ability
        /// </summary>
        public string GroupId { get; set; }

        /// <summary>
        /// True if the enemy objects must check if this character is immune to this ability
        /// </summary>
        public bool CharacterIsImmune { get; set; }

        /// <summary>
        /// If this ability has some height parameter and is a ranged attack
        /// </summary>
        public bool IsRanged { get; set; }

        /// <summary>
        /// When using this ability, what is the lockdown time, so we "lock" the user movements
        /// </summary>
        public int LockdownTime { get; set; }

        /// <summary>
        /// The index in the group
        /// </summary>
        public int IndexInGroup { get; set; }

        /// <summary>
        /// The current level depends on how many times the player has used this ability
        /// Can be 0, 1, 2, 3 , ... etc
        /// </summary>
        public int CurrentLevel { get; set; }

        /// <summary>
        /// The player level needed to be able to use this ability on the current level
        /// </summary>
        public int CurrentHeroRequirementLevel { get; set; }

        /// <summary>
        /// The mana cost of the current level when this ability is used
        /// </summary>
        public float CurrentManaCost { get; set; }

        /// <summary>
        /// The duration of the cooldown in seconds in the current level
        /// </summary>
        public float CurrentCooldown { get; set; }

        /// <summary>
        /// The duration of the effect of the current level in seconds
        /// </summary>
        public float CurrentDuration { get; set; }

        /// <summary>
        /// The modifiers applied when this ability is activated in the current level
        /// </summary>
        public List<AttributeValueModifier> CurrentModifiers { get; set; }

        /// <summary>
        /// The cost to get and use this ability in the current level
        /// </summary>
        public List<CostInfo> CurrentLevelCostInfo { get; set; }

        /// <summary>
        /// The next upgrade level of this ability
        /// </summary>
        public int NextLevel { get; set; }

        /// <summary>
        /// Represents the player level that is necessary to use this ability
        /// at the next (upgrade) level
        /// </summary>
        public int NextHeroRequirementLevel { get; set; }

        /// <summary>
        /// The next mana cost of this ability if player chooses to upgrade it
        /// </summary>
        public float NextManaCost { get; set; }

        /// <summary>
        /// The cooldown if user uses this ability at the next level
        /// </summary>
        public float NextCooldown { get; set; }

        /// <summary>
        /// The length of the ability
        /// </summary>
        public float NextDuration { get; set; }

        /// <summary>
        /// The modifiers when this ability is used at the next level
        /// </summary>
        public List<AttributeValueModifier> NextModifiers { get; set; }

        /// <summary>
        /// The cost to get and use this ability in the next level
        /// </summary>
        public List<CostInfo> NextLevelCostInfo { get; set; }

        /// <summary>
        /// The maximum level this ability can reach
        /// </summary>
        public int MaxLevel { get; set; }

        /// <summary>
        /// The name of the Icon used to represent this ability
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// The name of the prefab asset associated with this ability
        /// </summary>
        public string PrefabName { get; set; }

        /// <summary>
        /// True if this skill is learned
        /// </summary>
        public bool IsLearned { get; set; }
    }
}
