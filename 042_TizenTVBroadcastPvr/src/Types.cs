using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.Broadcast.Pvr
{
    /// <summary>
    /// The types the PVR service exchanges with its callers.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// PsDeviceInfo.Flag bit: the device can play recordings.
        /// </summary>
        public const int PSPVRSERVICE_PLAY_FLAG = 0x1;

        /// <summary>
        /// PsDeviceInfo.Flag bit: the device can record; only then may the recording APIs use it.
        /// </summary>
        public const int PSPVRSERVICE_REC_FLAG = 0x2;

        /// <summary>
        /// A PVR storage device.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct PsDeviceInfo
        {
            /// <summary>
            /// PSPVRSERVICE_PLAY_FLAG and PSPVRSERVICE_REC_FLAG bits.
            /// </summary>
            public int Flag;

            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 64)]
            public string Name;

            /// <summary>
            /// Where the device is mounted; recordings are written there.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 256)]
            public string MountPath;
        }

        /// <summary>
        /// What a recording keeps: the service itself, or the timeshift buffer of the watched service.
        /// </summary>
        public enum PsRecordType
        {
            Recording = 0,
            Timeshift = 1,
        }

        /// <summary>
        /// A result code of the service.
        /// </summary>
        public enum PsResult
        {
        }

        /// <summary>
        /// Whether a local PVR device is available.
        /// </summary>
        public enum DeviceStatus
        {
        }

        public enum PsPlayForwardType
        {
        }

        public enum PsPlayRewindType
        {
        }

        public enum PsPlaySkipType
        {
        }

        public enum PsSwitchType
        {
        }

        public enum PsPvrThumbType
        {
        }

        /// <summary>
        /// The PVR information of a recorded file.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct PvrFileInfo
        {
        }

        /// <summary>
        /// A PVR service signal: its type and data, and the user data given at registration.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PvrServiceSignalCb(int eventType, IntPtr data, IntPtr userData);

        /// <summary>
        /// The result of a PVR request on a device handle, and the user data given at registration.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void PvrServiceResultCb(int handle, int result, IntPtr userData);
    }
}
