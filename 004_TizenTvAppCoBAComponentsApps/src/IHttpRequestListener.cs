namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// Told by AppsHttpRequestManager when an app's data or icon changes and when a new list is in.
    /// </summary>
    public interface IHttpRequestListener
    {
        void OnUpdateAppInfo(string storeId);
        void OnUpdate();
        void OnUpdatePreview(string url);
    }

    /// <summary>
    /// A tile that AppsRecommendManager tells when its app's data changes.
    /// </summary>
    public interface IAppUpdate
    {
        void OnUpdateApp();
    }
}
