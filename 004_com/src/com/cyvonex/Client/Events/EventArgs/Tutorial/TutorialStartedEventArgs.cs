/*
 * Event reporting that a tutorial was started.
 */
using com.cyvonex.Shared.DTO.Tutorial;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.Tutorial
{
    public class TutorialStartedEventArgs : BaseEventArgs
    {
        /// <summary>
        /// The tutorial is stored as given, null included. The private setters fix the reference
        /// once the event is built.
        /// </summary>
        public TutorialStartedEventArgs(TutorialDTO tutorial)
            : base(HookType.TutorialStarted)
        {
            Tutorial = tutorial;
        }

        public TutorialDTO Tutorial { get; private set; }
    }
}
