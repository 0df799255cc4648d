/*
 * Declares platform-invoke bindings to a native shared library at a fixed absolute path.
 * SourceList uses them to read the source list and USB data, read and write a source's edit name
 * and device type, switch the active source and register change callbacks. The library is loaded
 * on the first call to any of these methods, so a missing library surfaces as an exception at that
 * call.
 */
using System;
using System.Runtime.InteropServices;

internal static class Interop
{
	internal static class Libraries
	{
		public const string SourceAPI = "/usr/lib/libsource-api.so";
	}

	internal static class SourceAPI
	{
		[DllImport(Libraries.SourceAPI, EntryPoint = "get_source_list")]
		internal static extern string get_source_list();

		[DllImport(Libraries.SourceAPI, EntryPoint = "get_usb_data")]
		internal static extern string get_usb_data(string strUniqueKey);

		[DllImport(Libraries.SourceAPI, EntryPoint = "get_edit_name")]
		internal static extern string get_edit_name(int nSourceType, int nMbrActivityIndex);

		[DllImport(Libraries.SourceAPI, EntryPoint = "get_device_type")]
		internal static extern int get_device_type(int nSourceType, int nMbrActivityIndex);

		[DllImport(Libraries.SourceAPI, EntryPoint = "set_edit_name")]
		internal static extern bool set_edit_name(int nSourceType, string strSourceName, int nMbrActivityIndex);

		[DllImport(Libraries.SourceAPI, EntryPoint = "set_device_type")]
		internal static extern bool set_device_type(int nSourceType, int nDeviceType, int nMbrActivityIndex);

		[DllImport(Libraries.SourceAPI, EntryPoint = "connect_source")]
		internal static extern bool connect_source(int nSourceType);

		[DllImport(Libraries.SourceAPI, EntryPoint = "connect_source_with_uniquekey")]
		internal static extern bool connect_source_with_uniquekey(int nSourceType, string strUniqueKey);

		/// <summary>
		/// The delegate is marshaled to a native function pointer for this call, so the managed
		/// side must keep it reachable for as long as the library may invoke it.
		/// </summary>
		[DllImport(Libraries.SourceAPI, EntryPoint = "register_sourcelist_changed_callback")]
		internal static extern void register_sourcelist_changed_callback(Tizen.TV.Service.SourceList.SourceListChanged callback, IntPtr userData);

		[DllImport(Libraries.SourceAPI, EntryPoint = "unregister_sourcelist_changed_callback")]
		internal static extern void unregister_sourcelist_changed_callback(IntPtr userData);
	}
}
