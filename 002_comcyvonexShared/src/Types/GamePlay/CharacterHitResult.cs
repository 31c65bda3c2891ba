/*
 * Tells whether a hit on a character dealt damage or killed it.
 */
namespace com.cyvonex.Shared.Types.GamePlay {
    public enum CharacterHitResult {
        Damage,
        Kill
    }
}
