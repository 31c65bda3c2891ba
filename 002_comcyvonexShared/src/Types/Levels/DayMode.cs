/*
 * Selects day or night mode for a level.
 */
namespace com.cyvonex.Shared.Types.Levels {
    public enum DayMode {
        Day,
        Night
    }
}
