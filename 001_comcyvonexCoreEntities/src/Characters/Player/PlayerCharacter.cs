/*
 * Player character definition: per-level upgrade data, the equipment and ability slot layouts, and
 * lists of the abilities and skills it knows.
 */
using com.cyvonex.Shared.Types.Player;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class PlayerCharacter : BaseCharacter {
        public List<PlayerUpgradeInfo> Leveling { get; set; }
        public List<EquipmentSlot> EquipmentSlots { get; set; }
        public List<AbilitySlot> AbilitySlots { get; set; }
        public List<AbilityInfo> AbilitiesKnown { get; set; }

        public List<SkillInfo> SkillsKnown { get; set; }
    }
}
