using System;
using System.Collections.Generic;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Levels;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Utilities;

namespace com.cyvonex
{
    /// <summary>
    /// One play of a level: what the server spawned for it and what the player did in it
    /// </summary>
    public class LevelPlayDataDTO
    {
        /// <summary>
        /// The level being played
        /// </summary>
        public LevelDTO Level { get; set; }

        /// <summary>
        /// The difficulty chosen for this play
        /// </summary>
        public PlayDifficulty LevelDifficulty { get; set; }

        /// <summary>
        /// Where the player starts
        /// </summary>
        public Vector3 InitialPlayerPosition { get; set; }

        /// <summary>
        /// How the player is turned at the start
        /// </summary>
        public Vector3 InitialPlayerRotation { get; set; }

        public List<InGameEnemyDTO> Enemies { get; set; }
        public List<InGameNeutralDTO> Neutrals { get; set; }
        public List<InGameLootContainerDTO> LootContainers { get; set; }

        /// <summary>
        /// The loot that dropped during the play
        /// </summary>
        public List<InGameLootItemDTO> LootItems { get; set; }

        /// <summary>
        /// The loot the player picked up
        /// </summary>
        public List<InGameLootItemDTO> CollectedItems { get; set; }

        /// <summary>
        /// What the player gets when the level is completed
        /// </summary>
        public List<InGameLootItemDTO> RewardsToWinOnCompletion { get; set; }

        /// <summary>
        /// The prices of each revive
        /// </summary>
        public List<CostInfo> ReviveCosts { get; set; }

        public int TotalRevives { get; set; }

        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }

        /// <summary>
        /// How long the play took
        /// </summary>
        public TimeSpan TimeElapsed { get { return EndTime - StartTime; } }

        public int MandatoryEnemiesLeft { get; set; }
        public int NonMandatoryEnemiesLeft { get; set; }
        public int Stars { get; set; }
        public float TotalDamageMade { get; set; }
        public float TotalDamageReceived { get; set; }
        public float TotalXPGained { get; set; }
    }
}
