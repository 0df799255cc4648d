using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    /// <summary>
    /// The multi-view app allocator: the virtual screen ("VS&lt;n&gt;") that has the focus in multi
    /// view, and requests to show an app in a screen. Its callers reach it only on a TV that supports
    /// multi view (the feature multiview.apps_support); this TV has none, so no screen has the focus
    /// and a request is refused.
    /// </summary>
    public sealed class AppAllocator
    {
        /// <summary>The focused screen's id, or an empty string when no screen has the focus.</summary>
        public string GetFocusedVSId()
        {
            return string.Empty;
        }

        public void AllocRequest(string appID, string vsID)
        {
            FSLogger.Error("No multi view: [" + appID + "] is not allocated to [" + vsID + "]");
        }
    }
}
