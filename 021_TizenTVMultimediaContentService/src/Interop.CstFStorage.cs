/*
 * Binds storage-device discovery and queries. USB, DLNA and BD storages come back as list handles,
 * single storages are read from a list by index, and each storage's fields are read through
 * getters. Clone and ListClone write a new handle through their ref argument, while Destroy and
 * ListDestory release storages and lists. The Set and Unset callback pairs register and clear
 * change notifications, and DLNA also has init and finalize calls that take a DlnaInitCB.
 */
using System;
using System.Runtime.InteropServices;
using global::Tizen.TV.Security;

namespace Tizen.TV.Multimedia.ContentService
{
    internal static partial class Interop
    {
        internal static class CSFStorage
        {
            /// <summary>
            /// Text fields come back as a raw IntPtr with no copy or free here, unlike the CSFType
            /// getters; turning the pointer into a string is left to the caller.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_id", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetID(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_name", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetName(StorageHandle storage_device);

            /// <summary>
            /// Sizes are 64-bit unsigned return values.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_availablesize", CallingConvention = CallingConvention.Cdecl)]
            public static extern ulong GetAvailableSize(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_totalsize", CallingConvention = CallingConvention.Cdecl)]
            public static extern ulong GetTotalSize(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_mountpath", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetMountPath(StorageHandle storage_device);

            /// <summary>
            /// FileSystem and DeviceClass results are enums taken from the native integer return.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_filesystem", CallingConvention = CallingConvention.Cdecl)]
            public static extern FileSystem GetFileSystem(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_serialnumber", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetSerialNumber(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_vendor", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetVendor(StorageHandle storage_device);

            /// <summary>
            /// Index, address and bus are plain 32-bit int returns with no error code.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_index", CallingConvention = CallingConvention.Cdecl)]
            public static extern int GetIndex(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_address", CallingConvention = CallingConvention.Cdecl)]
            public static extern int GetAddress(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_bus", CallingConvention = CallingConvention.Cdecl)]
            public static extern int GetBus(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_partitionlabel", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetPartitionLabel(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_class", CallingConvention = CallingConvention.Cdecl)]
            public static extern DeviceClass GetClass(StorageHandle storage_device);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_ip", CallingConvention = CallingConvention.Cdecl)]
            public static extern IntPtr GetIp(StorageHandle storage_device);

            /// <summary>
            /// A bool return marshaled from a 4-byte integer.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_bQuavilorDevice", CallingConvention = CallingConvention.Cdecl)]
            public static extern bool GetQuavilorDevice(StorageHandle storage_device);

            /// <summary>
            /// Returns the number of storages in a list as a plain int.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_list_count", CallingConvention = CallingConvention.Cdecl)]
            public static extern int GetListCount(StorageListHandle storagelist);

            /// <summary>
            /// The index comes first and the list second, and the storage handle is returned
            /// directly rather than through a ref.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_get_storage", CallingConvention = CallingConvention.Cdecl)]
            public static extern StorageHandle GetStorage(int index, StorageListHandle storagelist);

            /// <summary>
            /// dst receives the cloned handle through ref; src is passed by value.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_clone", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Clone(ref StorageHandle dst, StorageHandle src);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_list_clone", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode ListClone(ref StorageListHandle dst, StorageListHandle src);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_destroy", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode Destroy(StorageHandle storage);

            /// <summary>
            /// Releases a list handle obtained from a list getter or from ListClone.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_storage_list_destory", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode ListDestory(StorageListHandle storagelist);

            /// <summary>
            /// Callback registrations hand a delegate to native code, which keeps only the function
            /// pointer, so the delegate must stay referenced until the matching Unset call.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_usb_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetUsbCallback(StoragesNotificationCB cb, IntPtr pUserData);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_unset_usb_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode UnsetUsbCallback();

            /// <summary>
            /// Fills the caller's list handle through ref; the StorageDeviceType argument picks
            /// which storages are listed.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_usb_list", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetUsbList(StorageDeviceType eType, ref StorageListHandle storages);

            /// <summary>
            /// Init and finalize both take a DlnaInitCB and a user pointer passed through
            /// unchanged.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_Init_dlna_service", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode InitDlnaService(DlnaInitCB cb, IntPtr user_data);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_finalize_dlna_service", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode FinalizeDlnaService(DlnaInitCB cb, IntPtr user_data);

            /// <summary>
            /// DLNA notifications reuse the StoragesNotificationCB type of the USB callback.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_dlna_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetDlnaCallback(StoragesNotificationCB cb, IntPtr pUserData);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_unset_dlna_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode UnsetDlnaCallback();

            /// <summary>
            /// The DLNA and BD lists are written through ref like the USB list, but without a type
            /// argument.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_dlna_list", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetDlnaList(ref StorageListHandle storages);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_get_bd_list", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode GetBDList(ref StorageListHandle storages);

            /// <summary>
            /// BD callbacks follow the same register and unset pairing.
            /// </summary>
            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_set_bd_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode SetBdCallback(StoragesNotificationCB cb, IntPtr pUserData);

            [DllImport("libcsf-content-agent.so", EntryPoint = "csf_unset_bd_callback", CallingConvention = CallingConvention.Cdecl)]
            public static extern ErrorCode UnsetBdCallback();
        }

    }
}
