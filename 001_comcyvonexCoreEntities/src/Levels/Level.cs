/*
 * Describes a level: its display data, weather, time of day, audio, the scene to load and a list
 * of difficulty settings. Each difficulty setting holds the cost to play, the completion rewards,
 * and which loot containers, neutrals, enemies and player placement appear at that difficulty.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.DbManagement;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Types.Levels;

namespace com.cyvonex.Core.Entities.Levels
{
    [Serializable]
    public class Level : IModelObject
    {
        public string Identifier { get { return Id; } }
        public string Id { get; set; }
        public string Name { get; set; }

        public WeatherType Weather { get; set; }
        public DayMode DayMode { get; set; }

        public string Description { get; set; }
        public string CompleteMessage { get; set; }
        public LevelGroup Group { get; set; }
        public string SpriteName { get; set; }                
        public int Order { get; set; }

        public LevelBackgroundAudio LevelAudio { get; set; }
        
        public string SceneBundleName { get; set; }
        public string SceneToLoad { get; set; }

        public List<LevelDifficultySetting> DifficultySettings { get; set; }
    }

    [Serializable]
    public class LevelDifficultySetting
    {
        /// <summary>
        /// Field initializers give every new setting 10 and 5; any assignment made after
        /// construction replaces these values.
        /// </summary>
        public float TimeBonus = 10;
        public float DamageBonus = 5;

        public Currency PreferredCurrency;
        public List<CostInfo> CostToPlay;
        public List<LootItem> LevelCompletionRewards;
        public List<Entities.GamePlay.InGameLootContainer> LootsOnLevel;
        public List<Entities.GamePlay.InGameNeutral> NeutralsOnLevel;
        /// <summary>
        /// Enemies are stored as InGameEnemyInfo placement records. InGameEnemyInfo.Clone turns
        /// each record into an enemy that still needs Initialize.
        /// </summary>
        public List<Entities.GamePlay.InGameEnemyInfo> EnemiesOnLevel;
        public Entities.GamePlay.InGamePlayerInfo PlayerOnLevel;
    }
}
