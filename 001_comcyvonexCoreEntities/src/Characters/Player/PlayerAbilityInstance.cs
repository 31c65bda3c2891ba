/*
 * A player's saved state for one ability: its type, index within its group, current level and
 * whether it is learned.
 */
using com.cyvonex.Shared.Types.Player;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class PlayerAbilityInstance {
        public int CurrentLevel { get; set; }
        public AbilityType AbilityType { get; set; }
        public string Id { get; set; }
        public int IndexInGroup { get; set; }
        public bool IsLearned { get; set; }
    }
}
