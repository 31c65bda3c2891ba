/*
 * Event reporting a rewards claim: the reward session, the inventory slots it affected, and the
 * request status.
 */
using com.cyvonex.Shared.DTO.Inventory;
using com.cyvonex.Shared.DTO.Rewards;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using System.Collections.Generic;

namespace com.cyvonex.Client.Events.EventArgs.Rewards
{
    public class RewardsClaimedEventArgs : BaseEventArgs
    {
        public RewardsClaimedEventArgs(RewardSessionDTO rewardSession, List<InventorySlotDTO> inventorySlotsAffected, RequestStatus status) 
            : base(HookType.RewardsClaimed)
        {
            RewardSession = rewardSession;
            // The affected-slot list is stored by reference, not copied, so handlers share the
            // caller's list.
            InventorySlotsAffected = inventorySlotsAffected;
            Status = status;
        }

        public RewardSessionDTO RewardSession { get; private set; }

        public List<InventorySlotDTO> InventorySlotsAffected { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
