/*
 * Event carrying the player's session data once it has loaded. It is declared outside any
 * namespace.
 */
using com.cyvonex.Client.Events;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Events;

public class SessionLoadedEventArgs : BaseEventArgs
{
    public SessionLoadedEventArgs(InGamePlayerDTO sessionData)
        : base(HookType.SessionLoaded)
    {
        SessionData = sessionData;
    }

    public InGamePlayerDTO SessionData { get; private set; }
}
