/*
 * Delivers value changes to listeners registered in Vdb, with one overload each for integer keys,
 * enum string keys and custom string keys. Each overload copies the still-alive listeners under
 * that table's lock. It then calls OnChangeValue on the copy outside the lock, with the calls
 * timed by CheckTime.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class Vdb
    {
        /// <summary>
        /// With no list for the key it returns before building the label or timing. Calling
        /// listeners on a copy lets a callback register or unregister listeners without changing
        /// the list being walked, and leaves the lock free while callbacks run.
        /// </summary>
        void NotifyHandler(IntegerKey key, int value)
        {
            List<IChangeValue> listValue = null;

            lock (listIntHandler)
            {
                if (!listIntHandler.ContainsKey(key))
                    return;

                listValue = new List<IChangeValue>();
                foreach (var item in listIntHandler[key])
                {
                    IChangeValue t = null;
                    // TryGetTarget leaves t null once the listener has been collected. Such
                    // entries are skipped here but removed only by UnregisterListener.
                    item.TryGetTarget(out t);

                    if (t != null)
                        listValue.Add(t);
                }
            }

            using (new CheckTime(string.Format("NotifyHandler:{0}, {1}", key, value)))
            {
                foreach (var item in listValue)
                {
                    item.OnChangeValue(key, value);
                }
            }
        }

        /// <summary>
        /// Same steps as the integer overload, over listeners registered by StringKey.
        /// </summary>
        void NotifyHandler(StringKey key, string value)
        {
            List<IChangeValue> listValue = null;

            lock (listStrHandler)
            {
                if (!listStrHandler.ContainsKey(key))
                    return;

                listValue = new List<IChangeValue>();
                foreach (var item in listStrHandler[key])
                {
                    IChangeValue t = null;
                    item.TryGetTarget(out t);

                    if (t != null)
                        listValue.Add(t);
                }
            }

            using (new CheckTime(string.Format("NotifyHandler:{0}, {1}", key, value)))
            {
                foreach (var item in listValue)
                {
                    item.OnChangeValue(key, value);
                }
            }
        }

        /// <summary>
        /// Same steps over listeners registered by custom string key; value is the object given to
        /// SetCustomKey.
        /// </summary>
        void NotifyHandler(string key, object value)
        {
            List<IChangeValue> listValue = null;

            lock (listStringHandler)
            {
                if (!listStringHandler.ContainsKey(key))
                    return;

                listValue = new List<IChangeValue>();
                foreach (var item in listStringHandler[key])
                {
                    IChangeValue t = null;
                    item.TryGetTarget(out t);

                    if (t != null)
                        listValue.Add(t);
                }
            }

            using (new CheckTime(string.Format("NotifyHandler:{0}, {1}", key, value)))
            {
                foreach (var item in listValue)
                {
                    item.OnChangeValue(key, value);
                }
            }
        }
    }
}
