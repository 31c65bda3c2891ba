/*
 * Holds string constants that other code uses as locations: config paths without file extensions,
 * grouped under a Configs root, and asset bundle file names ending in .unity3d. Because each value
 * is a const, it is compiled into the code that reads it, so changing one means rebuilding those
 * callers as well.
 */
using UnityEngine;

public class Paths
{
    // Configs

    public const string GameConfigPath = "Configs/Game";
    public const string PoolConfigPath = "Configs/Pool";

    public const string PlayerConfigPath = "Configs/Player";
    public const string EnemyConfigPath = "Configs/Enemy";
    public const string NeutralConfigPath = "Configs/Neutral";
    
    public const string AbilityConfigPath = "Configs/Ability";
    public const string AttributeConfigPath = "Configs/Attribute";
    public const string SkillConfigPath = "Configs/Skill";

    public const string AIConfigPath = "Configs/AI";

    /// <summary>
    /// Item configs sit one level deeper, under Configs/Items, with one folder per item kind;
    /// server configs below follow the same pattern under Configs/Servers.
    /// </summary>
    public const string CollectableItemsConfigPath = "Configs/Items/Collectables";
    public const string CurrencyItemsConfigPath = "Configs/Items/Currencies";
    public const string SurpriseItemsConfigPath = "Configs/Items/Surprises";

    public const string LevelsConfigPath = "Configs/Levels";
    public const string LootConfigPath = "Configs/Loot";
    public const string TutorialConfigPath = "Configs/Tutorials";

    public const string RewardServerConfigPath = "Configs/Servers/Rewards";
    public const string ShopServerConfigPath = "Configs/Servers/Shop";

    public const string PaymentGatewayConfigPath = "Configs/PaymentGateways";

    public const string AppConfigPath = "Configs/Apps";
    public const string ApiCompatibilityPath = "Configs/ApiCompatibilities";
    public const string ApiInfoPath = "Configs/ApiInfos";

    // AssetBundles

    public const string ScenesBakingDataBundle = "scenes-baking-data.unity3d";
    /// <summary>
    /// Unlike the config paths above, bundle names include the .unity3d extension, so they are full
    /// file names rather than extension-less paths.
    /// </summary>
    public const string CharactersBundle = "characters.unity3d";
    public const string ItemsBundle = "items.unity3d";
    public const string EnvironmentBundle = "environment.unity3d";
    public const string LootsBundle = "loots.unity3d";
    public const string AudioBundle = "audio.unity3d";
}
