using System.Collections.Generic;
using com.cyvonex.Shared.DTO.GamePlay;

namespace com.cyvonex.Shared.RequestResults.GamePlay
{
    /// <summary>
    /// The answer to saving the results of a level play: the player as saved and the ids of the inventory slots that changed
    /// </summary>
    public class TryPlayDataSaveResult
    {
        public InGamePlayerDTO UpdatedSession { get; set; }
        public List<string> NewInventorySlots { get; set; }
        public int StatusCode { get; set; }

        public TryPlayDataSaveResult(InGamePlayerDTO updatedSession, List<string> newInventorySlots, ResultCode result)
        {
            UpdatedSession = updatedSession;
            NewInventorySlots = newInventorySlots;
            StatusCode = (int)result;
        }
    }
}
