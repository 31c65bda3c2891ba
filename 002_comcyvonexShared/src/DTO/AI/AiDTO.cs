using System;
using System.Collections.Generic;
using System.Linq;
using com.cyvonex.Shared.Types.AI;

namespace com.cyvonex.Shared.DTO.AI
{
    /// <summary>
    /// Represents an AI object used in the game.
    /// </summary>
    public class AiDTO
    {
        /// <summary>
        /// If this AI object will chase the player
        /// </summary>
        public bool Chase { get; set; }

        /// <summary>
        /// If this AI object will attack the player
        /// </summary>
        public bool Attack { get; set; }

        /// <summary>
        /// If this AI object will follow another object
        /// </summary>
        public bool Follow { get; set; }

        /// <summary>
        /// If this AI object will patrol
        /// </summary>
        public bool Patrol { get; set; }

        /// <summary>
        /// The chase distance in meters - how close this AI object must be to the player in order to chase him/her
        /// </summary>
        public float ChaseDistance { get; set; }

        /// <summary>
        /// The follow distance in meters - how close this AI object must be to the object that it will follow
        /// </summary>
        public float FollowDistance { get; set; }

        /// <summary>
        /// The follow distance to the target
        /// </summary>
        public float FollowDistanceToTarget { get; set; }

        /// <summary>
        /// The field of view angle in degrees
        /// </summary>
        public float FieldOfViewAngle { get; set; }

        /// <summary>
        /// The type of the AI object - See <see cref="AIType"/>
        /// </summary>
        public AIType Type { get; set; }

        /// <summary>
        /// The skill level of the AI character
        /// </summary>
        public AILevel Level { get; set; }

        /// <summary>
        /// If the user will be evaded
        /// </summary>
        public bool Evade { get; set; }

        /// <summary>
        /// How much the user will be evaded - in meters
        /// </summary>
        public float EvadeDistance { get; set; }

        /// <summary>
        /// If the AI object will randomize the attack
        /// </summary>
        public bool RandomizeAttack { get; set; }

        /// <summary>
        /// If RandomizeAttack then how many more attacks will the attacked object get if selected
        /// </summary>
        public int NumberOfAttacks { get; set; }

        /// <summary>
        /// The attacks to be chosen from if RandomizeAttack is true
        /// See <see cref="EnemyAttack"/>
        /// </summary>
        public List<EnemyAttack> AttackList { get; set; }
    }
}
