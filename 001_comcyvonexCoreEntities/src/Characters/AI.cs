/*
 * Holds an enemy's behaviour settings as public serializable fields: which actions are enabled,
 * the distances and view angle they use, and the attack list with its count and randomize flag.
 * The class has no logic, so nothing here keeps NumberOfAttacks equal to the number of entries in
 * AttackList.
 */
using System;
using System.Collections.Generic;
using com.cyvonex.Core.Entities.GamePlay;
using com.cyvonex.Core.Entities.Items;
using com.cyvonex.Core.Entities.Characters.Npc;
using com.cyvonex.Shared.Utilities;
using com.cyvonex.Shared.Types.AI;

namespace com.cyvonex.Core.Entities.Characters
{
    [Serializable]
    public class AI
    {        
        public bool Chase;
        public bool Attack;
        public bool Follow;
        public bool Patrol;

        public float ChaseDistance;
        public float FollowDistance;
        public float FollowDistanceToTarget;
        public float FieldOfViewAngle;
        
        public AIType Type;
        public AILevel Level;
        public bool Evade;
        public float EvadeDistance;
        public bool RandomizeAttack;
        public int NumberOfAttacks;
        public List<EnemyAttack> AttackList;
    }
}
