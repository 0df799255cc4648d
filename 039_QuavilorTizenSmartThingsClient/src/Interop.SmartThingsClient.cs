/*
 * Declares the P/Invoke bindings and the callback delegate types for libsmartthings-client.so.
 * Connect yields the client handle that the service-level calls take until Disconnect. Device
 * details, groups and scenes are fetched as native handles and then read one int-keyed attribute
 * at a time through typed getters. Requests such as DoScene, GetFiles or the remote representation
 * calls report back through their delegate. Files and app-launch conditions use their own handles.
 * Every function returns an int status, which is the form SmartThingsClientError.GetException(int)
 * takes.
 */
using System;
using System.Runtime.InteropServices;

internal static partial class Interop
{
    internal static partial class Libraries
    {
        /// <summary>
        /// The library is loaded by file name at the first call into a binding that names it; if it
        /// can't be found, that call throws DllNotFoundException. Libraries is partial, so other
        /// interop files can add names beside this one.
        /// </summary>
        public const string SmartThingsClient = "libsmartthings-client.so";
    }

    /// <summary>
    /// The SmartThings client library: the connection to the SmartThings service, the account's
    /// devices, groups and scenes (each a native handle read attribute by attribute), device I/O and
    /// app-launch conditions. Results of requests come back through the callbacks. Strings handed out
    /// are malloc'ed and freed by the marshaller; handle arrays stay the library's.
    /// </summary>
    internal static partial class SmartThingsClient
    {
        /// <summary>
        /// Every callback is Cdecl, so the native library can call it as a plain C function
        /// pointer. The delegate instance passed to a set or request call must stay referenced from
        /// managed code for as long as the library may call it. A collected delegate leaves the
        /// library holding a function pointer that is no longer valid.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ConnectionStateCallBack(int result, int connectionStatus, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SignInStateChangedCallBack(bool isSignedIn, IntPtr userData);
        /// <summary>
        /// String parameters of these callbacks are copied into managed strings when the call
        /// arrives; the runtime doesn't free the native memory behind them.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void UIMetadataUpdatedCallBack(string vid, string uiMetadata, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void NotificationReceivedCallback(string deviceId, string resUri, string rcsRep, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ActivateSHPMigrationCallback(bool result, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SHPDevicePeerTokenCallback(int result, string deviceId, string shpDeviceToken, bool isSetup, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void ThirdPartyNotificationCallback(bool result, IntPtr userData);
        /// <summary>
        /// fileHandle and filesCount describe what GetFiles found; the handle is of the kind that
        /// FileGetDetails and FileDestroy take.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void FileCallback(int result, IntPtr fileHandle, int filesCount, string ocfErrorCode, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void AccessoryListCallback(int result, string accessoryList, IntPtr userData);
        /// <summary>
        /// Delivers the device details as a handle plus a size, the same pair that
        /// GetDeviceDetailList returns through its out parameters.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void DeviceDetailListUpdatedCallback(IntPtr deviceDetailHandle, int deviceDetailSize, IntPtr userData);
        /// <summary>
        /// groupType is the same kind of int that GetGroupList takes; groupId names the group that
        /// the update concerns.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void GroupListUpdatedCallback(int notificationType, int groupType, IntPtr groupHandle, int groupSize, string groupId, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SceneListUpdatedCallback(int notificationType, IntPtr sceneHandle, int sceneSize, string sceneId, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SceneResultCallback(int result, string sceneId, string rcsRep, string ocfErrorCode, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void SubscribeCallback(string deviceId, string resUri, string rcsRep, string rcsDataType, string ocfErrorCode, string callbackName, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RemoteRepresentationCallback(int result, string rcsRep, string resUri, string rcsDataType, string ocfErrorCode, string pluginCallbackName, IntPtr userData);
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        internal delegate void RemoteAttributesCallback(int result, string attributes, string resUri, string rcsDataType, string ocfErrorCode, string pluginCallbackName, IntPtr userData);

        /// <summary>
        /// A status of 0 is SmartThingsClientErrorCode.None. The out handle is the client instance
        /// that the other service-level calls need, and ConnectionStateCallBack later reports
        /// result and connectionStatus.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_connect")]
        internal static extern int Connect(out IntPtr handle, ConnectionStateCallBack callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_disconnect")]
        internal static extern int Disconnect(IntPtr handle);
        /// <summary>
        /// Set and unset come in pairs. The unset takes only the handle, so the delegate given to
        /// the set call must stay alive until the unset.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_sign_in_state_changed_cb")]
        internal static extern int SetSignInStateChangeCB(IntPtr handle, SignInStateChangedCallBack callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unset_sign_in_state_changed_cb")]
        internal static extern int UnsetSignInStateChangeCB(IntPtr handle);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_ui_metadata_updated_cb")]
        internal static extern int SetUIMetadataUpdatedCB(IntPtr handle, UIMetadataUpdatedCallBack callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unset_ui_metadata_updated_cb")]
        internal static extern int UnsetUIMetadataUpdatedCB(IntPtr handle);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_notification_cb")]
        internal static extern int SetNotificationCB(IntPtr handle, NotificationReceivedCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unset_notification_cb")]
        internal static extern int UnsetNotificationCB(IntPtr handle);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_activate_shp_migration")]
        internal static extern int ActivateSHPMigration(IntPtr handle, ActivateSHPMigrationCallback callback, IntPtr userData);
        /// <summary>
        /// The getters from here on are synchronous: the value comes back in the out parameter
        /// during this call, not through a callback.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_is_signed_in")]
        internal static extern int IsSignedIn(IntPtr handle, out bool isSignedIn);
        /// <summary>
        /// Input and output strings use the default ANSI marshalling, which is UTF-8 on Tizen's
        /// Linux. A returned null pointer becomes a null string.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_access_token")]
        internal static extern int GetAccessToken(IntPtr handle, out string accessToken);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_device_id")]
        internal static extern int GetDeviceId(IntPtr handle, out string deviceId);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_connected_user_id")]
        internal static extern int GetConnectedUserId(IntPtr handle, out string userId);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_client_state")]
        internal static extern int GetClientState(IntPtr handle, out int state);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_ui_metadata")]
        internal static extern int GetUIMetadata(IntPtr handle, string vid, out string uiMetadata);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_refresh_device_information")]
        internal static extern int RefreshDeviceInformation(IntPtr handle);
        /// <summary>
        /// Registers push delivery with a provider, registration id, app id and locale;
        /// ThirdPartyNotificationCallback reports only a bool result.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_third_party_notification")]
        internal static extern int SetThirdPartyNotification(IntPtr handle, string pushProvider, string pushRegId, string appId, string locale, ThirdPartyNotificationCallback callback, IntPtr userData);
        /// <summary>
        /// The token arrives asynchronously: SHPDevicePeerTokenCallback returns the result together
        /// with deviceId, shpDeviceToken and isSetup.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_shp_device_peer_token")]
        internal static extern int GetSHPDevicePeerToken(IntPtr handle, string deviceId, SHPDevicePeerTokenCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_files")]
        internal static extern int GetFiles(IntPtr handle, string deviceId, string resourceUri, string queryId, FileCallback callback, IntPtr userData);
        /// <summary>
        /// stored comes back as a raw byte rather than as a marshalled bool.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_file_get_details")]
        internal static extern int FileGetDetails(IntPtr fileHandle, out string source, out byte stored, out int fileSize);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_file_destroy")]
        internal static extern int FileDestroy(IntPtr fileHandle);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_accessory_list")]
        internal static extern int GetAccessoryList(IntPtr handle, AccessoryListCallback callback, IntPtr userData);

        /// <summary>
        /// A condition handle from here is filled with AppLaunchConditionSetString under int keys,
        /// then passed to the add, remove or is-added calls; AppLaunchConditionDestroy takes the
        /// same handle.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_app_launch_condition_create")]
        internal static extern int AppLaunchConditionCreate(out IntPtr condition);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_app_launch_condition_destroy")]
        internal static extern int AppLaunchConditionDestroy(IntPtr condition);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_app_launch_condition_set_string")]
        internal static extern int AppLaunchConditionSetString(IntPtr condition, int key, string value);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_app_launch_condition_get_string")]
        internal static extern int AppLaunchConditionGetString(IntPtr condition, int key, out string value);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_add_app_launch_condition")]
        internal static extern int AddAppLaunchCondition(IntPtr handle, IntPtr condition);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_remove_app_launch_condition")]
        internal static extern int RemoveAppLaunchCondition(IntPtr handle, IntPtr condition);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_is_app_launch_condition_added")]
        internal static extern int IsAppLaunchConditionAdded(IntPtr handle, IntPtr condition, out bool added);
        /// <summary>
        /// This gives back a native pointer and an int count, while the string-array getters report
        /// their count as uint.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_all_app_launch_condition")]
        internal static extern int GetAllAppLaunchCondition(IntPtr handle, out IntPtr conditions, out int count);

        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_device_detail_list")]
        internal static extern int GetDeviceDetailList(IntPtr handle, out IntPtr deviceDetails, out int count);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_device_detail")]
        internal static extern int GetDeviceDetail(IntPtr handle, string deviceId, out IntPtr deviceDetail);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_device_detail_get_string")]
        internal static extern int DeviceDetailGetString(IntPtr deviceDetail, int attribute, out string value);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_device_detail_get_int")]
        internal static extern int DeviceDetailGetInt(IntPtr deviceDetail, int attribute, out int value);
        /// <summary>
        /// count is a uint here, unlike the int counts of the list getters, so it has to be
        /// converted before it is used as an int index bound.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_device_detail_get_string_array")]
        internal static extern int DeviceDetailGetStringArray(IntPtr deviceDetail, int attribute, out IntPtr values, out uint count);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_device_detail_list_updated_cb")]
        internal static extern int SetDeviceDetailListUpdatedCB(IntPtr handle, DeviceDetailListUpdatedCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unset_device_detail_list_updated_cb")]
        internal static extern int UnsetDeviceDetailListUpdatedCB(IntPtr handle);

        /// <summary>
        /// Groups follow the device pattern: a list call or a lookup by id yields handles, and
        /// GroupGetString and GroupGetStringArray read one int-keyed attribute from a handle.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_group_list")]
        internal static extern int GetGroupList(IntPtr handle, int groupType, out IntPtr groups, out int count);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_group")]
        internal static extern int GetGroup(IntPtr handle, string groupId, out IntPtr group);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_group_get_string")]
        internal static extern int GroupGetString(IntPtr group, int attribute, out string value);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_group_get_string_array")]
        internal static extern int GroupGetStringArray(IntPtr group, int attribute, out IntPtr values, out uint count);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_group_list_updated_cb")]
        internal static extern int SetGroupListUpdatedCB(IntPtr handle, GroupListUpdatedCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unset_group_list_updated_cb")]
        internal static extern int UnsetGroupListUpdatedCB(IntPtr handle);

        /// <summary>
        /// Scenes have only a string getter here, with no int or array getters.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_scene_list")]
        internal static extern int GetSceneList(IntPtr handle, out IntPtr scenes, out int count);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_scene")]
        internal static extern int GetScene(IntPtr handle, string sceneId, out IntPtr scene);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_scene_get_string")]
        internal static extern int SceneGetString(IntPtr scene, int attribute, out string value);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_scene_list_updated_cb")]
        internal static extern int SetSceneListUpdatedCB(IntPtr handle, SceneListUpdatedCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unset_scene_list_updated_cb")]
        internal static extern int UnsetSceneListUpdatedCB(IntPtr handle);
        /// <summary>
        /// Runs a scene by id; SceneResultCallback reports the result, the scene id and rcsRep,
        /// with ocfErrorCode alongside.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_do_scene")]
        internal static extern int DoScene(IntPtr handle, string sceneId, SceneResultCallback callback, IntPtr userData);

        /// <summary>
        /// uris is a single string for all the resources to watch. Unsubscribe takes the same
        /// deviceId and uris and no callback.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_subscribe")]
        internal static extern int Subscribe(IntPtr handle, string deviceId, string uris, string pluginCallbackName, SubscribeCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_unsubscribe")]
        internal static extern int Unsubscribe(IntPtr handle, string deviceId, string uris);
        /// <summary>
        /// Lists a device's resource URIs of one resourceType as a native pointer and an int count.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_resource_uris")]
        internal static extern int GetResourceUris(IntPtr handle, string deviceId, string resourceType, out IntPtr uris, out int count);
        /// <summary>
        /// Get and set of a representation share RemoteRepresentationCallback; the set call adds
        /// the representation string before queryParam.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_remote_representation")]
        internal static extern int GetRemoteRepresentation(IntPtr handle, string deviceId, string resourceUri, string queryParam, string pluginCallbackName, RemoteRepresentationCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_remote_representation")]
        internal static extern int SetRemoteRepresentation(IntPtr handle, string deviceId, string resourceUri, string representation, string queryParam, string pluginCallbackName, RemoteRepresentationCallback callback, IntPtr userData);
        /// <summary>
        /// Attribute get and set mirror the representation pair, but report through
        /// RemoteAttributesCallback with an attributes string.
        /// </summary>
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_get_remote_attributes")]
        internal static extern int GetRemoteAttributes(IntPtr handle, string deviceId, string resourceUri, string queryParam, string pluginCallbackName, RemoteAttributesCallback callback, IntPtr userData);
        [DllImport(Libraries.SmartThingsClient, EntryPoint = "st_client_set_remote_attributes")]
        internal static extern int SetRemoteAttributes(IntPtr handle, string deviceId, string resourceUri, string attributes, string queryParam, string pluginCallbackName, RemoteAttributesCallback callback, IntPtr userData);
    }
}
