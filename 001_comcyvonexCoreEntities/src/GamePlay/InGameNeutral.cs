/*
 * Models a non-combat character that cannot be hurt: HP and defense are infinite, attack and
 * slowdown are 0, and attack speed is 1. Any attempt to set HP throws.
 */
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Shared.Types.Player;
using System;
using com.cyvonex.Core.Entities.Characters.Player;

namespace com.cyvonex.Core.Entities.GamePlay
{
    [Serializable]
    public class InGameNeutral : InGameCharacter
    {
        public string CharacterId;

        public NeutralCharacter Character { get { return (NeutralCharacter)ObjectInGame; } }
        
        public override float HP { get { return MaxHP; } set { throw new Exception("Health of neutral character cannot be set."); } }
        public override float MaxHP { get { return float.PositiveInfinity; } }
        public override float TotalAttackPoints { get { return 0; } }
        public override float TotalDefensePoints { get { return float.PositiveInfinity; }}
        public override float AttackSpeed { get { return 1; } }
        public override float OpponentSlowdown { get { return 0; } }

        /// <summary>
        /// Writes CharacterId into the Id of the definition object passed to Initialize. The cast
        /// returns that same object, so the shared definition itself is changed.
        /// </summary>
        protected override void OnInitializeEnd(AbstractWorldObject neutralInGame)
        {
            Character.Id = CharacterId;
        }
    }
}
