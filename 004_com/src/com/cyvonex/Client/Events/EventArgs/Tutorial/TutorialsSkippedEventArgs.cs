/*
 * Event reporting that the player skipped the tutorials.
 */
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.Tutorial
{
    public class TutorialsSkippedEventArgs : BaseEventArgs
    {
        public TutorialsSkippedEventArgs()
            : base(HookType.TutorialsSkipped)
        {
        }
    }
}
