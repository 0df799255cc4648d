/*
 * Declares Cdecl callback signatures for native USB notifications: device actions, results and
 * signal ids, plus a port-level action that has no device handle.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.TV.System.Manager;

namespace Tizen.TV.System.Manager
{
    internal partial class Interop
    {
        internal partial class Usb
        {
            /// <summary>
            /// The device and action arrive as raw pointers, so the handler must marshal them
            /// itself.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void UsbDeviceActionCb(IntPtr usbDevice, IntPtr action, IntPtr userData);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void UsbDeviceResultCb(IntPtr usbDevice, int result, IntPtr userData);
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void UsbDeviceSignalIdCb(IntPtr usbDevice, int signalId, IntPtr userData);

            /// <summary>
            /// Receives only the action pointer and user data, with no device.
            /// </summary>
            [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
            internal delegate void UsbPortsActionCb(IntPtr action, IntPtr userData);
        }
    };
}
