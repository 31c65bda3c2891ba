/*
 * Names the attack styles an AI can use.
 */
namespace com.cyvonex.Shared.Types.AI {
    public enum AIAttackType {
        Melee,
        Ranged,
        Spawn,
        Flying
    }
}
