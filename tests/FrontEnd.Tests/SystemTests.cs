/*
 * Exercises the TV system bindings end to end: vconf keys and their change listeners, system info
 * lookups, power-state events, display rotation, picture mode and feedback playback. Each test
 * that changes device-wide state either saves the prior value or knows it, and restores it in a
 * finally block. Where restoring would itself raise an event, the test removes its handler first.
 * The class belongs to a shared xUnit collection, so its tests never run in parallel with other
 * classes in that collection.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.System.Avoc;
using Tizen.TV.System.Avoc.LibavocEnum;
using Tizen.TV.System.Config;
using Tizen.TV.System.Config.Exceptions;
using Tizen.TV.System.DisplayRotator;
using Tizen.TV.System.Manager;
using Xunit;

namespace FrontEnd.Tests
{
    [Collection("Display and disclaimer")]
    public class SystemTests
    {
        /// <summary>The TV's power hardware, which moves the power state (deviced's own entry).</summary>
        [DllImport("/usr/lib/libdeviced.so.1")]
        private static extern int device_power_set_state(PowerState state, int force);

        /// <summary>A pattern enumeration of the kind the toolkits pass to FeedbackPlay.</summary>
        private enum Pattern
        {
            /// <summary>
            /// This is not a FeedbackPlay pattern member, so the test checks that FeedbackPlay also
            /// accepts this enum type and logs its raw value.
            /// </summary>
            MoveNavigation = 65,
        }

        [Fact]
        public void VconfValueIsSetReadBackAndReportedToItsListener()
        {
            // A fresh GUID on each run keeps the key unused, so the first write is a real change
            // and runs never see each other's values.
            string key = "memory/frontend-tests/" + Guid.NewGuid().ToString("N");
            var seen = new List<(string, int)>();
            Vconf.VconfCallBack listener = (node, data) =>
            {
                // The callback receives a pointer to the native key node. It is marshalled into a
                // struct so the key name and the int value can be read.
                var keyNode = Marshal.PtrToStructure<VconfKeyNode>(node);
                seen.Add((Marshal.PtrToStringAnsi(keyNode.keyname), Vconf.KeynodeGetInt(ref keyNode)));
            };
            Assert.Equal(0, Vconf.NotifyKeyChanged(key, listener, IntPtr.Zero));

            Assert.Equal(0, Vconf.SetInt(key, 7));
            Assert.Equal((int)Vconf.ErrorCode.None, Vconf.GetInt(key, out int value));
            Assert.Equal(7, value);
            // This is asserted straight after SetInt with no wait, so the listener must already
            // have run by the time SetInt returned.
            Assert.Equal(new[] { (key, 7) }, seen);

            // Writing the same value again must not notify the listener.
            Vconf.SetInt(key, 7);
            Assert.Single(seen);

            Vconf.IgnoreKeyChanged(key, listener);
            // After IgnoreKeyChanged, even a real change no longer reaches the listener.
            Vconf.SetInt(key, 8);
            Assert.Single(seen);
        }

        [Fact]
        public void SystemInfoAnswersFromTheModelSettings()
        {
            // The custom keys are read from the model's feature settings, and TV_COUNTRY is a
            // platform key read through GetString.
            Assert.True(system_info.GetCustomBoolean("com.quavilor/featureconf/hdr_support"));
            Assert.Equal(2160, system_info.GetCustomInt("com.quavilor/featureconf/panel_resolution_height"));
            Assert.Equal("USA", system_info.GetString(SystemInfoKeye.TV_COUNTRY));
        }

        [Fact]
        public void SystemInfoKeyTheModelLacksThrows()
        {
            // A missing key throws MissingStringKey, which must also be catchable as
            // ArgumentException.
            var e = Assert.Throws<MissingStringKey>(() => system_info.GetCustomBoolean("com.quavilor/featureconf/no_such_feature"));
            Assert.IsAssignableFrom<ArgumentException>(e);
        }

        [Fact]
        public void PowerStateChangeIsDeliveredToDevicedListeners()
        {
            // Starts from Normal so that the single expected change is Normal to Standby. This set
            // happens before subscribing and is not recorded.
            device_power_set_state(PowerState.Normal, 0);
            var changes = new List<PowerStateChangedEventArgs>();
            EventHandler<PowerStateChangedEventArgs> handler = (s, e) => changes.Add(e);
            Deviced.StateChanged += handler;
            try
            {
                // The change is asserted without waiting, so StateChanged must fire before
                // device_power_set_state returns.
                Assert.Equal(0, device_power_set_state(PowerState.Standby, 0));
                var change = Assert.Single(changes);
                Assert.Equal(PowerState.Normal, change.PrevState);
                Assert.Equal(PowerState.Standby, change.CurState);
                Assert.Equal(PowerState.Standby, Deviced.DevicePowerGetState());
            }
            finally
            {
                // The handler is removed before power goes back to Normal, so the check after the
                // finally still counts exactly one change.
                Deviced.StateChanged -= handler;
                device_power_set_state(PowerState.Normal, 0);
            }
            Assert.Single(changes);
        }

        [Fact]
        public void RotationIsReportedWhileRunningAndWhenStopped()
        {
            var rotator = new DisplayRotator();
            // Set to Landscape before subscribing, so the Portrait change below is a real rotation
            // and the setup itself is not recorded.
            rotator.Orientation = DisplayRotatorOrientation.Landscape;
            var events = new List<(DisplayRotatorStatus, DisplayRotatorOrientation)>();
            EventHandler<DisplayRotatorDataUpdatedEventArgs> handler = (s, e) => events.Add((e.Status, e.Orientation));
            rotator.DataUpdated += handler;
            try
            {
                rotator.Orientation = DisplayRotatorOrientation.Portrait;
                // One rotation reports two updates: first a running status with Invalid
                // orientation while it turns, then Stopped with the new orientation.
                Assert.Equal(new[]
                {
                    (DisplayRotatorStatus.RunningCounterclockwise, DisplayRotatorOrientation.Invalid),
                    (DisplayRotatorStatus.Stopped, DisplayRotatorOrientation.Portrait),
                }, events);
                Assert.Equal(DisplayRotatorOrientation.Portrait, rotator.Orientation);
                Assert.Equal(DisplayRotatorStatus.Stopped, rotator.Status);

                // The setter rejects the cast value 7 with ArgumentException.
                Assert.Throws<ArgumentException>(() => rotator.Orientation = (DisplayRotatorOrientation)7);
            }
            finally
            {
                rotator.DataUpdated -= handler;
                rotator.Orientation = DisplayRotatorOrientation.Landscape;
            }
        }

        [Fact]
        public void PictureModeIsSetReadBackAndReported()
        {
            // The current mode is saved so the finally block can restore it.
            Assert.Equal(0, Avocd.AvocGetPictureMode(out AvocPictureModee before, AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT));
            var options = new List<int>();
            EventHandler<AvocPictureModeChangedEventArgs> handler = (s, e) => options.Add(e.Option);
            Avocd.PictureModeChanged += handler;
            try
            {
                // The mode is written with the total save type but read back with the current one.
                // The event's Option carries the new mode as an int.
                Assert.Equal(0, Avocd.AvocSetPictureMode(AvocPictureModee.MODE_PICTURE_MOVIE, AvocSaveTypee.AVOC_SAVETYPE_TOTAL));
                Assert.Equal(0, Avocd.AvocGetPictureMode(out AvocPictureModee mode, AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT));
                Assert.Equal(AvocPictureModee.MODE_PICTURE_MOVIE, mode);
                Assert.Equal(new[] { (int)AvocPictureModee.MODE_PICTURE_MOVIE }, options);
            }
            finally
            {
                Avocd.PictureModeChanged -= handler;
                Avocd.AvocSetPictureMode(before, AvocSaveTypee.AVOC_SAVETYPE_TOTAL);
            }
        }

        [Fact]
        public void PictureModeTheTvDoesNotOfferIsRefused()
        {
            // All three checks must agree: the support check says no support, the set returns
            // non-zero, and the mode read back is not film-maker.
            Assert.Equal(AvocErrore.AvocExitNoSupport, Avocd.AvocCheckPictureModeByMode(AvocPictureModee.MODE_PICTURE_FILMMAKERMODE));
            Assert.NotEqual(0, Avocd.AvocSetPictureMode(AvocPictureModee.MODE_PICTURE_FILMMAKERMODE, AvocSaveTypee.AVOC_SAVETYPE_TOTAL));
            Avocd.AvocGetPictureMode(out AvocPictureModee mode, AvocSaveTypee.AVOC_SAVE_TYPE_CURRENT);
            Assert.NotEqual(AvocPictureModee.MODE_PICTURE_FILMMAKERMODE, mode);
        }

        [Fact]
        public void FeedbackPlaysThePatternAskedFor()
        {
            // The feedback service appends one "play N" line per call, so only the last line of
            // the log is checked.
            string log = Path.Combine(AppHost.DeviceRoot, "feedback", "played.log");
            Assert.Equal(0, Feedback.FeedbackInitialize());
            try
            {
                Assert.Equal(0, Feedback.FeedbackPlay(FeedbackPattern.Notification));
                Assert.Equal("play " + (int)FeedbackPattern.Notification, File.ReadLines(log).Last());
                Assert.Equal(0, Feedback.FeedbackPlay(Pattern.MoveNavigation));
                Assert.Equal("play 65", File.ReadLines(log).Last());
            }
            finally
            {
                // Deinitialize pairs with the Initialize above and runs even when an assert fails.
                Feedback.FeedbackDeinitialize();
            }
        }
    }
}
