/*
 * Converts server-side game entities into the shared DTO objects sent to clients, with one static
 * method per kind of entity. Most methods merge two sources: the player or level instance, which
 * supplies ids, progress, HP and flags, and its definition data, fetched through GetDefinitionData
 * or ItemServer, which supplies names, icons, prefabs and per-level tables. Aggregate converters
 * such as ToInGamePlayerDTO and ToLevelPlayDataDTO build their result by calling the smaller
 * converters for each nested collection, so a change to a leaf method shows up in every aggregate
 * that uses it. Several methods also read live state from the ShopServer, RewardServer,
 * PlayerServer and ItemServer singletons, not only from their arguments. Many nested lists are
 * left unassigned when the source collection is null or empty, rather than set to an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Shared.Utilities.Stats;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Upgrades;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Types.Equipment;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Tutorial;
using com.cyvonex.Shared.Types.Characters;
using com.cyvonex.Core.Entities;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Core.Entities.Characters;
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Core.Entities.Levels;
using com.cyvonex.Core.Entities.Tutorials;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Core.Entities.Shop;
using com.cyvonex.Core.Entities.Rewards;
using com.cyvonex.Core.Entities.Characters.Player;


namespace com.cyvonex.Server
{
    /// <summary>
    /// Holds no fields: every method builds a new DTO from its arguments and the server singletons,
    /// and nothing is cached between calls.
    /// </summary>
    public static class DTOFactory
    {


        #region DTO Creation Methods 

		/// <summary>
		/// Only the id and the available profile providers are sent; no other application setting
		/// reaches the client through this method.
		/// </summary>
		public static Shared.DTO.App.ApplicationSettingsDTO ToAppSettingsDTO(com.cyvonex.Core.Entities.App.ApplicationSettings appSettings)
		{
			return new Shared.DTO.App.ApplicationSettingsDTO
			{
				Id = appSettings.Id,
				AvailableProfileProviders = appSettings.AvailableProfileProviders
			};
		}

        /// <summary>
        /// Extension on LevelPlayData that builds the whole payload for one level run: the level
        /// description, the chosen difficulty, the player's start pose for that difficulty, the
        /// revive costs supplied by the caller, the run statistics, and every enemy, neutral, loot
        /// container, loose loot item and completion reward.
        /// </summary>
        public static LevelPlayDataDTO ToLevelPlayDataDTO(this LevelPlayData playData, List<CostInfo> reviveCosts)
        {
			// The start pose comes from the level definition, because the play data only records
			// which difficulty was chosen.
			var levelDefinition = playData.Level.GetDefinitionData();

			// DifficultySettings is indexed by casting LevelDifficulty to int, so the settings
			// must be in enum order; for example, an enum value of 2 reads the third entry, and a
			// definition with fewer entries than the enum value makes the indexer throw.
			var levelPlayDataDTO = new LevelPlayDataDTO
			{
				Level = ToLevelDTO(playData.Level),
				LevelDifficulty = playData.LevelDifficulty,
				InitialPlayerPosition = levelDefinition.DifficultySettings[(int)playData.LevelDifficulty].PlayerOnLevel.Position,
				InitialPlayerRotation = levelDefinition.DifficultySettings[(int)playData.LevelDifficulty].PlayerOnLevel.Rotation,
				ReviveCosts = reviveCosts,

                // Game results data:
                StartTime = playData.StartTime,
				EndTime = playData.EndTime,
				TotalDamageMade = playData.TotalDamageMade,
				TotalDamageReceived = playData.TotalDamageReceived,
				TotalXPGained = playData.TotalXPGained,
                MandatoryEnemiesLeft = playData.MandatoryEnemiesLeft,
                NonMandatoryEnemiesLeft = playData.NonMandatoryEnemiesLeft,
                TotalRevives = playData.TotalRevives
			};
            
            // The five collections below share one rule: when the source is null or empty the DTO
            // property is not assigned here, otherwise a new list is filled in source order.
            if (playData.Enemies != null && playData.Enemies.Count > 0)
            {
                levelPlayDataDTO.Enemies = new List<Shared.DTO.GamePlay.InGameEnemyDTO>();
                foreach (var inGameEnemy in playData.Enemies)
                {
                    levelPlayDataDTO.Enemies.Add(ToInGameEnemyDTO(inGameEnemy));
                }
            }

            if (playData.Neutrals != null && playData.Neutrals.Count > 0)
            {
                levelPlayDataDTO.Neutrals = new List<Shared.DTO.GamePlay.InGameNeutralDTO>();
                foreach (var inGameNeutral in playData.Neutrals)
                {
                    levelPlayDataDTO.Neutrals.Add(ToInGameNeutralDTO(inGameNeutral));
                }
            }

            if (playData.LootContainers != null && playData.LootContainers.Count > 0)
            {
                levelPlayDataDTO.LootContainers = new List<Shared.DTO.GamePlay.InGameLootContainerDTO>();
                foreach (var inGameLootContainer in playData.LootContainers)
                {
                    levelPlayDataDTO.LootContainers.Add(ToInGameLootContainerDTO(inGameLootContainer));
                }
            }

            if (playData.LootItems != null && playData.LootItems.Count > 0)
            {
                levelPlayDataDTO.LootItems = new List<Shared.DTO.GamePlay.InGameLootItemDTO>();
                foreach (var inGameLootItem in playData.LootItems)
                {
                    levelPlayDataDTO.LootItems.Add(ToLootItemInstanceDTO(inGameLootItem));
                }
            }

            // Completion rewards use the same loot-item DTO as items dropped during play, so both
            // are described in the same shape.
            if (playData.RewardsToWinOnCompletion != null && playData.RewardsToWinOnCompletion.Count > 0)
            {
                levelPlayDataDTO.RewardsToWinOnCompletion = new List<Shared.DTO.GamePlay.InGameLootItemDTO>();
                foreach (var inGameLootItem in playData.RewardsToWinOnCompletion)
                {
                    levelPlayDataDTO.RewardsToWinOnCompletion.Add(ToLootItemInstanceDTO(inGameLootItem));
                }
            }

            return levelPlayDataDTO;
        }

        /// <summary>
        /// A neutral carries only its placement, HP and the model prefab of its character; unlike
        /// an enemy it gets no AI, stats, spawn data or rewards.
        /// </summary>
        public static Shared.DTO.GamePlay.InGameNeutralDTO ToInGameNeutralDTO(InGameNeutral inGameNeutral)
        {
            var inGameNeutralDTO = new Shared.DTO.GamePlay.InGameNeutralDTO
            {
                InstanceId = inGameNeutral.InstanceId,
                Position = inGameNeutral.Position,
                Rotation = inGameNeutral.Rotation,
                CharacterId = inGameNeutral.CharacterId,
                HP = inGameNeutral.HP,
                ModelPrefab = inGameNeutral.Character.ModelPrefab
            };

            return inGameNeutralDTO;
        }

		/// <summary>
		/// Builds an enemy DTO from two sources: the placed instance (position, HP, attack and
		/// defense totals, chase override, area, spawnee status) and its EnemyCharacter definition
		/// (hit reaction, knockback, model, spawner flag, AI and spawnee list).
		/// </summary>
		public static Shared.DTO.GamePlay.InGameEnemyDTO ToInGameEnemyDTO(InGameEnemy inGameEnemy)
        {
			EnemyCharacter enemyCharacter = inGameEnemy.Character;

			// XPGainForKill indexes the character's Leveling table by the instance's
			// ExperienceLevel; an enemy placed at level 3 reports Leveling[3].XPGainForKill, and a
			// level beyond the table makes the initializer throw.
			var enemyDTO = new Shared.DTO.GamePlay.InGameEnemyDTO
			{
				InstanceId = inGameEnemy.InstanceId,
				Position = inGameEnemy.Position,
				Rotation = inGameEnemy.Rotation,
				CharacterId = inGameEnemy.CharacterId,
				HP = inGameEnemy.HP,
				MaxHP = inGameEnemy.MaxHP,
				AttackPoints = inGameEnemy.TotalAttackPoints,
				DefensePoints = inGameEnemy.TotalDefensePoints,
                OpponentSlowdown = inGameEnemy.OpponentSlowdown,
				XPGainForKill = inGameEnemy.Character.Leveling[inGameEnemy.ExperienceLevel].XPGainForKill,
				OverrideChaseDistance = inGameEnemy.OverrideChaseDistance,
				NewChaseDistance = inGameEnemy.NewChaseDistance,
				IsMandatory = inGameEnemy.IsMandatory,
				AreaID = inGameEnemy.AreaID,
				IsSpawnee = inGameEnemy.IsSpawnee,
                HasHitReaction = enemyCharacter.HasHitReaction,
                HasKnockback = enemyCharacter.HasKnockback,
                ModelPrefab = enemyCharacter.ModelPrefab,
                IsSpawner = enemyCharacter.IsSpawner
			};

            // When the definition has no AI, the DTO's AI is not assigned.
            if(enemyCharacter.AI != null)
            {
                enemyDTO.AI = ToAiDTO(enemyCharacter.AI);
            }
            
            // Spawnees come from the character definition and are copied entry by entry into a new
            // list. SpawneeInstanceIds below belong to this particular enemy instance.
            if(enemyCharacter.Spawnees != null && enemyCharacter.Spawnees.Count > 0)
            {
                enemyDTO.Spawnees = new List<string>();
                foreach(var spawnee in enemyCharacter.Spawnees)
                {
                    enemyDTO.Spawnees.Add(spawnee);
                }
            }

            if(inGameEnemy.SpawneeInstanceIds != null && inGameEnemy.SpawneeInstanceIds.Count > 0)
            {
                enemyDTO.SpawneeInstanceIds = new List<string>();
                foreach(var spawneeInstanceId in inGameEnemy.SpawneeInstanceIds)
                {
                    enemyDTO.SpawneeInstanceIds.Add(spawneeInstanceId);
                }
            }

            // Reward items go through the loot-item converter, so each one arrives with its
            // resolved name, prefab and amount.
            if(inGameEnemy.RewardItems != null && inGameEnemy.RewardItems.Count > 0)
            {
                enemyDTO.RewardItems = new List<Shared.DTO.GamePlay.InGameLootItemDTO>();
                foreach(var rewardItem in inGameEnemy.RewardItems)
                {
                    enemyDTO.RewardItems.Add(ToLootItemInstanceDTO(rewardItem));
                }
            }

            return enemyDTO;
		}

        /// <summary>
        /// Copies the AI behaviour settings field by field; AttackList is assigned directly, not
        /// rebuilt element by element.
        /// </summary>
        public static Shared.DTO.AI.AiDTO ToAiDTO(AI ai)
        {
            var aiDTO = new Shared.DTO.AI.AiDTO
            {
                Chase = ai.Chase,
                Attack = ai.Attack,
                Follow = ai.Follow,
                Patrol = ai.Patrol,
                ChaseDistance = ai.ChaseDistance,
                FollowDistance = ai.FollowDistance,
                FollowDistanceToTarget = ai.FollowDistanceToTarget,
                FieldOfViewAngle = ai.FieldOfViewAngle,
                Type = ai.Type,
                Level = ai.Level,
                Evade = ai.Evade,
                EvadeDistance = ai.EvadeDistance,
                RandomizeAttack = ai.RandomizeAttack,
                NumberOfAttacks = ai.NumberOfAttacks,
                AttackList = ai.AttackList
            };

            return aiDTO;
        }

        /// <summary>
        /// Builds the full player snapshot for one client application: placement, level and XP,
        /// attributes, skills, abilities and slots, equipment, inventory, wallet, tutorials,
        /// levels, HP and MP, the reward session and the current shop contents. The app value is
        /// passed down so that tutorial steps and shop items use their per-platform settings.
        /// </summary>
        public static Shared.DTO.GamePlay.InGamePlayerDTO ToInGamePlayerDTO(InGamePlayer inGamePlayer, Shared.Types.App.ApplicationType app)
        {
			PlayerInstance playerInstance = inGamePlayer.Character;
        
            // Obtain and override data from server-side definition data
            var playerConfig = playerInstance.GetDefinitionData();

            var nextLevelPlayerUpgradeInfo = inGamePlayer.GetNextLevelUpgradeInfo();
            var currentLevelPlayerUpgradeInfo = inGamePlayer.GetCurrentLevelUpgradeInfo();

			// UpgradeData carries the whole Leveling table from the definition, not just the
			// current level, and ModelPrefab also comes from the definition rather than from the
			// instance.
			var inGamePlayerDTO = new Shared.DTO.GamePlay.InGamePlayerDTO
			{
                App = app,
				InstanceId = inGamePlayer.InstanceId,
				Position = inGamePlayer.Position,
				Rotation = inGamePlayer.Rotation,
				CharacterId = playerInstance.CharacterId,

				ExperienceLevel = playerInstance.ExperienceLevel,
				ExperiencePoints = playerInstance.ExperiencePoints,
				UpgradeData = playerConfig.Leveling,

                PlayerId = playerInstance.Id,
                
                ModelPrefab = playerConfig.ModelPrefab
			};

            // Attributes are copied pair by pair into a new dictionary, so later changes to the
            // server-side collection do not alter this DTO.
            inGamePlayerDTO.Attributes = new Dictionary<string, float>();
            foreach (var attribute in inGamePlayer.Attributes)
            {
                inGamePlayerDTO.Attributes.Add(attribute.Key, attribute.Value);
            }

            // LoadFrom Character data from server-side instance:
            inGamePlayerDTO.SkillsKnown = new List<Shared.DTO.Player.SkillDTO>();
            // Unlike the optional lists in other converters, these lists are always created, even
            // when empty, and their source collections must be non-null because a foreach over
            // null throws.
            foreach (var skill in playerInstance.SkillsKnown)
            {
                inGamePlayerDTO.SkillsKnown.Add(ToSkillDTO(skill));
            }

            inGamePlayerDTO.AbilitiesKnown = new List<Shared.DTO.Player.AbilityDTO>();
            foreach (var ability in playerInstance.AbilitiesKnown)
            {
                inGamePlayerDTO.AbilitiesKnown.Add(ToAbilityDTO(ability));
            }

            inGamePlayerDTO.AbilitySlots = new List<Shared.DTO.Player.AbilitySlotDTO>();
            // Binds to the (PlayerInstance, slot) overload, which looks up the assigned ability
            // through PlayerServer and leaves Ability null for an empty slot.
            foreach (var abilitySlot in playerInstance.AbilitySlots)
            {
                inGamePlayerDTO.AbilitySlots.Add(ToAbilitySlotDTO(inGamePlayer.Character, abilitySlot));
            }

            inGamePlayerDTO.EquipmentSlots = new List<Shared.DTO.Equipment.EquipmentSlotDTO>();
            foreach (var equipmentSlot in playerInstance.EquipmentSlots)
            {
                inGamePlayerDTO.EquipmentSlots.Add(ToEquipmentSlotDTO(equipmentSlot));
            }
            inGamePlayerDTO.InventorySlots = new List<Shared.DTO.Inventory.InventorySlotDTO>();
            foreach (var inventorySlot in playerInstance.InventorySlots)
            {
                inGamePlayerDTO.InventorySlots.Add(ToInventorySlotDTO(inventorySlot));
            }

            // Wallet balances are copied into a new dictionary under the same keys as the player's
            // wallet.
            inGamePlayerDTO.Wallet = new Dictionary<string, float>();
            foreach (var wallet in playerInstance.Wallet)       
            {
                inGamePlayerDTO.Wallet.Add(wallet.Key,wallet.Value);
            }
            inGamePlayerDTO.TutorialsSession = new List<Shared.DTO.Tutorial.TutorialDTO>();
            // Each tutorial is converted together with the app, so that its steps can pick a
            // platform override.
            foreach (var tutorial in playerInstance.TutorialsSession)
            {
                inGamePlayerDTO.TutorialsSession.Add(ToTutorialDTO(tutorial, app));
            }

            inGamePlayerDTO.Levels = new List<Shared.DTO.Levels.LevelDTO>();
            foreach (var level in playerInstance.Levels)
            {
                inGamePlayerDTO.Levels.Add(ToLevelDTO(level));
            }

            // HP and MP are read from the in-game player rather than from the character instance.
            inGamePlayerDTO.HP = inGamePlayer.HP;
            inGamePlayerDTO.MP = inGamePlayer.MP;
            inGamePlayerDTO.RewardsSession = ToRewardSessionDTO(playerInstance.RewardsSession);
            // The shop session is rebuilt on every snapshot by querying ShopServer, so the
            // remaining refresh time reflects the moment of conversion.
            inGamePlayerDTO.ShopSession = ToShopSessionDTO(inGamePlayer.Character, app);
            return inGamePlayerDTO;
        }

		/// <summary>
		/// Asks ShopServer for the time left until this player's shop refreshes and for the items
		/// currently offered to the player in this app. The refresh time is sent as the text its
		/// ToString returns, so its format is whatever that type produces.
		/// </summary>
		public static Shared.DTO.Shop.ShopSessionDTO ToShopSessionDTO(PlayerInstance player, Shared.Types.App.ApplicationType app)
		{
            var nextShopRefresh = ShopServer.Instance.GetTimeLeftUntilRefresh(player);

			var shopSessionDTO = new Shared.DTO.Shop.ShopSessionDTO
			{
                NextShopRefresh = nextShopRefresh.ToString(),
                Items = ShopServer.Instance.GetItemsInShop(player, app)
			};
			return shopSessionDTO;
		}

		/// <summary>
		/// Copies the gateway's id, name and icon. Supported currencies go into a new list only
		/// when there is at least one; otherwise the list is not assigned.
		/// </summary>
		public static Shared.DTO.Shop.PaymentGatewayDTO ToPaymentGatewayDTO(PaymentGateway gateway)
		{
			var paymentGateway = new Shared.DTO.Shop.PaymentGatewayDTO
			{
				Id = gateway.Id,
				Name = gateway.Name,
				IconName = gateway.IconName
			};

			if (gateway.SupportedCurrencies != null && gateway.SupportedCurrencies.Count > 0)
			{
				paymentGateway.SupportedCurrencies = new List<Currency>();
				foreach (var currency in gateway.SupportedCurrencies)
				{
					paymentGateway.SupportedCurrencies.Add(currency);
				}
			}

			return paymentGateway;
		}
		/// <summary>
		/// Combines the player's tutorial progress (started, completed, skipped) with the name,
		/// priority and trigger settings from the tutorial definition. Steps are converted one by
		/// one with the same app, so each step can apply its platform override.
		/// </summary>
		public static Shared.DTO.Tutorial.TutorialDTO ToTutorialDTO(PlayerTutorialInstance tutorialInstance, Shared.Types.App.ApplicationType app)
		{
			var tutorialDTO = new Shared.DTO.Tutorial.TutorialDTO
			{
				Id = tutorialInstance.Id,
				TutorialId = tutorialInstance.TutorialId,
				Name = tutorialInstance.GetDefinitionData().Name,
				Priority = tutorialInstance.GetDefinitionData().Priority,
				StartTrigger = tutorialInstance.GetDefinitionData().StartTrigger,
				MatchPropertyOfTrigger = tutorialInstance.GetDefinitionData().MatchPropertyOfTrigger,
				PropertyName = tutorialInstance.GetDefinitionData().PropertyName,
				PropertyValue = tutorialInstance.GetDefinitionData().PropertyValue,
				IsStarted = tutorialInstance.IsStarted,
				IsCompleted = tutorialInstance.IsCompleted,
				IsSkipped = tutorialInstance.IsSkipped
			};

			if (tutorialInstance.Steps != null && tutorialInstance.Steps.Count > 0)
			{
				tutorialDTO.Steps = new List<Shared.DTO.Tutorial.TutorialStepDTO>();
				foreach (var step in tutorialInstance.Steps)
				{
					tutorialDTO.Steps.Add(ToTutorialStepDTO(step, app));
				}
			}
			return tutorialDTO;
		}

		/// <summary>
		/// Chooses which settings block is sent for a step: the definition's DefaultSettings,
		/// unless PlatformOverrides holds an entry for the requesting app.
		/// </summary>
		public static Shared.DTO.Tutorial.TutorialStepDTO ToTutorialStepDTO(PlayerTutorialStepInstance stepInstance, Shared.Types.App.ApplicationType app)
		{
            var stepDefinition = stepInstance.GetDefinitionData();
            var stepSettings = stepDefinition.DefaultSettings;
            
			// FirstOrDefault takes the first override whose App matches; with no list or no match
			// the defaults stay. An override replaces the whole settings object, so an override
			// with an empty Caption sends an empty caption instead of falling back to the default
			// one.
			var platformOverride = (stepDefinition.PlatformOverrides != null) ? stepDefinition.PlatformOverrides.FirstOrDefault(x => x.App == app) : null;
			if (stepDefinition.PlatformOverrides != null && platformOverride != null)
			{
				stepSettings = platformOverride.Settings;
			}

			// All display and wait settings come from the chosen block, while Id, StepId,
			// TutorialId and the progress flags always come from the step instance.
			var tutorialStepDTO = new Shared.DTO.Tutorial.TutorialStepDTO
			{
				Id = stepInstance.Id,
				StepId = stepInstance.StepId,
				TutorialId = stepInstance.TutorialId,
				Caption = stepSettings.Caption,
				Message = stepSettings.Message,
				MessagePosition = stepSettings.MessagePosition,
				WaitForAreaClick = stepSettings.WaitForAreaClick,
				RelativeToScreen = stepSettings.RelativeToScreen,
				ClickArea = stepSettings.ClickArea,
				AlignmentWithArea = stepSettings.AlignmentWithArea,
				WindowType = stepSettings.WindowType,
				ShowHintImage = stepSettings.ShowHintImage,
				HintSpriteName = stepSettings.HintSpriteName,
				WaitForObjectClick = stepSettings.WaitForObjectClick,
				ClickObjectName = stepSettings.ClickObjectName,
				HitWithUICamera = stepSettings.HitWithUICamera,
				AlignmentWithObject = stepSettings.AlignmentWithObject,
                WaitForKey = stepSettings.WaitForKey,
                KeyName = stepSettings.KeyName,
				WaitForHook = stepSettings.WaitForHook,
				EndHook = stepSettings.EndHook,
				MatchPropertyOfEvent = stepSettings.MatchPropertyOfEvent,
				PropertyName = stepSettings.PropertyName,
				PropertyValue = stepSettings.PropertyValue,
				IsStarted = stepInstance.IsStarted,
				IsCompleted = stepInstance.IsCompleted,
				IsSkipped = stepInstance.IsSkipped,
				IsCurrent = stepInstance.IsCurrent
			};

			return tutorialStepDTO;
		}

        /// <summary>
        /// Merges a player's progress on a level (current, unlocked, completed, last level, stars,
        /// top score) with the definition's presentation, audio and scene data. Id is the player's
        /// level instance id, while LevelId is the definition id.
        /// </summary>
        public static Shared.DTO.Levels.LevelDTO ToLevelDTO(PlayerLevelInstance lvl)
		{
			var levelDefinition = lvl.GetDefinitionData();

			var levelDTO = new Shared.DTO.Levels.LevelDTO
			{
				Id = lvl.Id,
				Name = levelDefinition.Name,
				LevelId = levelDefinition.Id,
				Weather = levelDefinition.Weather,
				DayMode = levelDefinition.DayMode,
				Description = levelDefinition.Description,
				Group = levelDefinition.Group,
				SpriteName = levelDefinition.SpriteName,
				Order = levelDefinition.Order,
				SceneBundleName = levelDefinition.SceneBundleName,
				SceneToLoad = levelDefinition.SceneToLoad,
				IsCurrent = lvl.IsCurrent,
				IsUnlocked = lvl.IsUnlocked,
				IsCompleted = lvl.IsCompleted,
                IsLastLevel = lvl.IsLastLevel,
				Stars = lvl.Stars,
                TopScore = lvl.TopScore,
				LevelAudio = levelDefinition.LevelAudio
			};
            
			// One entry is added for each difficulty, in the definition's order, so
			// DifficultyRewards[i] matches DifficultySettings[i], which is the same index that
			// ToLevelPlayDataDTO reaches through the LevelDifficulty cast.
			levelDTO.DifficultyRewards = new List<Shared.DTO.Levels.LevelDifficultySettingDTO>();

			foreach(var difficulty in levelDefinition.DifficultySettings)
			{
				var ldsDTO = new Shared.DTO.Levels.LevelDifficultySettingDTO
				{
					TimeBonus = difficulty.TimeBonus,
					DamageBonus = difficulty.DamageBonus,
					PreferredCurrency = difficulty.PreferredCurrency,
					CostToPlay = difficulty.CostToPlay
				};

				// Copy completion rewards:
				if (difficulty.LevelCompletionRewards != null && difficulty.LevelCompletionRewards.Count > 0)
				{
					ldsDTO.LevelCompletionRewards = new List<Shared.DTO.GamePlay.InGameLootItemDTO>();

					// Rewards pass through the loot-item converter in definition order; when a
					// difficulty has none, its list stays unassigned.
					foreach (var lcr in difficulty.LevelCompletionRewards)
					{
						ldsDTO.LevelCompletionRewards.Add(ToLootItemInstanceDTO(lcr));
					}
				}

				levelDTO.DifficultyRewards.Add(ldsDTO);
			}

			return levelDTO;
		}

        /// <summary>
        /// The concrete DTO type follows the definition's category: currency items get a
        /// CurrencyRewardItemDTO with their currency and amount, surprise items get a
        /// SurpriseRewardItemDTO, and collectables get the base RewardItemDTO. The shared fields
        /// are filled in after the branch.
        /// </summary>
        public static Shared.DTO.Rewards.RewardItemDTO ToRewardItemDTO(ItemInstance itemInstance)
		{
            Shared.DTO.Rewards.RewardItemDTO rewardItemDTO = null;

			AbstractItem definitionData = itemInstance.GetDefinitionData();

			// Amount is looked up in ItemLevels at the instance's CurrentLevel; a currency item at
			// level 1 reports ItemLevels[1].Amount.
			if (definitionData.Category == ItemCategory.Currency)
			{
				rewardItemDTO = new Shared.DTO.Rewards.CurrencyRewardItemDTO
				{
					Amount = ((CurrencyItem)definitionData).ItemLevels[itemInstance.CurrentLevel].Amount,
					Currency = ((CurrencyItem)definitionData).Currency
				};
			}
			else if (definitionData.Category == ItemCategory.Surprise)
			{
				rewardItemDTO = new Shared.DTO.Rewards.SurpriseRewardItemDTO();
			}
			else if(definitionData.Category == ItemCategory.Collectable)
			{
				rewardItemDTO = new Shared.DTO.Rewards.RewardItemDTO();
			}

			// Id is the owned instance id, while name, category, type and icon come from the
			// definition.
			rewardItemDTO.Id = itemInstance.Id;
			rewardItemDTO.Name = definitionData.Name;
			rewardItemDTO.Category = definitionData.Category;
            rewardItemDTO.Type = definitionData.Type;
			rewardItemDTO.IconName = definitionData.IconName;
			
			return rewardItemDTO;
		}

		/// <summary>
		/// Builds one shop entry for one client app. onStock and sessionPurchasesRemaining are
		/// supplied by the caller, the price list comes from the app-specific settings matched by
		/// ApplicationId, and everything else comes from the item definition.
		/// </summary>
		public static Shared.DTO.Shop.ShopItemDTO ToShopItemDTO(Shared.Types.App.ApplicationType appId, ItemInstance itemInstance, int onStock, int sessionPurchasesRemaining)
		{
            Shared.DTO.Shop.ShopItemDTO shopItemDTO = null;

            // The price list maps a gateway's name to the BuyData entry, at the item's current
            // level, whose currency matches the displayed price. For example, a displayed price
            // with gateway G and currency C stores that level's BuyData entry for C under the
            // string form of G, or null when that level has no entry for C.
            var pricelist = new Dictionary<string, Shared.Types.Wallet.CostInfo>();

            // Obtain and override data from server-side definition data
            var coreDefinitionData = itemInstance.GetDefinitionData();
            // When the definition has no settings for this app, the price list stays empty.
            // ApplicationSpecificSettings itself must be non-null, because FirstOrDefault throws
            // ArgumentNullException on a null source.
            var appSpecificItemInfo = coreDefinitionData.ApplicationSpecificSettings.FirstOrDefault(x => x.ApplicationId == appId);

			// Collectables also carry the sell data of their current level.
			if (coreDefinitionData.Category == Shared.Types.Items.ItemCategory.Collectable)
			{
				shopItemDTO = new Shared.DTO.Shop.CollectableShopItemDTO();

                CollectableItem definitionData = (CollectableItem)coreDefinitionData;
                ((Shared.DTO.Shop.CollectableShopItemDTO)shopItemDTO).SellData = definitionData.ItemLevels[itemInstance.CurrentLevel].SellData;

                if (appSpecificItemInfo != null && appSpecificItemInfo.DisplayedPrices != null)
				{           
					foreach (var priceInfo in appSpecificItemInfo.DisplayedPrices)
					{
						var gatewayPrice = definitionData.ItemLevels[itemInstance.CurrentLevel].BuyData.FirstOrDefault(x => x.Currency == priceInfo.Currency);
						// Dictionary.Add throws if two displayed prices name the same gateway, so
						// each gateway can appear only once per app.
						pricelist.Add(priceInfo.Gateway.ToString(), gatewayPrice);
					}
				}


			}
			else if (coreDefinitionData.Category == Shared.Types.Items.ItemCategory.Currency)
			{
				// Currency packs carry the kind of currency and the amount granted at the current
				// level.
				shopItemDTO = new Shared.DTO.Shop.CurrencyShopItemDTO();

				CurrencyItem definitionData = (CurrencyItem)coreDefinitionData;
				((Shared.DTO.Shop.CurrencyShopItemDTO)shopItemDTO).Currency = definitionData.Currency;
				((Shared.DTO.Shop.CurrencyShopItemDTO)shopItemDTO).Amount = definitionData.ItemLevels[itemInstance.CurrentLevel].Amount;

				if (appSpecificItemInfo != null && appSpecificItemInfo.DisplayedPrices != null)
				{
					foreach (var priceInfo in appSpecificItemInfo.DisplayedPrices)
					{
                        var gatewayPrice = definitionData.ItemLevels[itemInstance.CurrentLevel].BuyData.FirstOrDefault(x => x.Currency == priceInfo.Currency);
                        pricelist.Add(priceInfo.Gateway.ToString(), gatewayPrice);
					}
				}
			}
            else if(coreDefinitionData.Category == Shared.Types.Items.ItemCategory.Surprise)
            {
                // Surprise items use the base DTO, but they are still priced from their own
                // ItemLevels.
                shopItemDTO = new Shared.DTO.Shop.ShopItemDTO();

                SurpriseItem definitionData = (SurpriseItem)coreDefinitionData;
                
                if (appSpecificItemInfo != null && appSpecificItemInfo.DisplayedPrices != null)
                {
                    foreach (var priceInfo in appSpecificItemInfo.DisplayedPrices)
                    {
                        var gatewayPrice = definitionData.ItemLevels[itemInstance.CurrentLevel].BuyData.FirstOrDefault(x => x.Currency == priceInfo.Currency);
                        pricelist.Add(priceInfo.Gateway.ToString(), gatewayPrice);
                    }
                }
            }
            else
			{
				// Any other category gets the base DTO with an empty price list.
				shopItemDTO = new Shared.DTO.Shop.ShopItemDTO();
			}

			shopItemDTO.Id = itemInstance.ItemId;         // this is the definition ID
			shopItemDTO.InstanceId = itemInstance.Id;
			shopItemDTO.Name = coreDefinitionData.Name;
			shopItemDTO.Description = coreDefinitionData.Description;
			shopItemDTO.Category = coreDefinitionData.Category;
            shopItemDTO.Type = coreDefinitionData.Type;
            shopItemDTO.Rarity = coreDefinitionData.Rarity;
			shopItemDTO.IconName = coreDefinitionData.IconName;
			shopItemDTO.IsStackable = coreDefinitionData.IsStackable;

            shopItemDTO.AlwaysOnStock = coreDefinitionData.AlwaysOnStock;
			shopItemDTO.LimitSession = coreDefinitionData.LimitSession;
			// Remaining session purchases and stock are taken as given from the caller; nothing is
			// computed here.
			shopItemDTO.SessionPurchasesRemaining = sessionPurchasesRemaining;
			shopItemDTO.OnStock = onStock;
			shopItemDTO.CurrentLevel = itemInstance.CurrentLevel;
            
            shopItemDTO.Pricelist = pricelist;

            // GatewaySpecificIds maps each gateway's name to the id that gateway uses for this
            // item. It is left unassigned when the definition has no gateway settings, and Add
            // throws on a repeated gateway.
            if (coreDefinitionData.PaymentGatewaySettings != null && coreDefinitionData.PaymentGatewaySettings.Count > 0)
            {
                shopItemDTO.GatewaySpecificIds = new Dictionary<string, string>();

                foreach (var gatewaySettings in coreDefinitionData.PaymentGatewaySettings)
                {
                    shopItemDTO.GatewaySpecificIds.Add(gatewaySettings.Gateway.ToString(), gatewaySettings.OverridenId);
                }
            }

            return shopItemDTO;
		}

        /// <summary>
        /// Builds the inventory view of one owned item. Every category gets identity, presentation,
        /// rarity and capability flags from the definition; only collectables also get data that
        /// depends on the item's level.
        /// </summary>
        public static Shared.DTO.Inventory.InventoryItemDTO ToInventoryItemDTO(ItemInstance itemInstance)
		{
            AbstractItem coreDefinitionData = itemInstance.GetDefinitionData();

            Shared.DTO.Inventory.InventoryItemDTO itemDTO = new Shared.DTO.Inventory.InventoryItemDTO
			{
                Id = itemInstance.Id,                               // Special case here, "Id" is the instance id
                Name = coreDefinitionData.Name,
                Category = coreDefinitionData.Category,
                Type = coreDefinitionData.Type,
                IconName = coreDefinitionData.IconName,
                IsStackable = coreDefinitionData.IsStackable,
                PrefabName = coreDefinitionData.PrefabName,
                CanEquip = coreDefinitionData.CanEquip,
                CanOpen = coreDefinitionData.CanOpen,
                CanSell = coreDefinitionData.CanSell,				
                Rarity = coreDefinitionData.Rarity              
			};

			// For collectables, sell data, hero requirement and modifiers are read from ItemLevels
			// at the instance's CurrentLevel, so an item at level 2 shows the ItemLevels[2]
			// values.
			if (coreDefinitionData.Category == ItemCategory.Collectable)
			{
				var collectableItem = coreDefinitionData as CollectableItem;

				itemDTO.SellData = collectableItem.ItemLevels[itemInstance.CurrentLevel].SellData;

				itemDTO.CurrentLevel = itemInstance.CurrentLevel;
				itemDTO.HeroRequirementLevel = collectableItem.ItemLevels[itemInstance.CurrentLevel].HeroRequirementLevel;
				if(collectableItem.ItemLevels[itemInstance.CurrentLevel].Modifiers != null && collectableItem.ItemLevels[itemInstance.CurrentLevel].Modifiers.Count > 0)
				{
					itemDTO.Modifiers = new Dictionary<string, float>();
					foreach(var modifier in collectableItem.ItemLevels[itemInstance.CurrentLevel].Modifiers)
					{
						// Modifier names are translated through
						// AttributeManager.AttributeNamesIndex before they are used as keys; two
						// modifiers that translate to the same key would make Add throw.
						itemDTO.Modifiers.Add(AttributeManager.AttributeNamesIndex[modifier.Name], modifier.Value);
					}
				}				
			}

			return itemDTO;
		}

		/// <summary>
		/// Extension that builds an inventory slot view: the ids of all stacked instances in their
		/// stored order, plus full item details for the first instance only, which stands for the
		/// whole stack. An empty slot carries only its Id.
		/// </summary>
		public static Shared.DTO.Inventory.InventorySlotDTO ToInventorySlotDTO(this InventorySlot slot)
		{
			Shared.DTO.Inventory.InventorySlotDTO inventorySlotDTO = new Shared.DTO.Inventory.InventorySlotDTO
			{
				Id = slot.Id
			};

			if (slot.ItemInstances != null && slot.ItemInstances.Count > 0)
			{
                inventorySlotDTO.ItemInstances = new List<string>();
				foreach (var item in slot.ItemInstances)
				{
                    inventorySlotDTO.ItemInstances.Add(item.Id);
				}
				inventorySlotDTO.CurrentItem = ToInventoryItemDTO(slot.ItemInstances[0]);
			}

			return inventorySlotDTO;
		}

        /// <summary>
        /// Describes a loot item from its parameters. The definition is looked up in ItemServer by
        /// ItemId as a CollectableItem, and the LootItem can replace the prefab (together with its
        /// asset bundle) and the icon; otherwise the definition's values are used.
        /// </summary>
        public static Shared.DTO.GamePlay.LootItemDTO ToLootItemDTO(Shared.Types.GamePlay.LootItem lootItem)
        {           
            CollectableItem lootItemDefinitionData = ItemServer.Instance.GetItem(lootItem.ItemId) as CollectableItem;

            Shared.DTO.GamePlay.LootItemDTO idto = new Shared.DTO.GamePlay.LootItemDTO
			{
				Id = lootItem.ItemId,                   // this is the definition ID
                Category = lootItemDefinitionData.Category,
				Name = lootItemDefinitionData.Name,
				Type = lootItemDefinitionData.Type,                // type comes from definition data
				PrefabName = (lootItem.OverridePrefab) ? lootItem.NewPrefabName : lootItemDefinitionData.PrefabName,        // Overriden prefabname from params
				IconName = (lootItem.OverrideSprite) ? lootItem.NewSprite : lootItemDefinitionData.IconName        // Overriden sprite from params
            };

            // Only for now, all loot resources are in the same asset bundle with the same name:
            idto.PrefabAssetBundleName = (lootItem.OverridePrefab) ? lootItem.NewPrefabAssetBundle : "items.unity3d";
			

			return idto;
        }

        /// <summary>
        /// Converts a placed loot container: placement and the collect-immediately flag come from
        /// the instance, the loot effect and model come from its LootContainer definition, and the
        /// contained items go through the loot-item converter.
        /// </summary>
        public static Shared.DTO.GamePlay.InGameLootContainerDTO ToInGameLootContainerDTO(InGameLootContainer inGameLootContainer)
        {
            Shared.DTO.GamePlay.InGameLootContainerDTO inGameLootContainerDTO = new Shared.DTO.GamePlay.InGameLootContainerDTO
            {
                InstanceId = inGameLootContainer.InstanceId,
                Position = inGameLootContainer.Position,
                Rotation = inGameLootContainer.Rotation,                
                LootContainerId = inGameLootContainer.LootContainerId,
                CollectImmediately = inGameLootContainer.CollectImmediately,
                LootEffectName = inGameLootContainer.LootContainer.LootEffectName,
                ModelPrefab = inGameLootContainer.LootContainer.ModelPrefab
            };

            if (inGameLootContainer.ItemInstances != null && inGameLootContainer.ItemInstances.Count > 0)
            {
                inGameLootContainerDTO.ItemInstances = new List<Shared.DTO.GamePlay.InGameLootItemDTO>();

                foreach (var item in inGameLootContainer.ItemInstances)
                {
                    inGameLootContainerDTO.ItemInstances.Add(ToLootItemInstanceDTO(item));
                }
            }

            return inGameLootContainerDTO;
        }

        /// <summary>
        /// Converts a loot item placed in a level. Two ItemServer lookups are made: ItemId gives
        /// the owned object, which supplies rarity, stackability and currency, and
        /// DefinitionData.ItemId gives the item that supplies name, category, prefab and icon.
        /// </summary>
        public static Shared.DTO.GamePlay.InGameLootItemDTO ToLootItemInstanceDTO(InGameLootItem lootItemInstance)
        {
            AbstractOwnedObject ownedItem = ItemServer.Instance.GetItem(lootItemInstance.ItemId);
            AbstractItem coreItem = ItemServer.Instance.GetItem(lootItemInstance.DefinitionData.ItemId) as AbstractItem;
            Shared.DTO.GamePlay.InGameLootItemDTO lootItemDTO = new Shared.DTO.GamePlay.InGameLootItemDTO
            {
                InstanceId = lootItemInstance.InstanceId,
                ItemId = lootItemInstance.ItemId,
                Name = coreItem.Name,
                Category = coreItem.Category,
                Rarity = ownedItem.Rarity,
                IsStackable = ownedItem.IsStackable,
                AmountToCollect = lootItemInstance.AmountToCollect
            };

            // Only for now, all loot resources are in the same asset bundle with the same name:
            lootItemDTO.PrefabAssetBundleName = (lootItemInstance.DefinitionData.OverridePrefab) ? lootItemInstance.DefinitionData.NewPrefabAssetBundle : "items.unity3d";
            // Prefab name and asset bundle both depend on OverridePrefab, while the icon depends
            // only on OverrideSprite, so overriding the prefab never changes the icon.
            lootItemDTO.PrefabName = (lootItemInstance.DefinitionData.OverridePrefab) ? lootItemInstance.DefinitionData.NewPrefabName : coreItem.PrefabName;
            lootItemDTO.IconName = (lootItemInstance.DefinitionData.OverrideSprite) ? lootItemInstance.DefinitionData.NewSprite : coreItem.IconName;

            // Currency is set only when the owned object is a currency item; for other categories
            // it stays unset.
            if (ownedItem.Category == ItemCategory.Currency)
            {
                lootItemDTO.Currency = ((CurrencyItem)ownedItem).Currency;
            }

            return lootItemDTO;
        }

        /// <summary>
        /// Builds a loot item DTO directly from a LootItem parameter set, without a stored
        /// instance. A new GUID is generated on every call, so converting the same LootItem twice
        /// gives two different InstanceIds.
        /// </summary>
        public static Shared.DTO.GamePlay.InGameLootItemDTO ToLootItemInstanceDTO(Shared.Types.GamePlay.LootItem lootItem)
        {
            AbstractItem coreItem = ItemServer.Instance.GetItem(lootItem.ItemId) as AbstractItem;

            Shared.DTO.GamePlay.InGameLootItemDTO lootItemDTO = new Shared.DTO.GamePlay.InGameLootItemDTO
            {
                InstanceId = System.Guid.NewGuid().ToString(),  // we're not adding the instance to the database but we need a Unique ID for this client
                ItemId = lootItem.ItemId,
                Name = coreItem.Name,
                Category = coreItem.Category,
                Rarity = coreItem.Rarity,
                IsStackable = coreItem.IsStackable,
                PrefabName = coreItem.PrefabName,
                IconName = coreItem.IconName
            };

            if (coreItem.Category == ItemCategory.Currency)
            {
                lootItemDTO.Currency = ((CurrencyItem)coreItem).Currency;
            }

            if (lootItem.OverrideSprite) lootItemDTO.IconName = lootItem.NewSprite;
            else lootItemDTO.IconName = coreItem.IconName;

            // With RandomizeAmount set, the amount is drawn from RandomGenerator.Range between
            // StartAmount and EndAmount, so each conversion can produce a different amount;
            // otherwise the fixed Amount is used.
            if(lootItem.RandomizeAmount)
            {
                lootItemDTO.AmountToCollect = Shared.Utilities.Math.RandomGenerator.Range(lootItem.StartAmount, lootItem.EndAmount);
            }
            else
            {
                lootItemDTO.AmountToCollect = lootItem.Amount;
            }

            // Only for now, all loot resources are in the same asset bundle with the same name:
            if (lootItem.OverridePrefab)
            {
                // Overriding the prefab replaces both the bundle and the prefab name. Without an
                // override, the PrefabName taken from the definition above is kept and only the
                // default bundle is filled in.
                lootItemDTO.PrefabAssetBundleName = lootItem.NewPrefabAssetBundle;
                lootItemDTO.PrefabName = lootItem.NewPrefabName;
            }
            else
            {
                lootItemDTO.PrefabAssetBundleName = "items.unity3d";
            }

            return lootItemDTO;
        }

        /// <summary>
        /// Describes an opened surprise container. Id is the container's definition id, while
        /// InstanceId and InventorySlotId are the ids passed in for the container instance and its
        /// slot. The obtained items are converted one by one, and the list stays unassigned when
        /// none are given.
        /// </summary>
        public static Shared.DTO.Shop.SurpriseContainerItemDTO ToSurpriseContainerItemDTO(string containerInstanceId, string containerSlotId, ItemInstance itemInstance, List<ItemInstance> surpriseItems)
        {
            AbstractItem coreItem = itemInstance.GetDefinitionData();

            Shared.DTO.Shop.SurpriseContainerItemDTO itemDTO = new Shared.DTO.Shop.SurpriseContainerItemDTO
            {
                Id = coreItem.Id,
                InstanceId = containerInstanceId,
                InventorySlotId = containerSlotId,
                Name = coreItem.Name,
                Category = coreItem.Category,
                Type = coreItem.Type,
                IconName = coreItem.IconName,
                Rarity = coreItem.Rarity
            };

            if (surpriseItems != null && surpriseItems.Count > 0)
            {
                itemDTO.ObtainedItems = new List<Shared.DTO.Shop.SurpriseItemDTO>();

                foreach (var surpriseItem in surpriseItems)
                {
                    itemDTO.ObtainedItems.Add(ToSurpriseItemDTO(surpriseItem));       
                }   
            }           

            return itemDTO;
        }

        /// <summary>
        /// Currency results get their currency and the amount for the instance's current level;
        /// every other category gets the base SurpriseItemDTO with only the shared fields.
        /// </summary>
        public static Shared.DTO.Shop.SurpriseItemDTO ToSurpriseItemDTO(ItemInstance itemInstance)
        {
            Shared.DTO.Shop.SurpriseItemDTO surpriseItemDTO = null;

            AbstractItem definitionData = itemInstance.GetDefinitionData();

            if (definitionData.Category == ItemCategory.Currency)
            {
                surpriseItemDTO = new Shared.DTO.Shop.CurrencySurpriseItemDTO
                {
                    Currency = ((CurrencyItem)definitionData).Currency,
                    Amount = ((CurrencyItem)definitionData).ItemLevels[itemInstance.CurrentLevel].Amount
                };
            }            
            else
            {
                surpriseItemDTO = new Shared.DTO.Shop.SurpriseItemDTO();
            }

            surpriseItemDTO.Id = itemInstance.Id;
            surpriseItemDTO.Name = definitionData.Name;
            surpriseItemDTO.Category = definitionData.Category;
            surpriseItemDTO.Type = definitionData.Type;
            surpriseItemDTO.IconName = definitionData.IconName;

            return surpriseItemDTO;
        }

        /// <summary>
        /// Reports a player's reward cycle: the cycle length from the RewardServer settings, the
        /// current index, the highest index, and one DTO per package.
        /// </summary>
        public static Shared.DTO.Rewards.RewardSessionDTO ToRewardSessionDTO(PlayerRewardSessionInstance rwdSession)
        {
			// MaxRewardCycleIndex is the last package index, so 7 packages give 6; with no
			// packages it is 0, the same value as for a single package.
			var result = new Shared.DTO.Rewards.RewardSessionDTO
			{
				Id = rwdSession.Id,
				RewardCycleHours = RewardServer.Instance.Settings.RewardCycleHours,
				CurrentRewardCycleIndex = rwdSession.CurrentRewardCycleIndex,
				MaxRewardCycleIndex =  (rwdSession.RewardPackages != null && rwdSession.RewardPackages.Count > 0) ? rwdSession.RewardPackages.Count - 1 : 0
            };

			
			// Unlike most converters here, an empty package list still produces an empty
			// RewardPackages list; only a null list leaves it unassigned.
			if (rwdSession.RewardPackages != null)
			{
				result.RewardPackages = new List<Shared.DTO.Rewards.RewardsPackageInstanceDTO>();

				for (int i = 0; i < rwdSession.RewardPackages.Count; i++)
				{
					// WaitHours is (i minus the current index) times the cycle hours. With a
					// current index of 2 and a 24-hour cycle, package 0 gets -48, package 2 gets 0
					// and package 4 gets 48, so past packages are negative and the current one is
					// zero.
					result.RewardPackages.Add(ToRewardPackageIntanceDTO(rwdSession.RewardPackages[i],
																		  i,
																		  rwdSession.CurrentRewardCycleIndex == i,
																		  (-rwdSession.CurrentRewardCycleIndex + i) * RewardServer.Instance.Settings.RewardCycleHours
																		 )
					);
				}
			}
			
			return result;
        }

        /// <summary>
        /// Wraps one reward package with the order, current flag and wait hours computed by the
        /// caller, together with its claim date and its items converted through ToRewardItemDTO.
        /// </summary>
        public static Shared.DTO.Rewards.RewardsPackageInstanceDTO ToRewardPackageIntanceDTO(RewardsPackageInstance package, int order, bool isCurrent, int waitHours)
        {
			var result = new Shared.DTO.Rewards.RewardsPackageInstanceDTO
			{
				ClaimDate = package.ClaimDate,
				Order = order,
				IsCurrent = isCurrent,
				WaitHours = waitHours
			};

			if (package.ItemInstances != null && package.ItemInstances.Count > 0)
			{
				result.Items = new List<Shared.DTO.Rewards.RewardItemDTO>();

				foreach (var itemInstance in package.ItemInstances)
				{
					result.Items.Add(ToRewardItemDTO(itemInstance));
				}
			}

			return result;
        }

		/// <summary>
		/// Extension combining a player's equipment slot with its definition: item type and maximum
		/// capacity come from the definition, while occupied capacity and contents come from the
		/// instance. As with inventory slots, only the first instance is expanded into CurrentItem.
		/// </summary>
		public static Shared.DTO.Equipment.EquipmentSlotDTO ToEquipmentSlotDTO(this PlayerEquipmentSlotInstance slot)
		{
            EquipmentSlot definitionData = slot.GetDefinitionData();

            Shared.DTO.Equipment.EquipmentSlotDTO slotDTO = new Shared.DTO.Equipment.EquipmentSlotDTO
			{
				Id = slot.Id,
				SlotId = slot.SlotId,
				ItemType = definitionData.ItemType,
				MaxCapacity = definitionData.MaxCapacity,
                OccupiedCapacity = slot.OccupiedCapacity
            };

			if (slot.ItemInstances != null && slot.ItemInstances.Count > 0)
			{
                // Iterate here on all instances
                slotDTO.ItemInstances = new List<string>();
                foreach(var itemInstance in slot.ItemInstances)
                {
                    slotDTO.ItemInstances.Add(itemInstance.Id);
                }
                slotDTO.CurrentItem = ToEquippedItemDTO(slot.ItemInstances[0]);
			}

			return slotDTO;
		}

		/// <summary>
		/// Requires a collectable item, because the definition is cast to CollectableItem, which
		/// throws InvalidCastException for other kinds. Cooldown and modifiers come from ItemLevels
		/// at the instance's CurrentLevel; Id is the instance id and ItemId is the definition id.
		/// </summary>
		public static Shared.DTO.Equipment.EquippedItemDTO ToEquippedItemDTO(ItemInstance item)
		{			
			CollectableItem definitionData = (CollectableItem)item.GetDefinitionData();
            var itemDTO = new Shared.DTO.Equipment.EquippedItemDTO
			{
				Id = item.Id,                   // OwnedObject specific Id -> equipped one!
				ItemId = definitionData.Id,
				IconName = definitionData.IconName,
				IsStackable = definitionData.IsStackable,
				Name = definitionData.Name,
				Category = definitionData.Category,
				Type = definitionData.Type,
				EffectToPlayOnUse = definitionData.EffectToPlayOnUse,
				EffectDuration = definitionData.EffectDuration,
                Cooldown = definitionData.ItemLevels[item.CurrentLevel].Cooldown,
                CurrentLevel = item.CurrentLevel,
                PrefabName = definitionData.PrefabName // item instance prefab
			};

			if (definitionData.ItemLevels[item.CurrentLevel].Modifiers != null
				&& definitionData.ItemLevels[item.CurrentLevel].Modifiers.Count > 0)
			{
				itemDTO.Modifiers = new Dictionary<string, float>();
				foreach (var modifier in definitionData.ItemLevels[item.CurrentLevel].Modifiers)
				{
					// Uses the same AttributeNamesIndex translation as ToInventoryItemDTO, so
					// equipped and inventory views report modifiers under the same keys.
					itemDTO.Modifiers.Add(AttributeManager.AttributeNamesIndex[modifier.Name], modifier.Value);
				}
			}

			return itemDTO;
		}

        /// <summary>
        /// Extension merging a skill's definition (type, name, description, icon, max level) with
        /// the upgrade info for its current and next levels.
        /// </summary>
        public static Shared.DTO.Player.SkillDTO ToSkillDTO(this PlayerSkillInstance skill)
        {   
            // Obtain and override data from server side definition data
            Skill definitionData = skill.GetDefinitionData();

            Shared.DTO.Player.SkillDTO skillDTO = new Shared.DTO.Player.SkillDTO
			{
				Type = definitionData.Type,
				Name = definitionData.Name,
				Description = definitionData.Description,
				IconName = definitionData.IconName,
				MaxLevel = definitionData.MaxLevel
			};

            var currentUpgrade = skill.GetCurrentLevelUpgradeInfo();
            var nextUpgrade = skill.GetNextLevelUpgradeInfo();
            // Each upgrade block is applied only when its info exists; when the current or next
            // info is null, the matching fields keep their default values.
            if (currentUpgrade != null)
            {
                skillDTO.CurrentHeroRequirementLevel = currentUpgrade.RequiredHeroLevel;
                skillDTO.CurrentLevel = currentUpgrade.TargetLevel;
                skillDTO.CurrentModifiers = currentUpgrade.Modifiers;
                skillDTO.CurrentLevelCostInfo = currentUpgrade.CostDetails;
            }
            if (nextUpgrade != null)
            {
                skillDTO.NextHeroRequirementLevel = nextUpgrade.RequiredHeroLevel;
                skillDTO.NextLevel = nextUpgrade.TargetLevel;
                skillDTO.NextModifiers = nextUpgrade.Modifiers;
                skillDTO.NextLevelCostInfo = nextUpgrade.CostDetails;
            }

            return skillDTO;
        }

        /// <summary>
        /// Extension merging an ability's definition with its learned state and its upgrade info.
        /// </summary>
        public static Shared.DTO.Player.AbilityDTO ToAbilityDTO(this PlayerAbilityInstance ability)
        {            
            // Obtain and override data from server-side definition data            
            Ability definitionData = ability.GetDefinitionData();

			Shared.DTO.Player.AbilityDTO abilityDTO = new Shared.DTO.Player.AbilityDTO
			{
                Type = definitionData.Type,
				IndexInGroup = ability.IndexInGroup,
                Name = definitionData.Name,
                Description = definitionData.Description,
				GroupId = definitionData.GroupId,
				CharacterIsImmune = definitionData.CharacterIsImmune,
				LockdownTime = definitionData.LockdownTime,
                IconName = definitionData.IconName,
                IsLearned = ability.IsLearned,
                MaxLevel = definitionData.MaxLevel,
                PrefabName = definitionData.PrefabName,
                IsRanged = definitionData.IsRanged
                
			};

            // An unlearned ability has no current level, so the Current fields stay at their
            // defaults and the Next fields describe the first level's requirements, costs and
            // stats. A learned ability shows its current level and the one after it.
            var currentUpgrade = (ability.IsLearned) ? ability.GetCurrentLevelUpgradeInfo() : null;
            var nextUpgrade = (ability.IsLearned) ? ability.GetNextLevelUpgradeInfo() : ability.GetFirstLevelUpgradeInfo();
            if (currentUpgrade != null)
            {
                abilityDTO.CurrentHeroRequirementLevel = currentUpgrade.RequiredHeroLevel;
                abilityDTO.CurrentLevel = currentUpgrade.TargetLevel;
                abilityDTO.CurrentCooldown = currentUpgrade.Cooldown;
                abilityDTO.CurrentDuration = currentUpgrade.Duration;
                abilityDTO.CurrentManaCost = currentUpgrade.ManaCost;
                abilityDTO.CurrentModifiers = currentUpgrade.Modifiers;
                abilityDTO.CurrentLevelCostInfo = currentUpgrade.CostDetails;
            }
            if (nextUpgrade != null)
            {
                abilityDTO.NextHeroRequirementLevel = nextUpgrade.RequiredHeroLevel;
                abilityDTO.NextLevel = nextUpgrade.TargetLevel;
                abilityDTO.NextCooldown = nextUpgrade.Cooldown;
                abilityDTO.NextDuration = nextUpgrade.Duration;
                abilityDTO.NextManaCost = nextUpgrade.ManaCost;
                abilityDTO.NextModifiers = nextUpgrade.Modifiers;
                abilityDTO.NextLevelCostInfo = nextUpgrade.CostDetails;
            }

            return abilityDTO;
        }

        /// <summary>
        /// Overload for callers that already hold the ability: it converts the given ability
        /// directly, with no lookup and no null check, and takes GroupId from the slot definition.
        /// </summary>
        public static Shared.DTO.Player.AbilitySlotDTO ToAbilitySlotDTO(this PlayerAbilitySlotInstance slot, PlayerAbilityInstance ability)
        {
            var ablityDTO = ToAbilityDTO(ability);

            Shared.DTO.Player.AbilitySlotDTO slotDTO = new Shared.DTO.Player.AbilitySlotDTO
            {
                Id = slot.Id,
                SlotId = slot.SlotId,               
                GroupId = slot.GetDefinitionData().GroupId,
                Ability = ablityDTO
            };
            return slotDTO;
        }

        /// <summary>
        /// Overload used by ToInGamePlayerDTO: the ability is found through PlayerServer by the
        /// slot's AssignedAbilityType, and when no ability is returned, Ability stays null, which
        /// represents an empty slot.
        /// </summary>
        public static Shared.DTO.Player.AbilitySlotDTO ToAbilitySlotDTO(PlayerInstance player, PlayerAbilitySlotInstance slot)
        {
            var ability = PlayerServer.Instance.GetAbility(player, slot.AssignedAbilityType);
            Shared.DTO.Player.AbilityDTO dto = null;
            if(ability != null)
            {
                dto = ToAbilityDTO(ability);
            }
            

            Shared.DTO.Player.AbilitySlotDTO slotDTO = new Shared.DTO.Player.AbilitySlotDTO
            {
                Id = slot.Id,
                SlotId = slot.SlotId,
                GroupId = slot.GetDefinitionData().GroupId,
                Ability = dto
            };
            return slotDTO;
        }

        #endregion



    }
}
