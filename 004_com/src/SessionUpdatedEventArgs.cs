/*
 * Event carrying refreshed session data together with the ids of inventory slots that are new in
 * it.
 */
using com.cyvonex.Client.Events;
using com.cyvonex.Shared.DTO.GamePlay;
using com.cyvonex.Shared.Events;
using System.Collections.Generic;

public class SessionUpdatedEventArgs : BaseEventArgs
{
    public SessionUpdatedEventArgs(InGamePlayerDTO freshSessionData, List<string> newInventorySlotIds)
        : base(HookType.SessionUpdated)
    {
        FreshSessionData = freshSessionData;
        // The list is stored by reference, not copied, so later changes to it are visible to
        // handlers.
        NewInventorySlotIds = newInventorySlotIds;
    }

    public InGamePlayerDTO FreshSessionData { get; private set; }

    public List<string> NewInventorySlotIds { get; private set; }
}
