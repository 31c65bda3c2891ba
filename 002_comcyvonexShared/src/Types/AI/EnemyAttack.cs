using System;

namespace com.cyvonex.Shared.Types.AI
{
    /// <summary>
    /// One attack an enemy can choose: how close the player must be, how likely it is, how long it lasts
    /// and how the player reacts to it
    /// </summary>
    [Serializable]
    public class EnemyAttack
    {
        public int AttackIndex { get; set; }
        public AIAttackType Type { get; set; }
        public float TriggerDistance { get; set; }
        public int Probability { get; set; }
        public float AttackTimer { get; set; }
        public bool HitReaction { get; set; }
        public bool Knockback { get; set; }
    }
}
