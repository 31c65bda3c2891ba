/*
 * Holds the editable data of one level as a config asset and converts it to and from the Level
 * entity used elsewhere. ToModel copies each field into a new Level, and FromModel builds a new
 * LevelConfig from a Level, so a round trip keeps every field listed in both. One field changes
 * name on the way: LevelToLoad maps to the entity's SceneToLoad.
 */
using com.cyvonex.Shared.DbManagement;
using UnityEngine;

namespace com.cyvonex.Db.Unity.Definitions.ConfigDb
{
    public class LevelConfig : AbstractWorldObjectConfig, IDbObject
    {
        /// <summary>
        /// TextArea makes the Unity inspector show this string as a multi-line box, three lines
        /// tall at first and growing to ten before it scrolls.
        /// </summary>
        [TextArea(3, 10)] public string CompleteMessage;
        
        public Shared.Types.Levels.WeatherType Weather;
        public Shared.Types.Levels.DayMode DayMode;
        
        public Shared.Types.Levels.LevelGroup Group;

        public string SpriteName;
        public int Order;
        public string SceneBundleName;
        /// <summary>
        /// Carried to and from the entity's SceneToLoad property, not a property of the same name.
        /// </summary>
        public string LevelToLoad;
        
        public Shared.Types.Levels.LevelBackgroundAudio LevelAudio;

        /// <summary>
        /// List is a reference type, so ToModel and FromModel hand over the same list instance;
        /// editing the list on the model also changes it on this config.
        /// </summary>
        public System.Collections.Generic.List<Core.Entities.Levels.LevelDifficultySetting> DifficultySettings;
        
        public override IModelObject ToModel()
        {
            return new Core.Entities.Levels.Level
            {
                Id = Id,
                Name = Name,
                Description = Description,
                CompleteMessage = CompleteMessage,
                DifficultySettings = DifficultySettings,
                Group = Group,
                Order = Order,
                SceneBundleName = SceneBundleName,
                SceneToLoad = LevelToLoad,
                LevelAudio = LevelAudio,
                SpriteName = SpriteName,
                Weather = Weather,
                DayMode = DayMode
            };
        }

        public override IDbObject FromModel(IModelObject model)
        {
            // The as-cast gives null for anything that is not a Level, so callers must pass a
            // Level or the member reads below throw.
            Core.Entities.Levels.Level level = model as Core.Entities.Levels.Level;
            return new LevelConfig
            {
                Id = level.Id,
                Name = level.Name,
                Description = level.Description,
                CompleteMessage = level.CompleteMessage,
                DifficultySettings = level.DifficultySettings,
                Group = level.Group,
                Order = level.Order,
                SceneBundleName = level.SceneBundleName,
                LevelToLoad = level.SceneToLoad,
                LevelAudio = level.LevelAudio,
                SpriteName = level.SpriteName,
                Weather = level.Weather,
                DayMode = level.DayMode
            };
        }
    }
}
