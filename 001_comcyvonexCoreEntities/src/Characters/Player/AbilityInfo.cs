/*
 * Names an ability a character definition knows and its index within its group.
 */
using com.cyvonex.Shared.Types.Player;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class AbilityInfo {
        public AbilityType AbilityType;
        public int IndexInGroup;
    }
}
