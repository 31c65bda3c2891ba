/*
 * Names character attributes such as health, mana, attack and rage.
 */
namespace com.cyvonex.Shared.Types.Characters {
    public enum AttributeType {
        HealthMax,
        HealthInGame,
        ManaMax,
        ManaInGame,
        Attack,
        Defense,
        /// <summary>
        /// The explicit 7 leaves 6 unused, and the later members continue from 8 up to
        /// RageDurationGain at 15.
        /// </summary>
        RageDuration = 7,
        RageAttackGain,
        RageDefenseGain,
        GoldMultiplier,
        PotionMultiplier,
        XPMultiplier,
        OpponentSlowdown,
        AttackSpeed,
        RageDurationGain
    }
}
