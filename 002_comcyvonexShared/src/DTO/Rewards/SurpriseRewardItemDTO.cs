using com.cyvonex.Shared.Types.Wallet;

namespace com.cyvonex.Shared.DTO.Rewards
{
    /// <summary>
    /// Holds a Surprise container.
    /// For example if we have a chest to open by the user then this would create an item for this chest
    /// </summary>
    public class SurpriseRewardItemDTO : RewardItemDTO
    { }
}
