/*
 * Receives download results with a success flag, and removal notices by URL.
 */
namespace Tizen.Tv.App.FirstScreen.Common.Manager
{
    public interface IGlobalHandler
    {
        void OnDownloadComponet(DownloadManager.Url url, bool success);
        void OnRemove(string url);
    }
}
