/*
 * Base for a connection that keeps its listeners as weak references, so registering does not keep
 * a listener alive. Subclasses implement Send. AddListener and RemoveListener change the list
 * under a lock on the list itself, log the new count, and return false only when an exception is
 * thrown.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using Tizen.TV.Broadcast.TVService;

namespace Tizen.TV.Service.CoBA.Common
{
    abstract class MobileConnectionBase
    {
        protected List<WeakReference<IMobileConnectionListner>> listConnection = new List<WeakReference<IMobileConnectionListner>>();
        public abstract bool Send(string sendData, string eventName = null);

        /// <summary>
        /// A handler already in the list is not added twice, and the call still returns true. A
        /// collected entry yields a null target, so a null handler counts as already added whenever
        /// such an entry exists.
        /// </summary>
        public bool AddListener(IMobileConnectionListner handler)
        {
            try
            {
                lock (listConnection)
                {
                    bool findFlag = false;

                    foreach (WeakReference<IMobileConnectionListner> item in listConnection)
                    {
                        IMobileConnectionListner target;

                        item.TryGetTarget(out target);

                        if (target == handler)
                        {
                            findFlag = true;
                            break;
                        }

                    }

                    if (!findFlag)
                    {
                        WeakReference<IMobileConnectionListner> newRef = new WeakReference<IMobileConnectionListner>(handler);

                        listConnection.Add(newRef);
                        FSLogger.Debug(String.Format("listConnection.Count: {0}", listConnection.Count));
                    }
                    else
                    {
                        FSLogger.Error("Already added listener");
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            return true;
        }

        public bool RemoveListener(IMobileConnectionListner handler)
        {
            try
            {
                lock (listConnection)
                {
                    // The first pass removes the handler. The second drops entries for which
                    // Ext.Get yields null, so collected listeners are pruned on every removal.
                    listConnection.RemoveAll(item => Ext.Get<IMobileConnectionListner>(item) == handler);
                    listConnection.RemoveAll(item => Ext.Get<IMobileConnectionListner>(item) == null);
                    FSLogger.Debug(String.Format("listConnection.Count: {0}", listConnection.Count));
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
                return false;
            }

            return true;
        }

    }
}
