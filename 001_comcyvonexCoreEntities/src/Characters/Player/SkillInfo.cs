/*
 * Names a skill a player character definition knows, by type.
 */
using com.cyvonex.Shared.Types.Player;
using System;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class SkillInfo {
        public SkillType Type;
    }
}
