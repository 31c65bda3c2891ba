/*
 * Event reporting that a tutorial was completed.
 */
using com.cyvonex.Shared.DTO.Tutorial;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.Tutorial
{
    public class TutorialCompletedEventArgs : BaseEventArgs
    {
        /// <summary>
        /// The tutorial is stored as given, null included. The private setters fix the reference
        /// after construction.
        /// </summary>
        public TutorialCompletedEventArgs(TutorialDTO tutorial)
            : base(HookType.TutorialCompleted)
        {
            Tutorial = tutorial;
        }

        public TutorialDTO Tutorial { get; private set; }
    }
}
