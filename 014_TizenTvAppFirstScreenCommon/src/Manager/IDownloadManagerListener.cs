/*
 * Receives a download's success flag together with the Url it concerns.
 */
namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public interface IDownloadManagerListener
    {
        void OnDownloadComplete(bool success, DownloadManager.Url url);
    }
}
