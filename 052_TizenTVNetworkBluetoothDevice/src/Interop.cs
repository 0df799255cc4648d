using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Network.BluetoothDevice
{
    internal static class Interop
    {
        internal static class Libraries
        {
            public const string LibBtSettings = "libbt-settings-api.so";
            /// <summary>
            /// The .so.0 name is the runtime soname of GLib, so no development symlink is needed to
            /// load it.
            /// </summary>
            public const string LibGlib = "libglib-2.0.so.0";
        }
        internal static class LibBluetootDevice
        {
            /// <param name ="speakers">[out] speakers result bt speaker list</param>
            /// <returns>0 on success, BT_SPEAKER_ERROR_NONE on success </returns>
            /// <exception cref="ArgumentNullException"> the data is NULL </exception>
            /// <exception cref="InvalidOperationException"> the capability is unsupported, OS error</exception>
            ///<feature>http://tizen.org/feature/network.bluetooth.audio.sink</feature>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_get_connected_bt_speaker_infos")]
            internal static extern int GetConnectedBtSpeakerInfo(out IntPtr speakers);

            /// <param name ="vsid">[in] Vsid speaker id</param>
            /// <param name ="speakerInfo">[in] Info of the connected speaker</param>
            /// <returns>0 on success, BT_SPEAKER_ERROR_NONE on success </returns>
            /// <exception cref="ArgumentNullException"> the data is NULL </exception>
            /// <exception cref="InvalidOperationException"> the capability is unsupported, OS error</exception>
            ///<feature>http://tizen.org/feature/network.bluetooth.audio.sink</feature>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_connected_bt_speaker_info")]
            internal static extern int SetConnectedBtSpeakerInfo(string vsid, IntPtr speakerInfo);

            /// <param name ="data">[in] Data that indicates the connected speaker information</param>
            /// <returns>0 on success, BT_SPEAKER_ERROR_NONE on success </returns>
            /// <exception cref="InvalidOperationException"> OS error</exception>
            ///<feature>http://tizen.org/feature/network.bluetooth.audio.sink</feature>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_set_connected_bt_speaker_info_with_serialization")]
            internal static extern int SetConnectedBtSpeakerInfo([MarshalAs(UnmanagedType.LPStr)]string data);

            /// <param name ="speakers">[in][out] connected bt speaker</param>
            /// <returns>0 on success, BT_SPEAKER_ERROR_NONE on success </returns>
            /// <exception cref="ArgumentNullException">the data is NULL </exception>
            /// <exception cref="InvalidOperationException"> OS error</exception>
            ///<feature>http://tizen.org/feature/network.bluetooth.audio.sink</feature>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_free_connected_bt_spaekr_infos")]
            internal static extern int FreeConnectedBtSpeakerInfo(out IntPtr speakers);

            /// <param name ="callback">[in] bluetooth speaker info changed callback function</param>
            /// <param name = "userData">[in] user data to be passed to the callback function</param>
            /// <returns>0 on success, BT_SPEAKER_ERROR_NONE on success </returns>
            /// <exception cref="InvalidOperationException"> OS error</exception>
            ///<feature>http://tizen.org/feature/network.bluetooth.audio.sink</feature>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_register_bt_spaeker_info_changed_cb")]
            internal static extern int RegisterBluetoothSpeakerInfoChangedCallBack(BlutoothSpeakerInfoChangedCallback callback, IntPtr userData);

            /// <returns>0 on success, BT_SPEAKER_ERROR_NONE on success </returns>
            /// <exception cref="InvalidOperationException"> OS error</exception>
            ///<feature>http://tizen.org/feature/network.bluetooth.audio.sink</feature>
            [DllImport(Libraries.LibBtSettings, EntryPoint = "bt_settings_unregister_bt_spaeker_info_changed_cb")]
            internal static extern int UnregisterBluetoothSpeakerInfoChangedCallBack();

            /// <summary>
            /// Cdecl matches the native calling convention. The delegate has to stay referenced
            /// while it is registered, or the native side calls freed code.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void BlutoothSpeakerInfoChangedCallback(IntPtr speaker, IntPtr userData);
        }

        internal static class LibGlib
        {
            [DllImport(Libraries.LibGlib, EntryPoint = "g_slist_length")]
            internal static extern int GetLength(IntPtr list);

            [DllImport(Libraries.LibGlib, EntryPoint = "g_slist_nth_data")]
            internal static extern IntPtr GetDataByIndex(IntPtr list, int index);
        }
    }
}
