namespace com.cyvonex.Client.Pooling
{
    /// <summary>
    /// The pools of PoolController.Pools, one per kind of pooled object
    /// </summary>
    public enum PoolType
    {
        Enemies,
        Projectiles,
        Abilities,
        SharedEffects,
        LevelSpecificEffects,
        Player,
        UI
    }
}
