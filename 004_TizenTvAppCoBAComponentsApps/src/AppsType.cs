namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// What changed, as the recent and recommend managers report it to the layers registered for it.
    /// </summary>
    public enum AppsType
    {
        RecentDataUpdate,
        RecommendDataUpdate,
        AppsLayerUpdate,
    }

    /// <summary>
    /// The row an app's data belongs to.
    /// </summary>
    public enum AppsLayerType
    {
        Recent,
        Recommend,
    }
}
