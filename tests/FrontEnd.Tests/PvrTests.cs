/*
 * Drives the PVR service through its device and control APIs. It expects two devices, the first a
 * recordable USB drive that is also the only record handle. It then starts a recording of service
 * 1001 and checks the recording state and what the single tuner allows. Finally it stops the
 * recording and reads the one file it left on the drive.
 */
using System.IO;
using System.Linq;
using Tizen.TV.Broadcast.Pvr;
using Xunit;
using static Tizen.TV.Broadcast.Pvr.Types;

namespace FrontEnd.Tests
{
    public class PvrTests
    {
        [Fact]
        public void DevicesAreReadAndARecordingStartsAndStops()
        {
            DeviceAPI devices = PvrService.GetDeviceAPIInstance();
            int[] handles = new int[8];
            int num = 0;
            Assert.Equal(0, devices.GetDeviceList(handles, ref num));
            Assert.Equal(2, num);
            var info = new PsDeviceInfo();
            Assert.Equal(0, devices.GetDeviceInfo(handles[0], ref info));
            Assert.Equal("USB Drive", info.Name);
            Assert.Equal(PSPVRSERVICE_PLAY_FLAG | PSPVRSERVICE_REC_FLAG, info.Flag);

            ControlAPI control = PvrService.GetControlAPIInstance();
            int[] recorders = new int[4];
            int count = 0;
            Assert.Equal(0, control.GetHandleForRecord(recorders, ref count));
            Assert.Equal(new[] { handles[0] }, recorders.Take(count));
            int handle = recorders[0];
            // Files already on the drive are noted so the new recording can be picked out; a mount
            // path that does not exist yet counts as having no files.
            string[] before = Directory.Exists(info.MountPath) ? Directory.GetFiles(info.MountPath) : new string[0];
            // The result is not checked, as there may be nothing to stop.
            control.RecordStop(handle); // a recording an earlier run left on the device

            Assert.Equal(0, control.RecordStart(handle, 1001, PsRecordType.Recording));
            bool recording = false;
            Assert.Equal(0, control.IsRecording(1001, ref recording));
            Assert.True(recording);
            ulong[] services = new ulong[2];
            int size = 0;
            Assert.Equal(0, control.GetRecordingServiceidList(services, ref size));
            Assert.Equal(new ulong[] { 1001 }, services.Take(size));
            // The one tuner is recording: only the recorded service can be watched.
            bool available = true;
            Assert.Equal(0, control.IsChChangeAvailableOnRecording(1002, ref available));
            Assert.False(available);
            Assert.Equal(0, control.IsChChangeAvailableOnRecording(1001, ref available));
            Assert.True(available);
            // With the tuner busy on 1001, a second recording of 1002 is refused.
            Assert.NotEqual(0, control.RecordStart(handle, 1002, PsRecordType.Recording));

            Assert.Equal(0, control.RecordStop(handle));
            Assert.Equal(0, control.IsRecording(1001, ref recording));
            Assert.False(recording);
            Assert.Equal(0, control.IsChChangeAvailableOnRecording(1002, ref available));
            Assert.True(available);
            // Single requires exactly one new file; its first line names the recorded service and
            // its last line begins with "end ".
            string file = Directory.GetFiles(info.MountPath).Except(before).Single();
            string[] lines = File.ReadAllLines(file);
            Assert.Equal("service 1001", lines[0]);
            Assert.StartsWith("end ", lines.Last());
        }
    }
}
