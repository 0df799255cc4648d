/*
 * Exposes Start and Stop on a singleton, which log an empty debug message and then turn preview
 * synchronization on or off through PreviewManager.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed class PreviewSyncManager : Singleton<PreviewSyncManager>
    {
        public void Start()
        {
            FSLogger.Debug("");
            PreviewManager.EnableSync();
        }

        public void Stop()
        {
            FSLogger.Debug("");
            PreviewManager.DisableSync();
        }
    }
}
