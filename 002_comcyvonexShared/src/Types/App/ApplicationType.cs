/*
 * Names the application build targets, one member per platform plus the editor.
 */
namespace com.cyvonex.Shared.Types.App {
    public enum ApplicationType {
        SvarogForImvuOnAndroid,
        SvarogForImvuOnWebGL,
        SvarogForImvuOnIOS,
        SvarogForImvuOnStandaloneWindows64,
        SvarogForImvuOnStandaloneMacOSX,
        SvarogForImvuOnUnityEditor
    }
}
