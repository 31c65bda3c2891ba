namespace com.cyvonex.Client.AssetBundles
{
    /// <summary>
    /// An asynchronous load (a scene or an asset from a bundle): Update advances it and says whether it still runs
    /// </summary>
    public abstract class LoadOperation
    {
        public abstract LoadOperationType OperationType { get; }

        public abstract bool Update();

        public abstract bool IsDone();

        public abstract float GetProgress();
    }
}
