/*
 * A player's reward progress: the time of the last reward, the position in the reward cycle, and
 * the reward package instances.
 */
using com.cyvonex.Core.Entities.Rewards;
using System;
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    [Serializable]
    public class PlayerRewardSessionInstance {
        public string Id { get; set; }
        public DateTime LastRewardTime { get; set; }
        public int CurrentRewardCycleIndex { get; set; }
        public List<RewardsPackageInstance> RewardPackages { get; set; }
    }
}
