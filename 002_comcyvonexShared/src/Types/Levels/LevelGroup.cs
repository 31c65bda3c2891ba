/*
 * Names level groups numbered 0 to 2, with Unknown last at 3.
 */
namespace com.cyvonex.Shared.Types.Levels {
    public enum LevelGroup {
        Jav = 0,
        Prav,
        Nav,
        Unknown
    }
}
