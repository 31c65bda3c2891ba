/*
 * Defines an ability slot by group and id, with the ability assigned by default.
 */
using com.cyvonex.Shared.Types.Player;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class AbilitySlot {
        public string GroupId;
        public string Id;
        public AbilityType DefaultAbility;
    }
}
