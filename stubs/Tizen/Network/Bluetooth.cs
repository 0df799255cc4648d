// Stand-in for Tizen.Network.Bluetooth: the TV's Bluetooth adapter, its bonded devices and their audio
// profile. The adapter is on when <TvRoot>/device/bluetooth/adapter says "enabled=1"; the bonded devices
// are the connected Bluetooth audio devices of <TvRoot>/device/bluetooth/speakers (the file that the
// Bluetooth settings stand-in keeps: vsid, address, name, icon type, audio type, tab-separated), and
// disconnecting one's audio takes it off that list.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;

namespace Tizen.Network.Bluetooth
{
    public enum BluetoothAudioProfileType
    {
        All = 0,
    }

    public static class BluetoothAdapter
    {
        internal static string DevicePath(string file) => Path.Combine(AppHost.DeviceRoot, "bluetooth", file);

        public static bool IsBluetoothEnabled
        {
            get
            {
                string path = DevicePath("adapter");
                return File.Exists(path) && File.ReadAllLines(path).Contains("enabled=1");
            }
        }

        public static IEnumerable<BluetoothDevice> GetBondedDevices()
        {
            if (!IsBluetoothEnabled)
                throw new InvalidOperationException("Bluetooth is off");
            string path = DevicePath("speakers");
            if (!File.Exists(path))
                return new BluetoothDevice[0];
            return File.ReadAllLines(path).Where(l => !l.StartsWith("#")).Select(l => l.Split('\t'))
                .Where(f => f.Length >= 5).Select(f => new BluetoothDevice(f[1])).ToList();
        }
    }

    public class BluetoothDevice
    {
        internal BluetoothDevice(string address)
        {
            Address = address;
        }

        public string Address { get; }

        /// <summary>Whether the device is still on the connected list.</summary>
        public bool IsConnected
        {
            get
            {
                string path = BluetoothAdapter.DevicePath("speakers");
                return File.Exists(path) && File.ReadAllLines(path).Any(l => l.Split('\t').ElementAtOrDefault(1) == Address);
            }
        }

        public T GetProfile<T>() where T : BluetoothProfile
        {
            if (typeof(T) != typeof(BluetoothAudio))
                return null;
            return (T)(BluetoothProfile)new BluetoothAudio(this);
        }
    }

    public abstract class BluetoothProfile
    {
    }

    public class BluetoothAudio : BluetoothProfile
    {
        private readonly BluetoothDevice device;

        internal BluetoothAudio(BluetoothDevice device)
        {
            this.device = device;
        }

        public void Disconnect(BluetoothAudioProfileType type)
        {
            string path = BluetoothAdapter.DevicePath("speakers");
            if (!File.Exists(path))
                return;
            File.WriteAllLines(path, File.ReadAllLines(path).Where(l => l.Split('\t').ElementAtOrDefault(1) != device.Address));
        }
    }
}
