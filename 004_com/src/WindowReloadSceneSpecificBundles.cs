/*
 * Popup window that adds nothing to its popup base except its own window type.
 */
using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.UI;

public class WindowReloadSceneSpecificBundles : BasePopupWindow
{
    public override WindowType WindowType
    {
        get
        {
            return WindowType.WindowReloadSceneSpecificBundles;
        }
    }
}
