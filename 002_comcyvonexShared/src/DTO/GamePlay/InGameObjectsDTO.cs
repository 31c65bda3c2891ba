using com.cyvonex.Shared.DTO.AI;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Utilities.Stats;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Shared.DTO.GamePlay
{
    /// <summary>
    /// Holds generic most important information regarding each object in the game
    /// that can be not stand still (not static)
    /// </summary>
    public abstract class InGameObjectDTO
    {       
        /// <summary>
        /// The instance id for this object/entity in the game.
        /// every game object will have a unique id assigned which will allow
        /// sending commands to for example skeleton with id s-00-11-22-33-12442 and so on.
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        /// The position of the player
        /// </summary>
        public Vector3 Position { get; set; }

        /// <summary>
        /// The rotation of the player
        /// </summary>
        public Vector3 Rotation { get; set; }
    }

    /// <summary>
    /// Represents the player object in the game (hero)
    /// </summary>
    public class InGamePlayerDTO : InGameCharacterDTO
    {
        /// <summary>
        /// In which application this player is passing
        /// </summary>
        public Types.App.ApplicationType App  { get; set; }

        /// <summary>
        /// The player id
        /// </summary>
        public string PlayerId { get; set; }

        /// <summary>
        /// Key = Name of the attribute, Value = Value indicating attribute points
        /// We cannot use a class like the Player class because the game does not implement
        /// the Player, EquipmentItem or any inventory/equipment/ability/skill class
        /// We keep this flexibility since we allow data extensibility.
        /// </summary>
        public Dictionary<string,float> Attributes { get; set; }

        /// <summary>
        /// The current hp
        /// </summary>
        public override float HP
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthInGame]];
            }
            set
            {
                Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthInGame]] = value;
            }
        }

        /// <summary>
        /// The player can have a mana representation for example in RPG games
        /// </summary>
        public float MP
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.ManaInGame]];
            }
            set
            {
                Attributes[AttributeManager.AttributeNamesIndex[AttributeType.ManaInGame]] = value;
            }
        }

        /// <summary>
        /// The attack speed of the player
        /// </summary>
        public override float AttackSpeed
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.AttackSpeed]];
            }
            set
            {
                Attributes[AttributeManager.AttributeNamesIndex[AttributeType.AttackSpeed]] = value;
            }
        }

        /// <summary>
        /// The attack slowdown of the opponent objects
        /// </summary>
        public override float OpponentSlowdown
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.OpponentSlowdown]];
            }
            set
            {
                Attributes[AttributeManager.AttributeNamesIndex[AttributeType.OpponentSlowdown]] = value;
            }
        }

        /// <summary>
        /// The maximum hp the player can have 
        /// See <see cref="HP"/>
        /// </summary>
        public override float MaxHP
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthMax]];
            }
            set
            {
                Attributes[AttributeManager.AttributeNamesIndex[AttributeType.HealthMax]] = value;
            }
        }

        /// <summary>
        /// See the duration of the rage
        /// </summary>
        public float RageDuration
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDuration]];
            }
        }

        /// <summary>
        /// The Additional duration in seconds the player can have when enters the rage mode
        /// </summary>
        public float RageDurationGain
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDurationGain]];
            }
        }

        /// <summary>
        /// The percentage of Attack modifier the player gets when enters the rage mode
        /// </summary>
        public float RageAttackGain
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageAttackGain]];
            }
        }

        /// <summary>
        /// The percentage of Defense modifier the player gets when enters the rage mode
        /// </summary>
        public float RageDefenseGain
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDefenseGain]];
            }
        }

        /// <summary>
        /// Special case where player have gold multiplier
        /// </summary>
        public float GoldMultiplier
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.GoldMultiplier]];
            }
        }

        /// <summary>
        /// Special case where player have potion multiplier
        /// </summary>
        public float PotionMultiplier
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.PotionMultiplier]];
            }
        }

        /// <summary>
        /// Special case where player have xp multiplier
        /// </summary>
        public float XPMultiplier
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.XPMultiplier]];
            }
        }

        /// <summary>
        /// The player can have a maximum mana experienced
        /// See <see cref="MP"/>
        /// </summary>
        public float MaxMP
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.ManaMax]];
            }
        }

        /// <summary>
        /// The total attack points the player has
        /// </summary>
        public override float TotalAttackPoints
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.Attack]];
            }
        }

        /// <summary>
        /// The total defense points the player has
        /// </summary>
        public override float TotalDefensePoints
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.Defense]];
            }
        }

        /// <summary>
        /// The total possible rage duration for the player: the rage duration plus the rage duration gain
        /// </summary>
        public float TotalRageDuration
        {
            get
            {
                return Attributes[AttributeManager.AttributeNamesIndex[AttributeType.RageDuration]] + RageDurationGain;
            }
        }

        /// <summary>
        /// The experience level of the player
        /// The experience level is unique to this player. It cannot be bought.
        /// </summary>
        public int ExperienceLevel { get; set; }

        /// <summary>
        /// The "Experience Points" / "XP" points = the amount of experience a player has
        /// by killing enemies etc. So when the player gets enough XP points then he/she will level up
        /// in ExperienceLevel property
        /// The points are necessary only for the actual experience level of the user 
        /// and combined with Level.
        /// See <see cref="ExperienceLevel"/> and <see cref="PlayerUpgradeInfo"/>
        /// </summary>
        public int ExperiencePoints { get; set; }

        /// <summary>
        /// The inventory slots the user has in his/her inventory
        /// </summary>
        public List<Inventory.InventorySlotDTO> InventorySlots { get; set; }

        /// <summary>
        /// The items the user has <see cref="Equipment.EquipmentSlotDTO"/> for more details
        /// </summary>
        public List<Equipment.EquipmentSlotDTO> EquipmentSlots { get; set; }

        /// <summary>
        /// The abilities the player knows
        /// <see cref="AbilityDTO"/> and <see cref="Player.AbilitySlotDTO"/> for more details
        /// </summary>
        public List<AbilitySlotDTO> AbilitySlots { get; set; }

        /// <summary>
        /// The abilities the player knows (learned)
        /// <see cref="AbilityDTO"/>
        /// </summary>
        public List<AbilityDTO> AbilitiesKnown { get; set; }

        /// <summary>
        /// The skills the player knows
        /// The player does not have to have professions in order to learn skills
        /// <see cref="SkillDTO"/>
        /// </summary>
        public List<SkillDTO> SkillsKnown { get; set; }

        /// <summary>
        /// The wallet of the user
        /// The key is the currency name | Value is the amount
        /// We cannot use a Wallet class since the game does not include
        /// this library and we do not want to rely on a library just for this task.
        /// </summary>
        public Dictionary<string, float> Wallet { get; set; }

        /// <summary>
        /// Contains the Tutorials Session data for the current player
        /// This data contains the current tutorial as well as the tutorials already passed
        /// <see cref="Tutorial.TutorialDTO"/>
        /// </summary>
        public List<Tutorial.TutorialDTO> TutorialsSession { get; set; }

        /// <summary>
        /// The levels/scenes the player has/is currently passing
        /// </summary>
        public List <Levels.LevelDTO> Levels { get; set; }

        /// <summary>
        /// The rewards session assigned to this player.
        /// The rewards session holds all the rewards "packages"
        /// for the player - account
        /// </summary>
        public Rewards.RewardSessionDTO RewardsSession { get; set; }

        /// <summary>
        /// The shop for the player
        /// This will differ from application to application (different story per application)
        /// </summary>
        public Shop.ShopSessionDTO ShopSession { get; set; }

        /// <summary>
        /// Holds all key experience levels and the modifiers applicable to this user
        /// See <see cref="PlayerUpgradeInfo"/> for more information.
        /// </summary>
        public List<PlayerUpgradeInfo> UpgradeData { get; set; }

        /// <summary>
        /// Returns the current level modifiers the user will have
        /// based on his/her experience level
        /// </summary>
        public List<AttributeValueModifier> CurrentLevelModifiers { get { return UpgradeData[ExperienceLevel].Modifiers; } }

        /// <summary>
        /// Returns the next upgrade level modifiers. Useful when user will click the Upgrade button
        /// and we need to show what happens to the Attribute under upgrade for the currency analysis
        /// </summary>
        public List<AttributeValueModifier> NextLevelModifiers { get {

                return UpgradeData.Count == ExperienceLevel+1 ? null : UpgradeData[ExperienceLevel+1].Modifiers;
            } }

        /// <summary>
        /// Returns the next level target points. Used when user will click the Upgrade button
        /// and we need to show what happens to the Attribute under upgrade for the currency analysis
        /// </summary>
        public float NextLevelTargetPoints
        {
            get
            {
                return UpgradeData.Count == ExperienceLevel + 1 ? -1f : UpgradeData[ExperienceLevel + 1].TargetXpPoints;
            }
        }
    }

    /// <summary>
    /// Represents the object Loot Item in the game both 3d visual and inventory Item
    /// when generated / Spawned
    /// </summary>
    public class InGameLootItemDTO : LootItemDTO
    {  
        /// <summary>
        /// the unique id for this item in the game
        /// (per loot instance that is)
        /// </summary>
        public string InstanceId { get; set; }

        /// <summary>
        /// the actual id of the item
        /// </summary>
        public string ItemId { get; set; }

        /// <summary>
        /// The rarity of the item
        /// </summary>
        public ItemRarity Rarity { get; set; }

        /// <summary>
        /// The level of this item. Mostly useful for potions and repair kits, health kits etc.
        /// </summary>
        public int ItemLevel { get; set; }

        /// <summary>
        /// The amount of this specified item. If for example this item is an animal,
        /// and we have ItemMaximumCapacity = 3 but the user obtains one of this item,
        /// then just doing this.Quantity + 1 will get us 4. Since obtained item is 
        /// limited to 3, we must get only 2 more. In this case we will use AmountToCollect.
        /// If item is static like weapon or armor or there is no limit say gold then on
        /// obtain Quantity=1 (AmountToCollect does not apply here)
        /// Say then that we are are 1 animal, then we will obtain 2 animals (AmountToCollect=2). But say that
        /// we have 2 animals only, then the next time we will get 1 (AmountToCollect=1). 
        /// </summary>
        public int AmountToCollect { get; set; }

        /// <summary>
        /// If this item is a currency then this has the type of the currency
        /// Like Gold, Diamond, Score etc
        /// </summary>
        public Currency Currency { get; set; }

        /// <summary>
        /// If this item can be stacked.
        /// </summary>
        public bool IsStackable { get; set; }
    }
    /// <summary>
    /// A Class that contains all generic data regarding a vase, chest, coffin etc
    /// where user is able to get some item by clicking it.
    /// </summary>
    public class InGameLootContainerDTO : InGameObjectDTO
    {
        /// <summary>
        /// The id of the loot container example Chest. If we have 2 chest instances in the same level/scene
        /// each chest will hold the same Loot container id (configured by the game designer or automatically 
        /// when the level/scene loads)
        /// then the instance id will be used to identify each of them.
        /// </summary>
        public string LootContainerId { get; set; }

        /// <summary>
        /// Gets a value indicating whether the items are collected immediately
        /// </summary>
        public bool CollectImmediately { get; set; }

        /// <summary>
        /// Gets a value indicating the name of the effect the loot objec must have
        /// </summary>
        public string LootEffectName { get; set; }

        /// <summary>
        /// The name of the model prefab of the loot container
        /// </summary>
        public string ModelPrefab { get; set; }

        /// <summary>
        /// The item(s) this loot container yields. For example chest can have gold and health kit
        /// </summary>
        public List<InGameLootItemDTO> ItemInstances { get; set; }
    }

    /// <summary>
    /// Represents the object Enemy in the game
    /// </summary>
    public class InGameEnemyDTO : InGameCharacterDTO
    {
        /// <summary>
        /// Override the enemy AI settings and set a new chase distance if true
        /// </summary>
        public bool OverrideChaseDistance { get; set; }

        /// <summary>
        /// if override is set to true, this will be the new chase distance
        /// </summary>
        public float NewChaseDistance { get; set; }

        /// <summary>
        /// Specify if this enemy will have a hit reaction animation when attacked
        /// </summary>
        public bool HasHitReaction { get; set; }

        /// <summary>
        /// Specify if the enemy will be knocked back when hit during attack
        /// </summary>
        public bool HasKnockback { get; set; }

        /// <summary>
        /// Specify if this game object is a spawner = spawns other game objects when it is killed
        /// </summary>
        public bool IsSpawner { get; set; }

        /// <summary>
        /// If this game object is a spawner then this will hold the spawnee ids
        /// </summary>
        public List <string> Spawnees { get; set; }

        /// <summary>
        /// If true this enemy is a spawnee game object
        /// </summary>
        public bool IsSpawnee { get; set; }

        /// <summary>
        /// If true this enemy is mandatory
        /// </summary>
        public bool IsMandatory { get; set; }

        /// <summary>
        /// Spawnee objects instance ids
        /// </summary>
        public List<string> SpawneeInstanceIds { get; set; }

        /// <summary>
        /// The rewards of killing the enemy
        /// </summary>
        public List<InGameLootItemDTO> RewardItems { get; set; }

        /// <summary>
        /// The hp of the enemy
        /// </summary>
        public override float HP { get; set; }

        /// <summary>
        /// The maximum hp of the enemy can have
        /// </summary>
        public override float MaxHP { get; set; }

        /// <summary>
        /// Enemy attack points
        /// </summary>
        public float AttackPoints { get; set; }

        /// <summary>
        /// The total attack points this enemy has
        /// </summary>
        public override float TotalAttackPoints { get { return AttackPoints; } }

        /// <summary>
        /// The defense points of the enemy
        /// </summary>
        public float DefensePoints { get; set; }

        /// <summary>
        /// The total defense points the enemy has
        /// </summary>
        public override float TotalDefensePoints { get { return DefensePoints; } }

        /// <summary>
        /// The attack speed of the enemy
        /// </summary>
        public override float AttackSpeed { get; set; }

        /// <summary>
        /// The opponent slowdown 
        /// </summary>
        public override float OpponentSlowdown { get; set; }

        /// <summary>
        /// How much to give to the player if the enemy is defeated
        /// </summary>
        public int XPGainForKill { get; set; }

        /// <summary>
        /// Represents the AI of the enemy
        /// See <see cref="AiDTO"/>
        /// </summary>
        public AiDTO AI { get; set; }

        /// <summary>
        /// The id of the area of the enemy
        /// </summary>
        public int AreaID { get; set; }
    }
}
