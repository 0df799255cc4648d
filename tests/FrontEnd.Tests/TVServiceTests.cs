/*
 * Drives the broadcast TV service API against the device's configured channel and input data. The
 * tests cover tuning, reading the current service and filtered service lists, switching inputs,
 * setting picture size, reading caption mode and receiving signal callbacks. Every control object
 * comes from TVServiceAPI.Instance() and is disposed after use. Tune and CurrentSource each open
 * their own short-lived source control on the main profile, screen 0. The tuned channel stays
 * wherever the last test left it, so any test that depends on a channel tunes first.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Broadcast.TVService.Types.Exceptions;
using Xunit;

namespace FrontEnd.Tests
{
    public class TVServiceTests
    {
        // The TV's services and inputs: stubs/native/data/tv/tvservice.conf and data/source/sources.
        // The setting screen's picture sizes: 16:9 = 0, 4:3 = 3; the TV's input takes 0, 2 and 3.
        private const PictureSizeType Size4x3 = (PictureSizeType)3;

        /// <summary>
        /// Success is asserted here, so a failed tune stops the test at this point rather than at a
        /// later, less clear check.
        /// </summary>
        private static void Tune(Source source, ulong serviceId)
        {
            using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            {
                Assert.Equal((int)SourceError.NO_ERROR, control.SetSource(source, serviceId, "NoAppId"));
            }
        }

        private static Source CurrentSource()
        {
            Source source = Source.Invalid;
            using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            {
                // GetCurrentSourceInfo returns 1 on success, not 0 like the other calls. source
                // starts as Invalid, so a call that fills nothing fails the caller's comparison.
                Assert.Equal(1, control.GetCurrentSourceInfo(ref source));
            }
            return source;
        }

        [Fact]
        public void CurrentServiceAndServiceListAreRead()
        {
            // Tuned first because the current service depends on whatever an earlier test left
            // tuned.
            Tune(Source.TV, 1003);
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation())
            {
                var current = new ServiceData();
                // An empty criteria object is passed, and the tuned service is written into
                // current.
                Assert.Equal(0, navigation.GetCurrentServiceInfo(new CriteriaHelper(), current));
                Assert.Equal(1003UL, current.GetServiceId());
                // Get returns an object, so the value is cast to string for this caption tag.
                Assert.Equal("Eleven Kids", (string)current.Get(ServiceDataTag.ColorRemoteChannelCaption));

                var criteria = new CriteriaHelper();
                // Only DvbAir services, sorted by physical number. The service ids and the
                // major-minor numbers must both match that order, for example 1003 with 11-2.
                criteria.Where(CriteriaField.SvcType, (int)ChannelType.DvbAir);
                criteria.OrderBy(CriteriaField.SvcPhysicalNumber);
                var services = new List<ServiceData>();
                Assert.Equal(0, navigation.GetServiceList(criteria, services));
                Assert.Equal(new ulong[] { 1001, 1002, 1003, 2001 }, services.Select(s => s.GetServiceId()));
                Assert.Equal(new[] { "7-1", "9-1", "11-2", "51-1" }, services.Select(s => s.GetMajor() + "-" + s.GetMinor()));
            }
        }

        [Fact]
        public void ServiceListKeepsToTheCriteriaAndTheTvMode()
        {
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation())
            {
                // Cable services are not received in air mode; internet (TV Plus) services are in every mode.
                var criteria = new CriteriaHelper();
                // WhereNot takes the field as an int here, unlike Where in the previous test.
                criteria.WhereNot((int)CriteriaField.SvcSvcId, 1001);
                var services = new List<ServiceData>();
                // The TvMode argument adds a mode filter on top of the criteria. The expected ids
                // combine the exclusion of 1001 with what air DTV mode receives.
                Assert.Equal(0, navigation.GetServiceList(criteria, services, new TvMode(AntennaMode.Air, ServiceMode.DTV)));
                Assert.Equal(new ulong[] { 1002, 1003, 5001, 5002 }, services.Select(s => s.GetServiceId()));
            }
        }

        [Fact]
        public void SourceIsSet()
        {
            using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            {
                try
                {
                    // This overload takes no service id, unlike the one Tune uses. CurrentSource
                    // opens a second control to confirm the switch.
                    Assert.Equal((int)SourceError.NO_ERROR, control.SetSource(Source.HDMI1, "NoAppId"));
                    Assert.Equal(Source.HDMI1, CurrentSource());
                }
                finally
                {
                    // Back to the tuner source for later tests.
                    control.SetSource(Source.TV, "NoAppId");
                }
            }
        }

        [Fact]
        public void PictureSizeIsSet()
        {
            Tune(Source.TV, 1001);
            using (IVideoControl video = TVServiceAPI.Instance().CreateVideoControl(Profile.CHANNEL_CTRL))
            {
                try
                {
                    // true is passed both when setting the size and when restoring it.
                    Assert.Equal((int)ErrorCode.None, video.SetPictureSize(Size4x3, true));
                    // Starts with a value the set never uses, so the read must overwrite it for
                    // the comparison to pass.
                    PictureSizeType size = PictureSizeType.PICTURE_SIZE_NUM_CONTENTS;
                    Assert.Equal((int)ErrorCode.None, video.GetPictureSize(ref size));
                    Assert.Equal(Size4x3, size);
                }
                finally
                {
                    video.SetPictureSize(PictureSizeType.P16x9, true);
                }
            }
        }

        [Fact]
        public void CaptionIsRead()
        {
            // 1001 carries captions (mode 1), 1003 none (mode 0).
            using (IDataControl data = TVServiceAPI.Instance().CreateDataControl(Profile.Main, 0))
            {
                CaptionDataMode mode = CaptionDataMode.Invalid;
                Tune(Source.TV, 1001);
                // mode is reused between the two reads, so each read must overwrite it. The two
                // tunes show that it follows the current service.
                Assert.Equal(TVSRpcResult.TVS_SUCCESS, data.GetCaptionDataMode(ref mode));
                Assert.Equal((CaptionDataMode)1, mode);

                Tune(Source.TV, 1003);
                Assert.Equal(TVSRpcResult.TVS_SUCCESS, data.GetCaptionDataMode(ref mode));
                Assert.Equal((CaptionDataMode)0, mode);
            }
        }

        [Fact]
        public void SignalSubscriberIsToldOfAChange()
        {
            var told = new BlockingCollection<Tuple<SignalType, Profile, ushort>>();
            // The callback receives type, profile, screen, data and user data. Only the first
            // three are recorded, and the callback returns 0 each time.
            ISignalSubscriber subscriber = TVServiceAPI.Instance().CreateSignalSubscriber((type, profile, screen, data, userData) =>
            {
                told.Add(Tuple.Create(type, profile, screen));
                return 0;
            });
            // Only picture size changes are subscribed.
            subscriber.Subscribe(SignalType.PICTURE_SIZE_CHANGED);

            // A source change is not subscribed, so only the picture size change is told.
            using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            using (IVideoControl video = TVServiceAPI.Instance().CreateVideoControl(Profile.CHANNEL_CTRL))
            {
                Assert.Equal((int)SourceError.NO_ERROR, control.SetSource(Source.TV, "NoAppId"));
                Assert.Equal((int)ErrorCode.None, video.SetPictureSize(PictureSizeType.P16x9, true));
            }

            // Signals may arrive on another thread, so the test waits up to five seconds. It then
            // checks for 300 ms that no second signal, such as one for the source change, follows.
            Assert.True(told.TryTake(out var signal, TimeSpan.FromSeconds(5)));
            // The signal arrives on the main profile, screen 0, even though the video control was
            // made with CHANNEL_CTRL.
            Assert.Equal(Tuple.Create(SignalType.PICTURE_SIZE_CHANGED, Profile.Main, (ushort)0), signal);
            Assert.False(told.TryTake(out _, TimeSpan.FromMilliseconds(300)));
        }
    }
}
