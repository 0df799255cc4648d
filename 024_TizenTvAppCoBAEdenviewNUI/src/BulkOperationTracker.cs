/*
 * Reference-counts nested bulk operations with one static counter shared by all instances:
 * creating the first tracker turns UI updates off, and disposing the last one turns them back on.
 * It is meant to wrap batch changes in a using block, and IsActive reports whether any tracker is
 * still open.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Track submit data
    /// </summary>
    internal class BulkOperationTracker : global::System.IDisposable
    {
        private readonly ImplNUI implNui;

        public BulkOperationTracker(ImplNUI implNui)
        {
            FSLogger.Debug("BulkOperationTracker begin");
            this.implNui = implNui;
            // E.g. nested trackers A then B: only A's construction disables updates, and updates
            // come back only when both are disposed and the count is 0 again.
            bulkOperationCount++;
            if (bulkOperationCount == 1)
            {
                //View update for bulk operation
                implNui.SetUiUpdateEnabled(false);
            }
        }

        public void Dispose()
        {
            bulkOperationCount--;
            if (bulkOperationCount == 0)
            {
                //View update for bulk operation done
                implNui.SetUiUpdateEnabled(true);
            }
            FSLogger.Debug("BulkOperationTracker end");
        }

        public static bool IsActive()
        {
            return (bulkOperationCount > 0);
        }

        private static int bulkOperationCount = 0;
    }
}
