namespace com.cyvonex.Client.Components
{
    /// <summary>
    /// Kind of a UIStatus message
    /// </summary>
    public enum UIStatusType
    {
        Success,
        Error
    }
}
