/*
 * Event describing one hit between characters: who struck whom, the damage dealt, and the hit
 * result, with optional XP, rewards and revive cost.
 */
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.GamePlay;
using com.cyvonex.Shared.Types.Wallet;
using System.Collections.Generic;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class CharacterHitEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Only the first four arguments are required. XP defaults to 0, and rewards and revive
        /// cost default to null, so handlers must allow for missing values.
        /// </summary>
        public CharacterHitEventArgs(string senderId, string receiverId, float damageAmount, 
            CharacterHitResult result, float xpGained = 0, 
            List<InGameLootItemDTO> obtainedRewards = null, CostInfo reviveCost = null)
            : base(HookType.CharacterHit)
        {
            SenderId = senderId;
            ReceiverId = receiverId;
            DamageAmount = damageAmount;
            Result = result;
            XpGained = xpGained;
            ObtainedRewards = obtainedRewards;
            ReviveCost = reviveCost;
        }

        public string SenderId { get; private set; }

        public string ReceiverId { get; private set; }

        public float DamageAmount { get; private set; }

        public CharacterHitResult Result { get; private set; }

        public float XpGained { get; private set; }

        public List<InGameLootItemDTO> ObtainedRewards { get; private set; }

        public CostInfo ReviveCost { get; private set; }
    }
}
