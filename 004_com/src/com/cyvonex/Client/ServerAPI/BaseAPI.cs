namespace com.cyvonex.Client.ServerAPI
{
    /// <summary>
    /// Where the client's requests go: the server copy in this process or a remote server
    /// </summary>
    public enum APIMode
    {
        Local,
        Remote
    }

    /// <summary>
    /// Base of the client's APIs: the mode they all run in
    /// </summary>
    public abstract class BaseAPI
    {
        public static APIMode Mode { get; set; }
    }
}
