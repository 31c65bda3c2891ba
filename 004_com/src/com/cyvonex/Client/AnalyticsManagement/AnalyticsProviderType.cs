namespace com.cyvonex.Client.AnalyticsManagement
{
    /// <summary>
    /// Analytics backend AnalyticsController creates
    /// </summary>
    public enum AnalyticsProviderType
    {
        GameAnalytics,
        UnityAnalytics
    }
}
