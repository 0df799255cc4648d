/*
 * Connects the public bluetooth audio API to the native settings library. Speaker-change
 * notifications share one static native callback across all instances: the first subscriber
 * registers it with the native library, later subscribers only join the static managed event, and
 * removing the last subscriber unregisters it. Connected speakers are read from a native GLib
 * singly linked list, converted through StructConvertUtil and then freed, while speaker settings
 * are sent to native code as one JSON string.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using static Tizen.TV.Network.BluetoothDevice.Interop;

namespace Tizen.TV.Network.BluetoothDevice
{
    internal class BluetoothAudioImpl
    {
        private const string LogTag = "Tizen.TV.Network.BluetoothDevice";
        /// <summary>
        /// Kept in a static field so the delegate stays reachable while native code holds its
        /// function pointer; it is reused across registrations until an unregister succeeds.
        /// </summary>
        private static Interop.LibBluetootDevice.BlutoothSpeakerInfoChangedCallback blutoothSpeakerInfoChangedCallback;
        /// <summary>
        /// Static because the public class creates a new instance for every add and remove; whether
        /// it is null decides when the native callback is registered or unregistered.
        /// </summary>
        private static event EventHandler<BtSpkInfoChangedEventArgs> bluetoothSpeakerInfoChangedEventHandler;

        internal void RegisterBluetoothSpeakerInfoChanged(EventHandler<BtSpkInfoChangedEventArgs> eventHandler)
        {
            if (blutoothSpeakerInfoChangedCallback == null)
            {
                blutoothSpeakerInfoChangedCallback = (speaker, userData) =>
                {
                    Log.Info(LogTag, "callbacks from native");
                    StructConvertUtil utils = new StructConvertUtil();
                    // The native pointer is read as a BluetoothSpeakerStruct, and PtrToStructure
                    // copies its strings into managed strings before any handler runs.
                    BluetoothSpeaker speakerCS = utils.ConverStructToBluetoothSpeaker((BluetoothSpeakerStruct)Marshal.PtrToStructure(speaker, typeof(BluetoothSpeakerStruct)));
                    Log.Info(LogTag, speakerCS.VsId + " " + speakerCS.Info.Address + " " + speakerCS.Info.Name + " " + speakerCS.Info.IconType + " " + speakerCS.Info.SpeakerType.ToString() + " ");
                    // Handlers receive null as the sender.
                    bluetoothSpeakerInfoChangedEventHandler(null, new BtSpkInfoChangedEventArgs(speakerCS));
                };
            }
            // Native registration happens only while there are no managed subscribers, so a second
            // subscriber does not register again; if registration fails, the exception is thrown
            // before the handler is added and the event stays empty.
            if (bluetoothSpeakerInfoChangedEventHandler == null)
            {
                Log.Info(LogTag, "Register capi callback for bluetooth speaker info changed");
                int ret = LibBluetootDevice.RegisterBluetoothSpeakerInfoChangedCallBack(blutoothSpeakerInfoChangedCallback, IntPtr.Zero);

                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to register bluetooth speaker info changed callback. ");
                    throw new System.InvalidOperationException("Fail to register bluetooth speaker info changed callback. ");
                }
            }
            bluetoothSpeakerInfoChangedEventHandler += eventHandler;
        }
        internal void UnRegisterBluetoothSpeakerInfoChanged(EventHandler<BtSpkInfoChangedEventArgs> eventHandler)
        {
            bluetoothSpeakerInfoChangedEventHandler -= eventHandler;
            // Reached when the last handler is removed, and also when remove is called on an
            // already empty event, which still calls the native unregister.
            if (bluetoothSpeakerInfoChangedEventHandler == null)
            {
                Log.Info(LogTag, "Unregister capi callback for bluetooth speaker info changed");
                int ret = LibBluetootDevice.UnregisterBluetoothSpeakerInfoChangedCallBack();
                // Cleared only when unregistering succeeds, so the next registration builds a new
                // delegate.
                if (ret == 0)
                {
                    blutoothSpeakerInfoChangedCallback = null;
                }
                // On failure the managed event is already empty but the delegate field is kept, so
                // the next registration passes the same delegate to native code again.
                if (ret != 0)
                {
                    Log.Error(LogTag, "Fail to unregister bluetooth speaker info changed callback. ");
                    throw new System.InvalidOperationException("Fail to unregister bluetooth speaker info changed callback. ");
                }
            }
        }
        /// <summary>
        /// Appends to the caller's list and never reassigns the reference; a null list throws
        /// ArgumentNullException, which the public wrapper turns into InvalidOperationException.
        /// </summary>
        internal void GetConnectedSpeakerInfo(ref List<BluetoothSpeaker> BluetoothSpeakers)
        {
            if (BluetoothSpeakers == null)
            {
                Log.Error(LogTag, "Wrong Input parameter");
                throw new System.ArgumentNullException("BluetoothSpeakers", "BluetoothSpeakers is null");
            }
            IntPtr gslist = IntPtr.Zero;
            IntPtr ptrSpeaker = IntPtr.Zero;
            // A nonzero return throws before anything is added to the list or freed.
            int ret = LibBluetootDevice.GetConnectedBtSpeakerInfo(out gslist);
            if (ret != 0)
            {
                Log.Error(LogTag, "Failt to get connected bt spk info");
                throw new System.InvalidOperationException("Fail to get connected bluetooth speaker list");
            }
            // Null entries are skipped, so the result can hold fewer items than the native list
            // has.
            for (int index = 0; index < LibGlib.GetLength(gslist); index++)
            {
                ptrSpeaker = LibGlib.GetDataByIndex(gslist, index);
                if (IntPtr.Zero != ptrSpeaker)
                {
                    BluetoothSpeakerStruct speakerStruct = (BluetoothSpeakerStruct)Marshal.PtrToStructure(ptrSpeaker, typeof(BluetoothSpeakerStruct));
                    StructConvertUtil utils = new StructConvertUtil();
                    BluetoothSpeaker speakerCS = utils.ConverStructToBluetoothSpeaker(speakerStruct);
                    BluetoothSpeakers.Add(speakerCS);
                    Log.Info(LogTag, speakerCS.VsId + " " + speakerCS.Info.Address + " " + speakerCS.Info.Name + " " + speakerCS.Info.IconType + " " + speakerCS.Info.SpeakerType.ToString() + " ");
                }
                ptrSpeaker = IntPtr.Zero;
            }
            // Called only after every entry has been copied into managed objects, so the returned
            // speakers hold no native pointers.
            LibBluetootDevice.FreeConnectedBtSpeakerInfo(out gslist);
        }
        internal void SetConnectedBtSpeakerInfo(string vsId, SpeakerInfo speakerInfo)
        {
            // Speaker data goes to native code as one JSON object, with keys in the order they are
            // added here.
            JObject device = new JObject();
            device.Add("address", speakerInfo.Address);
            device.Add("name", speakerInfo.Name);
            device.Add("iconType", speakerInfo.IconType);
            // The enum goes out as its integer value, e.g. QuavilorSoundBarWithSoundMode is sent
            // as 2.
            device.Add("audioType", (int)speakerInfo.SpeakerType);
            device.Add("vsid", vsId);
            string jsonString = device.ToString();
            Log.Info(LogTag, jsonString);
            // Any nonzero native return is reported as InvalidOperationException.
            if (LibBluetootDevice.SetConnectedBtSpeakerInfo(jsonString) != 0)
            {
                throw new System.InvalidOperationException("fail to SetConnectedBtSpeakerInfo");
            }
        }
    }
}
