/*
 * Event reporting the outcome of an attempt to start play: the level's play data together with the
 * request status.
 */
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.RequestResults;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class TryInitializePlayEventArgs : BaseEventArgs
    {
        public TryInitializePlayEventArgs(LevelPlayDataDTO levelData, 
            RequestStatus status)
            : base(HookType.TryInitializePlay)
        {
            LevelData = levelData;
            Status = status;
        }

        public LevelPlayDataDTO LevelData { get; private set; }

        public RequestStatus Status { get; private set; }
    }
}
