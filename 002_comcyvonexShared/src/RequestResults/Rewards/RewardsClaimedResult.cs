using System.Collections.Generic;
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Rewards;

namespace com.cyvonex.Shared.RequestResults.Rewards
{
    /// <summary>
    /// The answer to claiming the rewards: the reward session after the claim and the inventory slots that changed
    /// </summary>
    public class RewardsClaimedResult
    {
        public RewardSessionDTO RewardSession { get; set; }
        public List<InventorySlotDTO> AffectedInventorySlots { get; set; }
        public int StatusCode { get; set; }

        public RewardsClaimedResult(RewardSessionDTO rewardSession, List<InventorySlotDTO> affectedInventorySlots)
        {
            RewardSession = rewardSession;
            AffectedInventorySlots = affectedInventorySlots;
            StatusCode = (int)RequestStatus.Success;
        }
    }
}
