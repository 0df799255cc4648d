using Tizen.TV.Service.ContentSharing.Common;
using Tizen.TV.Service.ContentSharing.Resolver;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ContentSharing.Provider
{
    internal partial class ContentProviderManager
    {
        /// <summary>
        /// Forwards provider events to every live listener. It iterates without taking the
        /// listenerList lock, so a SetListener call at the same moment can make the enumeration
        /// throw.
        /// </summary>
        public void OnContentProviderChanged(ContentProviderEventArgs e)
        {
            FSLogger.Info("[CoSS] Event:[" + e.EventType.ToString() + "] CPID:[" + e.ID + "]");

            foreach (var listener in listenerList)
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
