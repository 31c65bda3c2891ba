/*
 * Collects the state of one play-through of a level: the level and its difficulty, the spawned
 * enemies, neutrals and loot, the rewards for completing it, the timing and the running totals.
 * Only the two derived getters compute anything; callers fill every other property.
 */
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Core.Entities.Characters.Player;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.GamePlay
{    
    public class LevelPlayData
    {
        public PlayerLevelInstance Level { get; set; }
        public PlayDifficulty LevelDifficulty { get; set; }
        
        public List<InGameEnemy> Enemies { get; set; }
        public List<InGameNeutral> Neutrals { get; set; }
        public List<InGameLootContainer> LootContainers { get; set; }
        public List<InGameLootItem> LootItems { get; set; }
        
        public List<InGameLootItem> RewardsToWinOnCompletion { get; set; }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// This is a plain subtraction, so the result is negative while EndTime still holds its
        /// default value.
        /// </summary>
        public TimeSpan TimeElapsed { get { return EndTime - StartTime; } }
        public float TotalDamageMade { get; set; }
        public float TotalDamageReceived { get; set; }
        public float TotalXPGained { get; set; }
        /// <summary>
        /// Sums the two counters. Example: 3 mandatory and 2 optional enemies give 5.
        /// </summary>
        public int TotalEnemiesLeft { get { return MandatoryEnemiesLeft + NonMandatoryEnemiesLeft;} }
        public int MandatoryEnemiesLeft { get; set; }
        public int NonMandatoryEnemiesLeft { get; set; }
        public int TotalRevives { get; set; }
    }
}
