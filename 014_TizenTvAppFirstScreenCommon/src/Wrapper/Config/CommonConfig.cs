/*
 * Exposes a fixed set of Tizen vconf settings as typed bool, int and string values addressed by
 * ConfigAdapter enum keys, each mapped to a vconf path by the three Initialize methods the
 * constructor runs. Reads and writes go straight to vconf through the statically imported Vconf
 * calls, with an optional per-key cache that a key enters after USE_CACHE_COUNT successful reads
 * while enableCache is set. Change notification is subscribed lazily: the first listener
 * registered for a key hooks OnVconfCallBack to vconf, and that callback maps the changed path
 * back to an enum key and passes the value to weakly held listeners. The class implements the
 * three listener interfaces itself, so cached keys are refreshed through the same notification
 * path.
 */
using Tizen.TV.Service.CoBA.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using static Tizen.TV.System.Vconf;

namespace Tizen.Tv.App.FirstScreen.Common.Wrapper.Config
{
    public sealed class CommonConfig : IConfigBoolListener, IConfigIntListener, IConfigStrListener
    {
        /// <summary>
        /// Gates every cache read, read counter and cache write below; while it is false each Get
        /// goes to vconf and no key is cached or self-registered.
        /// </summary>
        private bool enableCache = false;

        /// <summary>
        /// Enum key to vconf path maps for each value type, filled once by the Initialize methods;
        /// a key missing here makes the Get and Set calls return false.
        /// </summary>
        private Dictionary<ConfigAdapter.EBoolKey, string> commonBoolKey = null;
        private Dictionary<ConfigAdapter.EIntKey, string> commonIntKey = null;
        private Dictionary<ConfigAdapter.EStrKey, string> commonStrKey = null;

        /// <summary>
        /// Per-key listener lists; every known key is seeded with null, and null means vconf has
        /// not yet been asked to report changes for that key.
        /// </summary>
        private Dictionary<ConfigAdapter.EBoolKey, List<WeakReference<IConfigBoolListener>>> boolKeyNotifier = new Dictionary<ConfigAdapter.EBoolKey, List<WeakReference<IConfigBoolListener>>>();
        private Dictionary<ConfigAdapter.EIntKey, List<WeakReference<IConfigIntListener>>> intKeyNotifier = new Dictionary<ConfigAdapter.EIntKey, List<WeakReference<IConfigIntListener>>>();
        private Dictionary<ConfigAdapter.EStrKey, List<WeakReference<IConfigStrListener>>> strKeyNotifier = new Dictionary<ConfigAdapter.EStrKey, List<WeakReference<IConfigStrListener>>>();

        /// <summary>
        /// Cached values, present only for keys that reached the read threshold; the OnChange
        /// overloads and successful Set calls keep them current.
        /// </summary>
        private Dictionary<ConfigAdapter.EBoolKey, bool> commonBoolCache = new Dictionary<ConfigAdapter.EBoolKey, bool>();
        private Dictionary<ConfigAdapter.EIntKey, int> commonIntCache = new Dictionary<ConfigAdapter.EIntKey, int>();
        private Dictionary<ConfigAdapter.EStrKey, string> commonStrCache = new Dictionary<ConfigAdapter.EStrKey, string>();

        /// <summary>
        /// Counts successful vconf reads per key while caching is on, used to decide when a key is
        /// worth caching.
        /// </summary>
        private Dictionary<ConfigAdapter.EBoolKey, int> commonBoolCounter = new Dictionary<ConfigAdapter.EBoolKey, int>();
        private Dictionary<ConfigAdapter.EIntKey, int> commonIntCounter = new Dictionary<ConfigAdapter.EIntKey, int>();
        private Dictionary<ConfigAdapter.EStrKey, int> commonStrCounter = new Dictionary<ConfigAdapter.EStrKey, int>();
        /// <summary>
        /// Number of successful reads after which a key is cached, e.g. reads one to four hit vconf
        /// and the fifth stores its value and subscribes for changes.
        /// </summary>
        private static int USE_CACHE_COUNT = 5;

        /// <summary>
        /// Lock object supplied by the owner; it guards only the snapshot of listener lists taken
        /// in NotifyKeyChanged.
        /// </summary>
        private object autolock = null;

        /// <summary>
        /// The three key maps must be built here, before any other member, because every Get, Set
        /// and Register call indexes them and the notifier dictionaries are seeded from them.
        /// </summary>
        public CommonConfig(object autolock)
        {
            this.autolock = autolock;

            InitializeBoolKey();
            InitializeIntKey();
            InitializeStrKey();
        }


        /// <summary>
        /// Returns true with the value when it came from the cache or a successful vconf read;
        /// returns false for an unknown key or a nonzero vconf status.
        /// </summary>
        public bool GetConfigBool(ConfigAdapter.EBoolKey key, out bool value)
        {
            if (enableCache && commonBoolCache.ContainsKey(key))
            {
                value = commonBoolCache[key];
                Logger.Debug("GetConfigBool key: " + key.ToString() + " / commonBoolCache value: " + value.ToString());
                return true;
            }

            // The value reported when the key is unknown.
            value = false;
            if (!commonBoolKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the commonBoolKey: " + key.ToString());
                return false;
            }

            int ret = GetBool(commonBoolKey[key], out value);
            if (ret != 0)
            {
                Logger.Debug("Vconf.GetBool error. ret: " + ret.ToString() + " /key: " + commonBoolKey[key].ToString());
                return false;
            }

            // Read counting runs only after a successful vconf read, so failed reads do not move a
            // key toward caching.
            if (enableCache)
            {
                if (!commonBoolCounter.ContainsKey(key))
                {
                    commonBoolCounter.Add(key, 1);
                }
                else
                {
                    commonBoolCounter[key]++;
                }

                if (commonBoolCounter[key] >= USE_CACHE_COUNT)
                {
                    Logger.Debug("commonBoolCache.Add: " + key.ToString());
                    // While caching stays on this runs once per key, because from then on reads
                    // return early from the cache above.
                    commonBoolCache.Add(key, value);
                    // Subscribing this instance makes vconf changes flow into OnChange, so the
                    // cached value does not go stale.
                    RegisterConfigBoolChanged(key, this);
                }
            }
            Logger.Debug("GetConfigBool key: " + commonBoolKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }


        /// <summary>
        /// Refreshes a cached bool; it is called directly by NotifyKeyChanged and again through the
        /// listener list, since this instance registered itself when caching the key.
        /// </summary>
        public void OnChange(ConfigAdapter.EBoolKey key, bool changedValue)
        {
            Logger.Debug("key: " + key.ToString() + " /changedValue: " + changedValue.ToString());

            if (!commonBoolCache.ContainsKey(key))
            {
                Logger.Error("commonBoolCache should contain key");
                return;
            }
            commonBoolCache[key] = changedValue;
        }


        /// <summary>
        /// Writes through to vconf first; the cache is touched only after a zero status, so a
        /// failed write leaves the cached value unchanged.
        /// </summary>
        public bool SetConfigBool(ConfigAdapter.EBoolKey key, bool value)
        {
            if (!commonBoolKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the commonBoolKey: " + key.ToString());
                return false;
            }

            int ret = SetBool(commonBoolKey[key], value);
            if (ret != 0)
            {
                Logger.Debug("Vconf.SetBool error. ret: " + ret.ToString() + " /key: " + commonBoolKey[key].ToString());
                return false;
            }

            // Keys not yet cached are not added here; only reads can add a key to the cache.
            if (enableCache && commonBoolCache.ContainsKey(key))
            {
                commonBoolCache[key] = value;
            }

            Logger.Debug("SetConfigBool key: " + commonBoolKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }


        /// <summary>
        /// Registration is lazy: the first call for a key subscribes OnVconfCallBack with vconf and
        /// creates the list, and later calls only append.
        /// </summary>
        public bool RegisterConfigBoolChanged(ConfigAdapter.EBoolKey key, IConfigBoolListener handler)
        {
            Logger.Debug("RegisterConfigBoolChanged key: " + key.ToString());

            if (!boolKeyNotifier.ContainsKey(key))
            {
                Logger.Error("notifier does not contain key!!");
                return false;
            }

            if (boolKeyNotifier[key] == null)
            {
                Logger.Debug("Register External Package Handler");
                // On a failed subscription the list stays null, so the next registration for the
                // key tries to subscribe again and this call returns false.
                if (Tizen.TV.System.Vconf.NotifyKeyChanged(commonBoolKey[key], OnVconfCallBack, IntPtr.Zero) != 0)
                {
                    Logger.Debug("NotifyKeyChanged failed");
                    return false;
                }

                boolKeyNotifier[key] = new List<WeakReference<IConfigBoolListener>>();
            }
                
            // Held as a weak reference so the registry does not keep a listener alive; collected
            // listeners are skipped when notifying.
            boolKeyNotifier[key].Add(new WeakReference<IConfigBoolListener>(handler));
            return true;
        }


        /// <summary>
        /// Removes one listener for a key and returns true when the key has a listener list.
        /// </summary>
        public bool UnregisterConfigBoolChanged(ConfigAdapter.EBoolKey key, IConfigBoolListener handler)
        {
            Logger.Debug("UnregisterConfigBoolChanged key: " + key.ToString());

            if(boolKeyNotifier[key] == null)
            {
                Logger.Debug("boolKeyNotifier already null!!");
                return false;
            }

            if (!boolKeyNotifier.ContainsKey(key))
            {
                Logger.Error("notifier does not contain key!!");
                return false;
            }

            // The first pass drops entries matching this handler, including duplicates registered
            // more than once; the second drops entries whose Ext.Get result is null.
            boolKeyNotifier[key].RemoveAll(item => Ext.Get(item) == handler);
            boolKeyNotifier[key].RemoveAll(item => Ext.Get(item) == null);

            if (boolKeyNotifier[key] == null)
            {
                Logger.Debug("UnregisterConfigBoolChanged External Package Handler");
                IgnoreKeyChanged(commonBoolKey[key], OnVconfCallBack);
            }

            return true;
        }


        /// <summary>
        /// Same flow as GetConfigBool with int values: cache, key lookup, vconf read, then read
        /// counting toward the cache.
        /// </summary>
        public bool GetConfigInt(ConfigAdapter.EIntKey key, out int value)
        {
            if (enableCache && commonIntCache.ContainsKey(key))
            {
                value = commonIntCache[key];
                Logger.Debug("GetConfigInt key: " + key.ToString() + " / commonIntCache value: " + value.ToString());
                return true;
            }

            // The value reported when the key is unknown.
            value = 0;
            if (!commonIntKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the commonIntKey: " + key.ToString());
                return false;
            }

            int ret = GetInt(commonIntKey[key], out value);
            if (ret != 0)
            {
                Logger.Debug("Vconf.GetInt error. ret: " + ret.ToString() + " /key: " + commonIntKey[key].ToString());
                return false;
            }

            if (enableCache)
            {
                if (!commonIntCounter.ContainsKey(key))
                {
                    commonIntCounter.Add(key, 1);
                }
                else
                {
                    commonIntCounter[key]++;
                }

                if (commonIntCounter[key] >= USE_CACHE_COUNT)
                {
                    Logger.Debug("commonIntCache.Add: " + key.ToString());
                    // As with bools, reached once per key while caching stays on, after which this
                    // instance is registered for change updates.
                    commonIntCache.Add(key, value);
                    RegisterConfigIntChanged(key, this);
                }
            }
            Logger.Debug("GetConfigInt key: " + commonIntKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }


        /// <summary>
        /// Refreshes a cached int from change notifications, whether called directly or as a
        /// registered listener.
        /// </summary>
        public void OnChange(ConfigAdapter.EIntKey key, int changedValue)
        {
            Logger.Debug("key: " + key.ToString() + " /changedValue: " + changedValue.ToString());

            if (!commonIntCache.ContainsKey(key))
            {
                Logger.Error("commonIntCache should contain key");
                return;
            }
            commonIntCache[key] = changedValue;
        }


        /// <summary>
        /// Writes through to vconf and updates the cache only for an already cached key after a
        /// zero status.
        /// </summary>
        public bool SetConfigInt(ConfigAdapter.EIntKey key, int value)
        {
            if (!commonIntKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the commonIntKey: " + key.ToString());
                return false;
            }

            int ret = SetInt(commonIntKey[key], value);
            if (ret != 0)
            {
                Logger.Debug("Vconf.SetInt error. ret: " + ret.ToString() + " /key: " + commonIntKey[key].ToString());
                return false;
            }

            if (enableCache && commonIntCache.ContainsKey(key))
            {
                commonIntCache[key] = value;
            }

            Logger.Debug("SetConfigInt key: " + commonIntKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }


        /// <summary>
        /// Lazy subscription as in the bool case, with one difference in failure handling.
        /// </summary>
        public bool RegisterConfigIntChanged(ConfigAdapter.EIntKey key, IConfigIntListener handler)
        {
            Logger.Debug("RegisterConfigIntChanged key: " + key.ToString());

            if (!intKeyNotifier.ContainsKey(key))
            {
                Logger.Error("notifier does not contain key!!");
                return false;
            }

            if (intKeyNotifier[key] == null)
            {
                Logger.Debug("Register External Package Handler");
                // Unlike the bool path, a failed subscription is only logged; the list is still
                // created and the call returns true.
                if (Tizen.TV.System.Vconf.NotifyKeyChanged(commonIntKey[key], OnVconfCallBack, IntPtr.Zero) != 0)
                {
                    Logger.Debug("NotifyKeyChanged failed");
                }

                intKeyNotifier[key] = new List<WeakReference<IConfigIntListener>>();
            }

            intKeyNotifier[key].Add(new WeakReference<IConfigIntListener>(handler));
            return true;
        }


        /// <summary>
        /// Removes one listener for an int key and returns true when the key has a listener list.
        /// </summary>
        public bool UnregisterConfigIntChanged(ConfigAdapter.EIntKey key, IConfigIntListener handler)
        {
            Logger.Debug("UnregisterConfigIntChanged key: " + key.ToString());

            if (intKeyNotifier[key] == null)
            {
                Logger.Debug("intKeyNotifier already null!!");
                return false;
            }

            if (!intKeyNotifier.ContainsKey(key))
            {
                Logger.Error("notifier does not contain key!!");
                return false;
            }

            // The first pass drops entries matching this handler, the second drops entries whose
            // Ext.Get result is null.
            intKeyNotifier[key].RemoveAll(item => Ext.Get(item) == handler);
            intKeyNotifier[key].RemoveAll(item => Ext.Get(item) == null);

            if (intKeyNotifier[key] == null)
            {
                Logger.Debug("UnregisterConfigBoolChanged External Package Handler");
                IgnoreKeyChanged(commonIntKey[key], OnVconfCallBack);
            }

            return true;
        }


        /// <summary>
        /// Same flow as the other Get methods with strings, except that the vconf read returns no
        /// status code.
        /// </summary>
        public bool GetConfigStr(ConfigAdapter.EStrKey key, out string value)
        {
            if (enableCache && commonStrCache.ContainsKey(key))
            {
                value = commonStrCache[key];
                Logger.Debug("GetConfigStr key: " + key.ToString() + " / commonStrCache value: " + value);
                return true;
            }

            // The value reported when the key is unknown.
            value = "";
            if (!commonStrKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the commonStrKey: " + key.ToString());
                return false;
            }

            // No status is checked on this read, so a known key yields true with whatever string
            // vconf returns, which the cache may then store.
            value = GetString(commonStrKey[key]);
            if(enableCache)
            {
                if (!commonStrCounter.ContainsKey(key))
                {
                    commonStrCounter.Add(key, 1);
                }
                else
                {
                    commonStrCounter[key]++;
                }

                if (commonStrCounter[key] >= USE_CACHE_COUNT)
                {
                    Logger.Debug("commonIntCache.Add: " + key.ToString());
                    commonStrCache.Add(key, value);
                    RegisterConfigStrChanged(key, this);
                }
            }
            // The null-conditional call lets a null result be logged.
            Logger.Debug("GetConfigStr key: " + commonStrKey[key].ToString() + " / value: " + value?.ToString());
            return true;
        }

        /// <summary>
        /// Refreshes a cached string from change notifications.
        /// </summary>
        public void OnChange(ConfigAdapter.EStrKey key, string changedValue)
        {
            Logger.Debug("key: " + key.ToString() + " /changedValue: " + changedValue);

            if (!commonStrCache.ContainsKey(key))
            {
                Logger.Error("commonStrCache should contain key");
                return;
            }
            commonStrCache[key] = changedValue;
        }


        /// <summary>
        /// Writes through to vconf and updates the cache only for an already cached key after a
        /// zero status.
        /// </summary>
        public bool SetConfigStr(ConfigAdapter.EStrKey key, string value)
        {
            if (!commonStrKey.ContainsKey(key))
            {
                Logger.Debug("Can't find the commonStrKey: " + key.ToString());
                return false;
            }

            int ret = SetString(commonStrKey[key], value);
            if (ret != 0)
            {
                Logger.Debug("Vconf.SetString error. ret: " + ret.ToString() + " /key: " + commonStrKey[key].ToString());
                return false;
            }

            if (enableCache && commonStrCache.ContainsKey(key))
            {
                commonStrCache[key] = value;
            }

            Logger.Debug("SetConfigStr key: " + commonStrKey[key].ToString() + " / value: " + value.ToString());
            return true;
        }


        /// <summary>
        /// Lazy subscription as for ints: the list is created even when vconf subscription fails.
        /// </summary>
        public bool RegisterConfigStrChanged(ConfigAdapter.EStrKey key, IConfigStrListener handler)
        {
            Logger.Debug("RegisterConfigStrChanged key: " + key.ToString());

            if (!strKeyNotifier.ContainsKey(key))
            {
                Logger.Error("notifier does not contain key!!");
                return false;
            }

            if (strKeyNotifier[key] == null)
            {
                Logger.Debug("Register External Package Handler");
                if (Tizen.TV.System.Vconf.NotifyKeyChanged(commonStrKey[key], OnVconfCallBack, IntPtr.Zero) != 0)
                {
                    Logger.Debug("NotifyKeyChanged failed");
                }
                strKeyNotifier[key] = new List<WeakReference<IConfigStrListener>>();
            }

            strKeyNotifier[key].Add(new WeakReference<IConfigStrListener>(handler));
            return true;
        }

        /// <summary>
        /// Removes one listener for a string key and returns true when the key has a listener list.
        /// </summary>
        public bool UnregisterConfigStrChanged(ConfigAdapter.EStrKey key, IConfigStrListener handler)
        {
            Logger.Debug("UnregisterConfigStrChanged key: " + key.ToString());

            if (strKeyNotifier[key] == null)
            {
                Logger.Debug("strKeyNotifier already null!!");
                return false;
            }

            if (!strKeyNotifier.ContainsKey(key))
            {
                Logger.Error("notifier does not contain key!!");
                return false;
            }

            // The first pass drops entries matching this handler, the second drops entries whose
            // Ext.Get result is null.
            strKeyNotifier[key].RemoveAll(item => Ext.Get(item) == handler);
            strKeyNotifier[key].RemoveAll(item => Ext.Get(item) == null);

            if (strKeyNotifier[key] == null)
            {
                Logger.Debug("UnregisterConfigBoolChanged External Package Handler");
                IgnoreKeyChanged(commonStrKey[key], OnVconfCallBack);
            }

            return true;
        }


        /// <summary>
        /// Single vconf callback shared by every subscribed key; it learns which key changed only
        /// from the node, not from userData, which is registered as IntPtr.Zero.
        /// </summary>
        public void OnVconfCallBack(IntPtr node, IntPtr userData)
        {
            Logger.Debug("OnVconfCallBack");
            try
            {
                Tizen.TV.System.VconfKeyNode vconfData;
                // Copies the native key node into a managed VconfKeyNode so its name and typed
                // value fields can be read.
                vconfData = (Tizen.TV.System.VconfKeyNode)Marshal.PtrToStructure(node, typeof(Tizen.TV.System.VconfKeyNode));

                // The name comes back as the vconf path, which must match a value in one of the
                // key maps exactly to be dispatched.
                string changedKey = Marshal.PtrToStringAnsi(vconfData.keyname);
                Logger.Debug("keyNode name: " + changedKey);

                // The maps are checked in the order bool, int, string, and the first match whose
                // key has listeners wins. "memory/org.tizen.ug-mheg/running-valsalin-vod" is in both
                // the bool and int maps, and "db/system/analog_country" is in both the int and
                // string maps.
                if (commonBoolKey.ContainsValue(changedKey) && boolKeyNotifier[commonBoolKey.First(pair => pair.Value == changedKey).Key] != null)
                {
                    // Reached only when the bool key already has a listener list, i.e. a
                    // registration subscribed it.
                    Logger.Debug("commonBoolKey.ContainsValue");
                    // Reverse lookup from path to enum key; First returns the first map entry
                    // whose path matches.
                    ConfigAdapter.EBoolKey controlKey = commonBoolKey.First(pair => pair.Value == changedKey).Key;
                    Logger.Debug("commonBoolKey.matchKey: " + controlKey.ToString());

                    // The raw int field is passed and turned into a bool by NotifyKeyChanged,
                    // where any nonzero value means true.
                    NotifyKeyChanged(controlKey, vconfData.boolValue);
                }
                else if (commonIntKey.ContainsValue(changedKey) && intKeyNotifier[commonIntKey.First(pair => pair.Value == changedKey).Key] != null)
                {
                    // Reached only when the int key has a listener list.
                    Logger.Debug("commonIntKey.ContainsValue");
                    ConfigAdapter.EIntKey controlKey = commonIntKey.First(pair => pair.Value == changedKey).Key;
                    Logger.Debug("commonIntKey.matchKey: " + controlKey.ToString());

                    // Delivers the node's int field to the int listeners of the matched key.
                    NotifyKeyChanged(controlKey, vconfData.intValue);
                }
                else if (commonStrKey.ContainsValue(changedKey))
                {
                    // This branch does not check for a listener list before dispatching.
                    Logger.Debug("commonStrKey.ContainsValue");
                    ConfigAdapter.EStrKey controlKey = commonStrKey.First(pair => pair.Value == changedKey).Key;
                    Logger.Debug("commonStrKey.matchKey: " + controlKey.ToString());

                    // The node's string pointer is read as ANSI text before dispatch.
                    NotifyKeyChanged(controlKey, Marshal.PtrToStringAnsi(vconfData.strValue));
                }
            }
            catch (Exception e)
            {
                // Any exception is logged and not rethrown, so it does not leave the callback.
                Logger.Exception(e);
            }
        }

        /// <summary>
        /// Dispatches a bool change: refresh the cache if the key is cached, then call every live
        /// listener with the converted value.
        /// </summary>
        private void NotifyKeyChanged(ConfigAdapter.EBoolKey changedKey, int changedValue)
        {
            // The whole dispatch runs inside a CheckDeadlock scope labelled with key and value and
            // disposed when the dispatch ends.
            using (new CheckDeadlock($"NotifyKeyChanged: KEY:{changedKey},VALUE:{changedValue}"))
            {
                Logger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());

                // Any nonzero value counts as true, e.g. 2 becomes true and 0 becomes false.
                bool convert = changedValue != 0;

                if (commonBoolCache.ContainsKey(changedKey))
                {
                    // A change that matches the cached value stops here, so no listener for the
                    // key is called, e.g. cached true and incoming 1 is dropped.
                    if (commonBoolCache[changedKey] == convert)
                    {
                        Logger.Debug("value is not changed do not notify");
                        return;
                    }
                    OnChange(changedKey, convert);
                }

                List<IConfigBoolListener> callbacks = new List<IConfigBoolListener>();
                // Live targets are copied out under the lock and called after it is released, so
                // listener code runs without holding autolock.
                lock (autolock)
                {
                    foreach (var item in boolKeyNotifier[changedKey])
                    {
                        IConfigBoolListener target = null;
                        // TryGetTarget yields null for a collected listener, which is then skipped
                        // rather than called.
                        item.TryGetTarget(out target);
                        if (target != null)
                        {
                            callbacks.Add(target);
                        }
                    }
                }

                foreach (var item in callbacks)
                {
                    // Each listener call is wrapped in a CheckTime scope labelled with the
                    // listener type and module.
                    using (new CheckTime($"NotifyKeyChanged : {item.GetType().Name}/ {item.GetType().Module}"))
                    {
                        item.OnChange(changedKey, convert);
                    }
                }
            }
        }


        /// <summary>
        /// Dispatches an int change with the same cache check, snapshot and call order as the bool
        /// overload, without conversion.
        /// </summary>
        private void NotifyKeyChanged(ConfigAdapter.EIntKey changedKey, int changedValue)
        {
            using (new CheckDeadlock($"NotifyKeyChanged: KEY:{changedKey},VALUE:{changedValue}"))
            {
                Logger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());

                if (commonIntCache.ContainsKey(changedKey))
                {
                    // An unchanged cached value suppresses the notification for every listener of
                    // this key.
                    if (commonIntCache[changedKey] == changedValue)
                    {
                        Logger.Debug("value is not changed do not notify");
                        return;
                    }
                    OnChange(changedKey, changedValue);
                }

                List<IConfigIntListener> callbacks = new List<IConfigIntListener>();
                // Snapshot under the lock, then calls outside it, as in the bool overload.
                lock (autolock)
                {
                    foreach (var item in intKeyNotifier[changedKey])
                    {
                        IConfigIntListener target = null;
                        item.TryGetTarget(out target);
                        if (target != null)
                        {
                            callbacks.Add(target);
                        }
                    }
                }

                foreach (var item in callbacks)
                {
                    using (new CheckTime($"NotifyKeyChanged : {item.GetType().Name}/ {item.GetType().Module}"))
                    {
                        item.OnChange(changedKey, changedValue);
                    }
                }
            }
        }


        /// <summary>
        /// Dispatches a string change with the same cache check, snapshot and call order as the
        /// other overloads.
        /// </summary>
        private void NotifyKeyChanged(ConfigAdapter.EStrKey changedKey, string changedValue)
        {
            using (new CheckDeadlock($"NotifyKeyChanged: KEY:{changedKey},VALUE:{changedValue}"))
            {
                Logger.Debug("NotifyKeyChanged: changedValue " + changedValue.ToString());

                if (commonStrCache.ContainsKey(changedKey))
                {
                    // Strings are compared by value, so an identical cached string suppresses the
                    // notification.
                    if (commonStrCache[changedKey] == changedValue)
                    {
                        Logger.Debug("value is not changed do not notify");
                        return;
                    }
                    OnChange(changedKey, changedValue);
                }

                List<IConfigStrListener> callbacks = new List<IConfigStrListener>();
                // Snapshot under the lock, then calls outside it, as in the other overloads.
                lock (autolock)
                {
                    foreach (var item in strKeyNotifier[changedKey])
                    {
                        IConfigStrListener target = null;
                        item.TryGetTarget(out target);
                        if (target != null)
                        {
                            callbacks.Add(target);
                        }
                    }
                }

                foreach (var item in callbacks)
                {
                    using (new CheckTime($"NotifyKeyChanged : {item.GetType().Name}/ {item.GetType().Module}"))
                    {
                        item.OnChange(changedKey, changedValue);
                    }
                }
            }
        }


        /// <summary>
        /// Builds the bool path map once; a second call returns at the null check without touching
        /// the notifier.
        /// </summary>
        private void InitializeBoolKey()
        {
            if (commonBoolKey != null)
            {
                return;
            }

            // A collection initializer uses Add, so listing the same enum key twice throws at
            // construction.
            commonBoolKey = new Dictionary<ConfigAdapter.EBoolKey, string>
            {
                { ConfigAdapter.EBoolKey.PartnerRelease, "db/eden/partner_release" },
                { ConfigAdapter.EBoolKey.Tts, "db/setting/accessibility/tts" },
                { ConfigAdapter.EBoolKey.BrowserRecentUpdate, "memory/browser_service/is_browser_recent_updated" },
                { ConfigAdapter.EBoolKey.ChannelSearchActivate, "memory/channel-search/channel-search-activate" },
                { ConfigAdapter.EBoolKey.MemoryLack, "memory/preloading/lack_of_memory" },
                { ConfigAdapter.EBoolKey.BtSmartRcConnected, "memory/bluetooth/bt_smart_rc_connected" },
                { ConfigAdapter.EBoolKey.AppsPanelSupport, "memory/volt/support_apps_panel" },
                { ConfigAdapter.EBoolKey.ModifyChannelInfo, "memory/tv-viewer/modify_channel_info" },
                { ConfigAdapter.EBoolKey.ValsalinVodRunning, "memory/org.tizen.ug-mheg/running-valsalin-vod" },
                { ConfigAdapter.EBoolKey.AutoInitializeDone, "memory/eden/hotel/cloning/auto_initialize_done" },
            };

            // Seeds a null notifier entry per key so registration can tell known keys from unknown
            // ones and detect a first subscription.
            foreach (var pair in commonBoolKey)
            {
                boolKeyNotifier.Add(pair.Key, null);
            }
        }


        /// <summary>
        /// Builds the int path map once and seeds its notifier entries, following the bool pattern.
        /// </summary>
        private void InitializeIntKey()
        {
            if (commonIntKey != null)
            {
                return;
            }

            commonIntKey = new Dictionary<ConfigAdapter.EIntKey, string>
            {
                { ConfigAdapter.EIntKey.FirstScreenState, "memory/volt/firstscreen_state" },
                { ConfigAdapter.EIntKey.OcmState, "memory/sysman/ocm" },
                { ConfigAdapter.EIntKey.Hdmi4, "memory/sysman/hdmi4" },
                { ConfigAdapter.EIntKey.Hdmi3, "memory/sysman/hdmi3" },
                { ConfigAdapter.EIntKey.Hdmi2, "memory/sysman/hdmi2" },
                { ConfigAdapter.EIntKey.Hdmi1, "memory/sysman/hdmi1" },
                { ConfigAdapter.EIntKey.ScheduleManagerState, "memory/schedule-manager/visible_state" },
                { ConfigAdapter.EIntKey.SleepTimerSaveTime, "memory/menu/system/time/sleeptimer/savetime" },
                { ConfigAdapter.EIntKey.SmsrcStatus, "memory/menu/network/screenmirroring/smsrc_status" },
                { ConfigAdapter.EIntKey.SmStatus, "memory/menu/network/screenmirroring/sm_status" },
                { ConfigAdapter.EIntKey.HotplugStatus, "memory/mbr/hotplug_auto_detection_status" },
                { ConfigAdapter.EIntKey.FsWindowId, "memory/firstscreen/windowid" },
                { ConfigAdapter.EIntKey.ExtSpkHandShaking, "memory/externalspeaker/handshaking" },
                { ConfigAdapter.EIntKey.CoreAppStatus, "memory/coreapp_service/status" },
                { ConfigAdapter.EIntKey.CurrentSbtLanguage, "memory/coreapp_service/current_subtitle_language" },
                { ConfigAdapter.EIntKey.CurrentAudioLanguage, "memory/coreapp_service/current_audio_language" },
                { ConfigAdapter.EIntKey.BrowserState, "memory/browser_service/browser_state" },
                { ConfigAdapter.EIntKey.MultiRoomId, "memory/acm/multiroom-id" },
                { ConfigAdapter.EIntKey.MultiRoomChange, "memory/acm/multiroom-change" },
                { ConfigAdapter.EIntKey.Country, "db/system/country" },
                { ConfigAdapter.EIntKey.AnalogCountry, "db/system/analog_country" },
                { ConfigAdapter.EIntKey.SsoActivate, "db/sso/activated" },
                { ConfigAdapter.EIntKey.FirstScreenResetReady, "db/smarthub/reset/firstscreen_reset_ready" },
                { ConfigAdapter.EIntKey.FirstScreenReset, "db/smarthub/reset/firstscreen" },
                { ConfigAdapter.EIntKey.SdkEmulator, "db/sdk/emulator" },
                { ConfigAdapter.EIntKey.NetflixAccShow, "db/netflix/acc_show_status" },
                { ConfigAdapter.EIntKey.NumOfVirtualService, "db/mw/number_of_virtualservices" },
                { ConfigAdapter.EIntKey.HighContrast, "db/menu/system/accessibility/highcontrast" },
                { ConfigAdapter.EIntKey.FocusZoom, "db/menu/system/accessibility/focuszoom" },
                { ConfigAdapter.EIntKey.UseMode, "db/menu/support/use_mode" },
                { ConfigAdapter.EIntKey.SubtitleLanguage, "db/menu/subtitle/subtitlelanguage" },
                { ConfigAdapter.EIntKey.SubtitleMode, "db/menu/subtitle/subtitlemode" },
                { ConfigAdapter.EIntKey.SubtitleStatus, "db/menu/subtitle/subtitle" },
                { ConfigAdapter.EIntKey.SoundMirroring, "db/menu/sound/speakersettings/soundmirroring" },
                { ConfigAdapter.EIntKey.SmartHubAutoStart, "db/menu/smart_hub/ontvsetting/auto_start" },
                { ConfigAdapter.EIntKey.DefaultDisclaimerAgree, "db/menu/smart_hub/homedatacontrol/defaultdisclaimeragree" },
                { ConfigAdapter.EIntKey.PipSource, "db/menu/picture/pip/source" },
                { ConfigAdapter.EIntKey.PipOnOff, "db/menu/picture/pip/onoff" },
                { ConfigAdapter.EIntKey.Caption, "db/menu/caption/caption" },
                { ConfigAdapter.EIntKey.AppBooting, "db/menu/app_booting" },
                { ConfigAdapter.EIntKey.MbrPnpSource, "db/mbr/pnpsource" },
                { ConfigAdapter.EIntKey.RevisedListNum, "db/homedatacontrol/revised_list_number" },
                { ConfigAdapter.EIntKey.DisclaimerRevise, "db/homedatacontrol/disclaimer_revised" },
                { ConfigAdapter.EIntKey.WizardAutoDetectStart, "db/eden/source/auto_detection_wizard_support" },
                { ConfigAdapter.EIntKey.AppDrmInstaller, "db/drm/appdrm_installer" },
                { ConfigAdapter.EIntKey.CisBlock, "db/comss/cisblock" },
                { ConfigAdapter.EIntKey.NeedSetupWizard, "db/boot/need_setup_wizard" },
                { ConfigAdapter.EIntKey.WebAppChanged, "memory/was/app_change" },
                { ConfigAdapter.EIntKey.ValsalinVodRunning, "memory/org.tizen.ug-mheg/running-valsalin-vod" },
                { ConfigAdapter.EIntKey.GuideShow, "memory/epg/guide_show" },
                { ConfigAdapter.EIntKey.NotiCount, "db/notification/noti_count" },
                { ConfigAdapter.EIntKey.AmbientAppStatus, "db/ambientapp/status" },
                { ConfigAdapter.EIntKey.SmartHubResetEvent, "memory/volt/smarthub_reset_event" },
                { ConfigAdapter.EIntKey.Sso, "memory/sso/view_status" },
                { ConfigAdapter.EIntKey.SsoLoginStatus, "memory/sso/login_status" },
                { ConfigAdapter.EIntKey.AngelConsole, "db/angel_console/mode" },
                { ConfigAdapter.EIntKey.PmState, "memory/pm/state" },
                { ConfigAdapter.EIntKey.SubscalerStatus, "memory/rsc_mng/subscaler_status" },
                { ConfigAdapter.EIntKey.DeletePrivateInfo, "memory/eden/hotel/delete_private_info" },
                { ConfigAdapter.EIntKey.CheckInStatus, "db/htv/customer_status" },
            };

            // Every int key starts without a vconf subscription.
            foreach (var pair in commonIntKey)
            {
                intKeyNotifier.Add(pair.Key, null);
            }
        }


        /// <summary>
        /// Builds the string path map once and seeds its notifier entries, following the bool
        /// pattern.
        /// </summary>
        private void InitializeStrKey()
        {
            if (commonStrKey != null)
            {
                return;
            }

            commonStrKey = new Dictionary<ConfigAdapter.EStrKey, string>
            {
                { ConfigAdapter.EStrKey.YoutubeUrl, "rtc/memory/WebApp/9Ur5IzDKqV.TizenYouTube_URL" },
                { ConfigAdapter.EStrKey.MostRecentFg, "memory/wrt/most_recent_foreground" },
                { ConfigAdapter.EStrKey.LastServiceAppResume, "memory/volt/last_service_app_resume" },
                { ConfigAdapter.EStrKey.WizardMode, "memory/wizard/wizard_mode" },
                { ConfigAdapter.EStrKey.ReceiverDevice, "memory/volume-setting/receiver-device" },
                { ConfigAdapter.EStrKey.BtDevice, "memory/volume-setting/bt-device" },
                { ConfigAdapter.EStrKey.LastServiceAppBooting, "memory/volt/last_service_app_booting" },
                { ConfigAdapter.EStrKey.LastService, "memory/volt/last_service" },
                { ConfigAdapter.EStrKey.TvviewerStatus, "memory/tv-viewer/viewer_state" },
                { ConfigAdapter.EStrKey.CurrentSource, "memory/eden/source/current_source" },
                { ConfigAdapter.EStrKey.SourceType, "memory/tvs/sourcetype" },
                { ConfigAdapter.EStrKey.AtokenState, "db/volt/rest/atoken_state" },
                { ConfigAdapter.EStrKey.MakeYourSmartHub, "db/volt/make_your_smarthub" },
                { ConfigAdapter.EStrKey.AnalogCountry, "db/system/analog_country" },
                { ConfigAdapter.EStrKey.Hdmi4DetectState, "db/source-service/detection_state_HDMI4" },
                { ConfigAdapter.EStrKey.Hdmi3DetectState, "db/source-service/detection_state_HDMI3" },
                { ConfigAdapter.EStrKey.Hdmi2DetectState, "db/source-service/detection_state_HDMI2" },
                { ConfigAdapter.EStrKey.Hdmi1DetectState, "db/source-service/detection_state_HDMI1" },
                { ConfigAdapter.EStrKey.OnTvSupport, "db/ontv/support_setting" },
                { ConfigAdapter.EStrKey.MsoConfig, "db/mw/mso_config" },
                { ConfigAdapter.EStrKey.SelectedMvpd, "db/mvpd_list/selected_mvpd" },
                { ConfigAdapter.EStrKey.LineupId, "db/mvpd_list/LineupID" },
                { ConfigAdapter.EStrKey.IpControl, "db/mvpd_list/is_ipcontrol" },
                { ConfigAdapter.EStrKey.MenuLanguage, "db/menu_widget/language" },
                { ConfigAdapter.EStrKey.SleepTimerTime, "db/menu/system/time/sleeptimer/time_t" },
                { ConfigAdapter.EStrKey.OnTimerTime, "db/menu/system/time/ontimer1/external" },
                { ConfigAdapter.EStrKey.PnpMsoName, "db/mbr/pnpmsoname" },
                { ConfigAdapter.EStrKey.RevisedList, "db/homedatacontrol/revised_list" },
                { ConfigAdapter.EStrKey.HdmiEditState, "db/eden/source/hdmi_edit_state" },
                { ConfigAdapter.EStrKey.LauncherList, "db/eden/launcher/list" },
                { ConfigAdapter.EStrKey.LastUsedLiveTv, "db/eden/last_used_livetv" },
                { ConfigAdapter.EStrKey.ModelId, "db/comss/modelid" },
                { ConfigAdapter.EStrKey.InfoLinkVersion, "db/comss/infolinkversion" },
                { ConfigAdapter.EStrKey.Duid, "db/comss/duid" },
                { ConfigAdapter.EStrKey.CountryCode, "db/comss/countrycode" },
                { ConfigAdapter.EStrKey.Atoken, "db/comss/atoken" },
                { ConfigAdapter.EStrKey.BrowserRecent, "db/browser_service/browser_recent" },
                { ConfigAdapter.EStrKey.AdMoniker, "db/adagent/ad-moniker" },
                { ConfigAdapter.EStrKey.DevelopeIp, "db/sdk/develop/ip" },
                { ConfigAdapter.EStrKey.SupportAutoDetect, "db/device-detector-service/spd_aksv_2" },
                { ConfigAdapter.EStrKey.DisclaimerAgree, "db/homedatacontrol/disclaimeragrees" },
                { ConfigAdapter.EStrKey.BtMessage, "memory/org.tizen.btapp/btapp_message" },
                { ConfigAdapter.EStrKey.AppInstall, "memory/was/app_install" },
                { ConfigAdapter.EStrKey.AppUnInstall, "memory/was/app_uninstall" },
                { ConfigAdapter.EStrKey.FirstScreenType, "db/first_screen/type" },
                { ConfigAdapter.EStrKey.AppRecentChanged, "memory/eden/apps/apps_recent_changed" },
                { ConfigAdapter.EStrKey.KindOfTVPlus, "db/mw/kind-of-tvplus" },
                { ConfigAdapter.EStrKey.MusicInfo, "db/music_service/info" },
                { ConfigAdapter.EStrKey.SpeakerID, "db/voice_engine/speaker_ID" },
                { ConfigAdapter.EStrKey.TvPlusCaller, "memory/applications/setservice_caller" },
                { ConfigAdapter.EStrKey.CloneResult, "db/eden/hotel/cloning/result" },
            };

            // Every string key starts without a vconf subscription.
            foreach (var pair in commonStrKey)
            {
                strKeyNotifier.Add(pair.Key, null);
            }
        }
    }
}
