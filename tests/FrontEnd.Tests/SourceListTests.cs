/*
 * Checks the TV source list service against the sources the device has recorded. The tests read
 * the list, rename a source and hear the change, switch only to connected sources, and read USB
 * mount data. The Source helper fetches a fresh list on every call, so a check made after a change
 * sees the service's current view. Tests that change device state first read the old value and
 * then write it back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Tizen.TV.Service.SourceList;
using Xunit;

namespace FrontEnd.Tests
{
    public class SourceListTests
    {
        /// <summary>
        /// Fetches the whole list anew on each call and picks the one item with that key. Single
        /// throws when the key is missing or appears twice, which fails the calling test.
        /// </summary>
        private static SourceItem Source(string uniqueKey)
        {
            SourceList.GetSourceList(out List<SourceItem> list);
            return list.Single(s => s.uniqueKey == uniqueKey);
        }

        [Fact]
        public void SourceListArrivesWithItsNamesUnescaped()
        {
            SourceList.GetSourceList(out List<SourceItem> list);
            // The tuner entry must be present with source type 0 and key "TV".
            Assert.Contains(list, s => s.sourceType == 0 && s.uniqueKey == "TV");
            var hdmi = list.Single(s => s.uniqueKey == "HDMI1");
            Assert.Equal(13, hdmi.sourceType);
            Assert.Equal("Game Console", hdmi.detectedName);
            Assert.True(hdmi.connectionState);
            // settingMethod is held as an int on the item, so the enum is cast before comparing.
            Assert.Equal((int)SourceSettingMethod.AutoDetection, hdmi.settingMethod);
            Assert.False(list.Single(s => s.uniqueKey == "HDMI2").connectionState);
        }

        [Fact]
        public void EditedNameIsReportedAsAListChange()
        {
            string name = "Console " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var changed = new ManualResetEventSlim();
            SourceChangedEventType reported = SourceChangedEventType.invalid;
            // The callback may run on another thread, so the event lets the test wait, bounded at
            // five seconds, instead of asserting straight away.
            SourceListChanged callback = (type, userData) => { reported = type; changed.Set(); };
            // The name HDMI 1 has, given back after the test (later tests find the source list as the device has it).
            SourceList.GetSourceEditName(13, out string before);
            // Registered before the rename so that the change notification cannot be missed.
            SourceList.NotifySourceListChanged(callback);
            try
            {
                SourceList.SetSourceEditName(13, name);
                Assert.True(changed.Wait(5000));
                Assert.Equal(SourceChangedEventType.changed, reported);
                // The new name must show both in a freshly read list item and through
                // GetSourceEditName.
                Assert.Equal(name, Source("HDMI1").editName);
                SourceList.GetSourceEditName(13, out string edited);
                Assert.Equal(name, edited);
            }
            finally
            {
                // The name is restored before the callback is removed, so the restore may also
                // reach the callback, but nothing is asserted on it then.
                SourceList.SetSourceEditName(13, before);
                SourceList.IgnoreSourceListChanged(callback);
            }
        }

        [Fact]
        public void SourceChangesOnlyToAConnectedSource()
        {
            // The TV's current source, as the source service keeps it: watched again afterwards.
            string current = System.IO.Path.Combine(Tizen.Applications.AppHost.DeviceRoot, "source", "current");
            string watched = System.IO.File.ReadAllText(current);
            try
            {
                // Source 13 and the USB key /dev/sda1 are both accepted. Each accepted switch
                // moves the device's current source, which is why that file is written back
                // afterwards.
                SourceList.ChangeSource(13);
                SourceList.ChangeSourceWithUniqueKey((int)SourceType.USB, "/dev/sda1");
                // Source 14 and the USB key /dev/sdb1 are refused with InvalidOperationException
                // rather than an error code.
                Assert.Throws<InvalidOperationException>(() => SourceList.ChangeSource(14));
                Assert.Throws<InvalidOperationException>(() => SourceList.ChangeSourceWithUniqueKey((int)SourceType.USB, "/dev/sdb1"));
            }
            finally
            {
                System.IO.File.WriteAllText(current, watched);
            }
        }

        [Fact]
        public void UsbDataOfAMountedDevice()
        {
            // The key is looked up through Source first, so this also fails if /dev/sda1 is absent
            // from the source list.
            SourceList.GetUsbData(Source("/dev/sda1").uniqueKey, out USBData usb);
            Assert.Equal("USB Drive", usb.deviceName);
            Assert.Equal("SanDisk", usb.vendorName);
            Assert.Equal("/opt/media/USBDriveA1", usb.devicePath);
            Assert.Throws<InvalidOperationException>(() => SourceList.GetUsbData("/dev/sdb1", out USBData none));
        }
    }
}
