/*
 * Event reporting an attempt to cast an ability. The slot is identified only by its instance id
 * string, not by a slot object, and the event also carries the request status.
 */
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;

namespace com.cyvonex.Client.Events.EventArgs.Player
{
    public class AbilityTryCastEventArgs : BaseEventArgs
    {
        public AbilityTryCastEventArgs(string slotInstanceId, RequestStatus status) 
            : base(HookType.AbilityTryCast)
        {
            SlotInstanceId = slotInstanceId;
            Status = status;
        }

        public string SlotInstanceId { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
