namespace com.cyvonex.Shared.DTO.GamePlay
{
    /// <summary>
    /// Represents a character in the game
    /// </summary>
    public abstract class InGameCharacterDTO : InGameObjectDTO
    {
        /// <summary>
        /// The Health points of the character
        /// </summary>
        public abstract float HP { get; set; }

        /// <summary>
        /// The maximum health points the character can have
        /// </summary>
        public abstract float MaxHP { get; set; }

        /// <summary>
        /// Each character has an id. The CharacterId will be used to identify the character on client side.
        /// </summary>
        public string CharacterId { get; set; }

        /// <summary>
        /// The model prefab name. This is a hint for the client in what and when to load from outside
        /// </summary>
        public string ModelPrefab { get; set; }

        /// <summary>
        /// The attack speed of this character
        /// </summary>
        public abstract float AttackSpeed { get; set; }

        /// <summary>
        /// The opponent slowdown . Only displayed in enemies but can be used for all if such case is apparent
        /// </summary>
        public abstract float OpponentSlowdown { get; set; }

        /// <summary>
        /// Contains the total attack points the character has summed from all non expirable items and more
        /// </summary>
        public abstract float TotalAttackPoints { get; }

        /// <summary>
        /// Contains the total defense points the character has summed from all non expirable items and more
        /// </summary>
        public abstract float TotalDefensePoints { get; }
    }

    /// <summary>
    /// Represents an NPC in the game
    /// </summary>
    public class InGameNeutralDTO : InGameCharacterDTO
    {
        public override float AttackSpeed { get; set; }

        public override float HP { get; set; }

        public override float MaxHP { get; set; }

        public override float OpponentSlowdown { get; set; }

        /// <summary>
        /// Neutral characters do not fight
        /// </summary>
        public override float TotalAttackPoints
        {
            get
            {
                return 0f;
            }
        }

        /// <summary>
        /// Neutral characters do not fight
        /// </summary>
        public override float TotalDefensePoints
        {
            get
            {
                return 0f;
            }
        }
    }
}
