/*
 * Reads the remote's activity list, selects an activity and sends a key to its device. The send is
 * checked in the last line of sent.log.
 */
using System;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.System.Mbr;
using Xunit;

namespace FrontEnd.Tests
{
    public class MbrTests
    {
        private static string SentLog => Path.Combine(AppHost.DeviceRoot, "mbr", "sent.log");

        [Fact]
        public void ActivitiesAreListedAndAKeyGoesToTheCurrentActivity()
        {
            Assert.True(Mbr.IsSupported());
            Mbr.GetActivityInfo(out ActivityInfo info);
            Assert.Equal(2, info.activityNumber);
            // Only the first two entries are compared, matching the activity count of 2.
            Assert.Equal(new[] { "Cable Box", "Satellite Box" }, info.activityInfoUnit.Take(2).Select(a => a.activityName));
            Assert.Equal("Acme Cable", info.activityInfoUnit[0].firstBrand);
            Assert.True(info.activityInfoUnit[0].supportedKeyMapForFirst[(int)MbrKeyIndex.KEY_HOME]);

            Mbr.SetActivityIndex(MbrActivityIndex.ACTIVITY_1);
            // ACTIVITY_1 selects the second entry, Satellite Box, so the index counts from zero.
            Assert.Equal(MbrActivityIndex.ACTIVITY_1, Mbr.GetActivityIndex());
            Mbr.GetCurrentActivityInfo(out ActivityInfoUnit current);
            Assert.Equal("Satellite Box", current.activityName);

            // The device is chosen as the source screen's function cards choose it.
            var deviceType = current.firstDeviceType == MbrDeviceType.DEVICE ? current.secondDeviceType : current.firstDeviceType;
            Assert.Equal(MbrDeviceType.STB, deviceType);
            // Example: a first device of type DEVICE means the second device's type is used, and
            // here that yields STB.
            Mbr.SendKeyIndex(MbrKeyIndex.KEY_GUIDE, deviceType, false);
            Assert.Equal("activity=1 device=1 brand=Skyline codeset=S0310 key=9 ir=0", File.ReadLines(SentLog).Last());

            // The satellite box has no teletext key: the send fails.
            Assert.Throws<InvalidOperationException>(() => Mbr.SendKeyIndex(MbrKeyIndex.TELETEXT, deviceType, false));
        }
    }
}
