using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Types.Levels;
using com.cyvonex.Shared.Types.Wallet;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.Levels
{
    /// <summary>
    /// Represents a level/scene in the game
    /// Currently this is not saved to the database but it is just based on 
    /// the available level meta data class.
    /// </summary>
    public class LevelDTO
    {
        /// <summary>
        /// The id of the level DTO from the meta data class
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// The name of the level
        /// </summary>
        public string Name { get; set; }
           
        /// <summary>
        /// The id of the actual level/scene such as Level1 / Level2 + structure
        /// </summary>
        public string LevelId { get; set; }

        /// <summary>
        /// If this level/scene has different weather
        /// </summary>
        public WeatherType Weather { get; set; }

        /// <summary>
        /// If this level/scene has different day mode
        /// </summary>
        public DayMode DayMode { get; set; }

        /// <summary>
        /// A description of the level/scene
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// The group of this level/scene
        /// </summary>
        public LevelGroup Group { get; set; }

        /// <summary>
        /// The background audio of the level
        /// </summary>
        public LevelBackgroundAudio LevelAudio { get; set; }

        /// <summary>
        /// The screenshot name of the level
        /// </summary>
        public string SpriteName { get; set; }

        /// <summary>
        /// The order of the level/scene
        /// </summary>
        public int Order { get; set; }

        /// <summary>
        /// The scene bundle name this scene is located
        /// </summary>
        public string SceneBundleName { get; set; }

        /// <summary>
        /// The name of the scene (Unity editor scene name)
        /// </summary>
        public string SceneToLoad { get; set; }

        /// <summary>
        /// This holds the cost to play and the level rewards for each available difficulty.
        /// This implies that when a level/scene becomes completed, then the level rewards can be obtained
        /// by the player. Before the scene becomes complete, then if the scene ends, the player
        /// does not get the rewards
        /// </summary>
        public List<LevelDifficultySettingDTO> DifficultyRewards { get; set; }
        
        /// <summary>
        /// True if the level/scene is the current not completed
        /// </summary>
        public bool IsCurrent { get; set; }

        /// <summary>
        /// True if the level/scene is unlocked
        /// </summary>
        public bool IsUnlocked { get; set; }

        /// <summary>
        /// True if this level/scene is completed
        /// </summary>
        public bool IsCompleted { get; set; }

        /// <summary>
        /// True if this is the last level/scene of the game
        /// </summary>
        public bool IsLastLevel { get; set; }

        /// <summary>
        /// The stars user got on this level.
        /// Maximum stars to get is 3
        /// </summary>
        public int Stars { get; set; }

        /// <summary>
        /// If the level/scene does not have a finish time
        /// then this represents the top score of the level/scene. Say 9,000 points
        /// </summary>
        public float TopScore { get; set; }
    }

    /// <summary>
    /// Defines the cost to play and the rewards to obtain for a specified difficulty level
    /// </summary>
    public class LevelDifficultySettingDTO
    {
        /// <summary>
        /// Time bonus to get when we complete the scene with this difficulty
        /// </summary>
        public float TimeBonus { get; set; }

        /// <summary>
        /// If we do not use time bonus then we use the damage bonus
        /// The more challenged we are with this difficulty the more
        /// damage bonus we will get the prizes. 
        /// </summary>
        public float DamageBonus { get; set; }

        /// <summary>
        /// The preferred currency to use to play this difficulty
        /// </summary>
        public Currency PreferredCurrency;

        /// <summary>
        /// To play this difficulty how much Gold, Mana, Diamonds etc we will have to pay
        /// </summary>
        public List<CostInfo> CostToPlay;

        /// <summary>
        /// The rewards to obtain if the scene is completed with this difficulty
        /// </summary>
        public List<InGameLootItemDTO> LevelCompletionRewards { get; set; }
    }
}
