using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Player
{
    /// <summary>
    /// Describes a skill a user can learn and use in the game
    /// </summary>
    public class SkillDTO
    {
        /// <summary>
        /// The type of the skill
        /// </summary>
        public SkillType Type { get; set; }

        /// <summary>
        /// The name of the skill
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// An description of the skill
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The maximum skill level
        /// </summary>
        public int MaxLevel { get; set; }

        /// <summary>
        /// The name of the Icon used to represent this skill
        /// </summary>
        public string IconName { get; set; }

        /// <summary>
        /// The current level of the skill
        /// Only skills above level 0 are taken into account
        /// In the database the player can have ALL the skills, but with
        /// level 0. This is in order to be able to do upgrades also
        /// </summary>
        public int CurrentLevel { get; set; }

        /// <summary>
        /// The "level" of the player needed to be able to use this skil
        /// at the current level
        /// </summary>
        public int CurrentHeroRequirementLevel { get; set; }

        /// <summary>
        /// The modifiers associated with this skill at the current level
        /// </summary>
        public List<AttributeValueModifier> CurrentModifiers { get; set; }

        /// <summary>
        /// The cost of upgrading to use this skill at this current level
        /// </summary>
        public List<CostInfo> CurrentLevelCostInfo { get; set; }

        /// <summary>
        /// The next upgrade level. Useful for windows
        /// </summary>
        public int NextLevel { get; set; }

        /// <summary>
        /// Represents the player level that is necessary to use this skill
        /// at the next (upgrade) level
        /// </summary>
        public int NextHeroRequirementLevel { get; set; }

        /// <summary>
        /// The modifiers for the next level
        /// </summary>
        public List<AttributeValueModifier> NextModifiers { get; set; }

        /// <summary>
        /// The cost to upgrade to next level
        /// </summary>
        public List<CostInfo> NextLevelCostInfo { get; set; }
    }
}
