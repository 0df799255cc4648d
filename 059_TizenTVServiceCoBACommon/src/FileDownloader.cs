/*
 * Declares the download outcome codes returned by FileDownloader and the interfaces through which
 * completed downloads and removals are reported.
 */
using System.Collections.Concurrent;

namespace Tizen.TV.Service.CoBA.Common {
    public enum DLResult {
        Unknown = 0,
        Success,
        Fail,
        Equal,
        Cancel,
    }
    public interface IDownloadManagerListener{
        void OnDownloadComplete(bool success, DownloadManager.Url url);
    }
    public interface IGlobalHandler{
        void OnDownloadComponet(DownloadManager.Url url, DLResult success);
        void OnRemove(string url);
    }
}
