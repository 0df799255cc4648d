/*
 * Keeps the registry that routes Bixby actions to IBixbyHandler instances, and manages the
 * lifecycle of the reflected Bixby library. Callers register action IDs with SetAction, and
 * register handlers with RegisterHandler keyed by action ID and item. IDs set before Initialize
 * are queued, then handed to SetBixbyAction once Initialize has loaded the library. The handler
 * dictionary is locked on every access, because lookups also come from BixbyActionHandler when
 * Bixby raises an action.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;
using System.Collections.Concurrent;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public partial class BixbyManager : Singleton<BixbyManager>
    {
        internal class ActionKey
        {
            public string ActionId
            {
                get;
                set;
            }

            public string Item
            {
                get;
                set;
            }

            public ActionKey(string actionId, string item)
            {
                ActionId = actionId;
                Item = item;
            }
        }

        /// <summary>
        /// Gives ActionKey value equality. For example, ("play","movie") hashes as the string
        /// "play|movie", and matches any other key with the same two strings.
        /// </summary>
        private class ActionKeyEqualityComparer : IEqualityComparer<ActionKey>
        {
            public bool Equals(ActionKey x, ActionKey y)
            {
                return x.ActionId == y.ActionId && x.Item == y.Item;
            }

            public int GetHashCode(ActionKey obj)
            {
                string key = obj.ActionId + "|" + obj.Item;
                return key.GetHashCode();
            }
        }

        /// <summary>
        /// Uses the comparer so that a new ActionKey built for each event finds the handler
        /// registered under equal strings.
        /// </summary>
        private Dictionary<ActionKey, IBixbyHandler> bixbyHandler = new Dictionary<ActionKey, IBixbyHandler>(new ActionKeyEqualityComparer());
        /// <summary>
        /// Holds action IDs set before Initialize, so they can be replayed there.
        /// </summary>
        private List<string> actionIdList = new List<string>();
        private bool isInitialized = false;

        private object bixbyObj = null;
        private PropertyInfo Instance = null;
        private PropertyInfo ActionExecutionRequestedEventHandler = null;
        /// <summary>
        /// The library's indexer-backed map from action ID to handler delegate.
        /// </summary>
        private object ExecutionRequestHandlerMap = null;
        private Dictionary<BixbyMethods, MethodInfo> methods = null;

        BixbyManager()
        {
            methods = new Dictionary<BixbyMethods, MethodInfo>();
        }

        /// <summary>
        /// Asks the library to dispose. The Dispose wrapper swallows its own exceptions.
        /// </summary>
        ~BixbyManager()
        {
            Dispose();
            methods = null;
            bixbyObj = null;
        }

        public void Initialize()
        {
            using (CheckTime check = new CheckTime("Initialize Bixby"))
            {
                try
                {
                    // A second call only logs and returns.
                    if (isInitialized == true)
                    {
                        FSLogger.Error("BixbyManager already initialized");
                        return;
                    }

                    LoadBixby();

                    // If a replayed SetBixbyAction throws, the catch below leaves isInitialized
                    // false and actionIdList uncleared.
                    if (actionIdList.Count > 0)
                    {
                        foreach (var actionId in actionIdList)
                        {
                            SetBixbyAction(actionId);
                        }
                        actionIdList.Clear();
                    }

                    isInitialized = true;
                }
                catch (Exception e)
                {
                    FSLogger.Error(e.ToString());
                }
            }
        }

        public void SetAction(string actionId)
        {
            if (string.IsNullOrEmpty(actionId) == true)
            {
                FSLogger.Error("actionId is null or empty");
                return;
            }

            FSLogger.Debug("actionId : " + actionId);

            // Before initialization the ID is only queued.
            if (isInitialized == false)
            {
                actionIdList.Add(actionId);
                FSLogger.Debug("Bixby is not initialized.");
            }
            else
            {
                SetBixbyAction(actionId);
            }
        }

        public void UnsetAction(string actionId)
        {
            if (string.IsNullOrEmpty(actionId) == true)
            {
                FSLogger.Error("actionId is null or empty");
                return;
            }

            // Unlike SetAction, this queues nothing and does not touch actionIdList before
            // initialization.
            if (isInitialized == false)
            {
                FSLogger.Error("Bixby is not initialized.");
                return;
            }

            FSLogger.Debug("actionId : " + actionId);

            UnsetBixbyAction(actionId);
            
        }

        public void RegisterHandler(string actionId, string item, IBixbyHandler handler)
        {

            if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(item))
            {
                FSLogger.Error("actionId: " + actionId);
            }

            ActionKey key = new ActionKey(actionId, item);

            lock (bixbyHandler)
            {
                // The first handler registered for a pair is kept. Later registrations for the
                // same action ID and item are ignored.
                if (bixbyHandler.ContainsKey(key) == false)
                {
                    FSLogger.Debug("RegisterHandler Add, actionID: " + key.ActionId + ", itme: " + key.Item);
                    bixbyHandler.Add(key, handler);
                }
            }
        }

        public void UnregisterHandler(string actionId, string item)
        {
            if (string.IsNullOrEmpty(actionId) || string.IsNullOrEmpty(item))
            {
                FSLogger.Error("actionId: " + actionId);
            }

            ActionKey key = new ActionKey(actionId, item);

            lock (bixbyHandler)
            {
                // Removing a pair that was never registered does nothing.
                if (bixbyHandler.ContainsKey(key) == true)
                {
                    FSLogger.Debug("UnregisterHandler, actionID: " + key.ActionId + ", itme: " + key.Item);
                    bixbyHandler.Remove(key);
                }
            }
        }
    }
}
