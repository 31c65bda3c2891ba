/*
 * A player's saved state for one skill: its type, record id and current level.
 */
using com.cyvonex.Shared.Types.Player;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class PlayerSkillInstance {
        public int CurrentLevel { get; set; }
        public SkillType SkillType { get; set; }
        public string Id { get; set; }
    }
}
