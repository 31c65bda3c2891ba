/*
 * Manages player records on the server: finding or creating a player, building the in-game
 * character at join, and changing abilities, skills, equipment, inventory, wallet, levels and
 * tutorials. Most public operations load the player by id from the player data store, change the
 * record in memory, persist it through SavePlayer and return a result object holding DTOs and a
 * CommandResult cast to int. A shared set of wallet helpers, keyed by the Currency enum name,
 * backs upgrades, selling and stashing. New players are seeded from the "Warrior" character
 * definition and from the level and tutorial definitions, and they are first written to storage by
 * PlayerJoin.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Core.Entities.App;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Core.Entities.Tutorials;
using com.cyvonex.Server;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Shared.DTO.App;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Types.App;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.UserProfile;
using com.cyvonex.Shared.RequestResults.Player;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Core.Entities.Levels;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Types.Messages;
using com.cyvonex.Shared.Utilities.Stats;
using com.cyvonex.Shared.Types.Upgrades;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared.DTO;

namespace com.cyvonex.Server
{
	/// <summary>
	/// Reached through the lazily created Instance singleton; the class keeps no per-player state,
	/// so every call works only on the record it loads or is handed.
	/// </summary>
	public class PlayerServer
	{
		#region Private Fields //#############################################################################################################

		/// <summary>
		/// Backing store for Instance; it stays null until the first read of Instance.
		/// </summary>
		private static PlayerServer _instance;

		#endregion //#########################################################################################################################

		#region Constructor //############################################################################################################

		public PlayerServer()
		{
		}

		#endregion //##########################################################################################################################

		#region Public Fields //##############################################################################################################
		#endregion //#########################################################################################################################

		#region Public Properties //##########################################################################################################

		public static PlayerServer Instance
		{
			get
			{
				// The first read creates the object, and every later read returns that same
				// object.
				if (_instance == null)
				{
					_instance = new PlayerServer();
				}

				return _instance;
			}
		}

		#endregion //##########################################################################################################################

		#region Public Methods //##########################################################################################################

		/// <summary>
		/// The settings record is keyed by the enum's name, for example the string that
		/// ApplicationType.ToString() returns. When no record exists the method returns null
		/// instead of a DTO, so callers must handle null.
		/// </summary>
		public ApplicationSettingsDTO GetAppSettingsDTO(ApplicationType app)
		{
			ApplicationSettings appSettings = ServerDatabaseProvider.DefinitionsDb.GetObject<ApplicationSettings>(app.ToString());

			if (appSettings == null)
			{
				return null;
			}

			return DTOFactory.ToAppSettingsDTO(appSettings);
		}

		public PlayerInstance GetPlayer(string playerId)
		{
			return ServerDatabaseProvider.PlayerDataDb.GetObject<PlayerInstance>(playerId);
		}

		public PlayerInstance GetPlayer(ProfileProviderType profileProvider, string providerSpecificUserId)
		{
			// Loads every player record and scans it in memory, so the cost grows with the number
			// of players. The first record matching both provider type and provider user id wins,
			// and null comes back when the store returns null or nothing matches.
			List<PlayerInstance> players = ServerDatabaseProvider.PlayerDataDb.GetAll<PlayerInstance>();
			if (players != null)
			{
				return players.FirstOrDefault(x => x.ProviderType == profileProvider && x.ProviderSpecificUserId == providerSpecificUserId);
			}

			return null;
		}

		/// <summary>
		/// Join flow: find the player by provider identity or create one, fill a missing name,
		/// build the live character, stamp the login time and save. Then recompute attributes and
		/// reset vitals before converting to a DTO. This is the only place a newly created player
		/// is first saved.
		/// </summary>
		public InGamePlayerDTO PlayerJoin(ApplicationType app, ProfileProviderType profileProvider, string providerSpecificUserId, string providerSpecificName, string accessToken)
		{
			PlayerInstance player = GetPlayer(profileProvider, providerSpecificUserId);
			if (player == null)
			{
				player = CreateNewPlayer(profileProvider, providerSpecificUserId, providerSpecificName);
			}
			else
			{
				// Only existing players need a level sync, because CreateNewPlayer already
				// generates an instance for every level definition.
				SyncLevelsForExistingPlayer(player);
			}

			// Covers records whose stored name is null or empty by falling back to the name the
			// provider supplied on this login.
			if(string.IsNullOrEmpty(player.Name))
			{
				player.Name = providerSpecificName;
			}

			InGamePlayer activeCharacter = GenerateActivePlayer(player);

			//Update elements
			player.LastLoginDate = DateTime.Now;
			// The save happens after GenerateActivePlayer and before the attribute work, so the
			// saved record holds the updated login date and any name fallback.
			SavePlayer(player);

			// Attributes are recalculated first so that ResetVitals works on the current attribute
			// values and not on stale ones.
			activeCharacter.RecalculateAttributes();
			AttributeManager.ResetVitals(activeCharacter.Attributes);

			return DTOFactory.ToInGamePlayerDTO(activeCharacter, app);
		}

		/// <summary>
		/// Builds an unsaved player from the "Warrior" definition, copying each known skill,
		/// ability, ability slot and equipment slot into a per-player instance with a fresh GUID.
		/// It then adds the starting wallet, the levels, the tutorials, and the shop and reward
		/// sessions. PlayerJoin saves the result.
		/// </summary>
		private PlayerInstance CreateNewPlayer(ProfileProviderType profileProvider, string providerSpecificUserId, string providerSpecificName)
		{
			//New player account! Need to create a game instance object for this user
			PlayerCharacter heroDefinition = ServerDatabaseProvider.DefinitionsDb.GetObject<PlayerCharacter>("Warrior");

			//Create the first player instance
			PlayerInstance player = new PlayerInstance()
			{
				Id = Guid.NewGuid().ToString(),
				Name = providerSpecificName,
				Description = string.Empty,
				ProviderType = profileProvider,
				ProviderSpecificUserId = providerSpecificUserId,
				DateCreated = DateTime.Now,
				CharacterId = heroDefinition.Id,

				//Initialize
				ExperienceLevel = 0,
				ExperiencePoints = 0,
				SkillsKnown = new List<PlayerSkillInstance>(),
				AbilitiesKnown = new List<PlayerAbilityInstance>(),
				AbilitySlots = new List<PlayerAbilitySlotInstance>(),
				EquipmentSlots = new List<PlayerEquipmentSlotInstance>(),
				InventorySlots = new List<InventorySlot>(),
				TutorialsSession = new List<PlayerTutorialInstance>(),
			};

			// Every skill starts at level 0; UpgradeSkill raises it one level at a time.
			foreach (SkillInfo skillInfo in heroDefinition.SkillsKnown)
			{
				player.SkillsKnown.Add(new PlayerSkillInstance()
				{
					Id = Guid.NewGuid().ToString(),
					SkillType = skillInfo.Type,
					CurrentLevel = 0
				});
			}

			// Abilities start unlearned at level 0. The first UpgradeAbility call only sets
			// IsLearned, so a learned ability is still at level 0 until its next upgrade.
			foreach (AbilityInfo abilityInfo in heroDefinition.AbilitiesKnown)
			{
				player.AbilitiesKnown.Add(new PlayerAbilityInstance()
				{
					Id = Guid.NewGuid().ToString(),
					AbilityType = abilityInfo.AbilityType,
					IndexInGroup = abilityInfo.IndexInGroup,
					CurrentLevel = 0,
					IsLearned = false
				});
			}

			// Each ability slot starts holding the definition's default ability type, referenced
			// by the definition's slot id.
			foreach (AbilitySlot abilitySlot in heroDefinition.AbilitySlots)
			{
				player.AbilitySlots.Add(new PlayerAbilitySlotInstance()
				{
					Id = Guid.NewGuid().ToString(),
					AssignedAbilityType = abilitySlot.DefaultAbility,
					PlayerCharacterId = heroDefinition.Id,
					SlotId = abilitySlot.Id
				});
			}

			// Equipment slots copy their default item id. When one is set, a single level-0
			// ItemInstance is created for it, so the slot's stack matches CurrentItemId from the
			// start. Slots without a default item get no ItemInstances list here.
			foreach (EquipmentSlot equipmentSlot in heroDefinition.EquipmentSlots)
			{
				PlayerEquipmentSlotInstance newEquipSlot = new PlayerEquipmentSlotInstance()
				{
					Id = Guid.NewGuid().ToString(),
					CurrentItemId = equipmentSlot.CurrentItemId,
					PlayerCharacterId = heroDefinition.Id,
					SlotId = equipmentSlot.SlotId
				};

				//New players have to have at least 1 item equipped per slot
				if (!string.IsNullOrEmpty(newEquipSlot.CurrentItemId))
				{
					newEquipSlot.ItemInstances = new List<ItemInstance>
					{
						new ItemInstance
						{
							Id = Guid.NewGuid().ToString(),
							CurrentLevel = 0,
							ItemId = newEquipSlot.CurrentItemId
						}
					};
				}

				player.EquipmentSlots.Add(newEquipSlot);
			}

			// GenerateTutorialsSessionForNewPlayer appends to TutorialsSession, so it depends on
			// the empty list created in the initializer above.
			GenerateWalletForNewPlayer(player);
			GenerateLevelsForNewPlayer(player);
			GenerateTutorialsSessionForNewPlayer(player);

			//Generate shop items for this player
			ShopServer.Instance.GenerateShopSessionForNewPlayer(player);

			//Generate items for the reward chests for this player
			RewardServer.Instance.GenerateRewardSessionForNewPlayer(player);

			return player;
		}

		private InGamePlayer GenerateActivePlayer(PlayerInstance player)
		{
			// Every joining character spawns at the fixed position (-20, 0, 4) with zero rotation,
			// whatever its stored state.
			InGamePlayer activePlayer = new InGamePlayer()
			{
				Position = new Vector3(-20, 0, 4),
				Rotation = new Vector3(0, 0, 0),
			};

			activePlayer.Initialize(player);

			return activePlayer;
		}

		/// <summary>
		/// The only write path to the player store; many operations call it more than once per
		/// request, for example through DebitBalance and EarnCurrency.
		/// </summary>
		public void SavePlayer(PlayerInstance player)
		{
			ServerDatabaseProvider.PlayerDataDb.SaveObject(player);
		}

		#region Abilities

		/// <summary>
		/// Matches on the definition's Type, reached through GetDefinitionData, not on the
		/// instance's own AbilityType field. Returns null when the player does not know the
		/// ability.
		/// </summary>
		public PlayerAbilityInstance GetAbility(PlayerInstance player, AbilityType abilityType)
		{
			return player.AbilitiesKnown.FirstOrDefault(t => t.GetDefinitionData().Type == abilityType);
		}

		/// <summary>
		/// Checks run in this order: ability exists, cost is available, balance covers the cost,
		/// level is below max, upgrade info exists, hero level is met, debit succeeds. Only then
		/// does the level or learned flag change. Because the balance check comes before the
		/// max-level check, a maxed ability with too little currency reports NotEnoughCurrency and
		/// not MaxLevelReached.
		/// </summary>
		public AbilityUpgradeResult UpgradeAbility(string playerId, AbilityType abilityType, Currency currency)
		{
			PlayerInstance player = GetPlayer(playerId);
			PlayerAbilityInstance ability = GetAbility(player, abilityType);

            AbilityUpgradeType upgradeType = AbilityUpgradeType.Unknown;

			if (ability == null)
			{
				return new AbilityUpgradeResult(null, (int)upgradeType, (int)currency, 0, (int)CommandResult.CantPerform);
			}

            CostInfo cost = null;

			// An unlearned ability is priced and gated by its first-level data, and a learned one
			// by its next-level data.
			if (!ability.IsLearned)
            {
                upgradeType = AbilityUpgradeType.Learn;
                cost = ability.GetFirstLevelCostInfo(currency);
            }
            else
            {
                upgradeType = AbilityUpgradeType.Upgrade;

                // A null cost list for the next level means the ability has no priced upgrade
                // beyond its current level, which is reported as NotPossible.
                if (ability.GetNextLevelCostInfos() == null)
                {
                    //No cost info
                    return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)currency, 0, (int)CommandResult.NotPossible);
                }

                cost = ability.GetNextLevelCostInfo(currency);
            }

			// A null cost here means no cost entry exists for the requested currency.
			if (cost == null)
			{
				return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)currency, 0, (int)CommandResult.HardError);
			}

            // Pre-check against the requested currency's balance. A missing wallet key counts as
            // 0, so any positive cost fails here before DebitBalance can return null.
            if (cost.Amount > GetCurrencyBalance(player, currency))
            {
                return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)cost.Currency, cost.Amount, (int)CommandResult.NotEnoughCurrency);
            }

			// Example: with MaxLevel 3, an ability at level 2 passes and moves to 3, while one at
			// level 3 skips to the MaxLevelReached result below. An unlearned ability at level 0
			// passes whenever MaxLevel is above 0.
			if (ability.GetDefinitionData().MaxLevel > ability.CurrentLevel)
			{
                AbilityUpgradeInfo upgrade = null;

                if(ability.IsLearned)
                {
                   upgrade = ability.GetNextLevelUpgradeInfo();
                }
                else
                {
                   upgrade = ability.GetFirstLevelUpgradeInfo();
                }

				if (upgrade == null)
				{
					return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)cost.Currency, 0, (int)CommandResult.MissingData);
				}

				if (upgrade.RequiredHeroLevel > player.ExperienceLevel)
				{
					return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)cost.Currency, cost.Amount, (int)CommandResult.HeroRequirements);
				}

                // DebitBalance already saves the player on success. The save below persists the
                // level change as well.
                bool? debited = DebitBalance(player, cost.Currency, cost.Amount);

                // Null means the wallet has no entry for the cost's currency.
                if(debited == null)
                {
                    return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)cost.Currency, cost.Amount, (int)CommandResult.HardError);
                }

                if(debited == false)
                {
                    return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)cost.Currency, cost.Amount, (int)CommandResult.NotEnoughCurrency);
                }

                // Learning and upgrading are separate steps: a learned ability gains a level, and
                // an unlearned one only becomes learned.
                if(ability.IsLearned)
                {
				    ability.CurrentLevel++;
                }
                else
                {
                    ability.IsLearned = true;
                }

				SavePlayer(player);

				// The success result reports the requested currency, while earlier failures after
				// the cost lookup report cost.Currency.
				return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)currency, cost.Amount, (int)CommandResult.Successful);
			}

			//There is no more upgrades
            return new AbilityUpgradeResult(ability.ToAbilityDTO(), (int)upgradeType, (int)currency, cost.Amount, (int)CommandResult.MaxLevelReached);
		}

		private PlayerAbilitySlotInstance GetAbilitySlot(PlayerInstance player, string slotId)
		{
			// Matches the slot instance's own GUID Id, not the SlotId copied from the definition.
			return player.AbilitySlots.FirstOrDefault(t => t.Id.Equals(slotId));
		}

		/// <summary>
		/// Places an owned, learned ability into one of the player's ability slots. The slot is
		/// found by its instance id, and the ability type is taken from the ability's definition.
		/// </summary>
		public AbilityAssignResult AssignAbility(string playerId, string slotId, AbilityType abilityType)
		{
			PlayerInstance player = GetPlayer(playerId);
			PlayerAbilityInstance ability = GetAbility(player, abilityType);

			if (ability == null)
			{
				return new AbilityAssignResult(null, (int)CommandResult.CantPerform);
			}

			PlayerAbilitySlotInstance slot = GetAbilitySlot(player, slotId);
			if (slot == null)
			{
				return new AbilityAssignResult(null, (int)CommandResult.CantPerform);
			}

			//Player cant assign item that is not purchased
			if (!ability.IsLearned)
			{
				// Even on refusal the current slot state is returned so the client can redraw it.
				return new AbilityAssignResult(slot.ToAbilitySlotDTO(ability), (int)CommandResult.NotAllowed);
			}

			//It's in the player inventory and the slot is there, lets assign
			slot.AssignedAbilityType = ability.GetDefinitionData().Type;

			SavePlayer(player);

			return new AbilityAssignResult(slot.ToAbilitySlotDTO(ability), (int)CommandResult.Successful);
		}

		#endregion

		#region Skills
		
		/// <summary>
		/// Like GetAbility, this matches on the definition's Type; null means the player does not
		/// know the skill.
		/// </summary>
		private PlayerSkillInstance GetSkill(PlayerInstance player, SkillType skillType)
		{
			return player.SkillsKnown.FirstOrDefault(s => s.GetDefinitionData().Type == skillType);
		}

        /// <summary>
        /// Follows the same check order as the upgrade branch of UpgradeAbility: cost list, cost
        /// for the currency, balance, max level, upgrade info, hero level, debit. The difference is
        /// that skills have no learn step and always gain one level.
        /// </summary>
        public SkillUpgradeResult UpgradeSkill(string playerId, SkillType skillType, Currency currency)
        {
            PlayerInstance player = GetPlayer(playerId);
            PlayerSkillInstance skill = GetSkill(player, skillType);

            if (skill == null)
            {
                return new SkillUpgradeResult(null, (int)currency, 0, (int)CommandResult.CantPerform);
            }

            // A null list means no priced next level exists, which is reported as NotPossible.
            if (skill.GetNextLevelCostInfos() == null)
            {
                //No cost info
                return new SkillUpgradeResult(skill.ToSkillDTO(), (int)currency, 0, (int)CommandResult.NotPossible);
            }

            CostInfo cost = skill.GetNextLevelCostInfo(currency);

            if (cost == null)
            {
                return new SkillUpgradeResult(skill.ToSkillDTO(), (int)currency, 0, (int)CommandResult.HardError);
            }

            // A missing wallet key reads as a balance of 0, so this pre-check rejects any positive
            // cost in a currency the player has never held.
            if (cost.Amount > GetCurrencyBalance(player, currency))
            {
                return new SkillUpgradeResult(skill.ToSkillDTO(), (int)currency, cost.Amount, (int)CommandResult.NotEnoughCurrency);
            }

            // Example: a skill at level 4 with MaxLevel 5 passes and becomes level 5, and the next
            // call returns MaxLevelReached.
            if (skill.GetDefinitionData().MaxLevel > skill.CurrentLevel)
            {
                SkillUpgradeInfo upgrade = skill.GetNextLevelUpgradeInfo();

                if (upgrade == null)
                {
                    return new SkillUpgradeResult(skill.ToSkillDTO(), (int)cost.Currency, cost.Amount, (int)CommandResult.MissingData);
                }

                if (upgrade.RequiredHeroLevel > player.ExperienceLevel)
                {
                    return new SkillUpgradeResult(skill.ToSkillDTO(), (int)cost.Currency, cost.Amount, (int)CommandResult.HeroRequirements);
                }

                // On success DebitBalance saves the player once, and SavePlayer below saves the
                // level change.
                bool? debited = DebitBalance(player, cost.Currency, cost.Amount);

                if (debited == null)
                {
                    return new SkillUpgradeResult(skill.ToSkillDTO(), (int)cost.Currency, cost.Amount, (int)CommandResult.HardError);
                }

                if (debited == false)
                {
                    return new SkillUpgradeResult(skill.ToSkillDTO(), (int)cost.Currency, cost.Amount, (int)CommandResult.NotEnoughCurrency);
                }

                // The level is raised only after the debit has succeeded, so a failed debit leaves
                // the skill unchanged.
                skill.CurrentLevel++;

                SavePlayer(player);

                return new SkillUpgradeResult(skill.ToSkillDTO(), (int)currency, cost.Amount, (int)CommandResult.Successful);
            }

            //There is no more upgrades
            return new SkillUpgradeResult(skill.ToSkillDTO(), (int)currency, cost.Amount, (int)CommandResult.MaxLevelReached);
        }

		#endregion

		#region Equipment & Items

		/// <summary>
		/// Matches on the slot instance's GUID Id.
		/// </summary>
		private PlayerEquipmentSlotInstance GetEquipmentSlot(PlayerInstance player, string slotId)
		{
			return player.EquipmentSlots.FirstOrDefault(t => t.Id.Equals(slotId));
		}

		/// <summary>
		/// Moves an item instance from inventory into an equipment slot whose definition accepts
		/// the item's type. Stackables first go to a slot already holding the same item with free
		/// capacity, then to an empty slot of that type. Non-stackables go to a slot of that type
		/// with free capacity, otherwise to any slot of that type, and the displaced item returns
		/// to inventory. IsItemEquipLimitReached repeats this slot search, so the two must change
		/// together.
		/// </summary>
		public EquipmentSlotChangeResult Equip(string playerId, string incomingItemInstanceId)
		{
			PlayerInstance player = GetPlayer(playerId);

			//Find the item to equip
			InventorySlot newItemInvSlot = GetInventorySlotForItem(player, incomingItemInstanceId);
			if (newItemInvSlot == null)
			{
				return new EquipmentSlotChangeResult(null, null, 0, (int)CommandResult.CantPerform);
			}

			// A null definition means the slot's item id does not resolve to an item definition.
			if (newItemInvSlot.GetCurrentItemDefinitionData() == null)
			{
				return new EquipmentSlotChangeResult(null, null, 0, (int)CommandResult.CantPerform);
			}

			//Find suitable slot for new item
			PlayerEquipmentSlotInstance suitableSlot = null;

			// Stackable definitions are cast to CollectableItem for the equip cap. Example:
			// MaxEquipAmount 3 with 3 already equipped across slots is refused with
			// MaximumEquippedCap.
			if (newItemInvSlot.GetCurrentItemDefinitionData().IsStackable)
			{
				if (((CollectableItem)newItemInvSlot.GetCurrentItemDefinitionData()).MaxEquipAmount <= GetEquippedAmount(player, newItemInvSlot.GetCurrentItemDefinitionData().Id))
				{
					return new EquipmentSlotChangeResult(null, null, 0, (int)CommandResult.MaximumEquippedCap);
				}

				//If we try to equip a stackable, then we need to search primarily for available slot with demand slot having that stackable, if all found slots are full
				//then we need to find the first free slot for that stackable
				//Find any equipment slot that is of the same group that we are equip and has the same item and has free capacity to place it onto
				suitableSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == newItemInvSlot.GetCurrentItemDefinitionData().Type &&
				s.CurrentItemId == newItemInvSlot.GetCurrentItemDefinitionData().Id &&
				s.FreeCapacity() > 0);

				//Not found a suitable slot to equip this stack of items
				if (suitableSlot == null)
				{
					//Find any equipment slot that is of the same group that we are equip and is empty
					suitableSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == newItemInvSlot.GetCurrentItemDefinitionData().Type
					&& string.IsNullOrEmpty(s.CurrentItemId));
				}
			}
			//Item is not stackable
			else
			{
				//Find any equipment slot that is of the same group that we are equip and that has free space
				suitableSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == newItemInvSlot.GetCurrentItemDefinitionData().Type && s.FreeCapacity() > 0);

				//Not found a suitable slot to equip this stack of items
				if (suitableSlot == null)
				{
					//Find any equipment slot that is of the same group that we are equip
					suitableSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == newItemInvSlot.GetCurrentItemDefinitionData().Type);
				}
			}

			// No equipment slot accepts this item type, or, for stackables, every slot of that
			// type is full or holds a different item.
			if (suitableSlot == null)
			{
				//Backend error!
				return new EquipmentSlotChangeResult(null, null, 0, (int)CommandResult.CantPerform);
			}

			//Retrieve inventory slot of equipping item
			InventorySlot inventorySlot = GetInventorySlotForItem(player, incomingItemInstanceId);
			// Set only when a non-stackable swap pushes an old item back into inventory; its DTO
			// is sent back with the result.
			InventorySlot inventorySlotWithItemToBeUnequiped = null;

			//Take out item
			ItemInstance newItemToEquip = TakeItemFromInventory(player, incomingItemInstanceId);

			//Stackable items are simply added to the slot's stack
			if (inventorySlot.GetCurrentItemDefinitionData().IsStackable)
			{
			}

			//If not empty then unequip item and set new one
			else if (!string.IsNullOrEmpty(suitableSlot.CurrentItemId))
			{
				//Take off the equiped item from a slot, its in a slot.
				ItemInstance oldEquipItem = suitableSlot.ItemInstances.First();
				CollectableItem itemDefinition = oldEquipItem.GetDefinitionData() as CollectableItem;

				// The old instance is removed from the slot before it is put into inventory, so
				// the slot holds just the new item once it is added below.
				suitableSlot.ItemInstances.Remove(oldEquipItem);

				//Place Old Item in the Inventory
				inventorySlotWithItemToBeUnequiped = PutItemInInventory(player, oldEquipItem);
			}

			//Finally equip new item
			suitableSlot.CurrentItemId = inventorySlot.GetCurrentItemDefinitionData().Id;
			// Stackables join the slot's existing stack. A non-stackable target is either empty or
			// was emptied just above.
			suitableSlot.ItemInstances.Add(newItemToEquip);

			CollectableItem itemdefinition = suitableSlot.GetCurrentItemDefinitionData();

			SavePlayer(player);

			InventorySlotDTO inventorySlotDTO = null;

			// The inventory DTO is present only when an item was displaced into inventory.
			if (inventorySlotWithItemToBeUnequiped != null)
			{
				inventorySlotDTO = inventorySlotWithItemToBeUnequiped.ToInventorySlotDTO();
			}

			return new EquipmentSlotChangeResult(suitableSlot.ToEquipmentSlotDTO(), inventorySlotDTO, 0, (int)CommandResult.Successful);
		}

		/// <summary>
		/// Removes one instance from its inventory slot and drops the slot from the player when its
		/// occupied capacity reaches 0. Its only caller, Equip, has already confirmed the instance
		/// is in inventory before calling.
		/// </summary>
		private ItemInstance TakeItemFromInventory(PlayerInstance player, string itemInstanceId)
		{
			ItemInstance itemInstance = GetItemInstanceInInventory(player, itemInstanceId);
			InventorySlot invSlot = GetInventorySlotForItem(player, itemInstance.Id);

			if (invSlot == null)
			{
				return null;
			}

			invSlot.ItemInstances.Remove(itemInstance);

			// Removing emptied slots keeps inventory from holding zero-count slots that
			// GetInventorySlotForItem could never match.
			if (invSlot.OccupiedCapacity == 0)
			{
				player.InventorySlots.Remove(invSlot);
			}

			return itemInstance;
		}

		/// <summary>
		/// Stackables merge into the first inventory slot with the same item id, with no capacity
		/// check, or into a new slot. Non-stackables always get a new slot with a fresh GUID.
		/// Returns the slot that received the instance, or null when the instance is null.
		/// </summary>
		private InventorySlot PutItemInInventory(PlayerInstance player, ItemInstance itemInstance)
		{
			if (itemInstance == null)
			{
				return null;
			}

			AbstractItem itemDef = itemInstance.GetDefinitionData();

			//Add new item to inventory
			InventorySlot newInventorySlot = null;

			if (itemDef.IsStackable)
			{
				newInventorySlot = player.InventorySlots.FirstOrDefault(x => x.CurrentItemId == itemDef.Id);

				if (newInventorySlot == null)
				{
					//Its not there, have to create a new one
					newInventorySlot = new InventorySlot(Guid.NewGuid().ToString(), itemDef.Id);
					player.InventorySlots.Add(newInventorySlot);
				}
			}
			else
			{
				newInventorySlot = new InventorySlot(Guid.NewGuid().ToString(), itemDef.Id);
				player.InventorySlots.Add(newInventorySlot);
			}

			newInventorySlot.ItemInstances.Add(itemInstance);

			return newInventorySlot;
		}

		private InventorySlot GetInventorySlotForItem(PlayerInstance player, string itemInstanceId)
		{
			// Finds the slot whose instance list contains the given instance id, skipping slots
			// whose list is null; null when no slot holds it.
			return player.InventorySlots.FirstOrDefault(x => x.ItemInstances != null && x.ItemInstances.FirstOrDefault(y => y.Id == itemInstanceId) != null);
		}

		private ItemInstance GetItemInstanceInInventory(PlayerInstance player, string itemInstanceId)
		{
			InventorySlot invSlot = GetInventorySlotForItem(player, itemInstanceId);

			if (invSlot == null)
			{
				return null;
			}

			// The slot is located first and then searched again for the instance, so a null slot
			// short-circuits to null.
			return invSlot.ItemInstances.FirstOrDefault(x => x.Id == itemInstanceId);
		}
		
		/// <summary>
		/// Consumes one instance from an equipment slot found by its instance id, and clears
		/// CurrentItemId once the slot is empty. Equip's stackable search only treats slots with an
		/// empty CurrentItemId as free, so clearing it matters. The player is saved even when the
		/// slot was already empty.
		/// </summary>
		public void ReduceAmountOfItemInSlot(PlayerInstance player, string slotId)
		{
			PlayerEquipmentSlotInstance equipSlot = GetEquipmentSlot(player, slotId);

			if (equipSlot == null)
			{
				return;
			}

            if (equipSlot.OccupiedCapacity > 0)
            {
                equipSlot.ItemInstances.Remove(equipSlot.ItemInstances.First());
            }

            if (equipSlot.OccupiedCapacity == 0)
            {
                equipSlot.CurrentItemId = null;
            }

			SavePlayer(player);
		}

		private int GetEquippedAmount(PlayerInstance player, string itemId)
		{
			// Counts every equipped unit of an item across all slots; for example, two slots
			// holding it with 2 and 1 instances give 3.
			return player.EquipmentSlots.Where(x => x.CurrentItemId == itemId).Sum(x => x.OccupiedCapacity);
		}

		/// <summary>
		/// Returns true when the item's equip cap is reached or when Equip's slot search would find
		/// no slot. It mirrors that search step by step, so both must change together.
		/// </summary>
		public bool IsItemEquipLimitReached(string playerId, string itemId)
		{
			PlayerInstance player = GetPlayer(playerId);
			// The lookup result is cast with as, so any item that is not a CollectableItem yields
			// null here.
			CollectableItem item = ItemServer.Instance.GetItem(itemId) as CollectableItem;

			//Maximum equip capacity check
			if (item.MaxEquipAmount <= GetEquippedAmount(player, item.Id))
			{
				return true;
			}

			//Empty slots check
			PlayerEquipmentSlotInstance equipSlot = null;

			//Empty slots check
			if (item.IsStackable)
			{
				//If we try to equip a stackable, then we need to search primarily for available slot with demand slot having that stackable, if all found slots are full
				//then we need to find the first free slot for that stackable
				//Find any equipment slot that is of the same group that we are equip and has the same item and has free capacity to place it onto
				equipSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == item.Type &&
				s.CurrentItemId == item.Id &&
				s.FreeCapacity() > 0);

				//Not found a suitable slot to equip this stack of items
				if (equipSlot == null)
				{
					//Find any equipment slot that is of the same group that we are equip and is empty
					equipSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == item.Type && string.IsNullOrEmpty(s.CurrentItemId));
				}
			}
			else
			{
				//Find any equipment slot that is of the same group that we are equip and that has free space
				equipSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == item.Type && s.FreeCapacity() > 0);

				//Not found a suitable slot to equip this stack of items
				if (equipSlot == null)
				{
					//Find any equipment slot that is of the same group that we are equip
					equipSlot = player.EquipmentSlots.FirstOrDefault(s => s.GetDefinitionData().ItemType == item.Type);
				}
			}

			// True means no slot was found, the same case in which Equip answers CantPerform.
			return equipSlot == null;
		}

		/// <summary>
		/// Sells one inventory instance for the price listed at its current level in the requested
		/// currency. The balance is credited and saved, and then the instance is removed and the
		/// player saved again.
		/// </summary>
		public ItemSellResult SellItem(string playerId, string itemInstanceId, Currency currency)
		{
			PlayerInstance player = GetPlayer(playerId);

			//Check player inventory if he has this specific item instance
			InventorySlot invSlot = GetInventorySlotForItem(player, itemInstanceId);
			ItemInstance itemInstance = GetItemInstanceInInventory(player, itemInstanceId);

			if (invSlot == null)
			{
				return new ItemSellResult(null, null, (int)currency, 0, (int)CommandResult.CantPerform);
			}

			CollectableItem itemDef = itemInstance.GetDefinitionData() as CollectableItem;

			if (invSlot.GetCurrentItemDefinitionData() == null)
			{
				return new ItemSellResult(null, null, (int)currency, 0, (int)CommandResult.CantPerform);
			}

			// ItemLevels is indexed directly by CurrentLevel, so a level-0 instance reads the
			// first entry.
			List<CostInfo> sellData = itemDef.ItemLevels[itemInstance.CurrentLevel].SellData;

			if (sellData == null)
			{
				return new ItemSellResult(itemInstance.ItemId, invSlot.ToInventorySlotDTO(), (int)currency, 0, (int)CommandResult.NotPossible);
			}

			// Only a sell option in the requested currency is accepted; other currencies the item
			// could sell for are ignored.
			CostInfo selectedSellOption = sellData.FirstOrDefault(x => x.Currency == currency);

			if (selectedSellOption == null)
			{
				return new ItemSellResult(itemInstance.ItemId, invSlot.ToInventorySlotDTO(), (int)currency, 0, (int)CommandResult.NotPossible);
			}

			// EarnCurrency saves the player once here, and SavePlayer below saves the inventory
			// removal.
			EarnCurrency(player, currency, selectedSellOption.Amount);

			//Remove items from the inventory
			invSlot.ItemInstances.Remove(itemInstance);

			if (invSlot.OccupiedCapacity == 0)
			{
				//Remove player slot entirely
				player.InventorySlots.Remove(invSlot);
			}

			SavePlayer(player);

			// The DTO comes from the slot after removal, so it shows the remaining count even when
			// the slot was just dropped from the player.
			return new ItemSellResult(itemInstance.ItemId, invSlot.ToInventorySlotDTO(), (int)currency, selectedSellOption.Amount, (int)CommandResult.Successful);
		}

		/// <summary>
		/// Opens one surprise item from inventory. Candidate items are drawn per factor, shuffled,
		/// trimmed to the level's final count, and each is turned into an instance and stashed. The
		/// container instance is then removed, and the result carries the granted instances plus
		/// the inventory slots they landed in.
		/// </summary>
		public SurpriseContainerOpenResult OpenSurpriseContainer(string playerId, string surpriseContainerId)
		{
			PlayerInstance player = GetPlayer(playerId);

			//Check player inventory if he has this specific item instance
			InventorySlot invSlot = GetInventorySlotForItem(player, surpriseContainerId);
			// The definition is read only when the slot exists, and a slot holding something other
			// than a SurpriseItem also fails this check.
			SurpriseItem itemDef = invSlot != null ? invSlot.GetCurrentItemDefinitionData() as SurpriseItem : null;
			ItemInstance itemInstance = GetItemInstanceInInventory(player, surpriseContainerId);

			if (itemDef == null)
			{
				return new SurpriseContainerOpenResult(null, null, (int)CommandResult.CantPerform);
			}

			//Generate a list of items the player gonna get
			List<AbstractOwnedObject> generatedItems = new List<AbstractOwnedObject>();
			List<string> generatedItemIds = new List<string>();

			//Rarer first
			SurpriseItemUpgradeInfo upgradeInfo = ((SurpriseItem)itemInstance.GetDefinitionData()).ItemLevels[itemInstance.CurrentLevel];

			// Each factor asks for Factor items of its Type at the container's rarity, passing the
			// ids picked so far. Example: factors (A, 2) and (B, 1) give up to 3 candidates, which
			// are then ordered by random GUIDs and cut to FinalItemCount. With FinalItemCount 2,
			// two random candidates are kept, and fewer candidates than the count are all kept.
			for (int i = 0; i < upgradeInfo.Factors.Count; i++)
			{
				for (int j = 0; j < upgradeInfo.Factors[i].Factor; j++)
				{
					//Get random item of this type and rarity
					AbstractOwnedObject newItem = ItemServer.Instance.GetRandomItem(upgradeInfo.Factors[i].Type, itemInstance.GetDefinitionData().Rarity, generatedItemIds, true);

					// When no item can be drawn, that draw is skipped, so the candidate pool may
					// end up smaller than the sum of the factors.
					if (newItem == null)
					{
						continue;
					}

					generatedItems.Add(newItem);
					generatedItemIds.Add(newItem.Id);
				}
			}

			//Pick up final needed amount of items from overall result
			List<AbstractOwnedObject> finalGeneratedItems = generatedItems.OrderBy(x => Guid.NewGuid()).Take(upgradeInfo.FinalItemCount).ToList();

			//Generate actual ItemInstances for generated Items and place them into the player inventory as a rewards for surprise item
			List<ItemInstance> finalItemInstances = new List<ItemInstance>();
			List<InventorySlot> inventorySlots = new List<InventorySlot>();
			List<InventorySlotDTO> inventorySlotDTOs = new List<InventorySlotDTO>();

			InventorySlot newInvSlot = null;

			// Each kept item becomes an instance stashed through SaveItemToPlayerStash, which
			// saves every time. Currency rewards go to the wallet and return no slot, so they add
			// no slot DTO but still appear in finalItemInstances.
			foreach (AbstractOwnedObject item in finalGeneratedItems)
			{
				ItemInstance newItemInstance = RewardServer.Instance.GenerateItemInstance(player, (AbstractItem)item);
				newInvSlot = SaveItemToPlayerStash(player, newItemInstance, 1);
				finalItemInstances.Add(newItemInstance);

				if (newInvSlot != null)
				{
					inventorySlotDTOs.Add(newInvSlot.ToInventorySlotDTO());
				}
			}

			//Remove original surprise item
			invSlot.ItemInstances.Remove(itemInstance);

			// The opened container is consumed, and its slot is dropped when nothing is left in
			// it.
			if (invSlot.OccupiedCapacity <= 0)
			{
				//Remove player slot entirely
				player.InventorySlots.Remove(invSlot);
			}

			SavePlayer(player);

			// invSlot.Id stays readable here even when the slot was just removed from the player.
			return new SurpriseContainerOpenResult(DTOFactory.ToSurpriseContainerItemDTO(surpriseContainerId, invSlot.Id, itemInstance, finalItemInstances), inventorySlotDTOs, (int)CommandResult.Successful);
		}

		/// <summary>
		/// Routes an instance by its category: collectables and surprises go into inventory and
		/// return their slot, currency items credit the wallet and return null. itemsCount is used
		/// only for currency. A category matching none of the three stores nothing, but the player
		/// is still saved.
		/// </summary>
		public InventorySlot SaveItemToPlayerStash(PlayerInstance player, ItemInstance item, int itemsCount)
		{
			AbstractItem itemDef = item.GetDefinitionData();
			InventorySlot invSlot = null;

			//Placing collectable item into the inventory
			if (itemDef.Category == ItemCategory.Collectable)
			{
				invSlot = StashCollectable(player, item);
			}

			//Get resources directly to the wallet
			else if (itemDef.Category == ItemCategory.Currency)
			{
				StashCurrency(player, item, itemsCount);
				invSlot = null;
			}

			//Placing item into the inventory for opening
			else if (itemDef.Category == ItemCategory.Surprise)
			{
				invSlot = StashSurprise(player, item);
			}

			SavePlayer(player);

			return invSlot;
		}

		private InventorySlot StashCollectable(PlayerInstance player, ItemInstance item)
		{
			//Collectable item always go to the inventory and user can decide what to do next
			InventorySlot inventorySlot = PutItemInInventory(player, item);

			return inventorySlot;
		}

		private void StashCurrency(PlayerInstance player, ItemInstance item, int amount)
		{
			CurrencyItem definition = (CurrencyItem)item.GetDefinitionData();
			// The credited amount is the per-level amount times the count; for example, 50 at the
			// instance's level with a count of 3 credits 150.
			float finalAmount = definition.ItemLevels[item.CurrentLevel].Amount * amount;

			CreditBalance(player, definition.Currency, finalAmount);
		}

		private InventorySlot StashSurprise(PlayerInstance player, ItemInstance item)
		{
			//Surprise items always goes into the items inventory
			InventorySlot inventorySlot = PutItemInInventory(player, item);

			return inventorySlot;
		}

		#endregion

		#region Wallet

		/// <summary>
		/// A currency the player has never held reads as 0 rather than throwing.
		/// </summary>
		public float GetCurrencyBalance(PlayerInstance player, Currency currency)
		{
			string key = currency.ToString();
			if (player.Wallet.ContainsKey(key))
			{
				return player.Wallet[key];
			}

			return 0;
		}

		/// <summary>
		/// Adds to an existing balance or creates the entry, always returning true. It does not
		/// save; SaveItemToPlayerStash saves after calling StashCurrency.
		/// </summary>
		private bool CreditBalance(PlayerInstance player, Currency currency, float amount)
		{
			float currentBalance = 0;
			float finalBalance = 0;

			//Update local
			string key = currency.ToString();

			if (player.Wallet.ContainsKey(key))
			{
				currentBalance = player.Wallet[key];
				finalBalance = currentBalance + amount;
				player.Wallet[key] = finalBalance;
			}
			else
			{
				finalBalance = amount;
				player.Wallet.Add(key, finalBalance);
			}

			return true;
		}

		/*
		Return null - means that the wallet has no such currency
		Return false - means that we don't have enough currency
		Return true - things are fine
		*/
		public bool? DebitBalance(PlayerInstance player, Currency currency, float amount)
		{
			float currentBalance = 0;
			float finalBalance = 0;

			//Update local
			string key = currency.ToString();

			// Example: a balance of 100 debited by 30 becomes 70 and is saved. Debiting 120 would
			// give -20, so false is returned and the balance is left unchanged.
			if (player.Wallet.ContainsKey(key))
			{
				currentBalance = player.Wallet[key];
				finalBalance = currentBalance - amount;

				if (finalBalance < 0)
				{
					return false;
				}

				player.Wallet[key] = finalBalance;

				//Update database with new currency value
				SavePlayer(player);

				return true;
			}

			return null;
		}

		/// <summary>
		/// Same arithmetic as CreditBalance, but it saves the player immediately and returns
		/// nothing.
		/// </summary>
		private void EarnCurrency(PlayerInstance player, Currency currency, float amount)
		{
			float currentBalance = 0;
			float finalBalance = 0;

			//Update local
			string key = currency.ToString();

			if (player.Wallet.ContainsKey(key))
			{
				currentBalance = player.Wallet[key];
				finalBalance = currentBalance + amount;
				player.Wallet[key] = finalBalance;
			}
			else
			{
				finalBalance = amount;
				player.Wallet.Add(key, finalBalance);
			}

			SavePlayer(player);
		}

		/// <summary>
		/// Every new player starts with 100 Gold, 30 Energy, 30 Life and 5 Gem. Each key is the
		/// enum name, matching the lookups in the other wallet methods.
		/// </summary>
		private void GenerateWalletForNewPlayer(PlayerInstance player)
		{
			player.Wallet = new Dictionary<string, float>() {
				{ Currency.Gold.ToString(), 100 },
				{ Currency.Energy.ToString(), 30 },
				{ Currency.Life.ToString(), 30 },
				{ Currency.Gem.ToString(), 5 }
			};
		}

		#endregion

		#region Levels

		/// <summary>
		/// Adds a locked, incomplete instance for each level definition the player lacks. New
		/// entries are appended at the end and are neither re-sorted by Order nor marked as the
		/// last level.
		/// </summary>
		private void SyncLevelsForExistingPlayer(PlayerInstance player)
		{
			//Do we have new levels in the database? If yes - add them to the player
			List<Level> levelDefs = ServerDatabaseProvider.DefinitionsDb.GetAll<Level>();

			foreach (Level lvl in levelDefs)
			{
				if (player.Levels.FirstOrDefault(x => x.LevelId == lvl.Id) == null)
				{
					PlayerLevelInstance levelData = new PlayerLevelInstance()
					{
						Id = Guid.NewGuid().ToString(),
						IsCompleted = false,
						IsCurrent = false,
						IsUnlocked = false,
						Stars = 0,
						TopScore = 0,
						LevelId = lvl.Id
					};

					player.Levels.Add(levelData);
				}
			}
		}

		/// <summary>
		/// Creates one locked instance per level definition and sorts them by definition Order. It
		/// unlocks the levels with ids "L0" and "L-1", making both current, and flags the final
		/// level after sorting as the last one. It expects both ids and at least one level
		/// definition to exist.
		/// </summary>
		private void GenerateLevelsForNewPlayer(PlayerInstance player)
		{
			List<Level> levelDefs = ServerDatabaseProvider.DefinitionsDb.GetAll<Level>();

			player.Levels = new List<PlayerLevelInstance>();

			foreach (Level levelDef in levelDefs)
			{
				PlayerLevelInstance levelData = new PlayerLevelInstance()
				{
					Id = Guid.NewGuid().ToString(),
					IsCompleted = false,
					IsCurrent = false,
					IsUnlocked = false,
					Stars = 0,
					TopScore = 0,
					LevelId = levelDef.Id
				};

				player.Levels.Add(levelData);
			}

			//We have to sort now levels accordingly to their definition order.
			player.Levels = player.Levels.OrderBy(l => l.GetDefinitionData().Order).ToList();

			//Unlock first 2 levels - a - tutorial and real level 1
			PlayerLevelInstance firstLevel = player.Levels.FirstOrDefault(x => x.LevelId == "L0");
			firstLevel.IsUnlocked = true;
			firstLevel.IsCurrent = true;

			PlayerLevelInstance tutorialLevel = player.Levels.FirstOrDefault(x => x.LevelId == "L-1");
			tutorialLevel.IsUnlocked = true;
			tutorialLevel.IsCurrent = true;

			// The last level is flagged only after sorting, so it is the highest-Order definition,
			// not the last one returned by the store.
			player.Levels[player.Levels.Count - 1].IsLastLevel = true;
		}

		#endregion

		#region Tutorials

		/// <summary>
		/// The id is the player's tutorial instance GUID, not the TutorialId of the definition.
		/// Starting a tutorial resets its completed and skipped flags.
		/// </summary>
		public void StartTutorial(string playerId, string id)
		{
			PlayerInstance player = GetPlayer(playerId);

			PlayerTutorialInstance tutorial = GetTutorial(player, id);

			if (tutorial == null)
			{
				return;
			}

			tutorial.IsStarted = true;
			tutorial.IsCompleted = false;
			tutorial.IsSkipped = false;

			SavePlayer(player);
		}

		/// <summary>
		/// Marks only the tutorial as completed; the flags on its steps are left as they are.
		/// </summary>
		public void CompleteTutorial(string playerId, string id)
		{
			PlayerInstance player = GetPlayer(playerId);

			PlayerTutorialInstance tutorial = GetTutorial(player, id);

			if (tutorial == null)
			{
				return;
			}

			tutorial.IsCompleted = true;

			SavePlayer(player);
		}

		/// <summary>
		/// Steps are matched on their instance GUID. Other steps keep their IsCurrent flag, so more
		/// than one step can be current at once.
		/// </summary>
		public void StartStep(string playerId, string tutorialId, string stepId)
		{
			PlayerInstance player = GetPlayer(playerId);
			PlayerTutorialInstance tutorial = GetTutorial(player, tutorialId);

			if (tutorial == null)
			{
				return;
			}

			PlayerTutorialStepInstance step = tutorial.Steps.FirstOrDefault(x => x.Id == stepId);

			if (step == null)
			{
				return;
			}

			step.IsCurrent = true;
			step.IsStarted = true;
			step.IsCompleted = false;

			SavePlayer(player);
		}

		/// <summary>
		/// Completing a step clears its IsCurrent flag but does not start or select the next step.
		/// </summary>
		public void CompleteStep(string playerId, string tutorialId, string stepId)
		{
			PlayerInstance player = GetPlayer(playerId);
			PlayerTutorialInstance tutorial = GetTutorial(player, tutorialId);

			if(tutorial == null)
			{
				return;
			}

			PlayerTutorialStepInstance step = tutorial.Steps.FirstOrDefault(x => x.Id == stepId);

			if (step == null)
			{
				return;
			}

			step.IsCompleted = true;
			step.IsCurrent = false;

			SavePlayer(player);
		}

		/// <summary>
		/// Sets IsSkipped on every tutorial of the player; the flags on their steps are not
		/// touched.
		/// </summary>
		public void SkipTutorials(string playerId)
		{
			PlayerInstance player = GetPlayer(playerId);

			foreach (PlayerTutorialInstance tutorial in player.TutorialsSession)
			{
				tutorial.IsSkipped = true;
			}

			SavePlayer(player);
		}

		private PlayerTutorialInstance GetTutorial(PlayerInstance player, string id)
		{
			return player.TutorialsSession.FirstOrDefault(x => x.Id == id);
		}

		/// <summary>
		/// Creates one tutorial instance per tutorial definition, with a step instance per
		/// definition step. Each carries a fresh GUID and all flags false, and it is appended to
		/// the list created in CreateNewPlayer.
		/// </summary>
		private void GenerateTutorialsSessionForNewPlayer(PlayerInstance player)
		{
			List<Tutorial> tutorialDefs = ServerDatabaseProvider.DefinitionsDb.GetAll<Tutorial>();

			foreach (Tutorial tut in tutorialDefs)
			{
				PlayerTutorialInstance playerTutorial = new PlayerTutorialInstance()
				{
					Id = Guid.NewGuid().ToString(),
					IsCompleted = false,
					IsSkipped = false,
					IsStarted = false,
					TutorialId = tut.Id,
					Steps = new List<PlayerTutorialStepInstance>()
				};

				// A definition with a null step list is treated as having no steps.
				foreach (TutorialStep step in tut.Steps ?? new List<TutorialStep>())
				{
					PlayerTutorialStepInstance playerStep = new PlayerTutorialStepInstance()
					{
						Id = Guid.NewGuid().ToString(),
						IsCompleted = false,
						IsCurrent = false,
						IsSkipped = false,
						IsStarted = false,
						TutorialId = tut.Id,
						StepId = step.Id
					};

					playerTutorial.Steps.Add(playerStep);
				}

				player.TutorialsSession.Add(playerTutorial);
			}
		}

		#endregion

		#endregion //##########################################################################################################################

	}
}
