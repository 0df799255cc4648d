/*
 * Broadcasts entity changes to weakly held listeners, first asking whether any of them cancels the
 * change, then reporting that it happened. Element's Menu setter calls CheckPreCondition, skips
 * the assignment on true, and otherwise assigns and calls SetPostCondition.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.BPI
{
    public class EntityObserver : Singleton<EntityObserver>
    {
        /// <summary>
        /// Weak references let subscribed listeners be collected without unsubscribing.
        /// </summary>
        private List<WeakReference<IEntityListenter>> list = new List<WeakReference<IEntityListenter>>();

        public void SubscribeListener(IEntityListenter listener)
        {
            lock (list)
            {
                list.Add(new WeakReference<IEntityListenter>(listener));
            }
        }

        public void UnsubscribeListener(IEntityListenter listener)
        {
            lock (list)
            {
                list.RemoveAll(item => item.Get() == listener);
                // Also prunes entries whose targets were already collected.
                list.RemoveAll(item => item.Get() == null);
            }
        }

        /// <summary>
        /// Snapshots the live targets under the lock so the callbacks run outside it.
        /// </summary>
        private List<IEntityListenter> Listener()
        {
            var l = new List<IEntityListenter>();
            lock (list)
            {
                foreach (var i in list)
                {
                    i.TryGetTarget(out var target);
                    if (target != null)
                    {
                        l.Add(target);
                    }
                }
            }

            return l;
        }

        public bool CheckPreCondition(EntityEventType eventType, object obj)
        {
            FSLogger.Debug(string.Format("CheckPreCondition {0} ID: {1}", eventType, obj.ToString()));

            var ret = false;
            // The non-short-circuit |= asks every listener: answers false, true, false give true,
            // and all three are called.
            Listener().ForEach(s => ret |= s.OnEntityPreCondition(eventType, obj));

            FSLogger.Debug(string.Format("CheckPreCondition {0} ret => {1}", eventType, ret));

            return ret;
        }

        public void SetPostCondition(EntityEventType eventType, object obj)
        {
            FSLogger.Debug(string.Format("SetPostCondition {0} ID: {1}", eventType, obj.ToString()));

            Listener().ForEach(s => s.OnEntityPostCondition(eventType, obj));
        }
    }
}
