/*
 * Event reporting that a step of a tutorial was started.
 */
using com.cyvonex.Shared.DTO.Tutorial;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.Tutorial
{
    public class TutorialStepStartedEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Both values are stored as given, without checking that stepId belongs to the tutorial.
        /// The private setters fix them after construction.
        /// </summary>
        public TutorialStepStartedEventArgs(TutorialDTO tutorial, string stepId)
            : base(HookType.TutorialStepStarted)
        {
            Tutorial = tutorial;
            StepId = stepId;
        }

        public TutorialDTO Tutorial { get; private set; }

        public string StepId { get; private set; }
    }
}
