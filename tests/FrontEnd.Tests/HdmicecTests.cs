/*
 * Checks the HdmiCec calls: counting connected devices and reading each one's name, port and type
 * by index, switching the receiver on and off, and the press and release frames written to the bus
 * log under AppHost.DeviceRoot for a volume key.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.System.Hdmicec;
using Xunit;

namespace FrontEnd.Tests
{
    public class HdmicecTests
    {
        private const int VolumeUp = 0x41;

        private static string BusLog => Path.Combine(AppHost.DeviceRoot, "hdmicec", "bus.log");

        /// <summary>
        /// A missing log reads as no frames, so the count taken before sending is 0 if nothing has
        /// been written yet.
        /// </summary>
        private static string[] BusFrames() => File.Exists(BusLog) ? File.ReadAllLines(BusLog) : new string[0];

        [Fact]
        public void DevicesAreListedAndTheReceiverGetsPowerAndVolume()
        {
            // The first argument selects what is counted: 1 gives all three devices, 0 gives the
            // two sources. Both calls return 0 on success.
            Assert.Equal(0, HdmiCec.CecGetDeviceCount(1, out int all));
            Assert.Equal(0, HdmiCec.CecGetDeviceCount(0, out int sources));
            Assert.Equal(3, all);
            Assert.Equal(2, sources);
            var devices = new Dictionary<string, (int port, string type)>();
            for (int i = 0; i < all; i++)
            {
                Assert.Equal(0, HdmiCec.CecGetDeviceName(i, out string name));
                Assert.Equal(0, HdmiCec.CecGetDevicePortNum(i, out int port));
                Assert.Equal(0, HdmiCec.CecGetDeviceType(i, out string type));
                // Devices are keyed by name, so each lookup below finds its port and type no
                // matter what order the indexes come in.
                devices[name] = (port, type);
            }
            Assert.Equal((1, "player"), devices["Blu-ray Player"]);
            Assert.Equal((3, "audio"), devices["AV Receiver"]);
            Assert.Equal(1, HdmiCec.CecIsOnlyReceiverConnected(3));

            Assert.Equal(0, HdmiCec.CecSetReceiverOn());
            Assert.Equal(0, HdmiCec.CecGetReceiverPowerStatus());
            Assert.Equal(1, HdmiCec.CecIsVolumeControlEnable());
            // Frames already in the log are counted and skipped, so only this test's press and
            // release frames are compared.
            int sent = BusFrames().Length;
            Assert.Equal(0, HdmiCec.CecSendKeyToHDMICEC(VolumeUp));
            Assert.Equal(0, HdmiCec.CecReleaseKeyToHDMICEC(VolumeUp));
            Assert.Equal(new[] { "0->5 44 41", "0->5 45" }, BusFrames().Skip(sent));

            Assert.Equal(0, HdmiCec.CecSetReceiverOff());
            Assert.Equal(1, HdmiCec.CecGetReceiverPowerStatus());
            // Once the receiver is off, sending a key returns -1.
            Assert.Equal(-1, HdmiCec.CecSendKeyToHDMICEC(VolumeUp));
        }
    }
}
