using System;
using System.Runtime.InteropServices;

namespace Tizen.TV.System.Manager
{
    /// <summary>
    /// A USB device as the usb-device library reports it when it is connected. Its mount path is read
    /// while the library's callback runs, since the native handle is valid only then.
    /// </summary>
    public class UsbDevice
    {
        private readonly string mountPath;

        private static EventHandler<UsbDeviceActionEventArgs> connected;
        private static global::Tizen.TV.System.Manager.Interop.Usb.UsbDeviceActionCb connectedCallback;
        private static readonly object connectedLock = new object();

        private UsbDevice(IntPtr handle)
        {
            mountPath = Marshal.PtrToStringAnsi(global::Interop.UsbDevice.usb_device_get_mountpath(handle));
        }

        public string GetMountPath()
        {
            return mountPath;
        }

        /// <summary>
        /// Raised when a USB device is connected. The first handler registers the library's connected
        /// callback, the last one removed unregisters it.
        /// </summary>
        public static event EventHandler<UsbDeviceActionEventArgs> UsbConnected
        {
            add
            {
                lock (connectedLock)
                {
                    if (connected == null)
                    {
                        connectedCallback = OnConnected;
                        global::Interop.UsbDevice.usb_device_init();
                        global::Interop.UsbDevice.usb_set_connected_cb(Marshal.GetFunctionPointerForDelegate(connectedCallback), IntPtr.Zero);
                    }
                    connected += value;
                }
            }
            remove
            {
                lock (connectedLock)
                {
                    if (connected == null)
                    {
                        return;
                    }
                    connected -= value;
                    if (connected == null)
                    {
                        global::Interop.UsbDevice.usb_unset_connected_cb();
                        connectedCallback = null;
                    }
                }
            }
        }

        private static void OnConnected(IntPtr usbDevice, IntPtr action, IntPtr userData)
        {
            var args = new UsbDeviceActionEventArgs(new UsbDevice(usbDevice), Marshal.PtrToStringAnsi(action));
            connected?.Invoke(null, args);
        }
    }

    public class UsbDeviceActionEventArgs : EventArgs
    {
        internal UsbDeviceActionEventArgs(UsbDevice device, string action)
        {
            UsbDevice = device;
            Action = action;
        }

        public UsbDevice UsbDevice { get; }

        /// <summary>What happened to the device, as the library names it.</summary>
        public string Action { get; }
    }
}
