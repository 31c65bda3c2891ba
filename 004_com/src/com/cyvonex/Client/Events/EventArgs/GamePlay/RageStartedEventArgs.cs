/*
 * Event announcing that rage has started, carrying its duration as a float.
 */
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.GamePlay
{
    public class RageStartedEventArgs : BaseEventArgs
    {
        public RageStartedEventArgs(float duration)
            : base(HookType.RageStarted)
        {
            Duration = duration;
        }

        public float Duration { get; private set; }
    }
}
