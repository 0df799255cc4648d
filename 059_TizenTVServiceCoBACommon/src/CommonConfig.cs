/*
 * Maps typed bool, int and string setting keys to Vconf store paths, then reads, writes and
 * watches those paths, keeping a per-key value cache and change listeners that are held weakly.
 * The constructor fills the three key maps on pool threads and blocks until all three are done. A
 * read tries the cache first; otherwise it reads the store and caches the result. The first
 * caching of a key also subscribes OnVconfCallBack, so later store changes refresh the cache and
 * reach listeners through FSEventManager. A second set of methods works by raw store path, with no
 * cache, and is routed through OnAdditionalVconfCallBack.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;

namespace Tizen.TV.Service.CoBA.Common
{
    /// <summary>
    /// Each value type has its own set of state: the enum-to-path map, the listener map, the value
    /// cache and the list of keys already subscribed in the store. A key enters the subscribed list
    /// only after Vconf.NotifyKeyChanged returns 0. Both listener registration and cache insertion
    /// check that list under its own lock first, so a common key's path is subscribed at most once,
    /// whichever of the two brings it into use first.
    /// </summary>
    internal sealed class CommonConfig
    {
        /// <summary>
        /// These map enum keys to store paths and stay null until the constructor's tasks fill
        /// them. Any enum value not added there is refused by the matching Get, Set and Register
        /// methods. One path may appear under enum values of different types, as OnVconfCallBack
        /// expects.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, string> commonBoolKey = null;
        private Dictionary<FSConfigAdapter.IntKey, string> commonIntKey = null;
        private Dictionary<FSConfigAdapter.StrKey, string> commonStrKey = null;
        /// <summary>
        /// Each mapped key starts with a null entry here, and null means no listener list exists
        /// yet. The first RegisterConfigXChanged replaces it with a list. Entries are
        /// WeakReferences, so registering does not keep a listener alive; collected listeners are
        /// skipped when notifying and dropped on unregister. Changes to these lists are made under
        /// autolock.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, List<WeakReference<IConfigBoolListener>>> boolKeyNotifier = new Dictionary<FSConfigAdapter.BoolKey, List<WeakReference<IConfigBoolListener>>>();
        private Dictionary<FSConfigAdapter.IntKey, List<WeakReference<IConfigIntListener>>> intKeyNotifier = new Dictionary<FSConfigAdapter.IntKey, List<WeakReference<IConfigIntListener>>>();
        private Dictionary<FSConfigAdapter.StrKey, List<WeakReference<IConfigStrListener>>> strKeyNotifier = new Dictionary<FSConfigAdapter.StrKey, List<WeakReference<IConfigStrListener>>>();

        /// <summary>
        /// Holds the last known value per key. It is filled by a store read, by a successful set,
        /// or by the store change callback. Each cache is locked on its own instance rather than on
        /// autolock, so cache reads and writes never wait on listener list changes.
        /// </summary>
        private Dictionary<FSConfigAdapter.BoolKey, bool> boolKeyCache = new Dictionary<FSConfigAdapter.BoolKey, bool>();
        private Dictionary<FSConfigAdapter.IntKey, int> intKeyCache = new Dictionary<FSConfigAdapter.IntKey, int>();
        private Dictionary<FSConfigAdapter.StrKey, string> strKeyCache = new Dictionary<FSConfigAdapter.StrKey, string>();

        /// <summary>
        /// Lists keys whose store path already has OnVconfCallBack subscribed. The list is checked
        /// and extended under a lock on itself. That lock is always taken inside another one:
        /// autolock when called from registration, or the cache lock when called from UpdateXCache.
        /// No path takes them in the reverse order, and that order must be kept to avoid lock
        /// cycles.
        /// </summary>
        private List<FSConfigAdapter.BoolKey> registeredBoolKey = new List<FSConfigAdapter.BoolKey>();
        private List<FSConfigAdapter.IntKey> registeredIntKey = new List<FSConfigAdapter.IntKey>();
        private List<FSConfigAdapter.StrKey> registeredStrKey = new List<FSConfigAdapter.StrKey>();

        /// <summary>
        /// The constructor's caller supplies this lock object. Any outside code that locks the same
        /// object is therefore serialized with the listener list changes made here.
        /// </summary>
        private object autolock = null;

        /// <summary>
        /// Once the constructor returns, every key map and the seeded notifier entries are
        /// complete, so the Get, Set and Register methods can read the maps without locking. The
        /// three notifier dictionaries are already created by their field initializers before the
        /// tasks start adding to them.
        /// </summary>
        public CommonConfig(object autolock)
        {
            this.autolock = autolock;
            // The semaphore starts at count 0 with a maximum of 5. Each task releases it once, so
            // after the three tasks finish the count has gone from 0 to 3, and each WaitOne below
            // consumes one. The order in which the tasks finish does not matter. A task that stops
            // before reaching its Release leaves one wait that never returns.
            var sem = new Semaphore(0, 5);
            // The three tasks touch disjoint fields: each fills only its own key map and its own
            // notifier map. That is why they can run at once without any lock between them.
            InitializeBoolKey(sem);
            InitializeIntKey(sem);
            InitializeStrKey(sem);
            // Three waits match the three releases; the constructor blocks here until the slowest
            // task is done.
            sem.WaitOne();
            sem.WaitOne();
            sem.WaitOne();
        }

        /// <summary>
        /// Reads from the cache first. It returns false, with value false, for an unmapped key or a
        /// store error. A cache hit returns without touching the store and relies on
        /// OnVconfCallBack having kept the entry current. On a miss the store is read, the value is
        /// cached, and UpdateBoolCache subscribes the key for changes. Example: the first call for
        /// Tts reads the store and gets true, which is cached; the next call returns true from the
        /// cache with no store access.
        /// </summary>
        public bool GetConfigBool(FSConfigAdapter.BoolKey key, out bool value)
        {
            // Setting value first means every false return below hands back false, except a store
            // error, which passes back whatever GetBool wrote.
            value = false;
            if (commonBoolKey.ContainsKey(key) == false)
            {
                FSLogger.Debug("Can't find the commonBoolKey: " + key.ToString());
                return false;
            }

            // The lock covers only the cache lookup; the store read below runs unlocked. Two
            // callers that miss at the same time may both read the store, and UpdateBoolCache then
            // treats the second insert as an overwrite.
            lock (boolKeyCache)
            {
                bool tmpValue;
                if (boolKeyCache.ContainsKey(key) && boolKeyCache.TryGetValue(key, out tmpValue))
                {
                    value = tmpValue;
                    FSLogger.Debug("[Cache] GetConfigBool key: " + key.ToString() + " / value: " + value.ToString());
                    return true;
                }
            }

            // A nonzero status ends the call with false and nothing cached, so the next read goes
            // to the store again.
            int ret = Vconf.GetBool(commonBoolKey[key], out value);
            if (ret != 0)
            {
                FSLogger.Debug("Vconf.GetBool error. ret: " + ret + " /key: " + commonBoolKey[key].ToString());
                return false;
            }
            // Caching also subscribes the path the first time the key is cached, which keeps later
            // cache hits current.
            UpdateBoolCache(key, value);
            FSLogger.Debug("GetConfigBool key: " + commonBoolKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }

        /// <summary>
        /// Writes through to the store and refreshes the cache only when the write succeeds, so a
        /// failed write leaves any cached value untouched. Listeners are not called from here. They
        /// learn of the change only when the store reports it back through OnVconfCallBack, and
        /// only if the key's path is subscribed.
        /// </summary>
        public bool SetConfigBool(FSConfigAdapter.BoolKey key, bool value)
        {
            if (commonBoolKey.ContainsKey(key) == false)
            {
                FSLogger.Debug("Can't find the commonBoolKey: " + key.ToString());
                return false;
            }

            int ret = Vconf.SetBool(commonBoolKey[key], value);
            if (ret != 0)
            {
                FSLogger.Debug("Vconf.SetBool error. ret: " + ret + " /key: " + commonBoolKey[key].ToString());
                return false;
            }
            // A key that is set before it was ever read gets cached and subscribed here, through
            // UpdateBoolCache.
            UpdateBoolCache(key, value);
            FSLogger.Debug("SetConfigBool key: " + commonBoolKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }

        /// <summary>
        /// Adds a weakly held listener for a mapped key. The first registration for the key turns
        /// its null entry into a list and subscribes the store path, unless the cache path already
        /// did; later registrations only append. Registering the same handler twice adds two
        /// entries. The method returns true whether or not the store subscription succeeded; on
        /// failure the key simply stays out of registeredBoolKey.
        /// </summary>
        public bool RegisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler)
        {
            FSLogger.Debug("RegisterConfigBoolChanged key: " + key.ToString());
            // The notifier map holds exactly the keys seeded by InitializeBoolKey, so this check
            // refuses any unmapped key.
            if (boolKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            // autolock makes the null check and the list creation a single step. Without it, two
            // first registrations could each create a list, and one listener would be lost.
            lock (autolock)
            {
                if (boolKeyNotifier[key] == null)
                {
                    lock (registeredBoolKey)
                    {
                        FSLogger.Debug("Register External Package Handler");
                        if (registeredBoolKey.Contains(key) == false)
                        {
                            // OnVconfCallBack is the shared callback for every common key; the
                            // userData pointer is unused, so zero is passed.
                            if (Vconf.NotifyKeyChanged(commonBoolKey[key], OnVconfCallBack, IntPtr.Zero) == 0)
                            {
                                registeredBoolKey.Add(key);
                            }
                        }
                    }
                    // The list is created even when the subscription returned nonzero, so this
                    // method never attempts the subscription for the key again.
                    boolKeyNotifier[key] = new List<WeakReference<IConfigBoolListener>>();
                }
                // Only a weak reference is kept, so the caller must hold the listener itself for
                // it to keep receiving changes.
                boolKeyNotifier[key].Add(new WeakReference<IConfigBoolListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Removes every entry whose target is handler, so a handler added twice is removed
        /// completely. The same step also prunes entries whose listener was collected. The store
        /// subscription stays in place, and OnVconfCallBack keeps updating the cache for the key.
        /// </summary>
        public bool UnregisterConfigBoolChanged(FSConfigAdapter.BoolKey key, IConfigBoolListener handler)
        {
            FSLogger.Debug("UnregisterConfigBoolChanged key: " + key.ToString());
            // A null entry means no listener was ever registered for the key, so there is nothing
            // to remove and the result is false.
            if (boolKeyNotifier[key] == null)
            {
                FSLogger.Debug("boolKeyNotifier already null!!");
                return false;
            }

            if (boolKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                // The == on the listener interface compares references, so only the very object
                // that was registered matches.
                boolKeyNotifier[key].RemoveAll(item => item.Get<IConfigBoolListener>() == handler);
                boolKeyNotifier[key].RemoveAll(item => item.Get<IConfigBoolListener>() == null);
            }
            return true;
        }

        /// <summary>
        /// Follows the same cache-first path as the bool read, with 0 as the value on every false
        /// return. Example: a store read of memory/sysman/hdmi1 with status 0 and value 1 is cached
        /// as 1, and the path gets subscribed.
        /// </summary>
        public bool GetConfigInt(FSConfigAdapter.IntKey key, out int value)
        {
            value = 0;
            if (commonIntKey.ContainsKey(key) == false)
            {
                FSLogger.Debug("Can't find the commonIntKey: " + key.ToString());
                return false;
            }

            // As in the bool read, only this lookup is locked; a concurrent miss ends up as an
            // overwrite in UpdateIntCache.
            lock (intKeyCache)
            {
                int tmpValue;
                if (intKeyCache.ContainsKey(key) && intKeyCache.TryGetValue(key, out tmpValue))
                {
                    value = tmpValue;
                    FSLogger.Debug("[Cache] GetConfigInt key: " + key.ToString() + " / value: " + value.ToString());
                    return true;
                }
            }

            int ret = Vconf.GetInt(commonIntKey[key], out value);
            if (ret != 0)
            {
                FSLogger.Debug("Vconf.GetInt error. ret: " + ret + " /key: " + commonIntKey[key].ToString());
                return false;
            }
            UpdateIntCache(key, value);
            FSLogger.Debug("GetConfigInt key: " + commonIntKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }

        /// <summary>
        /// Follows the same write-through rule as SetConfigBool: the cache changes only after the
        /// store accepts the value, and listeners hear of it only through the store callback.
        /// </summary>
        public bool SetConfigInt(FSConfigAdapter.IntKey key, int value)
        {
            if (commonIntKey.ContainsKey(key) == false)
            {
                FSLogger.Debug("Can't find the commonIntKey: " + key.ToString());
                return false;
            }

            int ret = Vconf.SetInt(commonIntKey[key], value);
            if (ret != 0)
            {
                FSLogger.Debug("Vconf.SetInt error. ret: " + ret + " /key: " + commonIntKey[key].ToString());
                return false;
            }
            UpdateIntCache(key, value);
            FSLogger.Debug("SetConfigInt key: " + commonIntKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }

        /// <summary>
        /// Mirrors RegisterConfigBoolChanged for int keys and shares OnVconfCallBack as the store
        /// callback. The callback tells the types apart by which map holds the changed path.
        /// </summary>
        public bool RegisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler)
        {
            FSLogger.Debug("RegisterConfigIntChanged key: " + key.ToString());
            if (intKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            // The same autolock then registeredIntKey nesting as for bools keeps the list creation
            // atomic and the subscription single.
            lock (autolock)
            {
                if (intKeyNotifier[key] == null)
                {
                    lock (registeredIntKey)
                    {
                        FSLogger.Debug("Register External Package Handler");
                        if (registeredIntKey.Contains(key) == false)
                        {
                            if (Vconf.NotifyKeyChanged(commonIntKey[key], OnVconfCallBack, IntPtr.Zero) == 0)
                            {
                                registeredIntKey.Add(key);
                            }
                        }
                    }
                    intKeyNotifier[key] = new List<WeakReference<IConfigIntListener>>();
                }
                intKeyNotifier[key].Add(new WeakReference<IConfigIntListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Mirrors the bool unregister: it removes every entry for handler plus any collected ones,
        /// and leaves the store subscription in place.
        /// </summary>
        public bool UnregisterConfigIntChanged(FSConfigAdapter.IntKey key, IConfigIntListener handler)
        {
            FSLogger.Debug("UnregisterConfigIntChanged key: " + key.ToString());
            if (intKeyNotifier[key] == null)
            {
                FSLogger.Debug("intKeyNotifier already null!!");
                return false;
            }

            if (intKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                intKeyNotifier[key].RemoveAll(item => item.Get<IConfigIntListener>() == handler);
                intKeyNotifier[key].RemoveAll(item => item.Get<IConfigIntListener>() == null);
            }
            return true;
        }

        /// <summary>
        /// Unlike the bool and int reads, no store status is checked. After the map check the
        /// result is always true, and whatever Vconf.GetString returns is cached as is. An unmapped
        /// key yields false with value "", not null.
        /// </summary>
        public bool GetConfigStr(FSConfigAdapter.StrKey key, out string value)
        {
            value = "";
            if (commonStrKey.ContainsKey(key) == false)
            {
                FSLogger.Debug("Can't find the commonStrKey: " + key.ToString());
                return false;
            }

            lock (strKeyCache)
            {
                string tmpValue;
                if (strKeyCache.ContainsKey(key) && strKeyCache.TryGetValue(key, out tmpValue))
                {
                    value = tmpValue;
                    // MaskValue keeps the Atoken value out of the log. The null-conditional
                    // handles a cached null without throwing.
                    FSLogger.Debug("[Cache] GetConfigStr key: " + key.ToString() + " / value: " + MaskValue(key, value?.ToString()));
                    return true;
                }
            }

            // This is the miss path: the returned string is cached and the key subscribed, so the
            // next read for the key is a cache hit.
            value = Vconf.GetString(commonStrKey[key]);
            UpdateStrCache(key, value);
            FSLogger.Debug("GetConfigStr key: " + commonStrKey[key].ToString() + " / value: " + MaskValue(key, value?.ToString()));
            return true;
        }

        /// <summary>
        /// Uses the same write-through rule as for bool and int. The value is masked for Atoken in
        /// the error log as well.
        /// </summary>
        public bool SetConfigStr(FSConfigAdapter.StrKey key, string value)
        {
            if (commonStrKey.ContainsKey(key) == false)
            {
                FSLogger.Debug("Can't find the commonStrKey: " + key.ToString());
                return false;
            }

            int ret = Vconf.SetString(commonStrKey[key], value);
            if (ret != 0)
            {
                FSLogger.Debug("Vconf.SetString error. ret: " + ret + " /key: " + commonStrKey[key].ToString() + ", value:" + MaskValue(key, value));
                return false;
            }
            UpdateStrCache(key, value);
            FSLogger.Debug("SetConfigStr key: " + commonStrKey[key].ToString() + " / value: " + MaskValue(key, value?.ToString()));
            return true;
        }

        /// <summary>
        /// Uses the same registration flow for string keys, with the same lock nesting and weakly
        /// held listener.
        /// </summary>
        public bool RegisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler)
        {
            FSLogger.Debug("RegisterConfigStrChanged key: " + key.ToString());
            if (strKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            // autolock again keeps the null check, the subscription attempt and the list creation
            // together.
            lock (autolock)
            {
                if (strKeyNotifier[key] == null)
                {
                    lock (registeredStrKey)
                    {
                        FSLogger.Debug("Register External Package Handler");
                        if (registeredStrKey.Contains(key) == false)
                        {
                            if (Vconf.NotifyKeyChanged(commonStrKey[key], OnVconfCallBack, IntPtr.Zero) == 0)
                            {
                                registeredStrKey.Add(key);
                            }
                        }
                    }
                    strKeyNotifier[key] = new List<WeakReference<IConfigStrListener>>();
                }
                strKeyNotifier[key].Add(new WeakReference<IConfigStrListener>(handler));
            }
            return true;
        }

        /// <summary>
        /// Uses the same removal rule as the bool and int unregister: it drops every entry for
        /// handler and every collected listener.
        /// </summary>
        public bool UnregisterConfigStrChanged(FSConfigAdapter.StrKey key, IConfigStrListener handler)
        {
            FSLogger.Debug("UnregisterConfigStrChanged key: " + key.ToString());
            if (strKeyNotifier[key] == null)
            {
                FSLogger.Debug("strKeyNotifier already null!!");
                return false;
            }

            if (strKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            lock (autolock)
            {
                strKeyNotifier[key].RemoveAll(item => item.Get<IConfigStrListener>() == handler);
                strKeyNotifier[key].RemoveAll(item => item.Get<IConfigStrListener>() == null);
            }
            return true;
        }

        /// <summary>
        /// This callback handles every subscribed common key, of whatever type. It reads the
        /// changed path from the node and finds which maps name it. It then refreshes the matching
        /// cache entries and notifies listeners. A path mapped under two types can update two
        /// caches in one call. Any exception, such as one from marshalling, is logged and not
        /// rethrown, so nothing propagates back to the store that invoked the callback.
        /// </summary>
        public void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            FSLogger.Debug("OnVconfCallBack");
            try
            {
                // The node is copied into a managed VconfKeyNode. The key name and, for strings,
                // the value are ANSI C strings reached through its pointer fields. boolValue,
                // intValue and strValue are all read from this one copy, and each branch uses the
                // field that fits its type.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                string changedKey = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.Debug("keyNode name: " + changedKey);
                // Every map that holds the store key is updated: the VOD running key is in the bool
                // and int maps, which read the same value field, and db/system/analog_country in the
                // int and string maps, of which the store's own type, a string or not, picks one.
                bool isStr = commonStrKey.ContainsValue(changedKey) && (!commonIntKey.ContainsValue(changedKey) || Vconf.GetString(changedKey) != null);
                // The bool test does not depend on isStr. First returns the enum key of the first
                // pair whose path matches, so only one enum key per map is refreshed for a given
                // path.
                if (commonBoolKey.ContainsValue(changedKey))
                {
                    FSLogger.Debug("commonBoolKey.ContainsValue");
                    FSConfigAdapter.BoolKey matchKey = commonBoolKey.First(pair => pair.Value == changedKey).Key;
                    FSLogger.Debug("commonBoolKey.matchKey: " + matchKey.ToString());
                    // The cache stores boolValue != 0, and NotifyKeyChanged makes the same
                    // conversion, so a raw 2 counts as true in both places.
                    UpdateBoolCache(matchKey, keyNode.boolValue != 0);
                    NotifyKeyChanged(matchKey, keyNode.boolValue);
                }
                // isStr rules this branch out for a path that is also in the string map. For a
                // path in both the int and string maps, exactly one of the two branches runs.
                if (commonIntKey.ContainsValue(changedKey) && !isStr)
                {
                    FSLogger.Debug("commonIntKey.ContainsValue");
                    FSConfigAdapter.IntKey matchKey = commonIntKey.First(pair => pair.Value == changedKey).Key;
                    FSLogger.Debug("commonIntKey.matchKey: " + matchKey.ToString());
                    UpdateIntCache(matchKey, keyNode.intValue);
                    NotifyKeyChanged(matchKey, keyNode.intValue);
                }
                if (isStr)
                {
                    FSLogger.Debug("commonStrKey.ContainsValue");
                    FSConfigAdapter.StrKey matchKey = commonStrKey.First(pair => pair.Value == changedKey).Key;
                    FSLogger.Debug("commonStrKey.matchKey: " + matchKey.ToString());
                    // strValue is marshalled twice, once for the cache and once for listeners. A
                    // zero pointer gives null in both.
                    UpdateStrCache(matchKey, Marshal.PtrToStringAnsi(keyNode.strValue));
                    NotifyKeyChanged(matchKey, Marshal.PtrToStringAnsi(keyNode.strValue));
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Sends a bool change to the key's live listeners. The early return covers a key that is
        /// subscribed only through the cache, with no registration yet, so its entry is still null.
        /// A snapshot of live targets is then taken under autolock, and each target is called
        /// through FSEventManager.Send after the lock is released. Listener code therefore never
        /// runs while this method holds autolock.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.BoolKey changedKey, int changedValue)
        {
            lock(autolock)
            {
                if (boolKeyNotifier[changedKey] == null)
                {
                    FSLogger.Debug(String.Format("There is no registered notifier. [{0}]", changedKey));
                    return;
                }
            }

            FSLogger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());
            // Any nonzero store value counts as true and 0 counts as false.
            bool newValue = changedValue != 0;

            // Example: if three listeners are registered and one has been collected, the snapshot
            // holds two and two Send calls are made.
            List<IConfigBoolListener> target = new List<IConfigBoolListener>();
            lock (autolock)
            {
                // TryGetTarget yields null for a collected listener. The entry is skipped here but
                // stays in the list until an unregister prunes it.
                foreach (WeakReference<IConfigBoolListener> weakRef in boolKeyNotifier[changedKey])
                {
                    IConfigBoolListener value = null;
                    weakRef.TryGetTarget(out value);
                    if (value != null)
                    {
                        target.Add(value);
                    }
                }
            }

            // The snapshot is walked with no lock held, so a listener that registers or
            // unregisters during delivery changes the stored list, not this copy.
            foreach (IConfigBoolListener item in target)
            {
                // Each listener gets its own Send call with a lambda that captures the item, the
                // key and the value. Because the foreach variable is fresh on every iteration,
                // each lambda keeps its own listener. CheckTime wraps OnChange with a label built
                // from the listener's type name and module.
                FSEventManager.Send((FSEventManager.Object o) => {
                    using (new CheckTime(string.Format("NotifyKeyChanged : {0}/ {1}",
                                                item.GetType().Name,
                                                item.GetType().Module)))
                    {
                        item.OnChange(changedKey, newValue);
                    }
                });
            }
        }

        /// <summary>
        /// This is the int counterpart. It runs the same null check, snapshot and per-listener
        /// Send, and passes the raw int through unchanged.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.IntKey changedKey, int changedValue)
        {
            lock (autolock)
            {
                if (intKeyNotifier[changedKey] == null)
                {
                    FSLogger.Debug(String.Format("There is no registered notifier. [{0}]", changedKey));
                    return;
                }
            }

            FSLogger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());

            List<IConfigIntListener> target = new List<IConfigIntListener>();
            lock (autolock)
            {
                // The snapshot is built under autolock so that it does not race with Register or
                // Unregister changing this list.
                foreach (WeakReference<IConfigIntListener> weakRef in intKeyNotifier[changedKey])
                {
                    IConfigIntListener value = null;
                    weakRef.TryGetTarget(out value);
                    if (value != null)
                    {
                        target.Add(value);
                    }
                }
            }

            foreach (IConfigIntListener item in target)
            {
                FSEventManager.Send((FSEventManager.Object o) => {
                    using (new CheckTime(string.Format("NotifyKeyChanged : {0}/ {1}",
                                                item.GetType().Name,
                                                item.GetType().Module)))
                    {
                        item.OnChange(changedKey, changedValue);
                    }
                });
            }
        }

        /// <summary>
        /// This is the string counterpart. The value is masked for Atoken in the log and handed to
        /// listeners exactly as it was marshalled.
        /// </summary>
        private void NotifyKeyChanged(FSConfigAdapter.StrKey changedKey, string changedValue)
        {
            lock (autolock)
            {
                if (strKeyNotifier[changedKey] == null)
                {
                    FSLogger.Debug(String.Format("There is no registered notifier. [{0}]", changedKey));
                    return;
                }
            }

            FSLogger.Debug("NotifyKeyChanged: changedValue " + MaskValue(changedKey, changedValue?.ToString()));

            List<IConfigStrListener> target = new List<IConfigStrListener>();
            // The same two-phase pattern applies: the list is copied under the lock, and listeners
            // are called outside it.
            lock (autolock)
            {
                foreach (WeakReference<IConfigStrListener> weakRef in strKeyNotifier[changedKey])
                {
                    IConfigStrListener value = null;
                    weakRef.TryGetTarget(out value);
                    if (value != null)
                    {
                        target.Add(value);
                    }
                }
            }

            foreach (IConfigStrListener item in target)
            {
                FSEventManager.Send((FSEventManager.Object o) => {
                    using (new CheckTime(string.Format("NotifyKeyChanged : {0}/ {1}",
                                                item.GetType().Name,
                                                item.GetType().Module)))
                    {
                        item.OnChange(changedKey, changedValue);
                    }
                });
            }
        }

        /// <summary>
        /// Inserts or overwrites a bool cache entry. Insertion is the only point where the cache
        /// subscribes the key's store path, so once the subscription succeeds, a key that was read
        /// or set once is kept current by OnVconfCallBack. If the subscription fails it is not
        /// retried from here, because later calls take the overwrite branch. The Vconf call runs
        /// while the cache lock is held, with registeredBoolKey locked inside it.
        /// </summary>
        private void UpdateBoolCache(FSConfigAdapter.BoolKey changedKey, bool changedValue)
        {
            FSLogger.Debug(String.Format("UpdateBoolCache:: changedKey[{0}] changedValue[{1}]", changedKey, changedValue.ToString()));
            lock (boolKeyCache)
            {
                if (!boolKeyCache.ContainsKey(changedKey))
                {
                    boolKeyCache.Add(changedKey, changedValue);

                    lock (registeredBoolKey)
                    {
                        // Registration may already have subscribed the path; in that case it is
                        // not subscribed a second time.
                        if (!registeredBoolKey.Contains(changedKey))
                        {
                            if (Vconf.NotifyKeyChanged(commonBoolKey[changedKey], OnVconfCallBack, IntPtr.Zero) == 0)
                            {
                                // The key is recorded only when the store returned 0, so a failed
                                // attempt leaves it free for RegisterConfigBoolChanged to try.
                                registeredBoolKey.Add(changedKey);
                            }
                        }
                    }
                }
                else
                {
                    boolKeyCache[changedKey] = changedValue;
                }
            }
        }

        /// <summary>
        /// Uses the same insert-or-overwrite logic and first-insert subscription as
        /// UpdateBoolCache, for int keys. When called from OnVconfCallBack the path is already
        /// subscribed, so an insert there finds the key in registeredIntKey and skips the Vconf
        /// call.
        /// </summary>
        private void UpdateIntCache(FSConfigAdapter.IntKey changedKey, int changedValue)
        {
            FSLogger.Debug(String.Format("UpdateIntCache:: changedKey[{0}] changedValue[{1}]", changedKey, changedValue.ToString()));
            lock (intKeyCache)
            {
                if (!intKeyCache.ContainsKey(changedKey))
                {
                    intKeyCache.Add(changedKey, changedValue);
                    lock (registeredIntKey)
                    {
                        if (!registeredIntKey.Contains(changedKey))
                        {
                            // This runs under both the cache lock and registeredIntKey, in that
                            // order, the same order as in the bool version.
                            if (Vconf.NotifyKeyChanged(commonIntKey[changedKey], OnVconfCallBack, IntPtr.Zero) == 0)
                            {
                                registeredIntKey.Add(changedKey);
                            }
                        }
                    }
                }
                else
                {
                    intKeyCache[changedKey] = changedValue;
                }
            }
        }

        /// <summary>
        /// This is the string version. A null value is stored as is, and the logged value is masked
        /// for Atoken.
        /// </summary>
        private void UpdateStrCache(FSConfigAdapter.StrKey changedKey, string changedValue)
        {
            FSLogger.Debug(String.Format("UpdateStrCache:: changedKey[{0}] changedValue[{1}]", changedKey, MaskValue(changedKey, changedValue?.ToString())));
            lock (strKeyCache)
            {
                if (!strKeyCache.ContainsKey(changedKey))
                {
                    strKeyCache.Add(changedKey, changedValue);
                    lock (registeredStrKey)
                    {
                        if (!registeredStrKey.Contains(changedKey))
                        {
                            // The lock order matches the other two caches: the cache first, then
                            // the registered list.
                            if (Vconf.NotifyKeyChanged(commonStrKey[changedKey], OnVconfCallBack, IntPtr.Zero) == 0)
                            {
                                registeredStrKey.Add(changedKey);
                            }
                        }
                    }
                }
                else
                {
                    strKeyCache[changedKey] = changedValue;
                }
            }
        }

        /// <summary>
        /// Only the Atoken key is masked, always with the same four asterisks whatever the value,
        /// null included. Every other key's value is returned unchanged for logging.
        /// </summary>
        private static string MaskValue(FSConfigAdapter.StrKey key, string value)
        {
            return key == FSConfigAdapter.StrKey.Atoken ? "****" : value;
        }

    #region IAdditionalConfig Interface
        /// <summary>
        /// These listener maps serve the by-path interface and are keyed by raw store path rather
        /// than by enum. Unlike the enum maps they start empty: a path enters on its first
        /// registration. A null entry means the list has not been created yet. No cache backs these
        /// paths, and the notify methods read the lists under autolock.
        /// </summary>
        private Dictionary<String, List<WeakReference<IAdditionalConfigBoolListener>>> additionalBoolKeyNotifier = new Dictionary<String, List<WeakReference<IAdditionalConfigBoolListener>>>();
        private Dictionary<String, List<WeakReference<IAdditionalConfigIntListener>>> additionalIntKeyNotifier = new Dictionary<String, List<WeakReference<IAdditionalConfigIntListener>>>();
        private Dictionary<String, List<WeakReference<IAdditionalConfigStrListener>>> additionalStrKeyNotifier = new Dictionary<String, List<WeakReference<IAdditionalConfigStrListener>>>();

        /// <summary>
        /// Reads the store by path with no key map, no cache and no subscription. It returns false
        /// on a nonzero store status.
        /// </summary>
        public bool GetConfigBool(string key, out bool value)
        {
            FSLogger.Debug("GetConfigBool key: " + key);
            value = false;

            int ret = Vconf.GetBool(key, out value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("Vconf.GetBool error. ret: {0} /key: {1}", ret, key));
                return false;
            }

            FSLogger.Debug(string.Format("GetConfigBool key: {0} / value: {1}", key, value));
            return true;
        }
        /// <summary>
        /// Writes the store by path. Listeners of that path hear of the write only through
        /// OnAdditionalVconfCallBack.
        /// </summary>
        public bool SetConfigBool(string key, bool value)
        {
            FSLogger.Debug(string.Format("SetConfigBool key: {0} / value: {1}", key, value));

            int ret = Vconf.SetBool(key, value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("Vconf.SetBool error. ret: {0} /key: {1}", ret, key));
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first registration for a path adds a null entry, subscribes
        /// OnAdditionalVconfCallBack and then creates the list; later registrations only append. If
        /// the subscription fails, the method returns false and leaves the entry null, so the next
        /// registration for that path tries again. Example: registering A and then B for one path
        /// gives one subscription and a two-entry list.
        /// </summary>
        public bool RegisterConfigBoolChanged(String key, IAdditionalConfigBoolListener handler)
        {
            FSLogger.Debug("RegisterConfigBoolChanged key: " + key);

            if (additionalBoolKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Debug("notifier does not contain key!!");
                additionalBoolKeyNotifier.Add(key, null);
            }

            if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.Debug("Register External Package Handler");
                // A nonzero status returns false before the list is created, which is what allows
                // the retry.
                if (Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero) != 0)
                {
                    FSLogger.Debug("NotifyKeyChanged failed");
                    return false;
                }
                additionalBoolKeyNotifier[key] = new List<WeakReference<IAdditionalConfigBoolListener>>();
            }

            // As with the enum keys, only a weak reference is kept, so the caller must hold the
            // listener.
            additionalBoolKeyNotifier[key].Add(new WeakReference<IAdditionalConfigBoolListener>(handler));

            return true;
        }

        /// <summary>
        /// Returns false for an unknown path or one whose entry is still null. Otherwise it drops
        /// every entry for handler and any collected ones. The list object stays in the map even
        /// when it ends up empty, so a later registration appends to it directly.
        /// </summary>
        public bool UnregisterConfigBoolChanged(String key, IAdditionalConfigBoolListener handler)
        {
            FSLogger.Debug("UnregisterConfigBoolChanged key: " + key);

            if (additionalBoolKeyNotifier.ContainsKey(key) && additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.Debug("additionalBoolKeyNotifier already null!!");
                return false;
            }

            if (additionalBoolKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            // Reference comparison again: only the registered object itself matches.
            additionalBoolKeyNotifier[key].RemoveAll(item => item.Get<IAdditionalConfigBoolListener>() == handler);
            additionalBoolKeyNotifier[key].RemoveAll(item => item.Get<IAdditionalConfigBoolListener>() == null);

            if (additionalBoolKeyNotifier[key] == null)
            {
                FSLogger.Debug("UnregisterConfigBoolChanged External Package Handler");
                Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
            }

            return true;
        }
        /// <summary>
        /// Reads ints by path with the same pattern as the bool read, giving 0 on failure.
        /// </summary>
        public bool GetConfigInt(string key, out int value)
        {
            FSLogger.Debug("GetConfigInt key: " + key);
            value = 0;

            int ret = Vconf.GetInt(key, out value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("Vconf.GetInt error. ret: {0} /key: {1}", ret, key));
                return false;
            }

            FSLogger.Debug(string.Format("GetConfigInt key: {0} / value: {1}", key, value));
            return true;
        }

        /// <summary>
        /// Writes by path with no cache to refresh.
        /// </summary>
        public bool SetConfigInt(string key, int value)
        {
            FSLogger.Debug(string.Format("SetConfigInt key: {0} / value: {1}", key, value));

            int ret = Vconf.SetInt(key, value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("Vconf.SetInt error. ret: {0} /key: {1}", ret, key));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same flow as the bool registration, except that a failed store subscription
        /// is only logged. The list is still created and true is returned, so later registrations
        /// for that path do not attempt the subscription again.
        /// </summary>
        public bool RegisterConfigIntChanged(String key, IAdditionalConfigIntListener handler)
        {
            FSLogger.Debug("RegisterConfigIntChanged key: " + key.ToString());

            if (additionalIntKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Debug("notifier does not contain key!!");
                additionalIntKeyNotifier.Add(key, null);
            }

            if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.Debug("Register External Package Handler");
                if (Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero) != 0)
                {
                    FSLogger.Debug("NotifyKeyChanged failed");
                }
                // Once created, the non-null list makes every later registration skip the
                // subscription block.
                additionalIntKeyNotifier[key] = new List<WeakReference<IAdditionalConfigIntListener>>();
            }

            additionalIntKeyNotifier[key].Add(new WeakReference<IAdditionalConfigIntListener>(handler));

            return true;
        }

        /// <summary>
        /// Uses the same checks and removal rule as the by-path bool unregister.
        /// </summary>
        public bool UnregisterConfigIntChanged(String key, IAdditionalConfigIntListener handler)
        {
            FSLogger.Debug("UnregisterConfigIntChanged key: " + key);

            if (additionalIntKeyNotifier.ContainsKey(key) && additionalIntKeyNotifier[key] == null)
            {
                FSLogger.Debug("additionalIntKeyNotifier already null!!");
                return false;
            }

            if (additionalIntKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            additionalIntKeyNotifier[key].RemoveAll(item => item.Get<IAdditionalConfigIntListener>() == handler);
            additionalIntKeyNotifier[key].RemoveAll(item => item.Get<IAdditionalConfigIntListener>() == null);

            if (additionalIntKeyNotifier[key] == null)
            {
                FSLogger.Debug("UnregisterConfigBoolChanged External Package Handler");
                Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
            }

            return true;
        }
        /// <summary>
        /// No status is checked: the result is always true, and value is whatever Vconf.GetString
        /// returns, replacing the starting "".
        /// </summary>
        public bool GetConfigStr(string key, out string value)
        {
            value = "";

            value = Vconf.GetString(key);
            FSLogger.Debug("GetConfigStr key: " + key + " / value: " + value);
            return true;
        }

        /// <summary>
        /// Logs the value unmasked; by-path keys have no masking rule.
        /// </summary>
        public bool SetConfigStr(string key, string value)
        {
            FSLogger.Debug("SetConfigStr key: " + key + " / value: " + value);

            int ret = Vconf.SetString(key, value);
            if (ret != 0)
            {
                FSLogger.Debug(string.Format("Vconf.SetString error. ret: {0} /key: {1}", ret, key));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows the same flow as the int registration: a failed subscription is logged and the
        /// list is created anyway.
        /// </summary>
        public bool RegisterConfigStrChanged(String key, IAdditionalConfigStrListener handler)
        {
            FSLogger.Debug("RegisterConfigStrChanged key: " + key);

            if (additionalStrKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Debug("notifier does not contain key!!");
                additionalStrKeyNotifier.Add(key, null);
            }

            if (additionalStrKeyNotifier[key] == null)
            {
                FSLogger.Debug("Register External Package Handler");
                if (Vconf.NotifyKeyChanged(key, OnAdditionalVconfCallBack, IntPtr.Zero) != 0)
                {
                    FSLogger.Debug("NotifyKeyChanged failed");
                }
                additionalStrKeyNotifier[key] = new List<WeakReference<IAdditionalConfigStrListener>>();
            }

            additionalStrKeyNotifier[key].Add(new WeakReference<IAdditionalConfigStrListener>(handler));

            return true;
        }

        /// <summary>
        /// Uses the same checks and removal rule as the other by-path unregister methods.
        /// </summary>
        public bool UnregisterConfigStrChanged(String key, IAdditionalConfigStrListener handler)
        {
            FSLogger.Debug("UnregisterConfigStrChanged key: " + key);

            if (additionalStrKeyNotifier.ContainsKey(key) && additionalStrKeyNotifier[key] == null)
            {
                FSLogger.Debug("additionalStrKeyNotifier already null!!");
                return false;
            }

            if (additionalStrKeyNotifier.ContainsKey(key) == false)
            {
                FSLogger.Error("notifier does not contain key!!");
                return false;
            }

            additionalStrKeyNotifier[key].RemoveAll(item => item.Get<IAdditionalConfigStrListener>() == handler);
            additionalStrKeyNotifier[key].RemoveAll(item => item.Get<IAdditionalConfigStrListener>() == null);

            if (additionalStrKeyNotifier[key] == null)
            {
                FSLogger.Debug("UnregisterConfigBoolChanged External Package Handler");
                Vconf.IgnoreKeyChanged(key, OnAdditionalVconfCallBack);
            }

            return true;
        }

        /// <summary>
        /// This callback serves every by-path subscription. The maps are tried in the order bool,
        /// int, string, and only the first one that holds the path is notified, so a path
        /// registered under two types reaches only the earlier type's listeners. Nothing is cached
        /// here. Exceptions are logged and not rethrown.
        /// </summary>
        public void OnAdditionalVconfCallBack(IntPtr node, IntPtr userData)
        {
            FSLogger.Debug("OnAdditionalVconfCallBack");

            try
            {
                // The node layout is the same as in OnVconfCallBack; each branch below reads only
                // the field for its type.
                VconfKeyNode keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                String changedKey = Marshal.PtrToStringAnsi(keyNode.keyname);
                FSLogger.Debug("keyNode name: " + changedKey);
                if (additionalBoolKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.Debug("additionalBoolKeyNotifier.ContainsValue");
                    NotifyBoolKeyChanged(changedKey, keyNode.boolValue);
                }
                else if (additionalIntKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.Debug("additionalIntKeyNotifier.ContainsValue");
                    NotifyIntKeyChanged(changedKey, keyNode.intValue);
                }
                else if (additionalStrKeyNotifier.ContainsKey(changedKey))
                {
                    FSLogger.Debug("additionalStrKeyNotifier.ContainsValue");
                    // The string value is marshalled from the node's pointer; a zero pointer gives
                    // null.
                    NotifyStrKeyChanged(changedKey, Marshal.PtrToStringAnsi(keyNode.strValue));
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Unlike the enum-keyed notifiers, this has no early null check: the callback has already
        /// found the path in the map, and the list is read under autolock. Nonzero counts as true,
        /// and each listener gets its own Send call outside the lock.
        /// </summary>
        private void NotifyBoolKeyChanged(String changedKey, int changedValue)
        {
            FSLogger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());
            bool newValue = changedValue != 0;

            List<IAdditionalConfigBoolListener> target = new List<IAdditionalConfigBoolListener>();
            lock (autolock)
            {
                foreach (WeakReference<IAdditionalConfigBoolListener> weakRef in additionalBoolKeyNotifier[changedKey])
                {
                    IAdditionalConfigBoolListener value = null;
                    weakRef.TryGetTarget(out value);
                    if (value != null)
                    {
                        target.Add(value);
                    }
                }
            }

            foreach (IAdditionalConfigBoolListener item in target)
            {
                // CheckTime wraps each OnChange with a label of the listener's type name and
                // module, as in the enum-keyed notifiers.
                FSEventManager.Send((FSEventManager.Object o) => {
                    using (new CheckTime(string.Format("NotifyKeyChanged : {0}/ {1}",
                                                item.GetType().Name,
                                                item.GetType().Module)))
                    {
                        item.OnChange(changedKey, newValue);
                    }
                });
            }
        }

        /// <summary>
        /// This is the int counterpart of NotifyBoolKeyChanged and passes the raw int through.
        /// </summary>
        private void NotifyIntKeyChanged(String changedKey, int changedValue)
        {
            FSLogger.Debug(string.Format("NotifyKeyChanged: changedValue {0}", changedValue));

            List<IAdditionalConfigIntListener> target = new List<IAdditionalConfigIntListener>();
            lock (autolock)
            {
                foreach (WeakReference<IAdditionalConfigIntListener> weakRef in additionalIntKeyNotifier[changedKey])
                {
                    IAdditionalConfigIntListener value = null;
                    weakRef.TryGetTarget(out value);
                    if (value != null)
                    {
                        target.Add(value);
                    }
                }
            }

            foreach (IAdditionalConfigIntListener item in target)
            {
                FSEventManager.Send((FSEventManager.Object o) => {
                    using (new CheckTime(string.Format("NotifyKeyChanged : {0}/ {1}",
                                                item.GetType().Name,
                                                item.GetType().Module)))
                    {
                        item.OnChange(changedKey, changedValue);
                    }
                });
            }
        }

        /// <summary>
        /// This is the string counterpart, delivering the marshalled string to each live listener.
        /// </summary>
        private void NotifyStrKeyChanged(String changedKey, string changedValue)
        {
            FSLogger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());

            List<IAdditionalConfigStrListener> target = new List<IAdditionalConfigStrListener>();
            lock (autolock)
            {
                foreach (WeakReference<IAdditionalConfigStrListener> weakRef in additionalStrKeyNotifier[changedKey])
                {
                    IAdditionalConfigStrListener value = null;
                    weakRef.TryGetTarget(out value);
                    if (value != null)
                    {
                        target.Add(value);
                    }
                }
            }

            foreach (IAdditionalConfigStrListener item in target)
            {
                FSEventManager.Send((FSEventManager.Object o) => {
                    using (new CheckTime(string.Format("NotifyKeyChanged : {0}/ {1}",
                                                item.GetType().Name,
                                                item.GetType().Module)))
                    {
                        item.OnChange(changedKey, changedValue);
                    }
                });
            }
        }
    #endregion

        /// <summary>
        /// On a pool thread, fills the bool map, seeds a null listener entry for each key, and then
        /// releases the semaphore once. Each enum value may be added only once: Add throws on a
        /// repeat, and the Release after it would then be skipped. Example: BoolKey.Tts maps to
        /// db/setting/accessibility/tts and gets boolKeyNotifier[Tts] = null, which lets
        /// RegisterConfigBoolChanged accept it.
        /// </summary>
        private void InitializeBoolKey(Semaphore sem)
        {
            Task.Run(() =>
            {
                // Because of the null check, a map that already exists is kept as is; only the
                // release below still happens.
                if (commonBoolKey == null)
                {
                    commonBoolKey = new Dictionary<FSConfigAdapter.BoolKey, string>();
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.PartnerRelease, "db/eden/partner_release");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.Tts, "db/setting/accessibility/tts");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.BrowserRecentUpdate, "memory/browser_service/is_browser_recent_updated");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ChannelSearchActivate, "memory/channel-search/channel-search-activate");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.MemoryLack, "memory/preloading/lack_of_memory");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.BtSmartRcConnected, "memory/bluetooth/bt_smart_rc_connected");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AppsPanelSupport, "memory/volt/support_apps_panel");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ModifyChannelInfo, "memory/tv-viewer/modify_channel_info");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ValsalinVodRunning, "memory/org.tizen.ug-mheg/running-valsalin-vod");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AITechEnable, "db/aitech/enable");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.ChannelLock, "db/menu/broadcasting/channel_lock");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.RatingLock, "db/menu/broadcasting/program-rating-lock");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.AutoInitializeDone, "memory/eden/hotel/cloning/auto_initialize_done");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.HotelFactoryMode, "memory/ephotel/hotelmenu/hotelfactorymode");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.KEY_AVAILABLE_PINCODE_RESTRICT, "db/menu/system/available_pincode_restrict");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.PVR_DESTROYED, "memory/pvr/destroyed");
                    commonBoolKey.Add(FSConfigAdapter.BoolKey.SET_TLITE_SYS_INITIALTUNING_COMPLETED, "db/tlite/sys/initial_tuning_completed");
                    // Seeding here defines which keys the register methods accept: their
                    // ContainsKey check fails for any key not listed above.
                    foreach (var item in commonBoolKey)
                    {
                        boolKeyNotifier.Add(item.Key, null);
                    }
                }
                // Release comes after the if, so the constructor is released whether the map was
                // built now or already existed.
                sem.Release();
            });
        }

        /// <summary>
        /// This is the int version of the same fill-and-release task. Paths here may repeat paths
        /// in the other two maps, provided each IntKey appears only once.
        /// </summary>
        private void InitializeIntKey(Semaphore sem)
        {
            Task.Run(() =>
            {
                if (commonIntKey == null)
                {
                    // The map is built in full before the seeding loop, so the notifier map ends
                    // up with exactly these IntKeys.
                    commonIntKey = new Dictionary<FSConfigAdapter.IntKey, string>();
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenState, "memory/volt/firstscreen_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OcmState, "memory/sysman/ocm");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi4, "memory/sysman/hdmi4");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi3, "memory/sysman/hdmi3");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi2, "memory/sysman/hdmi2");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi1, "memory/sysman/hdmi1");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ScheduleManagerState, "memory/schedule-manager/visible_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SleepTimerSaveTime, "memory/menu/system/time/sleeptimer/savetime");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmsrcStatus, "memory/menu/network/screenmirroring/smsrc_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmStatus, "memory/menu/network/screenmirroring/sm_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.HotplugStatus, "memory/mbr/hotplug_auto_detection_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FsWindowId, "memory/firstscreen/windowid");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ExtSpkHandShaking, "memory/externalspeaker/handshaking");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CoreAppStatus, "memory/coreapp_service/status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CurrentSbtLanguage, "memory/coreapp_service/current_subtitle_language");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CurrentAudioLanguage, "memory/coreapp_service/current_audio_language");
                    commonIntKey.Add(FSConfigAdapter.IntKey.BrowserState, "memory/browser_service/browser_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomId, "memory/acm/multiroom-id");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomChange, "memory/acm/multiroom-change");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Country, "db/system/country");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AnalogCountry, "db/system/analog_country");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SsoActivate, "db/sso/activated");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenResetReady, "db/smarthub/reset/firstscreen_reset_ready");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstScreenReset, "db/smarthub/reset/firstscreen");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SdkEmulator, "db/sdk/emulator");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NetflixAccShow, "db/netflix/acc_show_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NumOfVirtualService, "db/mw/number_of_virtualservices");
                    commonIntKey.Add(FSConfigAdapter.IntKey.HighContrast, "db/menu/system/accessibility/highcontrast");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FocusZoom, "db/menu/system/accessibility/focuszoom");
                    commonIntKey.Add(FSConfigAdapter.IntKey.UseMode, "db/menu/support/use_mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleLanguage, "db/menu/subtitle/subtitlelanguage");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleMode, "db/menu/subtitle/subtitlemode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubtitleStatus, "db/menu/subtitle/subtitle");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SoundMirroring, "db/menu/sound/speakersettings/soundmirroring");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubAutoStart, "db/menu/smart_hub/ontvsetting/auto_start");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DefaultDisclaimerAgree, "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PipSource, "db/menu/picture/pip/source");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PipOnOff, "db/menu/picture/pip/onoff");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Caption, "db/menu/caption/caption");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AppBooting, "db/menu/app_booting");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MbrPnpSource, "db/mbr/pnpsource");
                    commonIntKey.Add(FSConfigAdapter.IntKey.RevisedListNum, "db/homedatacontrol/revised_list_number");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DisclaimerRevise, "db/homedatacontrol/disclaimer_revised");
                    commonIntKey.Add(FSConfigAdapter.IntKey.WizardAutoDetectStart, "db/eden/source/auto_detection_wizard_support");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AppDrmInstaller, "db/drm/appdrm_installer");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CisBlock, "db/comss/cisblock");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NeedSetupWizard, "db/boot/need_setup_wizard");
                    commonIntKey.Add(FSConfigAdapter.IntKey.WebAppChanged, "memory/was/app_change");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ValsalinVodRunning, "memory/org.tizen.ug-mheg/running-valsalin-vod");
                    commonIntKey.Add(FSConfigAdapter.IntKey.GuideShow, "memory/epg/guide_show");
                    commonIntKey.Add(FSConfigAdapter.IntKey.NotiCount, "db/notification/noti_count");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SmartHubResetEvent, "memory/volt/smarthub_reset_event");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Sso, "memory/sso/view_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SsoLoginStatus, "memory/sso/login_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AngelConsole, "db/angel_console/mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PmState, "memory/pm/state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SubscalerStatus, "memory/rsc_mng/subscaler_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.LastInputKeyCode, "memory/window_system/pressed_keycode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.GameClassifierEnable, "db/gvc-service/issupport");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MMCurrentPictureSize, "db/video-player-tv/picture_size");
                    commonIntKey.Add(FSConfigAdapter.IntKey.RatingLockDvb, "db/menu/broadcasting/program-rating-lock-dvb");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SupportAtmos, "memory/cec-service/receiver_atmos_support");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IotThingStatus, "memory/iot/thing/thing_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.RotationState, "db/sysman/rotation_state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AodReset, "db/smarthub/reset/aod");
                    commonIntKey.Add(FSConfigAdapter.IntKey.VoiceControlNumber, "memory/voice-app/voice_control_number");
                    commonIntKey.Add(FSConfigAdapter.IntKey.FirstBootAfterOTM, "db/boot/firstboot_after_otm");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi5, "memory/sysman/hdmi5");
                    commonIntKey.Add(FSConfigAdapter.IntKey.Hdmi6, "memory/sysman/hdmi6");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AppSyncState, "memory/was/appsync");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DeletePrivateInfo, "memory/eden/hotel/delete_private_info");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CheckInStatus, "db/htv/customer_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AlarmMode, "db/epmenu/system/Alarm/Mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OntimerManual, "db/menu/system/time/ontimer1/manual");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OntimerId, "db/menu/system/time/ontimer1/timer_id");
                    commonIntKey.Add(FSConfigAdapter.IntKey.KEY_AGREED_DISCLAIMER, "db/homedatacontrol/disclaimer_agreed");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DISCLAIMER_IS_REVISED, "db/homedatacontrol/disclaimer_is_revised");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SETUP_STATE_DS, "db/setup/state_ds");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AUDIO_CENTER_SPK, "db/menu/sound/center_speaker");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AUDIO_OUT_MODE, "db/menu/sound/audio_out_mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AVOC_PICTURE_APC_SET, "db/avoc/picture/apc_set");
                    commonIntKey.Add(FSConfigAdapter.IntKey.AmbProfile_Mode, "db/ambient/profile_mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.BOOTING_SERVICE_STATE, "memory/bootservice/state");
                    commonIntKey.Add(FSConfigAdapter.IntKey.BRIGHTNESS_CONTRAST, "db/menu/picture/brightness_contrast");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CONFIG_INT_ALL_PARENTAL_CONTROL, "db/setappl/parental_control");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CONTAINER_SHOW, "memory/firstscreen/container_show");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CONTENT_INFO, "memory/avoc/content_info");
                    commonIntKey.Add(FSConfigAdapter.IntKey.CURRENT_INPUT_SOURCE, "memory/tvs/current_input_source");
                    commonIntKey.Add(FSConfigAdapter.IntKey.DEBUGPOPUP_COLOR, "db/coba/debugpopup/color");
                    commonIntKey.Add(FSConfigAdapter.IntKey.EVENT_TV_SOUND_OUTPUT_MODE_CHANGED, "memory/sound/output_mode_changed");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MSG_TCON_RESET, "memory/tcon/reset");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MultiRoomPushDirect, "memory/acm/multiroom-push-direct");
                    commonIntKey.Add(FSConfigAdapter.IntKey.HCAST_DXA_ENABLE, "db/hybridcast/dxa_enable");
                    commonIntKey.Add(FSConfigAdapter.IntKey.HDMI_CEC, "db/menu/system/hdmi_cec");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IDLE_BOOT, "memory/boot/idle_boot");
                    commonIntKey.Add(FSConfigAdapter.IntKey.INPUT_SOURCELIST_SETUP_CURRENT_SOURCE_TYPE, "memory/sourcelist/setup_current_source_type");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IS_3D_COLLOBATION_SUPPORTED, "memory/sound/3d_collaboration_supported");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IS_BT_SPEAKER_CONNECTING, "memory/bluetooth/bt_speaker_connecting");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IS_SUPPORT_GO_REMOVE_APP, "db/eden/apps/support_remove_app");
                    commonIntKey.Add(FSConfigAdapter.IntKey.IS_TVTOMOBILE, "memory/multiscreen/tv_to_mobile");
                    commonIntKey.Add(FSConfigAdapter.IntKey.KC_EDENVIEW_VSCMDKEY_NUM, "memory/edenview/vscmdkey_num");
                    commonIntKey.Add(FSConfigAdapter.IntKey.KEY_AUDIO_LANGUAGE_LIST_INT, "memory/coreapp_service/audio_language_list");
                    commonIntKey.Add(FSConfigAdapter.IntKey.KEY_DTV_SOUNDMODE, "db/menu/sound/dtv_soundmode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.KEY_SIGNAL_INFO_INT, "memory/tvs/signal_info");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MENU_FOCUSED_INDEX, "memory/eden/menu_focused_index");
                    commonIntKey.Add(FSConfigAdapter.IntKey.MSO_NUM_OF_SERVICE, "db/mw/mso_number_of_services");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OOBE_START_FLAG, "db/wizard/oobe_start_flag");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OOBE_STATUS, "db/wizard/oobe_ending_status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.OSU_TYPE_MIGRATION, "memory/osu/type_migration");
                    commonIntKey.Add(FSConfigAdapter.IntKey.ScreenMode, "db/menu/picture/pip/screen_mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.PRIVACY_RESET_COUNTER, "db/smarthub/reset/privacy_counter");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SETTING_CAPTION_STATUS, "memory/caption/status");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SI_STANDBY_HOTPLUG_T4, "memory/sysman/standby_hotplug_t4");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SMARTHUB_RESET_COUNT, "db/smarthub/reset/count");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SOURCE_SETTING_FIRST_EXECUTION, "db/eden/source/setting_first_execution");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SYS_CURRENT_DTV_CAPABILITY, "memory/tvs/current_dtv_capability");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SYS_STANDALONE_MODE, "db/system/standalone_mode");
                    commonIntKey.Add(FSConfigAdapter.IntKey.SettingMenuLanguage, "db/menu/system/menu_language_index");
                    commonIntKey.Add(FSConfigAdapter.IntKey.TOAST_MESSAGE, "memory/sound/toast_message");
                    commonIntKey.Add(FSConfigAdapter.IntKey.USAGE_PICTURE_MODE_ECO_SETTING, "db/menu/picture/eco_setting");
                    commonIntKey.Add(FSConfigAdapter.IntKey.USAGE_SCREEN_OFF, "memory/picture/screen_off");
                    commonIntKey.Add(FSConfigAdapter.IntKey.VCONF_KEY_TV_ON_OFF_FLAG, "memory/sysman/tv_on_off_flag");
                    commonIntKey.Add(FSConfigAdapter.IntKey.WiredStatus, "memory/network/wired_status");
                    // As for bools, this makes the listed IntKeys, and only those, registrable for
                    // change listeners.
                    foreach (var item in commonIntKey)
                    {
                        intKeyNotifier.Add(item.Key, null);
                    }
                }
                // Second of the three releases the constructor waits for; the order among the
                // three tasks is not fixed.
                sem.Release();
            });
        }

        /// <summary>
        /// This is the string version of the fill-and-release task. Each StrKey appears once, and
        /// AnalogCountry shares its path with IntKey.AnalogCountry.
        /// </summary>
        private void InitializeStrKey(Semaphore sem)
        {
            Task.Run(() =>
            {
                if (commonStrKey == null)
                {
                    commonStrKey = new Dictionary<FSConfigAdapter.StrKey, string>();
                    commonStrKey.Add(FSConfigAdapter.StrKey.YoutubeUrl, "rtc/memory/FSWebApp/9Ur5IzDKqV.TizenYouTube_URL");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MostRecentFg, "memory/wrt/most_recent_foreground");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastServiceAppResume, "memory/volt/last_service_app_resume");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WizardMode, "memory/wizard/wizard_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ReceiverDevice, "memory/volume-setting/receiver-device");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BtDevice, "memory/volume-setting/bt-device");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastServiceAppBooting, "memory/volt/last_service_app_booting");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastService, "memory/volt/last_service");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TvviewerStatus, "memory/tv-viewer/viewer_state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CurrentSource, "memory/eden/source/current_source");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SourceType, "memory/tvs/sourcetype");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AtokenState, "db/volt/rest/atoken_state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MakeYourSmartHub, "db/volt/make_your_smarthub");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AnalogCountry, "db/system/analog_country");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi4DetectState, "db/source-service/detection_state_HDMI4");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi3DetectState, "db/source-service/detection_state_HDMI3");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi2DetectState, "db/source-service/detection_state_HDMI2");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi1DetectState, "db/source-service/detection_state_HDMI1");
                    commonStrKey.Add(FSConfigAdapter.StrKey.OnTvSupport, "db/ontv/support_setting");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MsoConfig, "db/mw/mso_config");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SelectedMvpd, "db/mvpd_list/selected_mvpd");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LineupId, "db/mvpd_list/LineupID");
                    commonStrKey.Add(FSConfigAdapter.StrKey.IpControl, "db/mvpd_list/is_ipcontrol");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SmarthubVersion, "db/volt/smarthub_version");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MenuLanguage, "db/menu_widget/language");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SleepTimerTime, "db/menu/system/time/sleeptimer/time_t");
                    commonStrKey.Add(FSConfigAdapter.StrKey.OnTimerTime, "db/menu/system/time/ontimer1/external");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PnpMsoName, "db/mbr/pnpmsoname");
                    commonStrKey.Add(FSConfigAdapter.StrKey.RevisedList, "db/homedatacontrol/revised_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.HdmiEditState, "db/eden/source/hdmi_edit_state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LauncherList, "db/eden/launcher/list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastUsedLiveTv, "db/eden/last_used_livetv");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ModelId, "db/comss/modelid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.InfoLinkVersion, "db/comss/infolinkversion");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Duid, "db/comss/duid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CountryCode, "db/comss/countrycode");
                    // MaskValue hides this key's value, so it does not appear in the enum-keyed
                    // log lines of this class.
                    commonStrKey.Add(FSConfigAdapter.StrKey.Atoken, "db/comss/atoken");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BrowserRecent, "db/browser_service/browser_recent");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BrowserDeletedRecentInfo, "db/coba/browser/deleted_recent_info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AdMoniker, "db/adagent/ad-moniker");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DevelopeIp, "db/sdk/develop/ip");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SupportAutoDetect, "db/device-detector-service/spd_aksv_2");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DisclaimerAgree, "db/homedatacontrol/disclaimeragrees");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BtMessage, "memory/org.tizen.btapp/btapp_message");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AppInstall, "memory/was/app_install");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AppUnInstall, "memory/was/app_uninstall");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FirstScreenType, "db/first_screen/type");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AppRecentChanged, "memory/eden/apps/apps_recent_changed");
                    commonStrKey.Add(FSConfigAdapter.StrKey.KindOfTVPlus, "db/mw/kind-of-tvplus");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MusicInfo, "db/music_service/info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SpeakerID, "db/voice_engine/speaker_ID");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TvPlusCaller, "memory/applications/setservice_caller");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FirstScreenStatus, "db/daldatra/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenState, "db/wallscreen/state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenSwitchMode, "db/wallscreen/switch_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WallScreenDim, "db/wallscreen/dim");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TizenApiPath, "db/dotnet-tv/tizen_api_path");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MMPictureSizeList, "memory/video-player/supported_picture_size_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MMPictureSizeControl, "memory/video-player/picture_size_control");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MMPlayerStatus, "memory/video-player/player_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PortlandStatus, "db/portland/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.IotSigninInfo, "memory/iot/thing/signin_info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AutoConnectMobileList, "db/btapp/auto_connect_mobile_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.VoiceControlAction, "memory/voice-app/voice_control_action");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AssistantAppID, "db/multi-assistant/default_assistant_appid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MultiScreenInfo, "memory/multiscreen/info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MultiScreenStateInfo, "memory/multiscreen/state");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenShowStatus, "memory/eden/show_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi5DetectState, "db/source-service/detection_state_HDMI5");
                    commonStrKey.Add(FSConfigAdapter.StrKey.Hdmi6DetectState, "db/source-service/detection_state_HDMI6");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ServiceProviderInfo, "db/ontv/menu_entry_support");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenOnSelect, "memory/boot/dyboost/eden_onselect");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EdenOnFocus, "memory/boot/dyboost/eden_onfocus");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CloneResult, "db/eden/hotel/cloning/result");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ACCELERATOR_APP, "db/eden/accelerator_app");
                    commonStrKey.Add(FSConfigAdapter.StrKey.AOD_CALLBACK_STATUS, "memory/aod/callback_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.BNR_SERVER_URL, "db/bnr/server_url");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CHANNELTEMPLATE_MODE_CURRENT_CHANNEL, "memory/channeltemplate/current_channel");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LIVETV_MODE_CURRENT_CHANNEL, "memory/livetv/current_channel");
                    commonStrKey.Add(FSConfigAdapter.StrKey.RECENTLY_LIVETV_MODE, "memory/livetv/recently_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CHANNEL_CH_UPDATE_INFO, "memory/channel/ch_update_info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CLOCK_OPTION, "db/clock/option");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MA_TM_MODELCODE, "db/comss/modelcode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.COMMON_SETTING_CONFIG_FILE_PATH, "db/coba/common_setting_config_file_path");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CONFIG_KEY_EXT011_EXTERNALDIR, "db/eden/ext011/external_dir");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CONNECTED_STB_DEVICE_NAME, "memory/mbr/connected_stb_device_name");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CSCONFIG_NAME_AUTADAPTIVECAREINFO, "db/mw/autoadaptive_care_info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.CURRENT_FOCUSED_COMP, "memory/eden/current_focused_comp");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DEBUGPOPUP_COLOR_KEY_NAME, "db/coba/debugpopup/key_name");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DEFAULT_BROWSER_COMPONENT_ID, "db/eden/default_browser_component_id");
                    commonStrKey.Add(FSConfigAdapter.StrKey.DTV_PLAYING_CHANNEL, "memory/tv-viewer/playing_channel");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EDENVIEW_START_TRIGGER_EVENT, "db/edenview/start_trigger_event");
                    commonStrKey.Add(FSConfigAdapter.StrKey.EDEN_SWITCH_STATUS, "memory/eden/switch_status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FACTORY_MODE, "memory/factory/mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FALLBACK_LANGUAGE, "db/menu_widget/fallback_language");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FS_KEY_BRAND_STB_COMMAND_STR, "db/mbr/brand_stb_command");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FS_KEY_BRAND_STB2_COMMAND_STR, "db/mbr/brand_stb2_command");
                    commonStrKey.Add(FSConfigAdapter.StrKey.FS_QA_HIDE_BOTTOM_SHADOW_ANIMATION, "db/eden/qa/hide_bottom_shadow_animation");
                    commonStrKey.Add(FSConfigAdapter.StrKey.HCAST_DXA_SERVER_URL, "db/hybridcast/dxa_server_url");
                    commonStrKey.Add(FSConfigAdapter.StrKey.HDMI_ENHANCED_FORMAT, "db/menu/external/hdmi_enhanced_format");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SETTING_ALL_MENU_SOURCE_HDMI, "memory/menu/source_hdmi");
                    commonStrKey.Add(FSConfigAdapter.StrKey.INPUT_SOURCELIST_SETUP_STB_NAME, "memory/sourcelist/setup_stb_name");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LAST_ORIGINATOR_ID, "memory/tvs/last_originator_id");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LAUNCHED_APP, "memory/eden/launched_app");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LAUNCHER_UI, "db/eden/launcher_ui");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LOADING_UI_INSTALL_COMPLETE, "memory/was/loading_ui_install_complete");
                    commonStrKey.Add(FSConfigAdapter.StrKey.LastViewType, "memory/edenview/last_view_type");
                    commonStrKey.Add(FSConfigAdapter.StrKey.ME_STATUS, "memory/me/status");
                    commonStrKey.Add(FSConfigAdapter.StrKey.MULTIVIEW_INFO, "memory/multiview/info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.NSP_NOTI_ITEM_QUEUE, "memory/nsp/noti_item_queue");
                    commonStrKey.Add(FSConfigAdapter.StrKey.OUID, "db/comss/ouid");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_PKG_NAME, "memory/tvplus/installed_pkg_name");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PAN_USR_TVPLUS_INSTALLED_TPK_NAME, "memory/tvplus/installed_tpk_name");
                    commonStrKey.Add(FSConfigAdapter.StrKey.WIZARD_COMPLETE_MODE, "memory/wizard/wizard_complete_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.PREINSTALLED_APPS_LIST, "db/eden/preinstalled_apps_list");
                    commonStrKey.Add(FSConfigAdapter.StrKey.REGIONAL_MVPD_ID, "db/mvpd_list/regional_mvpd_id");
                    commonStrKey.Add(FSConfigAdapter.StrKey.REMOTE_TYPE, "memory/bluetooth/remote_type");
                    commonStrKey.Add(FSConfigAdapter.StrKey.REMOTE_VERSION, "memory/bluetooth/remote_version");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SETTING_OUTPUT_AVAIL_VOLUME_OPERATION, "memory/sound/output_avail_volume_operation");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SOURCE_CHANGED_BY, "memory/tvs/source_changed_by");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SOURCE_SETTING_MODE, "memory/eden/source/setting_mode");
                    commonStrKey.Add(FSConfigAdapter.StrKey.STARTUP_MSO_INFO, "db/mw/startup_mso_info");
                    commonStrKey.Add(FSConfigAdapter.StrKey.STR_ADDED_WEBAPP_ID, "memory/was/added_webapp_id");
                    commonStrKey.Add(FSConfigAdapter.StrKey.STR_APP_LIST_CHANGE, "memory/was/app_list_change");
                    commonStrKey.Add(FSConfigAdapter.StrKey.SYS_VISIBLE_CUSTOMIZED_BRANDNAME_FOR_TV_SLASH_STB, "memory/sourcelist/customized_brandname");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TIMESHIFT_PATH, "db/pvr/timeshift_path");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TVPLUS_CHANNEL_CHANGER_SHOW, "memory/tvplus/channel_changer_show");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TVPLUS_INSTALLED_KEYWORD, "memory/tvplus/installed_keyword");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TVPLUS_UNINSTALLED_KEYWORD, "memory/tvplus/uninstalled_keyword");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TVPLUS_LIVE_LAST_EXPOSED_EDEN_APP_TYPE, "db/tvplus/live_last_exposed_eden_app_type");
                    commonStrKey.Add(FSConfigAdapter.StrKey.TVPLUS_READY, "memory/tvplus/ready");
                    commonStrKey.Add(FSConfigAdapter.StrKey.VCONFKEY_AMBIENTD_CONFIG, "db/ambientd/config");
                    commonStrKey.Add(FSConfigAdapter.StrKey.XML_STATUS, "memory/firstscreen/xml_status");
                    // Seeds a null listener entry per StrKey, which marks the key as registrable
                    // with no listener list yet.
                    foreach (var item in commonStrKey)
                    {
                        strKeyNotifier.Add(item.Key, null);
                    }
                }
                // Third release. After it, the constructor's last WaitOne can return, whichever
                // task finishes last.
                sem.Release();
            });
        }
    }
}
