using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Tizen.TV.System
{
    /// <summary>
    /// The key node that vconf hands to a key-changed callback: the key's name, its type and its new
    /// value (one of the value fields, by type). Read it with Marshal.PtrToStructure while the callback
    /// runs; the pointers in it are only valid until the callback returns.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct VconfKeyNode
    {
        [FieldOffset(0)]
        public IntPtr keyname;
        [FieldOffset(8)]
        public int type;
        [FieldOffset(16)]
        public int intValue;
        [FieldOffset(16)]
        public int boolValue;
        [FieldOffset(16)]
        public double dblValue;
        [FieldOffset(16)]
        public IntPtr strValue;
    }

    /// <summary>
    /// Typed get and set of the TV's configuration keys (vconf), and notification when a key's value
    /// changes. The getters and setters return 0 on success and a negative vconf error otherwise.
    /// </summary>
    public static class Vconf
    {
        /// <summary>Called with the changed key's node (a VconfKeyNode) and the user data given at registration.</summary>
        public delegate void VconfCallBack(IntPtr node, IntPtr userData);

        public enum ErrorCode
        {
            None = 0,
        }

        /// <summary>
        /// The callbacks that native code holds, per key: kept here so they stay alive while
        /// registered, and so that IgnoreKeyChanged hands back the very instance that was registered.
        /// </summary>
        private static readonly Dictionary<string, List<VconfCallBack>> registered = new Dictionary<string, List<VconfCallBack>>();

        public static int GetInt(string key, out int value)
        {
            return Interop.Vconf.vconf_get_int(key, out value);
        }

        public static int GetBool(string key, out bool value)
        {
            return Interop.Vconf.vconf_get_bool(key, out value);
        }

        public static int GetDouble(string key, out double value)
        {
            return Interop.Vconf.vconf_get_dbl(key, out value);
        }

        /// <summary>The key's string value, or null when it has none.</summary>
        public static string GetString(string key)
        {
            IntPtr value = Interop.Vconf.vconf_get_str(key);
            if (value == IntPtr.Zero)
            {
                return null;
            }
            string result = Marshal.PtrToStringAnsi(value);
            Interop.Libc.Free(value);
            return result;
        }

        public static int SetInt(string key, int value)
        {
            return Interop.Vconf.vconf_set_int(key, value);
        }

        public static int SetBool(string key, bool value)
        {
            return Interop.Vconf.vconf_set_bool(key, value);
        }

        public static int SetString(string key, string value)
        {
            return Interop.Vconf.vconf_set_str(key, value);
        }

        public static int NotifyKeyChanged(string key, VconfCallBack callback, IntPtr userData = default(IntPtr))
        {
            lock (registered)
            {
                int ret = Interop.Vconf.vconf_notify_key_changed(key, callback, userData);
                if (ret == 0)
                {
                    if (!registered.TryGetValue(key, out var list))
                    {
                        registered[key] = list = new List<VconfCallBack>();
                    }
                    list.Add(callback);
                }
                return ret;
            }
        }

        public static int IgnoreKeyChanged(string key, VconfCallBack callback)
        {
            lock (registered)
            {
                if (registered.TryGetValue(key, out var list))
                {
                    int index = list.IndexOf(callback);
                    if (index >= 0)
                    {
                        callback = list[index];
                        list.RemoveAt(index);
                    }
                }
                return Interop.Vconf.vconf_ignore_key_changed(key, callback);
            }
        }

        public static int KeynodeGetInt(ref VconfKeyNode node)
        {
            return node.intValue;
        }

        public static string KeynodeGetStr(ref VconfKeyNode node)
        {
            return Marshal.PtrToStringAnsi(node.strValue);
        }
    }
}
