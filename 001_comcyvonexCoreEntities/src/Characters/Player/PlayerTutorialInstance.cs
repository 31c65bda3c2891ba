/*
 * A player's progress on one tutorial: started, completed and skipped flags, with per-step records
 * that repeat the tutorial id.
 */
using System.Collections.Generic;

namespace com.cyvonex.Core.Entities.Characters.Player {
    public class PlayerTutorialInstance {

        public string Id { get; set; }

        public string TutorialId { get; set; }

        public bool IsCompleted { get; set; }

        public bool IsSkipped { get; set; }

        public bool IsStarted { get; set; }

        public List<PlayerTutorialStepInstance> Steps { get; set; }
    }
}
