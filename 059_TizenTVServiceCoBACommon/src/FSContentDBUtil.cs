using Tizen.TV.Service.ContentService;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Serialises every content database call made through this singleton with one lock, so get and
    /// set never interleave from different threads in this process.
    /// </summary>
    public class FSContentDBUtil : Singleton<FSContentDBUtil>
    {
        private object autolock = new object();

        /// <summary>
        /// Get Preview metadata
        /// </summary>
        /// <param name="packageName">Package name</param>
        /// <returns>Preview metadata</returns>
        public string GetPreviewMetadata(string packageName)
        {
            lock (autolock)
                return ContentDBAPI.GetPreviewMetadata(packageName);
        }

        /// <summary>
        /// Set preview metadata
        /// </summary>
        /// <param name="jsonStr">Preview metadata</param>
        /// <param name="packageName"> A valid package name for the calling application (Optional)</param>
        public bool SetPreviewMetadata(string jsonStr, string packageName)
        {
            lock (autolock)
                return ContentDBAPI.SetPreviewMetadata(jsonStr, packageName);
        }
    }
}
