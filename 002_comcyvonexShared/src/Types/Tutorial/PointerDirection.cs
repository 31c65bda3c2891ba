/*
 * Gives each pointer direction a value in steps of 45, with TopCenter at 0, left sides positive,
 * right sides negative and BottomCenter at 180.
 */
namespace com.cyvonex.Shared.Types.Tutorial {
    public enum PointerDirection {
        TopLeft = 45,
        TopCenter = 0,
        TopRight = -45,
        MiddleLeft = 90,
        MiddleRight = -90,
        BottomLeft = 135,
        BottomCenter = 180,
        BottomRight = -135
    }
}
