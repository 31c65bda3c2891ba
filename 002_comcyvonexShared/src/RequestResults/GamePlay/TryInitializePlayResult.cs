namespace com.cyvonex.Shared.RequestResults.GamePlay
{
    /// <summary>
    /// The answer to a request to play a level
    /// </summary>
    public class TryInitializePlayResult
    {
        public LevelPlayDataDTO LevelData { get; set; }
        public int StatusCode { get; set; }

        public TryInitializePlayResult(LevelPlayDataDTO levelData, ResultCode result)
        {
            LevelData = levelData;
            StatusCode = (int)result;
        }
    }
}
