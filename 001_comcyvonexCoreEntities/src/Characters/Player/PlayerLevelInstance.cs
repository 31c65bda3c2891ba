/*
 * A player's progress on one level, referenced by LevelId: current, unlocked, completed and
 * last-level flags, earned stars and top score; Identifier just returns Id.
 */
namespace com.cyvonex.Core.Entities.Characters.Player {
    public class PlayerLevelInstance {
        public string Identifier {
            get {
                return Id;
            }
        }
        public string Id { get; set; }

        public string LevelId { get; set; }

        public bool IsCurrent { get; set; }

        public bool IsUnlocked { get; set; }

        public bool IsCompleted { get; set; }

        public bool IsLastLevel { get; set; }

        public int Stars { get; set; }

        public float TopScore { get; set; }
    }
}
