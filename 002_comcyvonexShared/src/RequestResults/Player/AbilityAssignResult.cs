using com.cyvonex.Shared.DTO.Player;

namespace com.cyvonex.Shared.RequestResults.Player
{
    /// <summary>
    /// The answer to assigning an ability to a slot
    /// </summary>
    public class AbilityAssignResult
    {
        public AbilitySlotDTO Slot { get; set; }
        public int StatusCode { get; set; }

        public AbilityAssignResult(AbilitySlotDTO slot, int statusCode)
        {
            Slot = slot;
            StatusCode = statusCode;
        }
    }
}
