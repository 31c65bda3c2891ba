/*
 * Exposes a player's combat state. Each stat is read from the string-keyed Attributes dictionary,
 * using the key that AttributeManager.AttributeNamesIndex gives for the matching AttributeType.
 * While IsInRage is true, attack rises by a percentage and defense by a flat amount. Attributes
 * must be assigned and must hold a key for every stat that is read, otherwise the getters throw.
 */
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Utilities.Stats;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.GamePlay
{
    [Serializable]
    public class InGamePlayer : InGameCharacter
    {
        /// <summary>
        /// Uses an as-cast, so a definition of another type reads back as null instead of throwing.
        /// The setter writes the base slot directly without calling Initialize, so InstanceId stays
        /// unchanged.
        /// </summary>
        public PlayerInstance Character { get { return ObjectInGame as PlayerInstance; } set { ObjectInGame = value; } }
        public bool IsInRage { get; set; }
        public bool IsImmune { get; set; }

        /// <summary>
        /// Current HP lives in the same dictionary as the maxima. Writing it changes only the
        /// HealthInGame entry, and nothing here caps it at MaxHP.
        /// </summary>
        public override float HP { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthInGame]]; } set { Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthInGame]] = value; } }
        
        public float MP { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.ManaInGame]]; } set { Attributes[AttributeManager.AttributeNamesIndex[AttributeType.ManaInGame]] = value; } }
        public override float AttackSpeed { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.AttackSpeed]]; }}
        public override float OpponentSlowdown { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.OpponentSlowdown]]; }}
        public float RageDuration { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDuration]]; } }
        public float RageDurationGain { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDurationGain]]; } }
        public float RageAttackGain { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageAttackGain]]; } }
        public float RageDefenseGain { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDefenseGain]]; } }
        public float GoldMultiplier { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.GoldMultiplier]]; } }
        public float PotionMultiplier { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.PotionMultiplier]]; } }
        public float XPMultiplier { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.XPMultiplier]]; } }

        public float MaxMP { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.ManaMax]]; } }
        public override float MaxHP { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthMax]]; } }
        public override float TotalAttackPoints
        {
            get
            {                
                var actualAtt = Attributes[AttributeManager.AttributeNamesIndex[AttributeType.Attack]];
                // RageAttackGain is a percentage. Example: base attack 40 with gain 25 gives 40 +
                // 40 * 25 / 100 = 50.
                if (IsInRage) return actualAtt + (actualAtt * RageAttackGain / 100);
                else return actualAtt;
            }
        }
        public override float TotalDefensePoints
        {
            get
            {
                var actualDef = Attributes[AttributeManager.AttributeNamesIndex[AttributeType.Defense]];
                // Unlike attack, the defense gain is added as a flat amount. Example: base defense
                // 30 with gain 5 gives 35.
                if (IsInRage) return actualDef + RageDefenseGain;
                else return actualDef;
            }
        }
        /// <summary>
        /// Adds RageDurationGain to the base duration whether or not IsInRage is true. Example: 10
        /// + 2 = 12.
        /// </summary>
        public float TotalRageDuration { get { return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDuration]] + RageDurationGain;}}        

        public int TotalHitsInRow { get; set; }
        public DateTime LastHitTime { get; set; }
        public DateTime PreviousHitTime { get; set; }
        public DateTime LastRageTime { get; set; }
        /// <summary>
        /// Must be assigned before any stat is read, because Initialize does not fill it.
        /// </summary>
        public Dictionary<string, float> Attributes { get; set; }

        protected override void OnInitializeEnd(AbstractWorldObject character)
        {
            base.OnInitializeEnd(character);
        }

        private Dictionary<AbilityType, DateTime> _abilitiesUsageData = new Dictionary<AbilityType, DateTime>();
        private Dictionary<string, DateTime> _slotsUsageData = new Dictionary<string, DateTime>();
    }
    
    [Serializable]
    public class InGamePlayerInfo : InGameObjectInfo
    {
    }
}
