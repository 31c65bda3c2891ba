/*
 * Places a tutorial message at the top or the bottom.
 */
namespace com.cyvonex.Shared.Types.Tutorial {
    public enum MessageAlignment {
        Top,
        Bottom
    }
}
