/*
 * Selects between the basic and advanced AI levels.
 */
namespace com.cyvonex.Shared.Types.AI {
    public enum AILevel {
        Basic,
        Advanced
    }
}
