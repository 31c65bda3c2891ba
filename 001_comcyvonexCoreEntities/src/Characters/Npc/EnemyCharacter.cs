/*
 * Defines an enemy character: flags for hit reaction, knockback and spawning, the spawnee names,
 * whether spawnees die with it, per-level upgrade data, and its AI.
 */
using com.cyvonex.Shared.Types.Upgrades;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Npc {
    [Serializable]
    public class EnemyCharacter : BaseCharacter {
        public bool HasHitReaction { get; set; }
        public bool HasKnockback { get; set; }
        public bool KillSpawneesOnDie { get; set; }
        public List<EnemyUpgradeInfo> Leveling { get; set; }
        public bool IsSpawner { get; set; }
        public List<string> Spawnees { get; set; }
        public AI AI { get; set; }
    }
}
