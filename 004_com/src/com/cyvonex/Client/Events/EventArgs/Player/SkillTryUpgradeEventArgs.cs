/*
 * Event reporting an attempt to upgrade a skill, with the skill, the currency and amount involved,
 * and the request status. Unlike the ability version, it has no upgrade type.
 */
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;
using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class SkillTryUpgradeEventArgs : BaseEventArgs
    {
        public SkillTryUpgradeEventArgs(SkillDTO skill, Currency currency,
            float amount, RequestStatus status)
            : base(HookType.SkillTryUpgrade)
        {
            Skill = skill;
            Currency = currency;
            Amount = amount;
            Status = status;
        }

        public SkillDTO Skill { get; private set; }

        public Currency Currency { get; private set; }

        public float Amount { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
