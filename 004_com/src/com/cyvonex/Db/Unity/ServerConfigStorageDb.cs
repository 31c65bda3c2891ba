/*
 * Tells the base ConfigStorageDatabase where the config of each entity type lives and which config
 * class stands for it. Two properties, CfgPaths and ModelToCfg, each build their dictionary on
 * first access and keep it in a field, so later reads return the same instance. Both dictionaries
 * use the same eighteen entity types as keys: loot containers, three item kinds, levels,
 * tutorials, the reward and shop server settings, five character and player types, payment
 * gateways, and four app and API types.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Shared.DbManagement;

namespace com.cyvonex.Db.Unity
{
    /// <summary>
    /// Adds no behaviour beyond the two maps; everything else comes from the base class.
    /// </summary>
    public class ServerConfigStorageDb : ConfigStorageDatabase
    {
        /// <summary>
        /// Null until CfgPaths is first read.
        /// </summary>
        private Dictionary<Type, String> _cfgPaths;
        /// <summary>
        /// Maps each entity type to a slash-separated path under "Configs"; item types sit one
        /// level deeper in "Configs/Items/...", and the two server settings types in
        /// "Configs/Servers/...".
        /// </summary>
        protected override Dictionary<Type, string> CfgPaths
        {
            get
            {
                // Building lazily means the dictionary is made once per instance and only when
                // first asked for.
                if (_cfgPaths == null)
                {
                    // A new entity type needs an entry here and a matching one in ModelToCfg,
                    // since the two maps share their keys; for example Level pairs with
                    // "Configs/Levels" here and with LevelConfig there.
                    _cfgPaths = new Dictionary<Type, string>()
                    {
                        //Game
                        {typeof(Core.Entities.GamePlay.LootContainer), "Configs/Loot"}, 

                        //Items
                        {typeof(Core.Entities.Items.CollectableItem), "Configs/Items/Collectables"},
                        {typeof(Core.Entities.Items.CurrencyItem), "Configs/Items/Currencies"},
                        {typeof(Core.Entities.Items.SurpriseItem), "Configs/Items/Surprises"},
                        
                        {typeof(Core.Entities.Levels.Level), "Configs/Levels"},
                        {typeof(Core.Entities.Tutorials.Tutorial), "Configs/Tutorials"},
                        
                        //Servers
                        {typeof(Core.Entities.Rewards.RewardServerSettings), "Configs/Servers/Rewards"},
                        {typeof(Core.Entities.Shop.ShopServerSettings), "Configs/Servers/Shop"},
                        
                        //Characters
                        {typeof(Core.Entities.Characters.Player.PlayerCharacter), "Configs/Player"},
                        {typeof(Core.Entities.Characters.Npc.EnemyCharacter), "Configs/Enemy"},
                        {typeof(Core.Entities.Characters.Npc.NeutralCharacter), "Configs/Neutral"},
                        {typeof(Core.Entities.Characters.Player.Ability), "Configs/Ability"},
                        {typeof(Core.Entities.Characters.Player.Skill), "Configs/Skill"},
                        
                        //Shop
                        {typeof(Core.Entities.Shop.PaymentGateway), "Configs/PaymentGateways"},
                        
                        {typeof(Core.Entities.App.ApplicationSettings), "Configs/Apps"},
                        {typeof(Core.Entities.App.ApiCompatibilityInfo), "Configs/ApiCompatibilities"},
                        {typeof(Core.Entities.ApiInfo), "Configs/ApiInfos"},
                        {typeof(Core.Entities.Attribute), "Configs/Attribute"},
                    };
                }

                // Returns the cached instance, so changes a caller makes to it persist for this
                // object.
                return _cfgPaths;
            }
        }

        /// <summary>
        /// Null until ModelToCfg is first read.
        /// </summary>
        private Dictionary<Type, Type> _modelToCfg;
        /// <summary>
        /// Pairs each entity type with the config class that converts it: that class's ToModel
        /// builds the entity and its FromModel reads one, as LevelConfig does for Level.
        /// </summary>
        protected override Dictionary<Type, Type> ModelToCfg
        {
            get
            {
                // Same lazy pattern as CfgPaths.
                if (_modelToCfg == null)
                {
                    // A collection initializer calls Add for each pair, so listing one entity type
                    // twice throws on first access.
                    _modelToCfg = new Dictionary<Type, Type>()
                    {
                        //Game
                        { typeof(Core.Entities.GamePlay.LootContainer), typeof(Definitions.ConfigDb.LootContainerConfig)}, 

                        //Items
                        {typeof(Core.Entities.Items.CollectableItem), typeof(Definitions.ConfigDb.CollectableItemConfig)},
                        {typeof(Core.Entities.Items.CurrencyItem), typeof(Definitions.ConfigDb.CurrencyItemConfig)},
                        {typeof(Core.Entities.Items.SurpriseItem), typeof(Definitions.ConfigDb.SurpriseItemConfig)},
                        
                        {typeof(Core.Entities.Levels.Level), typeof(Definitions.ConfigDb.LevelConfig)},
                        {typeof(Core.Entities.Tutorials.Tutorial), typeof(Definitions.ConfigDb.TutorialConfig)},
                        
                        //Servers
                        {typeof(Core.Entities.Rewards.RewardServerSettings), typeof(Definitions.ConfigDb.RewardServerConfig)},
                        {typeof(Core.Entities.Shop.ShopServerSettings), typeof(Definitions.ConfigDb.ShopServerConfig)},
                        
                        //Characters
                        {typeof(Core.Entities.Characters.Player.PlayerCharacter), typeof(Definitions.ConfigDb.PlayerConfig)},
                        {typeof(Core.Entities.Characters.Npc.EnemyCharacter), typeof(Definitions.ConfigDb.EnemyConfig)},
                        {typeof(Core.Entities.Characters.Npc.NeutralCharacter), typeof(Definitions.ConfigDb.NeutralConfig)},
                        {typeof(Core.Entities.Characters.Player.Ability), typeof(Definitions.ConfigDb.AbilityConfig)},
                        {typeof(Core.Entities.Characters.Player.Skill), typeof(Definitions.ConfigDb.SkillConfig)},
                        
                        //Shop
                        {typeof(Core.Entities.Shop.PaymentGateway), typeof(Definitions.ConfigDb.PaymentGatewayConfig)},
                        
                        {typeof(Core.Entities.App.ApplicationSettings), typeof(Definitions.ConfigDb.ApplicationConfig)},
                        {typeof(Core.Entities.App.ApiCompatibilityInfo), typeof(Definitions.ConfigDb.ApiCompatibilityConfig)},
                        {typeof(Core.Entities.ApiInfo), typeof(Definitions.ConfigDb.ApiInfoConfig)},
                        {typeof(Core.Entities.Attribute), typeof(Definitions.ConfigDb.AttributeConfig)},
                    };
                }

                // Cached like the path map.
                return _modelToCfg;
            }
        }
        
        /// <summary>
        /// Both arguments go to ConfigStorageDatabase untouched; by default useCache is false and
        /// no cache database is given.
        /// </summary>
        public ServerConfigStorageDb(bool useCache = false, CacheDatabase cacheDb = null) : base(useCache, cacheDb)
        {
        }
    }
}
