/*
 * Selects the play difficulty, either normal or hard.
 */
namespace com.cyvonex.Shared.Types.GamePlay {
    public enum PlayDifficulty {
        Normal,
        Hard
    }
}
