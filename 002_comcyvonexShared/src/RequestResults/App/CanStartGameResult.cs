namespace com.cyvonex.Shared.RequestResults.App
{
    /// <summary>
    /// Tells if the game can start
    /// </summary>
    public class CanStartGameResult
    {
        public int StatusCode { get; set; }

        public CanStartGameResult(RequestStatus status)
        {
            StatusCode = (int)status;
        }
    }
}
