/*
 * Links one of a player character's ability slots, by slot id, to the ability type assigned to it.
 */
using com.cyvonex.Shared.Types.Player;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class PlayerAbilitySlotInstance {
        public AbilityType AssignedAbilityType { get; set; }
        public string Id { get; set; }
        public string PlayerCharacterId { get; set; }
        public string SlotId { get; set; }
    }
}
