using System.Collections.Generic;

namespace com.cyvonex.Shared.RequestResults.GamePlay
{
    /// <summary>
    /// The answer to saving the results of a PvP play: the items collected
    /// </summary>
    public class TryPvPDataSaveResult
    {
        public List<string> CollectedItemIds { get; set; }
        public int StatusCode { get; set; }

        public TryPvPDataSaveResult(List<string> collectedItemIds, ResultCode result)
        {
            CollectedItemIds = collectedItemIds;
            StatusCode = (int)result;
        }
    }
}
