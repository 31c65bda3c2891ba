/*
 * Manages per-player login reward sessions, where a session holds one package instance per entry
 * of the configured reward cycle and an index marks how far the player has unlocked.
 * ClaimAllRewards first checks for unclaimed or newly due packages. It then advances or rebuilds
 * the session from the number of whole cycles since the last reward time. Finally it moves the
 * items of every unlocked, unclaimed package into the stash and saves the player. Rebuilding
 * creates fresh item instances whose levels are randomized around the player's level and clamped
 * to each item's level range.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Core.Entities;
using com.cyvonex.Shared;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Utilities.Math;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Core.Entities.Characters.Player;
using com.cyvonex.Core.Entities.Characters;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Server.Core.Db;
using com.cyvonex.Core.Entities.Rewards;
using com.cyvonex.Shared.DTO.Rewards;
using com.cyvonex.Shared.RequestResults.Rewards;

namespace com.cyvonex.Server
{
    public class RewardServer
    {
        private static RewardServer _instance = null;

        private com.cyvonex.Core.Entities.Rewards.RewardServerSettings _settings = null;

        public RewardServer()
        {

        }

        /// <summary>
        /// Creates the shared instance on first access, and every later caller gets the same
        /// object, so the cached Settings are shared by all callers.
        /// </summary>
        public static RewardServer Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new RewardServer();
                }
                return _instance;
            }
        }

        public com.cyvonex.Core.Entities.Rewards.RewardServerSettings Settings
        {
            get
            {
                if (_settings == null)
                {
                    // Loaded once under the key "Default" and kept for the life of the instance,
                    // so later changes to that definition are not picked up.
                    _settings = ServerDatabaseProvider.DefinitionsDb.GetObject<RewardServerSettings>("Default");
                }
                return _settings;
            }
        }

        public void GenerateRewardSessionForNewPlayer(PlayerInstance player)
        {
            // LastRewardTime at DateTime.MinValue makes the first cycle difference very large, so
            // the first claim takes the reset branch of CheckForNewRewards, which unlocks package
            // 0 and sets the time to now.
            player.RewardsSession = new PlayerRewardSessionInstance() { Id = Guid.NewGuid().ToString(), RewardPackages = new List<RewardsPackageInstance>(), LastRewardTime = DateTime.MinValue };

            ResetRewards(player);

            player.RewardsSession.CurrentRewardCycleIndex = -1; //need to reset here, because ResetRewards sets the value to 0
        }

        private bool HasNewOrUnclaimedRewards(PlayerInstance player)
        {
            for (int i = 0; i < player.RewardsSession.RewardPackages.Count; i++)
            {
                // Only packages at or below the current index count as unlocked. With the
                // new-player index of -1 none do, so that case falls through to the elapsed-time
                // check.
                if (!player.RewardsSession.RewardPackages[i].IsClaimed && i <= player.RewardsSession.CurrentRewardCycleIndex)
                {
                    return true;
                }
            }

            int cyclesDiff = CalculateRewardCyclesDiff(player);
            if (cyclesDiff > 0)
            {
                return true;
            }

            return false;
        }

        private int CalculateRewardCyclesDiff(PlayerInstance player)
        {
            // Counts whole cycles, truncated: with RewardCycleHours of 24, 47 hours gives 1 and 48
            // gives 2. Math.Abs makes a last reward time in the future count the same as one in
            // the past.
            return (int)(Math.Abs((DateTime.Now - player.RewardsSession.LastRewardTime).TotalHours) / Settings.RewardCycleHours);
        }

        private void CheckForNewRewards(PlayerInstance player)
        {
            //when we have 1 cycle diff, the next reward cycle starts. When we have 5 cycles diff, the last 4 don't count, because the player wasn't online all these cycles. In this case, we reset to the beginning of a reward cycle
            int cyclesDiff = CalculateRewardCyclesDiff(player);
            switch (cyclesDiff)
            {
                case 0:
                    //nothing to do, same reward cycle
                    break;
                case 1:
                    //next reward cycle is unlocked
                    if (player.RewardsSession.CurrentRewardCycleIndex == Settings.RewardCycle.Count - 1)
                    {
                        // Finishing the last package starts over: with 7 packages, index 6 plus
                        // one due cycle rebuilds every package with new items and sets the index
                        // to 0.
                        ResetRewards(player);
                    }
                    else
                    {
                        player.RewardsSession.CurrentRewardCycleIndex++;
                    }
                    player.RewardsSession.LastRewardTime = DateTime.Now;
                    break;
                // Two or more cycles, such as 50 hours at 24 per cycle, also rebuild from package
                // 0, and any unclaimed packages are discarded with the old list.
                default:
                    //our player hasn't played for 1 cycle. The last cycles don't count for the player.
                    ResetRewards(player);
                    player.RewardsSession.LastRewardTime = DateTime.Now;
                    break;

            }
            

            PlayerServer.Instance.SavePlayer(player);
        }

        public RewardsClaimedResult ClaimAllRewards(string playerId)
        {
            PlayerInstance player = PlayerServer.Instance.GetPlayer(playerId);
            // Returns null without touching the session when no unlocked package is unclaimed and
            // no new cycle is due.
            if(!HasNewOrUnclaimedRewards(player))
            {
                return null;
            }

            // Must run before the loop below, since it may raise the index or replace the packages
            // that the loop reads.
            CheckForNewRewards(player);

            if (player.RewardsSession.RewardPackages == null || player.RewardsSession.RewardPackages.Count <= 0)
            {
                return null;
            }

            List<InventorySlotDTO> changedSlots = new List<InventorySlotDTO>();
            InventorySlot newSlot = null;
            // The index is set to 0 on every rebuild and only raised while below the last package,
            // so it stays within RewardPackages as long as the configured cycle list keeps its
            // length.
            for(int i = 0; i <= player.RewardsSession.CurrentRewardCycleIndex; i++)
            {
                if(player.RewardsSession.RewardPackages[i].IsClaimed)
                {
                    continue;
                }

                foreach (ItemInstance itemInstance in player.RewardsSession.RewardPackages[i].ItemInstances)
                {
                    // Each item is passed with the value 1, and only the slots that the stash call
                    // returns are reported in the result.
                    newSlot = PlayerServer.Instance.SaveItemToPlayerStash(player, itemInstance, 1);
                    if (newSlot != null)
                    {
                        changedSlots.Add(DTOFactory.ToInventorySlotDTO(newSlot));
                    }

                }

                player.RewardsSession.RewardPackages[i].ClaimDate = DateTime.Now;
            }

            // One save covers all stash changes and claim dates of this call.
            PlayerServer.Instance.SavePlayer(player);

            RewardsClaimedResult result = new RewardsClaimedResult(DTOFactory.ToRewardSessionDTO(player.RewardsSession), changedSlots);
            return result;
        }

        public ItemInstance GenerateItemInstance(PlayerInstance player, string itemId)
        {
            AbstractItem item = ItemServer.Instance.GetItem(itemId) as AbstractItem;
            if (item != null)
            {
                return GenerateItemInstance(player, item);
            }
            else
            {
                return null;
            }
        }

        public ItemInstance GenerateItemInstance(string itemId, int targetLevel)
        {
            AbstractItem item = ItemServer.Instance.GetItem(itemId) as AbstractItem;
            if (item != null)
            {
                return GenerateItemInstance(item, targetLevel);
            }
            else
            {
                return null;
            }
        }

        public ItemInstance GenerateItemInstance(PlayerInstance player, AbstractItem item)
        {
            int playerLevel = player.ExperienceLevel;

            int itemLevel = playerLevel;
            if (playerLevel > Settings.PlayerLevelOffset)
            {
                // With offset 3, a level-10 player passes bounds 7 and 14, and the +1 lets level
                // 13 be drawn when the upper bound is exclusive. Players at or below the offset
                // keep their own level, so the lower bound never drops below zero.
                itemLevel = RandomGenerator.Range(playerLevel - Settings.PlayerLevelOffset, playerLevel + Settings.PlayerLevelOffset + 1);
            }

            return GenerateItemInstance(item, itemLevel);
        }

        public ItemInstance GenerateItemInstance(AbstractItem item, int targetLevel)
        {
            int itemLevel = 0;
            // Clamps the target to the item's levels counted from 0: with 5 levels, 8 becomes 4
            // and -2 becomes 0, and an item with no levels always gets level 0.
            int levelsCount = item.GetLevelsCount();
            if (levelsCount > 0)
            {
                levelsCount -= 1;
            }

            itemLevel = targetLevel;
            if (itemLevel > levelsCount)
            {
                itemLevel = levelsCount;
            }
            if (itemLevel < 0)
            {
                itemLevel = 0;
            }

            ItemInstance itemInstance = new ItemInstance()
            {
                Id = Guid.NewGuid().ToString(),
                ItemId = item.Id,
                CurrentLevel = itemLevel
            };

            return itemInstance;
        }

        private void ResetRewards(PlayerInstance player)
        {
            // Rebuilds the list in the same order as Settings.RewardCycle, so a package's position
            // equals its cycle index.
            player.RewardsSession.CurrentRewardCycleIndex = 0;
            player.RewardsSession.RewardPackages.Clear();

            foreach (RewardsPackage package in Settings.RewardCycle)
            {
                RewardsPackageInstance instance = new RewardsPackageInstance();
                instance.ItemInstances = new List<ItemInstance>();

                foreach (string itemId in package.Items ?? new List<string>())
                {
                    // Item ids that the item server doesn't know are skipped, so a package can
                    // hold fewer items than its definition.
                    if (!ItemServer.Instance.ItemExists(itemId))
                    {
                        continue;
                    }
                    // Levels are drawn now, from the player's level at reset time rather than at
                    // claim time.
                    instance.ItemInstances.Add(GenerateItemInstance(player, itemId));
                }

                player.RewardsSession.RewardPackages.Add(instance);
            }
        }
    }
}
