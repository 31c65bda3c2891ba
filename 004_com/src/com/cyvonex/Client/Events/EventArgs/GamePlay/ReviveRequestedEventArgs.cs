/*
 * Event reporting the status of a revive request, set once at construction.
 */
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.Types.GamePlay;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class ReviveRequestedEventArgs : BaseEventArgs
    {
        public ReviveRequestedEventArgs(ReviveRequestStatus status)
            : base(HookType.ReviveRequested)
        {
            Status = status;
        }

        public ReviveRequestStatus Status { get; private set; }
    }
}
