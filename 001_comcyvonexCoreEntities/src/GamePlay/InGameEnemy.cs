/*
 * Turns an enemy definition into a live enemy with the stats for one experience level.
 * InGameEnemyInfo is the placement record that a level stores for each enemy. Initialize stores
 * the definition and then calls OnInitializeEnd, which zeroes a slot for every AttributeType,
 * copies the leveling modifiers into those slots and sets HP from the resulting maximum. Both
 * Clone methods return an uninitialized enemy.
 */
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Utilities.Stats;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.GamePlay
{
    [Serializable]
    public class InGameEnemy : InGameCharacter
    {
        public string CharacterId;
        public int ExperienceLevel;
        public bool IsMandatory;
        public int AreaID;
        public bool OverrideChaseDistance;
        public float NewChaseDistance;

        /// <summary>
        /// This dictionary is created only in InitAttributes. Until Initialize has run it is null,
        /// and every stat getter below throws NullReferenceException.
        /// </summary>
        private Dictionary<AttributeType, float> _attributes;

        /// <summary>
        /// This is a direct cast, so a definition of another type passed to Initialize throws
        /// InvalidCastException here instead of returning null.
        /// </summary>
        public EnemyCharacter Character { get { return (EnemyCharacter)ObjectInGame; } }
        public List<InGameLootItem> RewardItems { get; set; }
        public List<string> SpawneeInstanceIds { get; set; }
        public bool IsSpawnee { get; set; }

        public override float HP { get; set; }
        public override float MaxHP { get { return _attributes[AttributeType.HealthMax];} }
        public override float TotalAttackPoints { get { return _attributes[AttributeType.Attack]; }}
        public override float TotalDefensePoints { get { return _attributes[AttributeType.Defense]; }}
        public override float AttackSpeed { get { return _attributes[AttributeType.AttackSpeed]; }}
        public override float OpponentSlowdown { get { return _attributes[AttributeType.OpponentSlowdown]; }}

        /// <summary>
        /// The order matters. The slots must exist before the modifiers are written, and HP can
        /// only be copied from MaxHP once the modifiers are loaded.
        /// </summary>
        protected override void OnInitializeEnd(AbstractWorldObject enemyInGame)
        {
            InitAttributes();
            LoadAttributes();            
            HP = MaxHP;
            
            base.OnInitializeEnd(enemyInGame);
        }

        private void InitAttributes()
        {
            _attributes = new Dictionary<AttributeType, float>();

            foreach (AttributeType attributeType in Enum.GetValues(typeof(AttributeType)))
                _attributes.Add(attributeType, 0);
        }

        /// <summary>
        /// Walks the leveling entries in list order, overwriting values as it goes, and stops after
        /// the entry whose TargetLevel equals ExperienceLevel. Example: with entries for level 1
        /// (Attack 10) and level 2 (Attack 15), level 1 gives 10 and level 2 gives 15. A level with
        /// no matching entry applies every entry and also ends at 15. Attributes that no entry sets
        /// stay at 0.
        /// </summary>
        private void LoadAttributes()
        {
            // Without leveling data every attribute stays 0, so the enemy starts with both HP and
            // MaxHP at 0.
            if (Character.Leveling == null)
            {                
                return;
            }

            foreach (var leveling in Character.Leveling)
            {
                foreach (var modifier in leveling.Modifiers)
                    if (_attributes.ContainsKey(modifier.Name))                    
                        _attributes[modifier.Name] = modifier.Value;
                    else
                        _attributes.Add(modifier.Name, modifier.Value);

                if (leveling.TargetLevel == ExperienceLevel)
                {
                    break;
                }
            }
        }

        /// <summary>
        /// Copies only the placement and configuration fields. The new instance has no definition,
        /// instance id, attributes, rewards or spawnee data until it is initialized and filled.
        /// </summary>
        public InGameEnemy Clone()
        {
            InGameEnemy instance = new InGameEnemy();
            instance.CharacterId = CharacterId;
            instance.ExperienceLevel = ExperienceLevel;            
            instance.IsMandatory = IsMandatory;
            instance.AreaID = AreaID;
            instance.OverrideChaseDistance = OverrideChaseDistance;
            instance.NewChaseDistance = NewChaseDistance;
            
            instance.Position = Position;
            instance.Rotation = Rotation;
            
            return instance;
        }
    }

    [Serializable]
    public class InGameEnemyInfo : InGameObjectInfo
    {
        public string CharacterId;
        public int ExperienceLevel;

        public bool IsMandatory;
        public int AreaID;
        public bool OverrideChaseDistance;
        public float NewChaseDistance;
                
        /// <summary>
        /// Builds a fresh enemy from the level's placement record. The caller must still call
        /// Initialize with the matching enemy definition before reading any stat.
        /// </summary>
        public InGameEnemy Clone()
        {
            InGameEnemy instance = new InGameEnemy();
            instance.CharacterId = CharacterId;
            instance.ExperienceLevel = ExperienceLevel;
            instance.IsMandatory = IsMandatory;
            instance.AreaID = AreaID;
            instance.OverrideChaseDistance = OverrideChaseDistance;
            instance.NewChaseDistance = NewChaseDistance;

            instance.Position = Position;
            instance.Rotation = Rotation;

            return instance;
        }
    }
}
