/*
 * Routes named events from the source list and SSO to content providers that registered for them.
 * The constructor fixes the two known event names and hands InitializeSource then InitializeSSO to
 * FSLazyThread as one job, so the ready flags stay false until that job sets them. Register and
 * Unregister change per-event provider lists under lock(listeners). Notify, called from the source
 * and SSO callbacks, snapshots a list under the same lock and delivers outside it.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ContentSharing.Provider;

namespace Tizen.TV.Service.ContentSharing.Event {
    internal partial class EventManager : Singleton<EventManager> {
        private static readonly string EVENT_SOURCE_LIST_CHANGED = "source_list_changed";
        private static readonly string EVENT_SSO_LOGIN_STATE_CHANGED = "sso_login_state_changed";
        public bool SourceServiceReady { get; private set; } = false;
        public bool SsoReady { get; private set; } = false;
        /// <summary>
        /// Maps an event name to its providers in registration order; the list for a name is
        /// created on the first Register for it.
        /// </summary>
        private Dictionary<string, List<IContentProvider>> listeners = null;
        private List<string> knownEventList = null;
        private EventManager() {
            listeners = new Dictionary<string, List<IContentProvider>>();
            knownEventList = new List<string> { EVENT_SOURCE_LIST_CHANGED, EVENT_SSO_LOGIN_STATE_CHANGED };
            FSLazyThread.RegisterJob(new DelegateJob((o) => {
                InitializeSource();
                InitializeSSO();
            }), null);
        }

        public static void Register(string eventType, IContentProvider provider)
        {
            GetInstance()._Register(eventType ,provider);
        }

        public static void Unregister(string eventType, IContentProvider provider)
        {
            GetInstance()._Unregister(eventType, provider);
        }

        private void _Register(string eventType, IContentProvider provider)
        {
            lock (listeners) {
                // Only names in knownEventList are accepted; anything else throws
                // ArgumentException, and registering the same provider twice for one event throws
                // AlreadySetException.
                if (!knownEventList.Contains(eventType)) {
                    throw new ArgumentException("[CoSS] Unkonwn EventType: [" + eventType + "]");
                }

                if (listeners.ContainsKey(eventType)) {
                    if (!listeners[eventType].Contains(provider)) {
                        listeners[eventType].Add(provider);
                    }
                    else {
                        throw new AlreadySetException();
                    }
                }
                else {
                    listeners.Add(eventType, new List<IContentProvider>() { provider });
                }
            }
        }

        private void _Unregister(string eventType, IContentProvider provider)
        {
            lock (listeners) {
                if (!knownEventList.Contains(eventType)) {
                    throw new ArgumentException("[CoSS] Unkonwn EventType: [" + eventType + "]");
                }

                // Unregistering a provider that was never registered does nothing.
                if (listeners.ContainsKey(eventType)) {
                    if (listeners[eventType].Contains(provider)) {
                        listeners[eventType].Remove(provider);
                    }
                }
            }
        }

        private void Notify(string eventType, params object[] param)
        {
            List<IContentProvider> listenerList = new List<IContentProvider>();
            lock (listeners) {
                if (listeners.ContainsKey(eventType)) {
                    // This takes a copy, so a Register or Unregister during delivery does not
                    // alter the list the worker is iterating.
                    listenerList = new List<IContentProvider>(listeners[eventType]);
                }
            }

            // All providers for one event are called in turn inside a single worker task, in
            // registration order; with no listeners the task runs over an empty list.
            FSParallelThread.Task(new WorkerTask((o) => {
                foreach (var provider in listenerList) {
                    provider.NotifyEvent(eventType, param);
                }
                return null;
            }), null ,false, 5000);
        }
    }
}
