/*
 * Runs the server side of a play session, from the entry cost to saving what the client reports at
 * the end. RequestLevelPlay checks that the level is unlocked and charges its cost, then builds
 * the enemies, neutrals, loot containers and completion reward from the level's difficulty
 * settings. Each loot item built this way is recorded in _lootToCollect under the player's id.
 * SavePlayData and SavePvPData later grant only items whose instance ids match that record, so a
 * client cannot claim loot the server did not generate. RequestPvPPlay charges a fixed energy cost
 * and picks a spawn point, and SavePvPData credits the winner.
 */
using com.cyvonex.Core.Entities;
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Levels;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Levels;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Utilities.Math;
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.cyvonex.Server
{
    public class PlayServer
    {
        /// <summary>
        /// Backing field for Instance, filled on first access.
        /// </summary>
        private static PlayServer _instance;

        /// <summary>
        /// Five gem prices, 1 to 5 in order, passed into the DTO that RequestLevelPlay returns.
        /// </summary>
        private List<CostInfo> _reviveCosts = new List<CostInfo>()
        {
                       new CostInfo { Currency = Currency.Gem, Amount = 1 },
                       new CostInfo { Currency = Currency.Gem, Amount = 2 },
                       new CostInfo { Currency = Currency.Gem, Amount = 3 },
                       new CostInfo { Currency = Currency.Gem, Amount = 4 },
                       new CostInfo { Currency = Currency.Gem, Amount = 5 }
        };

        // The loot generated for each player's current play, by player id; only these items can be saved as collected
        private Dictionary<string, List<InGameLootItem>> _lootToCollect = new Dictionary<string, List<InGameLootItem>>();

        public PlayServer()
        {
        }

        /// <summary>
        /// Lazily creates one shared PlayServer, so every caller shares the same _lootToCollect
        /// record.
        /// </summary>
        public static PlayServer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new PlayServer();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Returns a DTO for a new level play, or a null DTO with a result code for the first check
        /// that fails, before any state is touched. The one exception is the debit itself: if it
        /// succeeds, the cost is spent before the play is built.
        /// </summary>
        public TryInitializePlayResult RequestLevelPlay(string playerId, string levelId, PlayDifficulty difficulty)
        {
            var player = PlayerServer.Instance.GetPlayer(playerId);

            // A missing player and a level id the player does not own both yield null here, so
            // both report PlayerNotFound.
            var level = player != null ? player.Levels.FirstOrDefault(l => l.Id == levelId) : null;

            if (level == null)
                return new TryInitializePlayResult(null, ResultCode.PlayerNotFound);

            if (!level.IsUnlocked)
                return new TryInitializePlayResult(null, ResultCode.PlayerLevelLocked);

            // The enum value of difficulty is used directly as the index into the level's
            // DifficultySettings list.
            var difficultySettings = level.GetDefinitionData().DifficultySettings[(int)difficulty];

            // A null CostToPlay means the play is free and skips straight to building it.
            if (difficultySettings.CostToPlay != null)
            {
                // Only the entry in the preferred currency is charged. If no entry uses that
                // currency, the request fails with OperationFailedMissingData rather than falling
                // back to another currency.
                var cost = difficultySettings.CostToPlay.FirstOrDefault(x=>x.Currency == difficultySettings.PreferredCurrency);

                if (cost != null)
                {
                    if (cost.Amount > PlayerServer.Instance.GetCurrencyBalance(player, difficultySettings.PreferredCurrency))
                    {
                        return new TryInitializePlayResult(null, ResultCode.InsufficientFunds);
                    }
                    else
                    {
                        // DebitBalance returns three states: null maps to
                        // OperationFailedUnknownError and false to OperationFailedInvalidData.
                        // Only true lets the play go on.
                        var debitSuccessfull = PlayerServer.Instance.DebitBalance(player, difficultySettings.PreferredCurrency, cost.Amount);

                        if (debitSuccessfull == null)
                            return new TryInitializePlayResult(null, ResultCode.OperationFailedUnknownError);
                        
                        if(debitSuccessfull == false)
                            return new TryInitializePlayResult(null, ResultCode.OperationFailedInvalidData);
                    }
                }
                else
                {
                    return new TryInitializePlayResult(null, ResultCode.OperationFailedMissingData);
                }
            }

            var levelPlayData = new LevelPlayData
            {
                LevelDifficulty = difficulty,
                TotalRevives = 0,
                Level = level,
                RewardsToWinOnCompletion = new List<InGameLootItem>()
            };
            
            // Replaces any loot still pending from an earlier play. This must run before any
            // GenerateLootItemInstance call, because that method adds to
            // _lootToCollect[player.Id], and the dictionary indexer throws if the key is absent.
            _lootToCollect[player.Id] = new List<InGameLootItem>();
            // One completion reward is picked at random from the difficulty's
            // LevelCompletionRewards and registered as collectable like any other loot.
            levelPlayData.RewardsToWinOnCompletion.Add(GenerateLootItemInstance(player, difficultySettings.LevelCompletionRewards[RandomGenerator.Range(0, difficultySettings.LevelCompletionRewards.Count)]));

            // These three calls read the same difficulty settings through levelPlayData.Level and
            // LevelDifficulty, which are set above. Enemy and container loot is appended to the
            // same pending list as the completion reward.
            InitEnemies(levelPlayData, player);
            InitNeutrals(levelPlayData);
            InitLoots(levelPlayData, player);

            levelPlayData.StartTime = DateTime.Now;

            return new TryInitializePlayResult(levelPlayData.ToLevelPlayDataDTO(_reviveCosts), ResultCode.OperationSuccessful);
        }

        /// <summary>
        /// Writes the client's end-of-play report onto the stored player and persists it. Progress
        /// and equipment are copied as sent, while loot and wallet values are checked against
        /// server state. The same playerData object is returned, updated with new inventory slots
        /// and the server's wallet values.
        /// </summary>
        public TryPlayDataSaveResult SavePlayData(InGamePlayerDTO playerData, InGameLootItemDTO[] collectedItems)
        {
            var player = playerData != null ? PlayerServer.Instance.GetPlayer(playerData.PlayerId) : null;

            if (player == null || playerData == null)
                return new TryPlayDataSaveResult(null, null,ResultCode.PlayerNotFound);

            player.ExperienceLevel = playerData.ExperienceLevel;
            player.ExperiencePoints = playerData.ExperiencePoints;
            
            if(playerData.Levels != null)
            {
                // Each reported level is matched to the player's own level by Id, and its
                // completion, current, unlock, star and top-score fields are overwritten.
                foreach(var lvl in playerData.Levels)
                {
                    var playerLevel = player.Levels.FirstOrDefault(x=>x.Id == lvl.Id);

                    playerLevel.IsCompleted = lvl.IsCompleted;
                    playerLevel.IsCurrent = lvl.IsCurrent;
                    playerLevel.IsUnlocked = lvl.IsUnlocked;
                    playerLevel.Stars = lvl.Stars;
                    playerLevel.TopScore = lvl.TopScore;
                }
            }

            var collectedPlayerInventoryItemIds = new List<string>();
            List<InGameLootItem> lootToCollect;

            // Nothing is granted if the client sends no items or if no play was started for this
            // player, which leaves no pending record.
            if(collectedItems != null && _lootToCollect.TryGetValue(player.Id, out lootToCollect))
            {
                foreach (var collectedItem in collectedItems)
                {
                    // Item ids not in the pending list are skipped. The match is removed right
                    // away, so a repeated instance id in one call, or in a later call, is granted
                    // only once.
                    var lootItem = lootToCollect.FirstOrDefault(x => x.InstanceId == collectedItem.InstanceId);

                    if (lootItem == null)
                        continue;

                    lootToCollect.Remove(lootItem);

                    // A fresh item instance is generated from the loot's ItemId, and the amount
                    // comes from the server-side AmountToCollect, not from the client's DTO.
                    var generatedItem = RewardServer.Instance.GenerateItemInstance(player, lootItem.ItemId);

                    var playerInventoryItem = PlayerServer.Instance.SaveItemToPlayerStash(player, generatedItem, lootItem.AmountToCollect);

                    if (playerInventoryItem != null)
                    {
                        // New stash items are echoed back both as slots on the returned playerData
                        // and as ids in the result.
                        playerData.InventorySlots.Add(playerInventoryItem.ToInventorySlotDTO());
                        collectedPlayerInventoryItemIds.Add(playerInventoryItem.Id);
                    }
                }
            }

            if (playerData.Wallet != null)
            {
                // ToList copies the pairs first, so the loop reads a fixed snapshot while
                // playerData.Wallet is written inside it.
                foreach (var bal in playerData.Wallet.ToList())
                {
                    // Currencies the server wallet does not hold are ignored and left as the
                    // client sent them. For example, if the client reports 3 gems and the server
                    // holds 5, both become 3. If the client reports 7, both stay at 5.
                    if (player.Wallet.ContainsKey(bal.Key))
                    {
                        // The client's copy can only spend (revives): it never raises the server's balance
                        player.Wallet[bal.Key] = Math.Min(bal.Value, player.Wallet[bal.Key]);
                        playerData.Wallet[bal.Key] = player.Wallet[bal.Key];
                    }
                }
            }
            
            if(playerData.EquipmentSlots != null)
            {
                foreach(var eqSlot in playerData.EquipmentSlots)
                {
                    // Each reported slot is matched to the player's slot by Id, and its instance
                    // list is rebuilt from scratch.
                    var idx = player.EquipmentSlots.FindIndex(x=>x.Id == eqSlot.Id);

                    player.EquipmentSlots[idx].ItemInstances.Clear();

                    if (eqSlot.CurrentItem != null)
                    {
                        player.EquipmentSlots[idx].CurrentItemId = eqSlot.CurrentItem.ItemId;

                        // Every instance id in the slot gets the slot's current item id and level,
                        // so all instances in one slot share one item and one level.
                        foreach (var ins in eqSlot.ItemInstances)
                        {
                            player.EquipmentSlots[idx].ItemInstances.Add(new ItemInstance {
                            
                                Id = ins,
                                ItemId = eqSlot.CurrentItem.ItemId,
                                CurrentLevel = eqSlot.CurrentItem.CurrentLevel

                            });
                        }
                    }
                    else
                    {
                        // A slot reported without a current item is cleared: it loses both its
                        // item id and its instances.
                        player.EquipmentSlots[idx].CurrentItemId = null;
                    }

                }
            }

            PlayerServer.Instance.SavePlayer(player);

            return new TryPlayDataSaveResult(playerData, collectedPlayerInventoryItemIds, ResultCode.OperationSuccessful);
        }

        /// <summary>
        /// Starts a PvP match in the named arena for a flat cost of 2 energy, using the same debit
        /// result codes as RequestLevelPlay.
        /// </summary>
        public TryInitializePlayResult RequestPvPPlay(string playerId, string arena)
        {
            var player = PlayerServer.Instance.GetPlayer(playerId);

            if (player == null)
                return new TryInitializePlayResult(null, ResultCode.PlayerNotFound);

            var playCost = new CostInfo(Currency.Energy, 2);

            if (playCost != null)
            {
                if (playCost.Amount > PlayerServer.Instance.GetCurrencyBalance(player, playCost.Currency))
                {
                    return new TryInitializePlayResult(null, ResultCode.InsufficientFunds);
                }
                else
                {
                    var debitSuccessfull = PlayerServer.Instance.DebitBalance(player, playCost.Currency, playCost.Amount);

                    if (debitSuccessfull == null)
                        return new TryInitializePlayResult(null, ResultCode.OperationFailedUnknownError);

                    if (debitSuccessfull == false)
                        return new TryInitializePlayResult(null, ResultCode.OperationFailedInvalidData);
                }
            }
            else
            {
                return new TryInitializePlayResult(null, ResultCode.OperationFailedMissingData);
            }

            // Any pending loot is replaced with an empty list, and this method adds nothing to it.
            _lootToCollect[player.Id] = new List<InGameLootItem>();

            var spawners = new List<Vector3>()
            {
                new Vector3(6, 5, -14),
                new Vector3(6, 5, 3),
                new Vector3(-12, 5, -14),
                new Vector3(-12, 5, 3),
            };

            // One of the four fixed spawn positions above is chosen at random as the player's
            // start point.
            var spawner = spawners[RandomGenerator.Range(0, spawners.Count)];

            // Builds the DTO directly instead of going through LevelPlayData. The level gets a new
            // Guid id, the arena name serves as both LevelId and SceneToLoad, and the conditions
            // are fixed to day and sunny.
            var levelPlayData = new LevelPlayDataDTO()
            {
                InitialPlayerPosition = spawner,
                InitialPlayerRotation = new Vector3(0, 0, 0),
                StartTime = DateTime.Now,

                Level = new LevelDTO
                {
                    Id = Guid.NewGuid().ToString(),
                    LevelId = arena,
                    DayMode = DayMode.Day,
                    Weather = WeatherType.Sunny,
                    SceneToLoad = arena,
                    DifficultyRewards = new List<LevelDifficultySettingDTO>()
                    {
                        new LevelDifficultySettingDTO
                        {
                            // A single difficulty entry describes the same 2-energy cost charged
                            // above.
                            CostToPlay = new List<CostInfo>()
                            {
                                new CostInfo(Currency.Energy,2),
                            },
                            PreferredCurrency = Currency.Energy
                        }
                    },
                }
            };

            return new TryInitializePlayResult(levelPlayData, ResultCode.OperationSuccessful);
        }

        /// <summary>
        /// Grants the winner's rewards through the same pending-loot match as SavePlayData, then
        /// persists the player. It returns only the new stash item ids.
        /// </summary>
        public TryPvPDataSaveResult SavePvPData(string winnerId, InGameLootItemDTO[] rewards)
        {
            var player = PlayerServer.Instance.GetPlayer(winnerId);

            if (player == null)
                return new TryPvPDataSaveResult(null, ResultCode.PlayerNotFound);

            var collectedPlayerInventoryItemIds = new List<string>();
            List<InGameLootItem> lootToCollect;

            if (rewards != null && _lootToCollect.TryGetValue(player.Id, out lootToCollect))
            {
                foreach (var reward in rewards)
                {
                    var lootItem = lootToCollect.FirstOrDefault(x => x.InstanceId == reward.InstanceId);

                    if (lootItem == null)
                        continue;

                    lootToCollect.Remove(lootItem);

                    var generatedItem = RewardServer.Instance.GenerateItemInstance(player, lootItem.ItemId);

                    var playerInventoryItem = PlayerServer.Instance.SaveItemToPlayerStash(player, generatedItem, lootItem.AmountToCollect);

                    if (playerInventoryItem != null)
                    {
                        collectedPlayerInventoryItemIds.Add(playerInventoryItem.Id);
                    }
                }
            }

            PlayerServer.Instance.SavePlayer(player);

            return new TryPvPDataSaveResult(collectedPlayerInventoryItemIds, ResultCode.OperationSuccessful);
        }

        /// <summary>
        /// Turns a loot definition into a collectable instance: it fixes the amount, applies any
        /// gold bonus, stamps a new InstanceId and appends the result to the player's pending list.
        /// The caller must create that list first.
        /// </summary>
        private InGameLootItem GenerateLootItemInstance(PlayerInstance player, LootItem lootItem)
        {
            var amount = lootItem.Amount;

            if (lootItem.RandomizeAmount)
            {
                // With RandomizeAmount set, the fixed Amount is ignored and a value in the
                // StartAmount to EndAmount range is drawn.
                amount = RandomGenerator.Range(lootItem.StartAmount, lootItem.EndAmount);
            }

            var lootItemBase = lootItem.GetDefinitionData();

            //Loot modifier
            if (lootItemBase.Category == Shared.Types.Items.ItemCategory.Currency && (lootItemBase as CurrencyItem).Currency == Currency.Gold)
            {
                float modifierValue = 0;

                // Only Lucky skills are checked, and each matching GoldMultiplier modifier
                // overwrites modifierValue instead of adding to it. When several match, the last
                // one found is used, read from the upgrade data at the skill's current level.
                foreach (var sk in player.SkillsKnown)
                {
                    if(sk.SkillType == SkillType.Lucky)
                    {
                        foreach(var mod in sk.GetDefinitionData().UpgradeData[sk.CurrentLevel].Modifiers)
                        {
                            if(mod.Name == Shared.Types.Characters.AttributeType.GoldMultiplier)
                            {
                                modifierValue = mod.Value;
                            }
                        }
                    }
                }

                if(modifierValue > 0)
                {
                    // The modifier is a percentage, and the result is truncated when cast to int.
                    // For example, 50 gold with a value of 20 gives 50 + 1000/100 = 60, and 7 gold
                    // with 15 gives 8.05, which becomes 8.
                    amount = (int)(amount + (amount * modifierValue / 100));
                }
            }

            // This instance is used only to read an item level for the loot. It is not stored, and
            // SavePlayData generates another instance when the loot is collected.
            var itemInstance = RewardServer.Instance.GenerateItemInstance(player, lootItemBase);

            var lootItemInstance = new InGameLootItem(lootItem)
            {
                InstanceId = Guid.NewGuid().ToString(),
                AmountToCollect = amount,
                ItemLevel = itemInstance.CurrentLevel
            };

            _lootToCollect[player.Id].Add(lootItemInstance);

            return lootItemInstance;
        }
        
        /// <summary>
        /// Builds the enemy list from the difficulty's EnemiesOnLevel, rolls one kill reward per
        /// enemy and adds any spawnees. It also counts mandatory and non-mandatory enemies in
        /// levelPlayData.
        /// </summary>
        private void InitEnemies(LevelPlayData levelPlayData, PlayerInstance player)
        {
            var enemies = levelPlayData.Level.GetDefinitionData().DifficultySettings[(int)levelPlayData.LevelDifficulty].EnemiesOnLevel;

            if (enemies != null && enemies.Count > 0)
            {
                levelPlayData.Enemies = new List<InGameEnemy>();

                foreach (var enemy in enemies)
                {
                    var enemyCharacterDef = ServerDatabaseProvider.DefinitionsDb.GetObject<EnemyCharacter>(enemy.CharacterId);

                    // Initialize runs on a clone, so the definition's enemy entries are not
                    // changed by the play.
                    var enemyObject = enemy.Clone();
                    enemyObject.Initialize(enemyCharacterDef);

                    // Kill rewards are read from the character's Leveling entry at the index given
                    // by the placed enemy's ExperienceLevel, and one reward is picked at random.
                    var enemyRewards = enemyCharacterDef.Leveling[enemy.ExperienceLevel].KillRewards;
                    if(enemyRewards != null && enemyRewards.Count > 0)
                    {
                        enemyObject.RewardItems = new List<InGameLootItem>();

                        enemyObject.RewardItems.Add(GenerateLootItemInstance(player,enemyRewards[RandomGenerator.Range(0, enemyRewards.Count)]));
                    }

                    // These counters start from whatever LevelPlayData holds and go up once per
                    // enemy.
                    if (enemyObject.IsMandatory)
                    {
                        levelPlayData.MandatoryEnemiesLeft++;
                    }
                    else
                    {
                        levelPlayData.NonMandatoryEnemiesLeft++;
                    }

                    levelPlayData.Enemies.Add(enemyObject);

                    // For spawner characters, one extra enemy is created per spawnee id, so a
                    // spawner with three spawnees adds four entries in total.
                    if (enemyObject.Character.IsSpawner && enemyObject.Character.Spawnees != null)
                    {
                        enemyObject.SpawneeInstanceIds = new List<string>();

                        foreach (var spawneeId in enemyObject.Character.Spawnees)
                        {
                            //Spawn
                            var spawn = ServerDatabaseProvider.DefinitionsDb.GetObject<EnemyCharacter>(spawneeId);

                            var spawnObject = new InGameEnemy();
                            // Spawnees take the level's Order as their experience level, set
                            // before Initialize runs. They get no reward items.
                            spawnObject.ExperienceLevel = levelPlayData.Level.GetDefinitionData().Order;
                            spawnObject.Initialize(spawn);

                            spawnObject.CharacterId = spawn.Id;
                            spawnObject.Position = Vector3.Zero;
                            spawnObject.Rotation = Vector3.Zero;
                            spawnObject.IsSpawnee = true;

                            levelPlayData.Enemies.Add(spawnObject);

                            // The parent keeps its spawnees' instance ids. Each spawnee counts as
                            // non-mandatory, whatever its definition says.
                            enemyObject.SpawneeInstanceIds.Add(spawnObject.InstanceId.ToString());
                            levelPlayData.NonMandatoryEnemiesLeft++;

                        }
                    }
                }
            }
        }

        private void InitNeutrals(LevelPlayData levelPlayData)
        {
            var neutrals = levelPlayData.Level.GetDefinitionData().DifficultySettings[(int)levelPlayData.LevelDifficulty].NeutralsOnLevel;

            if (neutrals != null && neutrals.Count > 0)
            {

                levelPlayData.Neutrals = new List<InGameNeutral>();

                foreach (var neutral in neutrals)
                {
                    var neutralCharacterDef = ServerDatabaseProvider.DefinitionsDb.GetObject<NeutralCharacter>(neutral.CharacterId);

                    // Unlike enemies, neutral entries from the difficulty settings are not cloned:
                    // each is initialized and added as it is.
                    neutral.Initialize(neutralCharacterDef);

                    levelPlayData.Neutrals.Add(neutral);
                }
            }

        }

        /// <summary>
        /// Adds every loot container from the difficulty settings and creates a collectable
        /// instance for every loot the container's definition lists, with no random pick.
        /// </summary>
        private void InitLoots(LevelPlayData levelPlayData, PlayerInstance player)
        {
            var loots = levelPlayData.Level.GetDefinitionData().DifficultySettings[(int)levelPlayData.LevelDifficulty].LootsOnLevel;

            if (loots != null && loots.Count > 0)
            {
                levelPlayData.LootContainers = new List<InGameLootContainer>();

                foreach (var loot in loots)
                {
                    var lootContainerDef = ServerDatabaseProvider.DefinitionsDb.GetObject<LootContainer>(loot.LootContainerId);

                    loot.Initialize(lootContainerDef);

                    levelPlayData.LootContainers.Add(loot);

                    // A container whose definition has no loots is still added to the level, but
                    // its ItemInstances is not set.
                    if (lootContainerDef.Loots == null || lootContainerDef.Loots.Count <= 0)
                        continue;

                    loot.ItemInstances = new List<InGameLootItem>();

                    foreach (var item in lootContainerDef.Loots)
                    {
                        loot.ItemInstances.Add(GenerateLootItemInstance(player,item));
                    }
                }
            }

            // LootItems is always set to an empty list, even when the level has no containers.
            levelPlayData.LootItems = new List<InGameLootItem>();

        }
    }
}
