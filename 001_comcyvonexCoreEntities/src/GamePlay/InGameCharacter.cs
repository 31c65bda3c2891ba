/*
 * Declares the combat stats that every in-game character must supply on top of InGameObject's
 * placement and identity. Only HP can be set; each subclass decides how to derive the read-only
 * values.
 */
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Utilities.Stats;
using System;

namespace com.cyvonex.Core.Entities.GamePlay
{
    [Serializable]
    public abstract class InGameCharacter : InGameObject
    {
        public abstract float HP { get; set; }
        public abstract float MaxHP { get; }
        public abstract float TotalAttackPoints { get; }
        public abstract float TotalDefensePoints { get; }
        public abstract float AttackSpeed { get; }
        public abstract float OpponentSlowdown { get; }
    }
}
