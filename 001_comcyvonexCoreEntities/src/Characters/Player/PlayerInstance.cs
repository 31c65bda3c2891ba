/*
 * Saved state of one player: the profile provider and provider-side user id that identify them,
 * creation and last login times, the chosen character, experience level and points, slot, ability,
 * skill, level and tutorial records, plus wallet, reward and shop sessions.
 */
using com.cyvonex.Core.Entities.Rewards;
using com.cyvonex.Shared.Types.UserProfile;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    public class PlayerInstance : AbstractWorldObject {
        public ProfileProviderType ProviderType { get; set; }
        public string ProviderSpecificUserId { get; set; }
        public DateTime DateCreated { get; set; }
        public DateTime LastLoginDate { get; set; }
        /// <summary>
        /// A string id, not a reference to a PlayerCharacter object.
        /// </summary>
        public string CharacterId { get; set; }
        public int ExperienceLevel { get; set; }
        public int ExperiencePoints { get; set; }
        public List<InventorySlot> InventorySlots { get; set; }
        public List<PlayerEquipmentSlotInstance> EquipmentSlots { get; set; }
        public List<PlayerAbilitySlotInstance> AbilitySlots { get; set; }
        public List<PlayerAbilityInstance> AbilitiesKnown { get; set; }
        public List<PlayerSkillInstance> SkillsKnown { get; set; }

        public List<PlayerLevelInstance> Levels { get; set; }

        /// <summary>
        /// Maps a string key to a float balance.
        /// </summary>
        public Dictionary<string, float> Wallet { get; set; }

        public List<PlayerTutorialInstance> TutorialsSession { get; set; }

        public PlayerRewardSessionInstance RewardsSession { get; set; }

        public PlayerShopSessionInstance ShopSession { get; set; }
    }
}
