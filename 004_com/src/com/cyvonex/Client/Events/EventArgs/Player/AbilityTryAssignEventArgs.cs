/*
 * Event reporting an attempt to assign an ability to a slot, carrying the affected slot and the
 * request status.
 */
using com.cyvonex.Shared.DTO.Player;
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class AbilityTryAssignEventArgs : BaseEventArgs
    {
        public AbilityTryAssignEventArgs(AbilitySlotDTO slot, RequestStatus status) 
            : base(HookType.AbilityTryAssign)
        {
            Slot = slot;
            Status = status;
        }

        public AbilitySlotDTO Slot { get; private set; }
        public RequestStatus Status { get; private set; }

    }
}
