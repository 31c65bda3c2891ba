using System.Collections;
using com.cyvonex;
using com.cyvonex.Client.AssetBundles;
using com.cyvonex.Client.Components.Levels;
using com.cyvonex.Client.Promises;
using com.cyvonex.Shared.RequestResults.GamePlay;
using UnityEngine;

/// <summary>
/// The game mode of the level being played: requests and saves the play with the server, and takes the
/// level's casts, hits, item uses and loot
/// </summary>
public abstract class BaseGameMode
{
    public static BaseGameMode Instance { get; set; }

    /// <summary>
    /// The level that is loaded, once it has started
    /// </summary>
    public LevelController CurrentLevel { get; set; }

    public abstract IPromise<TryInitializePlayResult> RequestLevelPlay();

    public abstract IPromise<TryPlayDataSaveResult> SavePlayData(bool shouldSaveCollectedItems);

    public abstract void CastAbility(string characterId, string abilitySlotInstanceId);

    public abstract void CharacterHit(string senderInstanceId, string receiverInstanceId);

    public abstract void UseItem(string characterId, string slotId);

    public abstract void LootContainerHit(string characterId, string containerId);

    public abstract void LootItemCollected(string characterId, string lootItemId);

    /// <summary>
    /// Loads the level's scene and bundles; resolves with whether the level could be loaded
    /// </summary>
    public virtual IPromise<bool> PrepareLevel(LevelPlayDataDTO level)
    {
        var promise = new Promise<bool>();
        GameController.Instance.StartCoroutine(LoadLevel(level, promise));
        return promise;
    }

    /// <summary>
    /// Loads the level's scene, whose root object is named after it and holds the LevelController, and starts
    /// the level on it
    /// </summary>
    private IEnumerator LoadLevel(LevelPlayDataDTO level, Promise<bool> promise)
    {
        LoadOperation load = AssetBundleManager.LoadLevelAsync(level.Level.SceneBundleName, level.Level.SceneToLoad, true);
        while (!load.IsDone())
        {
            yield return null;
        }

        GameObject root = GameObject.Find(level.Level.SceneToLoad);
        CurrentLevel = root == null ? null : root.GetComponent<LevelController>();
        if (CurrentLevel == null)
        {
            promise.Resolve(false);
            yield break;
        }

        CurrentLevel.Initialize(level);
        promise.Resolve(true);
    }
}
