using com.cyvonex.Client.UI.Screens;
using com.cyvonex.Shared.UI;

public class WindowReloadSceneSpecificBundles : BasePopupWindow
{
    public override WindowType WindowType
    {
        get
        {
            return WindowType.RELOAD_SCENE_SPECIFIC_BUNDLES;
        }
    }
}
