/*
 * Shared in-process value store with three tables: strings by StringKey, integers by IntegerKey
 * and objects by free-form string key. Each setter stores the value under its table's lock,
 * releases the lock, and then has NotifyHandler call the listeners registered for that key.
 * Listeners are held by weak reference, so registering does not keep them alive. Integer and
 * custom setters notify only when the stored value changes, while the string setter notifies on
 * every call. ResetOnHide clears only the string table.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    public sealed partial class Vdb : Singleton<Vdb>
    {
        public enum StringKey
        {
            CallerAppId = 0,
            AppControlData,
            AppControlReplyData,
            BixbySetFocusCompID
        }

        /// <summary>
        /// Values run from GuiLog 0 to AutoVideoPlayPercent 5, then Idle 6 and
        /// FIRSTSCREEN_EXTLAUNCHED 7. RetrievedVideoPercent and TUTORIAL_BAR are aliases of 5, so
        /// all three names read and write one slot and reach the same listeners. A logged key may
        /// print any of those three names.
        /// </summary>
        public enum IntegerKey
        {
            GuiLog = 0,
            TryMakeYourSmartHub,
            TriggerSmartHubReset,
            FocusMove,
            ChangeAppLayer,
            AutoVideoPlayPercent,
            // The furthest the view plug-ins' video preview played, in percent (081's name).
            RetrievedVideoPercent = AutoVideoPlayPercent,
            Idle,
            // How far the presentation's video preview played, in percent (the home screen's name).
            TUTORIAL_BAR = AutoVideoPlayPercent,
            // How the first screen was last launched from an external entry point (0: it was not).
            FIRSTSCREEN_EXTLAUNCHED = Idle + 1,
        }

        /// <summary>
        /// Logs each pair, then clears the string values without notifying listeners. Integer and
        /// custom values remain, and Data(StringKey) then returns an empty string for every key.
        /// </summary>
        public void ResetOnHide()
        {
            FSLogger.Debug("ResetOnHide");
            lock (hashStr)
            {
                foreach (KeyValuePair<StringKey, string> item in hashStr)
                {
                    FSLogger.Debug(string.Format("  Reset Key:[{0}] Data:[{1}]", item.Key, item.Value));
                }
                hashStr.Clear();
            }
        }

        /// <summary>
        /// The first Set for a key always notifies, even with 0, although Data already returns 0
        /// for a key never set. Later calls notify only when the value differs.
        /// </summary>
        public void Set(IntegerKey key, int value)
        {
            FSLogger.Debug(string.Format("SET INT KEY:{0}, value:{1}", key, value));

            //보통 다른 키는 이 함수 호출 두번이면 매번 값이 달라서 hash 값을 맵핑해야 하지만,
            //이 경우에는 값이 같으면 모든 작업을 무시해도 되니 key value로 직접 맵핑한다.
            bool changed = false;
            lock (hashInt)
            {
                if (!hashInt.ContainsKey(key))
                {
                    hashInt[key] = value;
                    changed = true;
                }
                else
                {
                    if (hashInt[key] != value)
                    {
                        hashInt[key] = value;
                        changed = true;
                    }
                }
            }

            // Listeners run after the lock is released, so a listener may read or set values from
            // its callback.
            if (changed)
                NotifyHandler(key, value);
        }

        /// <summary>
        /// Both branches store the value, and listeners are notified on every call, even when the
        /// value is unchanged.
        /// </summary>
        public void Set(StringKey key, string value)
        {
            FSLogger.Debug(string.Format("SET STRING KEY:{0}, value:{1}", key, value));

            lock (hashStr)
            {
                if (!hashStr.ContainsKey(key))
                    hashStr[key] = value;
                else
                    hashStr[key] = value;
            }
            NotifyHandler(key, value);
        }

        /// <summary>
        /// An absent key returns an empty string, so a stored empty string looks the same as no
        /// value.
        /// </summary>
        public string Data(StringKey key)
        {
            lock (hashStr)
            {
                if (hashStr.ContainsKey(key))
                    return hashStr[key];

                return "";
            }
        }

        /// <summary>
        /// An absent key returns 0, the same as a stored 0.
        /// </summary>
        public int Data(IntegerKey key)
        {
            lock (hashInt)
            {
                if (hashInt.ContainsKey(key))
                    return hashInt[key];

                return 0;
            }
        }

        /// <summary>
        /// Change detection uses != on object, which compares references. Two separately boxed ints
        /// 5, or equal strings that are separate instances, count as a change and notify. A null
        /// key makes the dictionary throw to the caller.
        /// </summary>
        public void SetCustomKey(string key, object value)
        {
            FSLogger.Debug(string.Format("SET CUSTOM KEY:{0}, value:{1}", key, value));

            //보통 다른 키는 이 함수 호출 두번이면 매번 값이 달라서 hash 값을 맵핑해야 하지만,
            //이 경우에는 값이 같으면 모든 작업을 무시해도 되니 key value로 직접 맵핑한다.
            bool changed = false;
            lock (hashCustom)
            {
                if (!hashCustom.ContainsKey(key))
                {
                    hashCustom[key] = value;
                    changed = true;
                }
                else
                {
                    if (hashCustom[key] != value)
                    {
                        hashCustom[key] = value;
                        changed = true;
                    }
                }
            }

            if (changed)
                NotifyHandler(key, value);
        }

        /// <summary>
        /// Null or empty keys return null without a lookup. Null also comes back for an absent key
        /// or a stored null.
        /// </summary>
        public object DataCustomKey(string key)
        {
            if (string.IsNullOrEmpty(key))
                return null;

            lock (hashCustom)
            {
                if (hashCustom.ContainsKey(key))
                    return hashCustom[key];

                return null;
            }
        }

        /// <summary>
        /// Only a weak reference is stored, so the caller must keep the listener alive to keep
        /// getting calls. Registering the same listener twice adds two entries, and it is then
        /// notified twice per change.
        /// </summary>
        public void RegisterListener(IntegerKey key, IChangeValue listener)
        {
            lock (listIntHandler)
            {
                if (!listIntHandler.ContainsKey(key))
                {
                    listIntHandler.Add(key, new List<WeakReference<IChangeValue>>());
                }

                listIntHandler[key].Add(new WeakReference<IChangeValue>(listener));
            }
        }

        /// <summary>
        /// Same as the integer overload, for StringKey listeners.
        /// </summary>
        public void RegisterListener(StringKey key, IChangeValue listener)
        {
            lock (listStrHandler)
            {
                if (!listStrHandler.ContainsKey(key))
                {
                    listStrHandler.Add(key, new List<WeakReference<IChangeValue>>());
                }

                listStrHandler[key].Add(new WeakReference<IChangeValue>(listener));
            }
        }

        /// <summary>
        /// Same again for custom keys, matched exactly as SetCustomKey stores them.
        /// </summary>
        public void RegisterListener(string key, IChangeValue listener)
        {
            lock (listStringHandler)
            {
                if (!listStringHandler.ContainsKey(key))
                {
                    listStringHandler.Add(key, new List<WeakReference<IChangeValue>>());
                }

                listStringHandler[key].Add(new WeakReference<IChangeValue>(listener));
            }
        }

        /// <summary>
        /// Indexing the table throws KeyNotFoundException when nothing was ever registered for key.
        /// The first pass removes every entry matching listener, duplicates included. The second
        /// pass drops entries for which Ext.Get gives null.
        /// </summary>
        public void UnregisterListener(IntegerKey key, IChangeValue listener)
        {
            lock (listIntHandler)
            {
                listIntHandler[key].RemoveAll(item => Ext.Get<IChangeValue>(item) == listener);
                listIntHandler[key].RemoveAll(item => Ext.Get<IChangeValue>(item) == null); //WeakReference Clean up
            }
        }

        /// <summary>
        /// Same two-pass removal as the integer overload, with the same throw for a key that has no
        /// list.
        /// </summary>
        public void UnregisterListener(StringKey key, IChangeValue listener)
        {
            lock (listStrHandler)
            {
                listStrHandler[key].RemoveAll(item => Ext.Get<IChangeValue>(item) == listener);
                listStrHandler[key].RemoveAll(item => Ext.Get<IChangeValue>(item) == null); //WeakReference Clean up
            }
        }

        /// <summary>
        /// Same two-pass removal for custom keys.
        /// </summary>
        public void UnregisterListener(string key, IChangeValue listener)
        {
            lock (listStringHandler)
            {
                listStringHandler[key].RemoveAll(item => Ext.Get<IChangeValue>(item) == listener);
                listStringHandler[key].RemoveAll(item => Ext.Get<IChangeValue>(item) == null); //WeakReference Clean up
            }
        }

        /// <summary>
        /// Value tables; each dictionary is also the lock object for its own reads and writes.
        /// </summary>
        Dictionary<StringKey, string> hashStr = new Dictionary<StringKey, string>();
        Dictionary<IntegerKey, int> hashInt = new Dictionary<IntegerKey, int>();
        Dictionary<string, object> hashCustom = new Dictionary<string, object>();

        /// <summary>
        /// Listener tables, locked on themselves. Their lists grow on register and shrink only on
        /// unregister, never in NotifyHandler.
        /// </summary>
        Dictionary<StringKey, List<WeakReference<IChangeValue>>> listStrHandler = new Dictionary<StringKey, List<WeakReference<IChangeValue>>>();
        Dictionary<IntegerKey, List<WeakReference<IChangeValue>>> listIntHandler = new Dictionary<IntegerKey, List<WeakReference<IChangeValue>>>();
        Dictionary<string, List<WeakReference<IChangeValue>>> listStringHandler = new Dictionary<string, List<WeakReference<IChangeValue>>>();
    }
}
