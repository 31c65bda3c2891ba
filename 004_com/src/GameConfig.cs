using UnityEngine;

/// <summary>
/// The client's own settings, read from Paths.GameConfigPath: the asset bundles' version and the prefab of
/// the floating damage numbers
/// </summary>
public class GameConfig : ScriptableObject
{
    public string AssetBundlesVersion;
    public GameObject DamageInfoPrefab;
}
