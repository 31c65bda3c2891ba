/*
 * Window for the PvP mode that supplies its window type and asks for the top menu bar; its Start
 * only calls the base.
 */
namespace com.cyvonex.Client.UI.Screens
{
    using com.cyvonex.Client.Components.Levels;
    using com.cyvonex.Shared.DTO.GamePlay;
    using com.cyvonex.Shared.Types.GamePlay;
    using com.cyvonex.Shared.UI;
    using UnityEngine;

    public class WindowPvP : BaseWindow
    {
        public WindowPvP()
        {
        }

        public override WindowType WindowType
        {
            get
            {
                return WindowType.WindowPvPMode;
            }
        }

        public override bool? ShowTopMenuBar
        {
            get
            {
                return true;
            }
        }

        protected override void Start()
        {
            base.Start();
        }
    }
}
