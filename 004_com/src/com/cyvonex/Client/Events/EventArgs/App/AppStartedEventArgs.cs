/*
 * Event marking that the app has started; it carries only its hook type.
 */
using com.cyvonex.Shared.Events;

namespace com.cyvonex.Client.Events.EventArgs.App
{
    public class AppStartedEventArgs : BaseEventArgs
    {
        public AppStartedEventArgs() : base(HookType.AppStarted)
        {

        }
    }
}
