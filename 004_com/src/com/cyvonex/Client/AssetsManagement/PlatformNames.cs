namespace com.cyvonex.Client.AssetsManagement
{
    /// <summary>
    /// The platform folders of the bundle server (bundles are built per platform)
    /// </summary>
    public enum PlatformNames
    {
        Android
    }
}
