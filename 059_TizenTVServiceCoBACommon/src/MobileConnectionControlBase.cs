/*
 * Keeps connections keyed by channel name and routes Send to the one registered under the given
 * channel. Subclasses decide how handlers are registered and unregistered.
 */
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
    abstract class MobileConnectionControlBase
    {
        protected Dictionary<string, MobileConnectionBase> dicConnectionList = new Dictionary<string, MobileConnectionBase>();
        public abstract bool RegisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null);
        public abstract bool UnregisterConnectionHandler(IMobileConnectionListner handler, string channelName, string eventName = null);

        public virtual bool Send(string sendData, string channelName, string eventName = null)
        {
            MobileConnectionBase connectionBase = null;
            // The lock covers only the lookup; the connection's Send runs after the lock is
            // released, so sending does not hold the dictionary. An unknown channel is logged and
            // gives false.
            lock (dicConnectionList)
            {
                if (dicConnectionList.ContainsKey(channelName) == false)
                {
                    FSLogger.Error("Don't have [" + channelName + "] connection");
                    return false;
                }

                connectionBase = dicConnectionList[channelName];
            }

            return connectionBase.Send(sendData, eventName);
        }
    }
}
