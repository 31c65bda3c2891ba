/*
 * Event reporting that a window was shown or hidden.
 */
using com.cyvonex.Shared.Events;
using com.cyvonex.Shared.UI;

namespace com.cyvonex.Client.Events.EventArgs.UI
{
    public class WindowAppereanceChangedEventArgs : BaseEventArgs
    {
        /// <summary>
        /// isDisplayed is true when the window appeared and false when it was hidden. Both values
        /// are fixed once the event is built.
        /// </summary>
        public WindowAppereanceChangedEventArgs(WindowType windowType, bool isDisplayed)
            : base(HookType.WindowAppereanceChanged)
        {
            WindowType = windowType;
            IsDisplayed = isDisplayed;
        }

        public WindowType WindowType { get; private set; }

        public bool IsDisplayed { get; private set; }
    }
}
