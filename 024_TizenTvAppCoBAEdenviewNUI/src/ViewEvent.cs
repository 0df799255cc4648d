/*
 * Delivers view events to registered listeners in registration order, with up to two untyped
 * parameters in ViewEventArgs. Dispatch stops at the first listener that returns true.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ViewEventArgs
    {
        internal object param1;
        internal object param2;

        internal ViewEventArgs(object param1, object param2 = null)
        {
            this.param1 = param1;
            this.param2 = param2;
        }
    }

    internal class ViewEventHandler
    {
        private List<IViewListener> listListener = new List<IViewListener>();

        public ViewEventHandler()
        {
        }

        internal void RegisterEvent(IViewListener listener)
        {
            FSLogger.Debug("register - " + listener);
            // A listener registered twice is called twice and needs two unregister calls to
            // remove.
            listListener.Add(listener);
        }

        internal void UnregisterEvent(IViewListener listener)
        {
            if (listListener.Contains(listener))
            {
                FSLogger.Debug("unregister - " + listener);
                listListener.Remove(listener);
            }
        }

        internal bool SendViewEvent(ViewEvent e, object param = null)
        {
            // The single parameter becomes param1; param2 is left null.
            return SendViewEvent(e, new ViewEventArgs(param));
        }

        internal bool SendViewEvent(ViewEvent e, ViewEventArgs args)
        {
            using (new CheckTime($"SendViewEvent: {e}"))
            {
                bool res = false;
                lock (listListener)
                {
                    foreach (IViewListener listener in listListener)
                    {
                        res = listener.OnViewEvent(e, args);
                        // Once a listener returns true, later listeners don't see the event.
                        // Returning here still releases the lock and ends the CheckTime scope.
                        if (res)
                        {
                            return res;
                        }
                    }
                }
                return res;
            }
        }
    }
}
