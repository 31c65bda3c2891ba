/*
 * Event reporting that a step of a tutorial was completed.
 */
using com.cyvonex.Shared.DTO.Tutorial;
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.Tutorial
{
    public class TutorialStepCompletedEventArgs : BaseEventArgs
    {
        /// <summary>
        /// Both values are stored as given, without checking that stepId belongs to the tutorial.
        /// The private setters fix them after construction.
        /// </summary>
        public TutorialStepCompletedEventArgs(TutorialDTO tutorial, string stepId)
            : base(HookType.TutorialStepCompleted)
        {
            Tutorial = tutorial;
            StepId = stepId;
        }

        public TutorialDTO Tutorial { get; private set; }

        public string StepId { get; private set; }
    }
}
