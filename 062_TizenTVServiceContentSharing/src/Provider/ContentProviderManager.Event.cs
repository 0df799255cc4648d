using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    internal partial class ContentProviderManager
    {
        /// <summary>
        /// Forwards provider events to every live listener. It iterates over a copy taken under the
        /// listenerList lock, so a SetListener call at the same moment does not alter it.
        /// </summary>
        public void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            FSLogger.Info("[CoSS] Event:[" + e.EventType.ToString() + "] CPID:[" + e.ID + "]");

            global::System.WeakReference<IMessageListener>[] listeners;
            lock (this.listenerList)
            {
                listeners = listenerList.ToArray();
            }
            foreach (var listener in listeners)
            {
                listener.TryGetTarget(out IMessageListener l);
                if (l == null)
                {
                    continue;
                }
                l.OnContentProviderChanged(e);
            }
        }
    }

}
