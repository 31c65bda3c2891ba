/*
 * Runs one campaign level on the client. New picks a local or remote play backend from
 * BaseAPI.Mode and installs the instance as BaseGameMode.Instance. RequestLevelPlay fetches the
 * level and resets the per-run loot lists. The gameplay callbacks (hits, abilities, items, loot,
 * revives) then change CurrentLevelPlayData and LobbyAPI.Instance.SessionData in place and report
 * each outcome through EventManager. SavePlayData sends the run back and adopts the server's
 * updated session. A successful RequestLevelPlay has to come first, because only CastAbility
 * checks that CurrentLevelPlayData is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Client.Events;
using com.cyvonex.Client.Events.EventArgs.Player;
using com.cyvonex.Client.Events.EventArgs.Wallet;
using com.cyvonex.Client.Promises;
using com.cyvonex.Shared;
using com.cyvonex.Client.Events.EventArgs.GamePlay;
using com.cyvonex.Shared.DTO.Equipment;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.DTO.Levels;
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.RequestResults.GamePlay;
using com.cyvonex.Shared.Types.Equipment;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Items;
using com.cyvonex.Shared.Types.Player;
using com.cyvonex.Shared.Types.Wallet;
using com.cyvonex.Shared.Utilities.Stats;

namespace com.cyvonex.Client.ServerAPI
{
    public class CampaignGameMode : BaseGameMode
    {

        /// <summary>
        /// Backend chosen once in New from BaseAPI.Mode; both play methods forward to it.
        /// </summary>
        private CampaignBasePlayAPI _api;

        /// <summary>
        /// Makes sure completion stars, rewards and LevelCompletedEventArgs happen once per run
        /// even if more kills follow; RequestLevelPlay clears it for each new run.
        /// </summary>
        private bool _levelCompleted;
        private String _levelId;
        private PlayDifficulty _difficulty;

        /// <summary>
        /// Stays null until a RequestLevelPlay succeeds; the hit and loot handlers then mutate it
        /// throughout the run, and SavePlayData submits it.
        /// </summary>
        public LevelPlayDataDTO CurrentLevelPlayData { get; protected set; }

        /// <summary>
        /// Each call creates a fresh game mode and replaces BaseGameMode.Instance, so a previously
        /// created mode stops receiving the global callbacks.
        /// </summary>
        public static CampaignGameMode New(String levelId, PlayDifficulty difficulty)
        {
            CampaignGameMode gameMode = new CampaignGameMode();
            gameMode._levelId = levelId;
            gameMode._difficulty = difficulty;

            if (BaseAPI.Mode == APIMode.Local)
            {
                gameMode._api = new CampaignLocalPlayAPI();
            }
            else if (BaseAPI.Mode == APIMode.Remote)
            {
                gameMode._api = new CampaignRemotePlayAPI();
            }

            BaseGameMode.Instance = gameMode;

            return gameMode;
        }

        public override IPromise<TryInitializePlayResult> RequestLevelPlay()
        {
            return _api.RequestLevelPlay(_levelId, _difficulty)
            .Then(result =>
            {
                // Broadcast happens for every status code, before the success check, so listeners
                // also learn about rejected play requests.
                EventManager.Broadcast(new TryInitializePlayEventArgs(result.LevelData, (RequestStatus)result.StatusCode));

                if (result.StatusCode == (int)RequestStatus.Success)
                {
                    _levelCompleted = false;

                    CurrentLevelPlayData = result.LevelData;

                    // The lists sent by the backend are replaced with empty ones, so every run
                    // starts with nothing looted or collected.
                    CurrentLevelPlayData.CollectedItems = new List<InGameLootItemDTO>();
                    CurrentLevelPlayData.LootItems = new List<InGameLootItemDTO>();

                    // DifficultyRewards is indexed by the enum's integer value, e.g. a difficulty
                    // whose value is 1 reads the second entry, so the list order has to match the
                    // enum.
                    LevelDifficultySettingDTO selectedDifficulty = result.LevelData.Level.DifficultyRewards[(int)_difficulty];
                    // Only the entry in the preferred currency counts; costToPlay stays null when
                    // there is no cost list or no entry in that currency.
                    CostInfo costToPlay = selectedDifficulty.CostToPlay != null ? selectedDifficulty.CostToPlay.FirstOrDefault(x => x.Currency == selectedDifficulty.PreferredCurrency) : null;

                    // A level without a play cost is played for free
                    if (costToPlay != null)
                        EventManager.Broadcast(
                            new BalanceChangeEventArgs(costToPlay.Currency, costToPlay.Amount,
                              BalanceChangeType.Debit, (RequestStatus)result.StatusCode));
                }
            });
        }

        public override IPromise<TryPlayDataSaveResult> SavePlayData(bool shouldSaveCollectedItems)
        {
            return _api.SavePlayData(CurrentLevelPlayData, shouldSaveCollectedItems)
            .Then(result =>
            {
                if (result.StatusCode == (int)RequestStatus.Success)
                {
                    // On success the local session is overwritten by the server's copy, and
                    // listeners get the new inventory slots along with it; on failure the session
                    // is left as it was.
                    LobbyAPI.Instance.SessionData = result.UpdatedSession;
                    EventManager.Broadcast(new SessionUpdatedEventArgs(LobbyAPI.Instance.SessionData, result.NewInventorySlots));
                }
            });
        }


        /// <summary>
        /// The checks run in order: slot exists, ability defined, not in lockdown. Each failure
        /// broadcasts its status and returns without casting. The slot is looked up by instance id
        /// in the session's AbilitySlots.
        /// </summary>
        public override void CastAbility(String characterId, String abilitySlotInstanceId)
        {
            if (CurrentLevelPlayData == null) return;

            AbilitySlotDTO abilitySlot =
              LobbyAPI.Instance.SessionData.AbilitySlots.FirstOrDefault(x => x.Id == abilitySlotInstanceId);

            if (abilitySlot == null)
            {
                EventManager.Broadcast(new AbilityTryCastEventArgs(abilitySlotInstanceId, RequestStatus.UnknownObject));
                return;
            }

            if (abilitySlot.Ability.Type == AbilityType.NotDefined)
            {
                EventManager.Broadcast(new AbilityTryCastEventArgs(abilitySlotInstanceId, RequestStatus.UnknownObject));
                return;
            }

            if (GameController.Instance.Player.IsAbilityInLockdown())
            {
                EventManager.Broadcast(new AbilityTryCastEventArgs(abilitySlotInstanceId, RequestStatus.AbilityInLockdown));
                return;
            }

            GameController.Instance.Player.CastAbility(abilitySlot.Ability.Type);

            EventManager.Broadcast(new AbilityTryCastEventArgs(abilitySlotInstanceId, RequestStatus.Success));
        }


        /// <summary>
        /// Only hits between the player and an enemy in CurrentLevelPlayData.Enemies are counted;
        /// any other pair returns early with no event. A counted hit computes damage, updates the
        /// run totals, handles a death, broadcasts CharacterHitEventArgs, and finally removes or
        /// restores a killed enemy.
        /// </summary>
        public override void CharacterHit(string senderInstanceId, string receiverInstanceId)
        {
            PlayerController playerController = GameController.Instance.Player;
            InGamePlayerDTO player = LobbyAPI.Instance.SessionData;
            InGameCharacterDTO attacker = null;
            InGameCharacterDTO receiver = null;
            float finalDamage = 0.0f;

            if (senderInstanceId == player.InstanceId)
            {
                attacker = player;
                receiver = CurrentLevelPlayData.Enemies.FirstOrDefault(x => x.InstanceId == receiverInstanceId);
            }
            else if (receiverInstanceId == player.InstanceId)
            {
                receiver = player;
                attacker = CurrentLevelPlayData.Enemies.FirstOrDefault(x => x.InstanceId == senderInstanceId);
            }

            if (attacker == null || receiver == null) return;

            float attackPoints = 0.0f;
            float defensePoints = 0.0f;

            // Refreshes the player's attack and defense totals before they are read below.
            playerController.CalculateAbilityPoints();

            if (receiver.InstanceId != LobbyAPI.Instance.SessionData.InstanceId) // Attacking Enemy
            {
                attackPoints = playerController.TotalAttackPoints;
                defensePoints = receiver.TotalDefensePoints;

                // Remembers the rage state before recalculating, so RageStartedEventArgs fires
                // only when rage switches from off to on, not on every hit during rage.
                bool prevIsInRage = playerController.IsInRage;

                playerController.CalculateRagePoints();

                if (!prevIsInRage && playerController.IsInRage)
                {
                    EventManager.Broadcast(new RageStartedEventArgs(player.TotalRageDuration));
                }
            }
            else // Enemy attacks player, receiver is player
            {
                // An immune player takes no damage, and no hit event is raised.
                if (playerController.IsImmune) return;

                attackPoints = attacker.TotalAttackPoints;
                defensePoints = playerController.TotalDefensePoints;
            }

            // Damage is attack minus defense. If that is zero or less, it becomes
            // (attack/defense)*attack. For example, 50 vs 20 deals 30, while 20 vs 50 deals 0.4*20
            // = 8; equal values such as 20 vs 20 fall into the second formula and deal 20.
            finalDamage = attackPoints - defensePoints;
            if (finalDamage <= 0.0f)
            {
                finalDamage = (attackPoints / defensePoints) * attackPoints;
            }

            List<InGameLootItemDTO> rewardItems = null;
            CostInfo reviveCost = null;
            CharacterHitResult hitResult = CharacterHitResult.Damage;

            float xp = 0.0f;
            // HP is not clamped and can go below zero; any value at or below zero counts as a
            // kill.
            receiver.HP -= finalDamage;

            if (receiver.HP <= 0.0f)
            {
                hitResult = CharacterHitResult.Kill;
            }

            // Receiver is the player
            if (receiver.InstanceId == player.InstanceId) 
            {
                CurrentLevelPlayData.TotalDamageReceived += finalDamage;

                // A revive price is attached to the hit event only when the player has died and
                // revives remain.
                if (receiver.HP <= 0.0f && HasRevivesLeft())
                {
                    reviveCost = GetReviveCost();
                }
            }
            else
            {
                InGamePlayerDTO attackerAsPlayer = attacker as InGamePlayerDTO;
                InGameEnemyDTO receiverAsEnemy = receiver as InGameEnemyDTO;

                CurrentLevelPlayData.TotalDamageMade += finalDamage;

                // Receiver is an enemy and it has died
                if (receiver.HP <= 0.0f)
                {
                    // Experience is awarded only for killing blows and is added to the run's
                    // total.
                    xp = CalculateXPGain(attackerAsPlayer, receiverAsEnemy);
                    CurrentLevelPlayData.TotalXPGained += xp;

                    if (receiverAsEnemy.IsMandatory)
                    {
                        CurrentLevelPlayData.MandatoryEnemiesLeft--;
                    }
                    else
                    {
                        CurrentLevelPlayData.NonMandatoryEnemiesLeft--;
                    }

                    rewardItems = receiverAsEnemy.RewardItems;
                    if (rewardItems != null)
                    {
                        CurrentLevelPlayData.LootItems.AddRange(rewardItems);
                    }

                    // The first kill that brings the mandatory count to zero or below completes
                    // the level.
                    if (CurrentLevelPlayData.MandatoryEnemiesLeft <= 0 && _levelCompleted == false)
                    {
                        _levelCompleted = true;

                        CurrentLevelPlayData.EndTime = DateTime.Now;
                        // Completion always gives one star, plus one for finishing within
                        // TimeBonus seconds and one for a damage margin of at least DamageBonus.
                        // For example, with TimeBonus 60 and DamageBonus 500, a 45-second run with
                        // 800 dealt and 200 received earns 3 stars.
                        CurrentLevelPlayData.Stars = 1;

                        LevelDifficultySettingDTO selectedDifficultyLevelData = CurrentLevelPlayData.Level.DifficultyRewards[(int)CurrentLevelPlayData.LevelDifficulty];

                        if (CurrentLevelPlayData.TimeElapsed.TotalSeconds <= selectedDifficultyLevelData.TimeBonus)
                            CurrentLevelPlayData.Stars += 1;

                        if (CurrentLevelPlayData.TotalDamageMade - CurrentLevelPlayData.TotalDamageReceived >= selectedDifficultyLevelData.DamageBonus)
                            CurrentLevelPlayData.Stars += 1;

                        // Completion rewards go straight into CollectedItems, and each currency
                        // reward is also announced as a credit.
                        if (CurrentLevelPlayData.RewardsToWinOnCompletion != null && CurrentLevelPlayData.RewardsToWinOnCompletion.Count > 0)
                        {
                            CurrentLevelPlayData.CollectedItems.AddRange(CurrentLevelPlayData.RewardsToWinOnCompletion);
                            foreach (InGameLootItemDTO reward in CurrentLevelPlayData.RewardsToWinOnCompletion.Where(x => x.Category == ItemCategory.Currency))
                            {
                                EventManager.Broadcast(new BalanceChangeEventArgs(reward.Currency, reward.AmountToCollect, BalanceChangeType.Credit, RequestStatus.Success));
                            }
                        }

                        // The lobby's level list is updated before LevelCompletedEventArgs is
                        // broadcast, so listeners see the new stars and the unlocked next level.
                        UpdatePlayerLevelObject();

                        // register level as complete
                        EventManager.Broadcast(new LevelCompletedEventArgs(CurrentLevelPlayData));
                    }
                }
            }

            // xp is 0 and rewardItems is null unless an enemy died; reviveCost is null unless the
            // player died with revives left.
            EventManager.Broadcast(new CharacterHitEventArgs(attacker.InstanceId, receiver.InstanceId, finalDamage,
              hitResult, xp, rewardItems, reviveCost));

            // This is an exact type match. A killed spawnee gets full HP back and stays in Enemies
            // so it can be fought again; any other killed enemy is removed. A player death removes
            // nothing.
            if (receiver.GetType() == typeof(InGameEnemyDTO) && hitResult == CharacterHitResult.Kill)
            {
                if (((InGameEnemyDTO)receiver).IsSpawnee)
                {
                    // Just restore the spawnee
                    receiver.HP = receiver.MaxHP;
                }
                else
                {
                    CurrentLevelPlayData.Enemies.Remove((InGameEnemyDTO)receiver);
                }
            }
        }

        /// <summary>
        /// Merges the run's result into the session's copy of the level. If the level is not in the
        /// player's list, nothing changes. Stars can only go up: a 1-star replay leaves a stored 3
        /// untouched.
        /// </summary>
        private void UpdatePlayerLevelObject()
        {
            InGamePlayerDTO player = LobbyAPI.Instance.SessionData;

            LevelDTO existingObject = player.Levels.FirstOrDefault(x => x.Id == CurrentLevelPlayData.Level.Id);

            if (existingObject == null) return;

            if (CurrentLevelPlayData.Stars > existingObject.Stars)
            {
                existingObject.Stars = CurrentLevelPlayData.Stars;
            }

            // The next level is the one whose Order is one higher. If there is none, as after the
            // last level, the current flag stays on this level.
            LevelDTO nextLevelExisting = player.Levels.FirstOrDefault(x => x.Order == existingObject.Order + 1);

            if (nextLevelExisting != null)
            {
                existingObject.IsCurrent = false;

                nextLevelExisting.IsCurrent = true;
                nextLevelExisting.IsUnlocked = true;
            }
        }

        /// <summary>
        /// Looks up the slot by Id in the session's equipment. A missing slot, an empty slot and a
        /// slot in cooldown each broadcast their status without using the item; only the success
        /// event carries the item.
        /// </summary>
        public override void UseItem(String characterId, String slotId)
        {
            EquipmentSlotDTO usedSlot = LobbyAPI.Instance.SessionData.EquipmentSlots.FirstOrDefault(t => t.Id.Equals(slotId));

            if (usedSlot == null)
            {
                EventManager.Broadcast(new TryUseItemEventArgs(null, null, ItemUsageStatus.SlotNotFound, null));
                return;
            }

            if (usedSlot.CurrentItem == null)
            {
                EventManager.Broadcast(new TryUseItemEventArgs(usedSlot, null, ItemUsageStatus.ItemInSlotNotFound, null));
                return;
            }

            EquippedItemDTO currentItem = usedSlot.CurrentItem;

            if (GameController.Instance.Player.IsSlotInCooldown(usedSlot))
            {
                EventManager.Broadcast(new TryUseItemEventArgs(usedSlot, null, ItemUsageStatus.StillInCooldown, null));
            }
            else
            {
                GameController.Instance.Player.UseItem(usedSlot);
                EventManager.Broadcast(new TryUseItemEventArgs(usedSlot, currentItem, ItemUsageStatus.Success, null));
            }
        }

        /// <summary>
        /// Each ReviveCosts entry is the price of one revive, in order. With 3 entries and
        /// TotalRevives 2, one revive is left, and it costs entry 2.
        /// </summary>
        private bool HasRevivesLeft()
        {
            return CurrentLevelPlayData.TotalRevives < CurrentLevelPlayData.ReviveCosts.Count;
        }

        /// <summary>
        /// When no revives remain, the price of the last entry is returned instead of the next one.
        /// </summary>
        public CostInfo GetReviveCost()
        {
            List<CostInfo> reviveCosts = CurrentLevelPlayData.ReviveCosts;

            if (HasRevivesLeft())
            {
                return reviveCosts[CurrentLevelPlayData.TotalRevives];
            }
            else
            {
                return reviveCosts[reviveCosts.Count - 1];
            }
        }

        /// <summary>
        /// Rejects the revive when none are left or the balance is too low. Otherwise it takes the
        /// payment from the session wallet, resets the player's vitals and increments TotalRevives,
        /// which moves GetReviveCost on to the next price.
        /// </summary>
        public void Revive()
        {
            if (HasRevivesLeft() == false)
            {
                EventManager.Broadcast(new ReviveRequestedEventArgs(ReviveRequestStatus.MaxRevivesUsed));
                return;
            }

            CostInfo reviveCost = this.GetReviveCost();

            // Check player balance first
            if (LobbyAPI.Instance.SessionData.Wallet[reviveCost.Currency.ToString()] < reviveCost.Amount)
            {
                EventManager.Broadcast(new ReviveRequestedEventArgs(ReviveRequestStatus.NotEnoughMoney));
                return;
            }

            LobbyAPI.Instance.SessionData.Wallet[reviveCost.Currency.ToString()] -= reviveCost.Amount;

            AttributeManager.ResetVitals(LobbyAPI.Instance.SessionData.Attributes);

            CurrentLevelPlayData.TotalRevives++;

            EventManager.Broadcast(new ReviveRequestedEventArgs(ReviveRequestStatus.Approved));
        }

        /// <summary>
        /// Applies the experience as well as computing it, so it must run only once per kill.
        /// XPMultiplier is a percentage bonus: 40 XP with a multiplier of 25 gives 40 + 10 = 50.
        /// The int cast truncates, so 30 with 15 gives 34.5, which becomes 34.
        /// </summary>
        private float CalculateXPGain(InGamePlayerDTO player, InGameEnemyDTO killedEnemy)
        {
            int xpGain = (int)(killedEnemy.XPGainForKill + (killedEnemy.XPGainForKill * player.XPMultiplier / 100.0f));
            bool levelUp = GameController.Instance.Player.IncreaseExperience(xpGain);

            // A level-up restores the player's vitals and announces the new experience level.
            if (levelUp)
            {
                AttributeManager.ResetVitals(player.Attributes);

                EventManager.Broadcast(new PlayerXpLevelAdvancedEventArgs(player.ExperienceLevel));
            }

            return xpGain;
        }

        /// <summary>
        /// A missing container or one with no items is ignored and stays in the level. Otherwise
        /// the items go straight to CollectedItems when CollectImmediately is set, or to LootItems,
        /// where they wait for LootItemCollected.
        /// </summary>
        public override void LootContainerHit(String characterId, String containerId)
        {
            InGameLootContainerDTO lootContainer = CurrentLevelPlayData.LootContainers.FirstOrDefault(x => x.InstanceId == containerId);

            if (lootContainer == null || lootContainer.ItemInstances == null || lootContainer.ItemInstances.Count <= 0)
                return;

            if (lootContainer.CollectImmediately)
            {
                CurrentLevelPlayData.CollectedItems.AddRange(lootContainer.ItemInstances);
            }
            else
            {
                CurrentLevelPlayData.LootItems.AddRange(lootContainer.ItemInstances);
            }

            // The container is removed so it cannot be looted twice. The event afterwards still
            // reads the removed container object.
            CurrentLevelPlayData.LootContainers.Remove(lootContainer);

            EventManager.Broadcast(new LootContainerHitEventArgs(characterId, lootContainer.LootContainerId, lootContainer.InstanceId, 
                lootContainer.Position, lootContainer.ItemInstances));
        }

        /// <summary>
        /// The item id arrives as text and is matched against each loot item's InstanceId converted
        /// to a string.
        /// </summary>
        public override void LootItemCollected(String characterId, String lootItemId)
        {
            InGameLootItemDTO collectedItem = CurrentLevelPlayData.LootItems.FirstOrDefault(x => x.InstanceId.ToString() == lootItemId);

            if (collectedItem == null) return;

            // The item moves from LootItems to CollectedItems, so a second call with the same id
            // finds nothing and returns.
            CurrentLevelPlayData.CollectedItems.Add(collectedItem);
            CurrentLevelPlayData.LootItems.Remove(collectedItem);

            EventManager.Broadcast(new LootItemCollectedEventArgs(characterId, collectedItem));

            // If it belongs to any category but currency then do not broadcast the coins collect event
            if (collectedItem.Category == ItemCategory.Currency)
            {
                EventManager.Broadcast(new BalanceChangeEventArgs(collectedItem.Currency, collectedItem.AmountToCollect,
                  BalanceChangeType.Credit, RequestStatus.Success));
            }
        }
    }
}
