/*
 * Runs a level's gameplay side. Initialize reads a LevelPlayDataDTO, places the shared player,
 * starts weather effects and audio, and launches a coroutine that loads prefabs from asset bundles
 * and creates enemies, neutrals and loot containers under tagged scene containers. Each live
 * object is tracked in a string-keyed dictionary by its instance id. The event handlers subscribed
 * in OnEnable look objects up there to apply damage, drop rewards and show floating labels. Player
 * death opens the revive window or returns to the map, and level completion runs a countdown
 * before the results window. OnDestroy stops coroutines and undoes HUD, audio, animator and
 * weather changes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Levels;
using com.cyvonex.Client.ServerAPI;
using com.cyvonex.Client.AssetBundles;
using com.cyvonex.Client.Pooling;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Components.Waypoints;
using com.cyvonex.Shared.Events;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.UI;
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Types.Levels;
using com.cyvonex.Shared.Types.GamePlay;
using Vector3 = UnityEngine.Vector3;

namespace com.cyvonex.Client.Components.Levels
{
    /// <summary>
    /// Controls any activity on the level besides rendering concerns,
	/// such as instancing characters, loot, and controlling behaviors on the stage
    /// </summary>
    public class LevelController : MonoBehaviour
    {
        #region Fields

        #region Components

        /// <summary>
        /// Found among this object's children in Initialize and may be null; every use below checks
        /// it before touching waypoint areas or the indicator.
        /// </summary>
        private LevelWaypointSystemController _playerWaypointNavigation;

        #endregion

        #region Containers

        /// <summary>
        /// Scene parents found by tag in Initialize. Spawned enemies, neutrals, containers and
        /// reward drops are reparented under them so the hierarchy groups them by kind.
        /// </summary>
        private GameObject _enemiesContainer;
        private GameObject _neutralsContainer;
        private GameObject _lootsContainer;

        #endregion

        /// <summary>
        /// Set while ReviveExhausted is running so that repeated kill hits on the player start that
        /// coroutine only once.
        /// </summary>
        private bool _reviveExhaustedAlreadyStarted = false;

        /// <summary>
        /// Session data of the local player, taken from LobbyAPI in InitializePlayer. Its
        /// InstanceId is how hit events tell the player apart from other characters.
        /// </summary>
        private InGamePlayerDTO _playerInfo;

        /// <summary>
        /// Holds the player, every enemy and every neutral. OnCharacterHit requires both sender and
        /// receiver ids to be present here, because the indexer lookups throw for a missing key.
        /// </summary>
        private Dictionary<string/*character inst id*/, BaseCharacterController/*character controller*/> _charactersOnLevel;
        /// <summary>
        /// Entries are added when containers are created and removed once a hit on them yields
        /// items.
        /// </summary>
        private Dictionary<string/*loot container inst id*/, LootContainerController/*container controller*/> _lootContainersOnLevel;
        /// <summary>
        /// Reward drops currently lying on the level, keyed by the InstId their controller reports,
        /// and removed when collected.
        /// </summary>
        private Dictionary<string/*loot item inst id*/, LootItemController/*loot controller*/> _lootItemsOnLevel;
        private bool _isInitialized;
        private WindowInGame _windowInGame;

        /// <summary>
        /// The pooled snow or rain effect, if any. It is held here so CleanupWeather can return it
        /// to the pool.
        /// </summary>
        private GameObject _weatherEffect;

        /// <summary>
        /// A single key space shared by character ids, loot container ids and loot item ids.
        /// Character and container prefabs are dropped after their pass, but item prefabs stay
        /// because InstantiateRewards reads them when drops happen.
        /// </summary>
        private Dictionary<string/*assetName*/, GameObject/*tmp instance*/> _prefabsCache;
        #endregion

        #region Properties

        /// <summary>
        /// Current level data
        /// </summary>
		public LevelDTO Level { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Initializes this level's logic, sets player in place on level
        /// </summary>
        public void Initialize(LevelPlayDataDTO levelPlayData)
        {
            // These lookups come first because InitializeObjects and the handlers depend on the
            // components and containers they return.
            _playerWaypointNavigation = GetComponentInChildren<LevelWaypointSystemController>();
            _enemiesContainer = GameObject.FindGameObjectWithTag("LevelEnemiesContainer");
            _neutralsContainer = GameObject.FindGameObjectWithTag("LevelNeutralsContainer");
            _lootsContainer = GameObject.FindGameObjectWithTag("LevelLootsContainer");

            _windowInGame = WindowInGame.Instance;

            // Level must be set before InitializeWeather, which switches on Level.Weather, and
            // before the coroutine, which reads Level.Order for spawnees.
            Level = levelPlayData.Level;

            //Reset level music to allow it play after death and revive
            GameController.Instance.GameAudio.LevelClipChange = true;

            //Hide boss's health bar until it be hitted by player
            _windowInGame.Hud.BossStats.SetActive(false);

            // The dictionaries are created before InitializePlayer, which adds the player as the
            // first entry of _charactersOnLevel.
            _charactersOnLevel = new Dictionary<string, BaseCharacterController>();
            _lootContainersOnLevel = new Dictionary<string, LootContainerController>();
            _lootItemsOnLevel = new Dictionary<string, LootItemController>();

            // A fresh cache per level, so prefabs loaded for an earlier level are not reused here.
            _prefabsCache = new Dictionary<string, GameObject>();

            //Initialize weather effects controllers
            InitializeWeather();

            //Initializes player obeject
            InitializePlayer(levelPlayData.InitialPlayerPosition, levelPlayData.InitialPlayerRotation);

            //Starts overall level's objects initialization
			StartCoroutine (InitializeObjects (levelPlayData));

            //Updates gui
            GameController.Instance.Player.UpdateHealthGui();
            // The GUI refreshes happen after StartCoroutine returns. That is at the coroutine's
            // first yield or its end, whichever comes first, so enemies whose prefabs need loading
            // may not exist yet.
            GameController.Instance.Player.UpdateManaGui();
            GameController.Instance.Player.UpdatePlayerGuiXP();
            GameController.Instance.Player.ResetRageSlider();

            // Clears the PlayerIsDieFinished animator flag at the start of every level run.
            GameController.Instance.Player.Animator.SetBool(Hashes.PlayerIsDieFinished, false);

            // Set before the coroutine has finished loading objects, so it only marks that the
            // synchronous part of setup ran.
            _isInitialized = true;
        }

        /// <summary>
        /// Spawns a pooled particle effect parented to the main camera, so the weather moves with
        /// the view, then starts the matching ambient sound for every weather type.
        /// </summary>
        private void InitializeWeather()
        {
            switch (Level.Weather)
            {
                case WeatherType.Snowing:
                    // The local position and rotation are relative to the camera. For snow, (0, 3,
                    // 3) puts the emitter 3 units up and 3 ahead, tilted -85 degrees about X.
                    _weatherEffect = PoolController.Instance.Pools[PoolType.LevelSpecificEffects].Spawn("Snowfall", Camera.main.transform);
                    _weatherEffect.transform.localPosition = new Vector3(0, 3, 3);
                    _weatherEffect.transform.localRotation = Quaternion.Euler(-85, 0, 0);
                    break;

                case WeatherType.Raining:
                    // Rain sits higher, at 5 units up, and is tilted -60 degrees, a shallower
                    // angle than the snow emitter.
                    _weatherEffect = PoolController.Instance.Pools[PoolType.LevelSpecificEffects].Spawn("Rain", Camera.main.transform);
                    _weatherEffect.transform.localPosition = new Vector3(0, 5, 3);
                    _weatherEffect.transform.localRotation = Quaternion.Euler(-60, 0, 0);
                    break;

                // Sunny and cloudy levels have no particle effect and only get the ambient sound
                // call below.
                case WeatherType.Sunny:
                    //Nothing to do
                    break;

                case WeatherType.Cloudy:
                    //Nothing to do
                    break;
            }

            // The ambient sound is started for any weather value, including ones that matched no
            // case above.
            GameController.Instance.GameAudio.PlayWeatherAmbientSound(Level.Weather);
        }

        /// <summary>
        /// Called from OnDestroy, which can run even if Initialize never did. The Level null check
        /// keeps this from reading weather data that was never set.
        /// </summary>
        private void CleanupWeather()
        {
            if (Level != null)
            {
                GameController.Instance.GameAudio.StopWeatherAmbientSound();
                switch (Level.Weather)
                {
                    case WeatherType.Snowing:
                        // The null check covers a spawn that returned nothing, so Despawn is never
                        // given a null object.
                        if (_weatherEffect != null)
                        {
                            PoolController.Instance.Pools[PoolType.LevelSpecificEffects].Despawn(_weatherEffect);
                        }
                        break;

                    case WeatherType.Raining:
                        if(_weatherEffect != null)
                        {
                            PoolController.Instance.Pools[PoolType.LevelSpecificEffects].Despawn(_weatherEffect);
                        }
                        break;

                    case WeatherType.Sunny:
                        //Nothing to do
                        break;

                    case WeatherType.Cloudy:
                        //Nothing to do
                        break;
                }
            }
        }

        /// <summary>
        /// Converts the shared Vector3 type from the DTO into Unity vectors, starts the player at
        /// that pose and registers the player under its instance id string.
        /// </summary>
        private void InitializePlayer(com.cyvonex.Shared.Utilities.Vector3 initialPlayerPositionOnLevel, com.cyvonex.Shared.Utilities.Vector3 initialPlayerRotationOnLevel)
        {
            _playerInfo = LobbyAPI.Instance.SessionData;
            PlayerController player = GameController.Instance.Player;
            
            // Only the component values are copied. For example, a DTO position of (2, 0, -5)
            // becomes a Unity Vector3 of (2, 0, -5), and the rotation is passed on as Euler
            // angles.
            Vector3 pos = new Vector3(initialPlayerPositionOnLevel.X, initialPlayerPositionOnLevel.Y, initialPlayerPositionOnLevel.Z);
            Vector3 rot = new Vector3(initialPlayerRotationOnLevel.X, initialPlayerRotationOnLevel.Y, initialPlayerRotationOnLevel.Z);

            player.StartPlay(pos, rot);

            // The player is keyed by InstanceId.ToString(), so hit events about the player must
            // carry that same string as sender or receiver id.
            _charactersOnLevel.Add(_playerInfo.InstanceId.ToString(), player);

            // The effect appears half a unit above the player's feet, is not pooled, and is
            // destroyed 2.5 seconds later.
            GameObject spawnEffect = Instantiate(player.SpawnEffect, player.transform.position + new Vector3(0, 0.5f, 0), Quaternion.identity);
            Destroy(spawnEffect, 2.5f);
        }

        /// <summary>
        /// Creates every enemy, neutral and loot container from the level data in three passes.
        /// Each pass loads any missing prefab from an asset bundle, yielding a frame at a time
        /// until the load finishes. Objects of the same kind share one cached prefab, so ten
        /// enemies with one CharacterId cost a single bundle load.
        /// </summary>
        private IEnumerator InitializeObjects(LevelPlayDataDTO levelData)
        {
            List<InGameEnemyDTO> enemies = levelData.Enemies;
            List<InGameNeutralDTO> neutrals = levelData.Neutrals;
            List<InGameLootContainerDTO> lootContainers = levelData.LootContainers;

            #region Enemies

            // A null or empty list skips the pass entirely, so no bundle is touched.
            if (enemies != null && enemies.Count > 0)
            {
                GameObject tmpEnemyPrefab = null;

                foreach (InGameEnemyDTO enemy in enemies)
                {
					// A cache hit reuses a prefab already loaded earlier in this pass.
					if(_prefabsCache.ContainsKey(enemy.CharacterId))
					{
                        tmpEnemyPrefab = _prefabsCache[enemy.CharacterId];
					}
					else
					{
                        // Enemy and neutral models come from the characters bundle, while loot
                        // containers come from the environment bundle.
                        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync ("characters.unity3d", enemy.ModelPrefab, typeof(GameObject));
						// Polling IsDone with yield return null waits one frame per check and
						// keeps the game responsive during the load.
						while (!operation.IsDone()) 
						{
							yield return null;
						}

                        tmpEnemyPrefab = operation.GetAsset<GameObject>();

                        _prefabsCache.Add(enemy.CharacterId, tmpEnemyPrefab);
					}

                    // Rotation is built from Euler angles in the DTO. The instance must carry an
                    // EnemyController, because the code below uses it without a null check.
                    GameObject enemyObject = Instantiate(tmpEnemyPrefab, new UnityEngine.Vector3(enemy.Position.X, enemy.Position.Y, enemy.Position.Z), Quaternion.Euler(new UnityEngine.Vector3(enemy.Rotation.X, enemy.Rotation.Y, enemy.Rotation.Z)));
                    EnemyController enemyController = enemyObject.GetComponent<EnemyController>();

                    //Take reference for waypoint system
                    if (enemy.IsMandatory && _playerWaypointNavigation != null && _playerWaypointNavigation.EnemyAreasOnLevel != null && _playerWaypointNavigation.EnemyAreasOnLevel.Length > 0)
                    {
                        // Only mandatory enemies are added to the area lists, and AreaID is used
                        // as an index, so it must fall inside EnemyAreasOnLevel or this throws.
                        _playerWaypointNavigation.EnemyAreasOnLevel[enemy.AreaID].EnemiesInArea.Add(enemyController);
                    }

                    // The object is reparented and activated before Initialize, so the controller
                    // initializes while active in the scene.
                    enemyObject.transform.parent = _enemiesContainer.transform;
                    enemyObject.SetActive(true);
                    enemyController.Initialize(enemy);

                    //Sets the name considering it instance id
                    enemyObject.name = enemyController.CharacterInstanceId;

                    //Spawnee must be disabled until spawner instantiaes if
                    if(enemy.IsSpawnee)
                    {
                        // A spawnee's experience level is taken from the level's order. It is then
                        // hidden, but stays registered below so its spawner can find it.
                        enemyController.ExperienceLevel = this.Level.Order;
                        enemyController.gameObject.SetActive(false);
                    }
                    
                    // Keyed by the DTO instance id, the same form of key used in hit events and in
                    // SpawneeInstanceIds.
                    _charactersOnLevel.Add(enemy.InstanceId.ToString(), enemyController);

                    //Prepare loot prefabs
                    if (enemy.RewardItems == null || enemy.RewardItems.Count == 0)
                        continue;

                    //Iterates on loots list to allow access to sub items
                    foreach(InGameLootItemDTO tmpRwd in enemy.RewardItems)
                    {
                        // Reward item prefabs are preloaded here, while the level loads, so a kill
                        // can spawn drops at once with no asynchronous load.
                        if(!_prefabsCache.ContainsKey(tmpRwd.ItemId))
                        {
                            AssetBundleLoadAssetOperation rwdOperation = AssetBundleManager.LoadAssetAsync(tmpRwd.PrefabAssetBundleName, tmpRwd.PrefabName, typeof(GameObject));
                            while(!rwdOperation.IsDone())
                            {
                                yield return null;
                            }

                            // Each item uses its own bundle and prefab name, unlike characters,
                            // which always load from the same bundle.
                            _prefabsCache.Add(tmpRwd.ItemId, rwdOperation.GetAsset<GameObject>());
                        }
                    }
                }

                //Assigns spawnee instances to spawner and remove temporary character references
                foreach(InGameEnemyDTO enemyInst in enemies)
                {
                    if (enemyInst.IsSpawner)
                    {
                        if(enemyInst.Spawnees != null && enemyInst.Spawnees.Count > 0)
                        {
                            // The cast requires that a spawner's controller derives from
                            // BaseSpawnerController. Each spawnee id must be in _charactersOnLevel
                            // as an EnemyController.
                            BaseSpawnerController spawner = (BaseSpawnerController)_charactersOnLevel[enemyInst.InstanceId.ToString()];
                            // The Spawnees list is replaced, not appended to, and filled from
                            // SpawneeInstanceIds.
                            spawner.Spawnees = new List<EnemyController>();

                            foreach(string spawneeInstId in enemyInst.SpawneeInstanceIds)
                            {
                                spawner.Spawnees.Add((EnemyController)_charactersOnLevel[spawneeInstId]);
                            }
                        }
                        
                    }

                    //Remove prefab reference from cache
                    if (_prefabsCache.ContainsKey(enemyInst.CharacterId))
                    {
                        // Character prefabs are no longer needed once every instance exists, so
                        // they are removed. Item prefabs loaded above keep their entries.
                        _prefabsCache.Remove(enemyInst.CharacterId);
                    }
                }
            }
            #endregion

            #region Neutrals

            // Neutrals follow the enemy pattern without waypoints, spawnees or rewards.
            if (neutrals != null && neutrals.Count > 0)
            {
                GameObject tmpNeutralPrefab = null;
                foreach (InGameNeutralDTO neutral in neutrals)
                {
					if(_prefabsCache.ContainsKey(neutral.CharacterId))
					{
                        tmpNeutralPrefab = _prefabsCache[neutral.CharacterId];
					}
					else
					{
                        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("characters.unity3d", neutral.ModelPrefab, typeof(GameObject));

						while (!operation.IsDone()) 
						{
							yield return null;
						}

                        tmpNeutralPrefab = operation.GetAsset<GameObject>();

                        _prefabsCache.Add(neutral.CharacterId, tmpNeutralPrefab);
					}

                    GameObject neutralObject = Instantiate(tmpNeutralPrefab, new UnityEngine.Vector3(neutral.Position.X, neutral.Position.Y, neutral.Position.Z), Quaternion.Euler(new UnityEngine.Vector3(neutral.Rotation.X, neutral.Rotation.Y, neutral.Rotation.Z)));
                    // The neutral prefab must carry a NeutralController, which is used without a
                    // null check.
                    NeutralController neutralController = neutralObject.GetComponent<NeutralController>();

                    neutralObject.transform.parent = _neutralsContainer.transform;
                    neutralObject.SetActive(true);
                    neutralController.Initialize(neutral);

                    _charactersOnLevel.Add(neutral.InstanceId.ToString(), neutralController);
                }

                //Remove prefab reference from cache
                foreach (InGameNeutralDTO neutral in neutrals)
                {
                    // Removal runs in a separate loop after all neutrals are created, so repeated
                    // CharacterIds still hit the cache during creation.
                    if (_prefabsCache.ContainsKey(neutral.CharacterId))
                    {
                        _prefabsCache.Remove(neutral.CharacterId);
                    }
                }
            }
            #endregion

            #region Loot containers

            // Containers are tracked apart from characters because they are hit through
            // LootContainerHit events.
            if (lootContainers != null && lootContainers.Count > 0)
            {
                GameObject tmpLootPrefab = null;

                foreach(InGameLootContainerDTO lootContainer in lootContainers)
                {
					if(_prefabsCache.ContainsKey(lootContainer.LootContainerId))
					{
                        tmpLootPrefab = _prefabsCache[lootContainer.LootContainerId];
					}
					else
					{
                        AssetBundleLoadAssetOperation operation = AssetBundleManager.LoadAssetAsync("environment.unity3d", lootContainer.ModelPrefab, typeof(GameObject));

						while (!operation.IsDone()) 
						{
							yield return null;
						}

                        tmpLootPrefab = operation.GetAsset<GameObject>();

                        _prefabsCache.Add(lootContainer.LootContainerId, tmpLootPrefab);
					}

                    GameObject lootContainerObject = Instantiate(tmpLootPrefab, new UnityEngine.Vector3(lootContainer.Position.X, lootContainer.Position.Y, lootContainer.Position.Z), Quaternion.Euler(new UnityEngine.Vector3(lootContainer.Rotation.X, lootContainer.Rotation.Y, lootContainer.Rotation.Z)));
                    LootContainerController lootContainerController = lootContainerObject.GetComponent<LootContainerController>();

                    lootContainerObject.transform.parent = _lootsContainer.transform;
                    lootContainerObject.SetActive(true);
                    lootContainerController.Initialize(lootContainer);

                    // Keyed by the container instance id string that LootContainerHitEventArgs
                    // later supplies.
                    _lootContainersOnLevel.Add(lootContainer.InstanceId.ToString(), lootContainerController);

                    //Prepare loot prefabs
                    if (lootContainer.ItemInstances == null || lootContainer.ItemInstances.Count == 0)
                        continue;

                    //Iterates on loots list to allow access to sub items
                    foreach (InGameLootItemDTO tmpRwd in lootContainer.ItemInstances)
                    {
                        // As with enemy rewards, the prefabs of a container's possible items are
                        // cached now for InstantiateRewards.
                        if (!_prefabsCache.ContainsKey(tmpRwd.ItemId))
                        {
                            AssetBundleLoadAssetOperation rwdOperation = AssetBundleManager.LoadAssetAsync(tmpRwd.PrefabAssetBundleName, tmpRwd.PrefabName, typeof(GameObject));
                            while (!rwdOperation.IsDone())
                            {
                                yield return null;
                            }

                            _prefabsCache.Add(tmpRwd.ItemId, rwdOperation.GetAsset<GameObject>());
                        }
                    }
                }

                //Remove prefab reference from cache
                foreach (InGameLootContainerDTO lootContainer in lootContainers)
                {
                    // Only container model prefabs are removed here, so the item prefab entries
                    // stay in the cache.
                    if (_prefabsCache.ContainsKey(lootContainer.LootContainerId))
                    {
                        _prefabsCache.Remove(lootContainer.LootContainerId);
                    }
                }
            }

            #endregion
        }

		/// <summary>
		/// Awake runs when the component is created, before Initialize, and puts the shared player
		/// animator into its idle state.
		/// </summary>
		private void Awake()
        {
            GameController.Instance.Player.Animator.SetTrigger(Hashes.Idle);
        }

        /// <summary>
        /// The subscriptions last while the component is enabled. The handlers depend on the
        /// dictionaries and _playerInfo set up in Initialize.
        /// </summary>
        private void OnEnable()
        {
            EventManager.Subscribe (HookType.CharacterHit, OnCharacterHit);
            EventManager.Subscribe (HookType.LootContainerHit, OnLootContainerHit);
            EventManager.Subscribe (HookType.LootItemCollected, OnLootItemCollected);
            EventManager.Subscribe(HookType.LevelCompleted, OnLevelCompleted);
            EventManager.Subscribe(HookType.PlayerXpLevelAdvanced, OnPlayerXpLevelAdvanced);
        }

        /// <summary>
        /// Each subscription has a matching unsubscribe, so a disabled or destroyed controller gets
        /// no more events.
        /// </summary>
        private void OnDisable()
        {
            EventManager.Unsubscribe (HookType.CharacterHit, OnCharacterHit);
            EventManager.Unsubscribe (HookType.LootContainerHit, OnLootContainerHit);
            EventManager.Unsubscribe (HookType.LootItemCollected, OnLootItemCollected);
            EventManager.Unsubscribe(HookType.LevelCompleted, OnLevelCompleted);
            EventManager.Unsubscribe(HookType.PlayerXpLevelAdvanced, OnPlayerXpLevelAdvanced);
        }

        /// <summary>
        /// Handles a death with no revive left. It saves play data with false as the argument,
        /// waits 2.5 seconds, clears rage and returns to the map, while the flag blocks a second
        /// start.
        /// </summary>
        IEnumerator ReviveExhausted()
        {
            _reviveExhaustedAlreadyStarted = true;
            BaseGameMode.Instance.SavePlayData(false);
            yield return new WaitForSeconds(2.5f);
            GameController.Instance.Player.IsInRage = false;
            GameController.Instance.BackToMap();
            _reviveExhaustedAlreadyStarted = false;
        }

        /// <summary>
        /// Central hit handler. It shows floating damage for non-player targets, applies damage,
        /// then handles deaths and spawns any rewards at the target's position.
        /// </summary>
        private void OnCharacterHit(BaseEventArgs args)
        {
            CharacterHitEventArgs characterArgs = args as CharacterHitEventArgs;
            // Both ids must be registered. A killed non-spawnee enemy is removed from the
            // dictionary, so later hits naming it would throw here.
            BaseCharacterController sender = _charactersOnLevel[characterArgs.SenderId];
			BaseCharacterController hitted = _charactersOnLevel[characterArgs.ReceiverId];

            //Show damage info
            if (characterArgs.ReceiverId != _playerInfo.InstanceId)
            {
                // Projects the target's world position through the game camera into viewport
                // space, then back out through the UI camera, so the label sits over the target in
                // UI space. Z is zeroed to keep it on the UI plane.
                Vector3 position = GameController.Instance.GameCamera.WorldToViewportPoint(hitted.transform.position);
                Vector3 worldPosition = GameController.Instance.UiCamera.ViewportToWorldPoint(position);
                worldPosition.z = 0;

                // The label is raised 0.4 units above the projected point.
                GameObject tmpDamageInfo = PoolController.Instance.Pools[PoolType.UI].Spawn(GameController.Instance.Config.DamageInfoPrefab, new Vector3(worldPosition.x, worldPosition.y + 0.4f, worldPosition.z), Quaternion.identity);
                FloatingDamageInfo damageInfo = tmpDamageInfo.GetComponent<FloatingDamageInfo>();

                if (damageInfo == null)
                {
                    // This return ends the whole handler, so damage and rewards are processed only
                    // when the pooled object has a FloatingDamageInfo.
                    return;
                }

                damageInfo.Initialize(hitted.transform);
                // Damage is truncated to an int for display. For example, 12.9 shows as 12.
                damageInfo.UpdateValue((int)characterArgs.DamageAmount);
            }

            //Dispatch hit event, this will call the internal mechanism of character to attack/mitigate damage
            if (hitted != null)
            {
                // The damage itself is applied by the target controller, which receives the sender
                // as the attacker.
                hitted.ReceiveDamage(sender, characterArgs.DamageAmount);

                //Character has died
                if (characterArgs.ReceiverId != _playerInfo.InstanceId && characterArgs.Result == CharacterHitResult.Kill)
                {
                    // Spawnees stay registered after death, while other enemies are removed.
                    // Neutrals fail the EnemyController cast and also stay.
                    EnemyController hittedEnemy = _charactersOnLevel[characterArgs.ReceiverId] as EnemyController;
                    if (hittedEnemy != null && !hittedEnemy.IsSpawnee)
                    {
                        _charactersOnLevel.Remove(characterArgs.ReceiverId);
                    }

                    GameController.Instance.Player.UpdatePlayerGuiXP();
                }
                else if (characterArgs.ReceiverId == _playerInfo.InstanceId && characterArgs.Result == CharacterHitResult.Kill)
                {
                    // A non-null ReviveCost means revives remain. The revive window is shown
                    // unless it is already the current window. The return skips reward spawning
                    // for this hit.
                    if (characterArgs.ReviveCost != null)
                    {
                        //If player revive cost parameter isn't null it means that he still has revives
                        if (GameController.Instance.GUI.CurrentWindow.WindowType != Shared.UI.WindowType.WindowPlayerRevive)
                        {
                            GameController.Instance.WindowReviveShow();
                        }

                        return;
                    }
                    else
                    {
                        // With no revives left, the first kill event starts the exit coroutine and
                        // returns. Later kill events while it runs skip this and fall through to
                        // the reward check.
                        if (!_reviveExhaustedAlreadyStarted)
                        {
                            StartCoroutine(ReviveExhausted());
                            return;
                        }
                    }
                }
            }

            if (characterArgs.ObtainedRewards != null)
            {
                // Rewards drop at the hit character's position.
                InstantiateRewards(hitted.transform.position, characterArgs.ObtainedRewards);
            }
        }

        /// <summary>
        /// Creates one pickup per reward DTO at the given position from the item prefabs cached
        /// during loading. Each item's ItemId must be in _prefabsCache, or the indexer throws.
        /// </summary>
        private void InstantiateRewards(Vector3 position, List<InGameLootItemDTO> loots)
        {
            InGameLootItemDTO singleLoot = null;
            for (int i = 0; i < loots.Count; i++)
            {
                singleLoot = loots[i];

                GameObject lootInstance = Instantiate(_prefabsCache[singleLoot.ItemId], position, Quaternion.identity);
                LootItemController lootController = lootInstance.GetComponent<LootItemController>();

                // An instance without a LootItemController is skipped. The object stays in the
                // scene but is not tracked for collection.
                if (lootController == null)
                    continue;

                lootController.Initialize(singleLoot);

                if (_lootsContainer != null)
                {
                    // Reparenting happens only when the loots container tag was found. Otherwise
                    // the drop stays at the scene root.
                    lootInstance.transform.parent = _lootsContainer.transform;
                }

                // InstId must be unique among drops still on the level, because Add throws on a
                // duplicate key.
                _lootItemsOnLevel.Add(lootController.InstId, lootController);
            }
        }

        /// <summary>
        /// Plays the HUD level-up effect and refreshes XP, health and mana, since a level-up can
        /// change all three.
        /// </summary>
        private void OnPlayerXpLevelAdvanced(BaseEventArgs args)
        {
            PlayerXpLevelAdvancedEventArgs playerXpLevelArgs = args as PlayerXpLevelAdvancedEventArgs;
            _windowInGame.Hud.LevelUpEffect();
            GameController.Instance.Player.UpdatePlayerGuiXP();
            GameController.Instance.Player.UpdateHealthGui();
            GameController.Instance.Player.UpdateManaGui();
        }

        private void OnLevelCompleted(BaseEventArgs args)
        {
            // The waypoint indicator goes back to the UI pool only if it is active in the
            // hierarchy, and the waypoint system is then disabled so it stops guiding the player.
            if (_playerWaypointNavigation != null && _playerWaypointNavigation.WaypointIndicator != null)
            {
                if (_playerWaypointNavigation.WaypointIndicator.activeInHierarchy)
                {
                    PoolController.Instance.Pools[PoolType.UI].Despawn(_playerWaypointNavigation.WaypointIndicator);
                }
                
                _playerWaypointNavigation.gameObject.SetActive(false);
            }

            // The countdown and results display run as a coroutine. The rage and hit-streak resets
            // below happen at once, in the same frame.
            StartCoroutine(AfterCompletionTime((LevelCompletedEventArgs)args));

            GameController.Instance.Player.IsInRage = false;
            GameController.Instance.Player.StopRageEffect();
            GameController.Instance.Player.TotalHitsInRow = 0;
        }

        /// <summary>
        /// Shows a countdown from 7 to 0, one value per second, then hides the in-game window and
        /// shows the results. The loop shows 7, 6 and so on down to 0, eight values, and exits once
        /// cnt reaches -1, about eight seconds in all.
        /// </summary>
        IEnumerator AfterCompletionTime(LevelCompletedEventArgs args)
        {
            float cnt = 7f;

            // The text is set before the message is enabled, so the label never shows stale text
            // when it appears.
            _windowInGame.Hud.AfterPlayCountdown.text = cnt.ToString();

            EnableAfterCompletionCountdownMessage();

            while (cnt >= 0.0f)
            {
                _windowInGame.Hud.AfterPlayCountdown.text = cnt.ToString();
                yield return new WaitForSeconds(1.0f);
                cnt--;
            }

            DisableAfterCompletionCountdownMessage();

            // The in-game window is hidden first, then the results window opens with the completed
            // level data from the event.
            GameController.Instance.GUI.Hide(WindowType.WindowInGame, null);
            WindowLevelResults.Instance.Show(args.CompletedLevelData);
        }

        private void EnableAfterCompletionCountdownMessage()
        {
            _windowInGame.Hud.AfterPlayCountdownBackground.gameObject.SetActive(true);
            _windowInGame.Hud.AfterPlayCountdown.gameObject.SetActive(true);
            _windowInGame.Hud.StageClear.gameObject.SetActive(true);
        }

        private void DisableAfterCompletionCountdownMessage()
        {
            // Also called from OnDestroy, where the HUD may already be gone, so a null HUD is
            // skipped.
            if (_windowInGame.Hud == null)
                return;
            _windowInGame.Hud.AfterPlayCountdownBackground.gameObject.SetActive(false);
            _windowInGame.Hud.AfterPlayCountdown.gameObject.SetActive(false);
            _windowInGame.Hud.StageClear.gameObject.SetActive(false);
        }

        /// <summary>
        /// Spawns the items a container hit produced at the container's position, then removes the
        /// container. A hit whose item list is null leaves the container registered.
        /// </summary>
        private void OnLootContainerHit(BaseEventArgs args)
        {
            LootContainerHitEventArgs lootHitArgs = args as LootContainerHitEventArgs;

            if (lootHitArgs.ObtainedItems == null)
                return;

            // The container id must be registered, so a second hit with items on an already
            // removed container would throw here.
            LootContainerController container = _lootContainersOnLevel[lootHitArgs.ContainerInstanceId];

            InstantiateRewards(container.transform.position, lootHitArgs.ObtainedItems);

            //Remove loot container from dictionary once it has been obtained and it's no longer in game
            _lootContainersOnLevel.Remove(lootHitArgs.ContainerInstanceId);
        }

        /// <summary>
        /// Shows a floating label over the player for a collected drop, coloured by rarity and
        /// currency, and removes the drop from tracking.
        /// </summary>
        private void OnLootItemCollected(BaseEventArgs args)
        {
            LootItemCollectedEventArgs lootArgs = args as LootItemCollectedEventArgs;

            if (lootArgs.Item == null)
                return;

            // This lookup requires the collected item to still be registered, and throws if it was
            // already removed.
            LootItemController lootWrapper = _lootItemsOnLevel[lootArgs.Item.InstanceId];

            // Uses the same game-camera to UI-camera projection as the damage label, but anchored
            // on the player and raised 0.3 units.
            Vector3 position = GameController.Instance.GameCamera.WorldToViewportPoint(GameController.Instance.Player.transform.position);
            Vector3 worldPosition = GameController.Instance.UiCamera.ViewportToWorldPoint(position);
            worldPosition.z = 0;

            GameController.Instance.GameAudio.PlayUICoinSound();

            GameObject tmpLootInfo = PoolController.Instance.Pools[PoolType.UI].Spawn("LootLabel", new Vector3(worldPosition.x, worldPosition.y + 0.3f, worldPosition.z), Quaternion.identity);
            FloatingLootInfo lootInfo = tmpLootInfo.GetComponent<FloatingLootInfo>();
            // The label component is used without a null check, so the pooled prefab must carry a
            // UILabel.
            UILabel lootLabel = tmpLootInfo.GetComponent<UILabel>();

            switch (lootArgs.Item.Rarity)
            {
                // Gold is always yellow and gems always cyan. Other currencies blend two colours:
                // Lerp(cyan, blue, 0.2) is 80% cyan and 20% blue.
                case Shared.Types.Items.ItemRarity.Common:
                    if (lootArgs.Item.Currency == Currency.Gold)
                        lootLabel.color = Color.yellow;
                    else if (lootArgs.Item.Currency == Currency.Gem)
                        lootLabel.color = Color.cyan;
                    else
                        lootLabel.color = Color.Lerp(Color.cyan, Color.blue, 0.2f);
                    break;
                // For rare items, Lerp(yellow, red, 0.5) gives the midpoint between yellow and
                // red.
                case Shared.Types.Items.ItemRarity.Rare:
                    if (lootArgs.Item.Currency == Currency.Gold)
                        lootLabel.color = Color.yellow;
                    else if (lootArgs.Item.Currency == Currency.Gem)
                        lootLabel.color = Color.cyan;
                    else
                        lootLabel.color = Color.Lerp(Color.yellow, Color.red, 0.5f);
                    break;
                // For epic items, Lerp(magenta, yellow, 0.25) is three quarters magenta and one
                // quarter yellow.
                case Shared.Types.Items.ItemRarity.Epic:
                    if (lootArgs.Item.Currency == Currency.Gold)
                        lootLabel.color = Color.yellow;
                    else if (lootArgs.Item.Currency == Currency.Gem)
                        lootLabel.color = Color.cyan;
                    else
                        lootLabel.color = Color.Lerp(Color.magenta, Color.yellow, 0.25f);
                    break;
                default:
                    // An unknown rarity leaves the label's colour as it was.
                    Debug.Log("Unknow rarity !");
                    break;
            }



            // Without a FloatingLootInfo the handler returns before removing the drop, so it stays
            // in _lootItemsOnLevel.
            if (lootInfo == null)
            {
                return;
            }

            lootInfo.Initialize(GameController.Instance.Player.transform);

            // The text is the amount followed by the lowercased currency name. For example, 25
            // gold coins show as "25 gold".
            lootInfo.UpdateValue(lootArgs.Item.AmountToCollect.ToString() + " " + lootArgs.Item.Currency.ToString().ToLower());

            _lootItemsOnLevel.Remove(lootArgs.Item.InstanceId);
        }

        /// <summary>
        /// Tears down the level's effects on shared state. The player, audio and HUD outlive this
        /// object, so they are reset here.
        /// </summary>
        private void OnDestroy()
        {
            //Prevent any coroutine to be running after destroyed
            StopAllCoroutines();
            // Stopping coroutines first keeps ReviveExhausted or the completion countdown from
            // running against a destroyed level.
            DisableAfterCompletionCountdownMessage();
            ResetAbilities();
            
            // Cause music to be restarted when it comes back to game
            GameController.Instance.GameAudio.LevelClipChange = true;

			// The animator is checked because the player's animator may already be gone during
			// teardown.
			if (GameController.Instance.Player.Animator != null)
			{
				GameController.Instance.Player.Animator.SetTrigger(Hashes.PlayerIdleMenu);
			}

            // Weather cleanup runs last and is skipped inside the method when Level was never set.
            CleanupWeather();
        }

        /// <summary>
        /// Clears the HUD ability buttons. It assumes _windowInGame was set by Initialize.
        /// </summary>
        private void ResetAbilities()
        {
            _windowInGame.Hud.ResetAbilityButtons();
        }

        #endregion
    }
}
