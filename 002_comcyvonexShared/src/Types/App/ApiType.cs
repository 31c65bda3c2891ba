/*
 * Names the two API kinds, lobby and play.
 */
namespace com.cyvonex.Shared.Types.App {
    public enum ApiType {
        Lobby,
        Play
    }
}
