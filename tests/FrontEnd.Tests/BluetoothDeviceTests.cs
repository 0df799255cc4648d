/*
 * Checks that the connected-speaker list holds a known soundbar, then that giving it a random vs
 * id raises the info-changed event with that id and leaves the list reporting it.
 */
using System;
using System.Linq;
using System.Threading;
using Tizen.TV.Network.BluetoothDevice;
using Xunit;

namespace FrontEnd.Tests
{
    public class BluetoothDeviceTests
    {
        [Fact]
        public void SpeakerInfoSetIsListedAndReported()
        {
            var audio = new BluetoothAudio();
            // Single throws unless exactly one connected speaker has this address.
            var soundbar = audio.GetConnectedSpeakerInfo().Single(s => s.Info.Address == "5C:49:7D:11:22:33");
            Assert.Equal(SpeakerType.QuavilorSoundBarWithSoundMode, soundbar.Info.SpeakerType);
            Assert.Equal("Living Room Soundbar", soundbar.Info.Name);

            // Next(1, 1000) yields 1 to 999, so a leftover id from an earlier run rarely matches.
            string vsId = new Random().Next(1, 1000).ToString();
            BluetoothSpeaker reported = null;
            var changed = new ManualResetEventSlim();
            EventHandler<BtSpkInfoChangedEventArgs> handler = (s, e) => { reported = e.Speaker; changed.Set(); };
            audio.BluetoothSpeakerInfoChangedEventHandler += handler;
            try
            {
                audio.SetConnectedBtSpeakerInfo(vsId, soundbar.Info);
                // Waits at most 5000 ms for the handler; a timeout fails here, before reported is
                // read while still null.
                Assert.True(changed.Wait(5000));
                Assert.Equal(vsId, reported.VsId);
                Assert.Equal(soundbar.Info.Address, reported.Info.Address);
                Assert.Equal(SpeakerType.QuavilorSoundBarWithSoundMode, reported.Info.SpeakerType);
                Assert.Equal(vsId, audio.GetConnectedSpeakerInfo().Single(s => s.Info.Address == soundbar.Info.Address).VsId);
            }
            finally
            {
                audio.BluetoothSpeakerInfoChangedEventHandler -= handler;
            }
        }
    }
}
