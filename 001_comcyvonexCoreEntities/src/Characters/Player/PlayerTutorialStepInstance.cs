/*
 * A player's progress on one tutorial step, keyed by tutorial and step ids, with current, started,
 * completed and skipped flags.
 */
namespace com.cyvonex.Core.Entities.Characters.Player {
    public class PlayerTutorialStepInstance {

        public string Id { get; set; }

        public string TutorialId { get; set; }

        public string StepId { get; set; }

        public bool IsCurrent { get; set; }

        public bool IsStarted { get; set; }

        public bool IsCompleted { get; set; }

        public bool IsSkipped { get; set; }
    }
}
