/*
 * Describes an enemy character asset, with its leveling, AI, hit and knockback flags and spawning
 * settings, and converts it to and from EnemyCharacter, keyed by the inherited Id.
 */
using System.Collections.Generic;
using UnityEngine;
using com.cyvonex.Core.Entities.Characters;
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.Upgrades;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class EnemyConfig : CharacterConfig
    {
        public List<EnemyUpgradeInfo> Leveling;
        /// <summary>
        /// Named AIConfig on the asset but AI on the model; both conversion methods map between the
        /// two names.
        /// </summary>
        public AI AIConfig;
        public bool HasHitReaction;
        public bool HasKnockback;
        public bool IsSpawner;
        public bool KillSpawneesOnDie;
        /// <summary>
        /// Spawnees and Leveling pass to the model by reference, so asset and model share these
        /// lists.
        /// </summary>
        public List<string> Spawnees;

        public override IModelObject ToModel()
        {
            EnemyCharacter enemy = new EnemyCharacter();
            enemy.Id = Id;
            enemy.Name = Name;
            enemy.Description = Description;
            enemy.ModelPrefab = ModelPrefab;
            enemy.Leveling = Leveling;
            enemy.AI = AIConfig;
            enemy.HasHitReaction = HasHitReaction;
            enemy.HasKnockback = HasKnockback;
            enemy.IsSpawner = IsSpawner;
            enemy.KillSpawneesOnDie = KillSpawneesOnDie;
            enemy.Spawnees = Spawnees;            
            return enemy;
        }

        /// <summary>
        /// Returns a new config. If the model is not an EnemyCharacter, enemy is null here and the
        /// next property read throws NullReferenceException.
        /// </summary>
        public override IDbObject FromModel(IModelObject model)
        {
            EnemyCharacter enemy = (model as EnemyCharacter);
            return new EnemyConfig() {
                Id = enemy.Id,
                Name = enemy.Name,
                Description = enemy.Description,
                ModelPrefab = enemy.ModelPrefab,
                Leveling = enemy.Leveling,
                AIConfig = enemy.AI,
                HasHitReaction = enemy.HasHitReaction,
                HasKnockback = enemy.HasKnockback,
                IsSpawner = enemy.IsSpawner,
                KillSpawneesOnDie = enemy.KillSpawneesOnDie,
                Spawnees = enemy.Spawnees
            };
        }
    }
}
