namespace Tizen.TV.Broadcast.Hybridcast.Thumbnail
{
    /// <summary>
    /// Where the service stores a downloaded image.
    /// </summary>
    public enum DownloadLocation
    {
        LocationUndef = -1,
        Common = 0,
    }

    /// <summary>
    /// The state of a download; the service's other codes pass through unnamed.
    /// </summary>
    public enum DownloadStatus
    {
        DownloadStatusFail = -1,
    }

    /// <summary>
    /// Channel images that the service downloads and keeps on the TV.
    /// </summary>
    public interface IThumbnail
    {
        DownloadStatus RequestDownloadItem(string url, DownloadLocation location, out int itemId, out string filePath);

        DownloadStatus GetDownloadedItem(int id, out string filePath);
    }
}
