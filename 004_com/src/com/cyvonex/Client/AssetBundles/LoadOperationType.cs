namespace com.cyvonex.Client.AssetBundles
{
    /// <summary>
    /// What a LoadOperation loads
    /// </summary>
    public enum LoadOperationType
    {
        LoadLevelOperation,
        LoadAssetOperation
    }
}
