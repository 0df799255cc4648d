/*
 * Declares the native entry points for setting the calling app's UI type, querying another app's
 * UI type, and subscribing to UI type changes. The managed wrapper registers the callback once and
 * keeps the delegate referenced for as long as native code may call it.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class AppContextExtension
    {
        internal delegate void AppUITypeChangedCallback(string applicationId, int type, IntPtr userData);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_context_extension_set_ui_type")]
        internal static extern int SetUIType(int type);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_context_extension_get_ui_type_by_appid")]
        internal static extern int GetUITypeByApplicationId(string applicationId);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_context_extension_register_ui_type_changed_cb")]
        internal static extern int RegisterUITypeChangedCb(AppUITypeChangedCallback cb, IntPtr userData);

        [DllImport(Libraries.AulExtension, EntryPoint = "app_context_extension_unregister_ui_type_changed_cb")]
        internal static extern int UnregisterUITypeChangedCb(AppUITypeChangedCallback cb);
    }
}
