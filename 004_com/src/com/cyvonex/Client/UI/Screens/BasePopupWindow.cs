/*
 * Marks derived windows as popups and returns null for ShowTopMenuBar instead of true or false.
 */
namespace com.cyvonex.Client.UI.Screens
{
    public abstract class BasePopupWindow : BaseWindow
    {
        #region PROPERTIES

        public override bool? ShowTopMenuBar { get { return null; } }
        public override bool IsPopup { get { return true; } }

        #endregion
    }
}
