/*
 * Names level background audio themes numbered from Forest at 1, so 0 names no member.
 */
namespace com.cyvonex.Shared.Types.Levels {
    public enum LevelBackgroundAudio {
        Forest = 1,
        Mountain,
        Dungeon
    }
}
