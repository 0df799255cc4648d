/*
 * Checks that the context-aware service learns preferred channels from real tuning through the TV
 * service. Each test tunes channels, waits for the ChannelChanged event, then reads the preferred
 * list as JSON. The constructor starts the service and subscribes, and Dispose unsubscribes.
 * Events queue in a per-test collection and are taken in order, so each Tune not followed by
 * NextChange leaves its event for the next read.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Text.Json;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.ContextAware;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The preferred channels are learnt from what the TV watches: tuning a channel (through the TV
    /// service) makes it the most preferred of its source. The TV's channels:
    /// stubs/native/data/tv/tvservice.conf.
    /// </summary>
    public class ContextAwareTests : IDisposable
    {
        /// <summary>
        /// Filled by OnChannelChanged on whatever thread raises the event and drained by
        /// NextChange; xUnit builds one instance per test, so no events carry over.
        /// </summary>
        private readonly BlockingCollection<ChannelChangedEventArgs> changes = new BlockingCollection<ChannelChangedEventArgs>();

        public ContextAwareTests()
        {
            Assert.True(ContextAwareManager.InitService());
            // Subscribed only after InitService returns true, so a failed start ends the test
            // before a handler is attached.
            ContextAwareManager.ChannelChanged += OnChannelChanged;
        }

        public void Dispose()
        {
            ContextAwareManager.ChannelChanged -= OnChannelChanged;
        }

        private void OnChannelChanged(object sender, ChannelChangedEventArgs e) => changes.Add(e);

        private static void Tune(ulong serviceId)
        {
            using (ISourceControl control = TVServiceAPI.Instance().CreateSourceControl(Profile.Main, 0))
            {
                // A non-zero return from SetSource fails the test at once.
                Assert.Equal(0, control.SetSource(Source.TV, serviceId, "NoAppId"));
            }
        }

        private static ulong CurrentService()
        {
            using (IServiceNavigation navigation = TVServiceAPI.Instance().CreateServiceNavigation())
            {
                var current = new ServiceData();
                // GetCurrentServiceInfo fills current; any return other than 0 fails the test.
                Assert.Equal(0, navigation.GetCurrentServiceInfo(new CriteriaHelper(), current));
                return current.GetServiceId();
            }
        }

        /// <summary>The next change reported, within 5 s.</summary>
        private ChannelChangedEventArgs NextChange()
        {
            // Bounds each expected event to 5 s, so a missing event fails with a message instead
            // of hanging.
            Assert.True(changes.TryTake(out var change, TimeSpan.FromSeconds(5)), "no change reported");
            return change;
        }

        /// <summary>Watches a channel: the TV tunes to it (from another one if it is on it already).</summary>
        private void Watch(ulong serviceId, ulong otherServiceId)
        {
            if (CurrentService() == serviceId)
            {
                // For example, Watch(1002, 1001) while on 1002 tunes 1001 first and drains its
                // event, so the tune to 1002 is a real change whose event is the next one queued.
                Tune(otherServiceId);
                NextChange();
            }
            Tune(serviceId);
        }

        private static string[] PreferredServiceIds()
        {
            Assert.True(ContextAwareManager.SetSourceAndModel(ContextAwareSrcType.DTV, ContextAwareModelType.ALL));
            int count = 0;
            // count is passed by reference and comes back as the number of channels, which must
            // equal the length of the ChList array.
            Assert.True(ContextAwareManager.GetChannelList(out string json, ref count));
            using (JsonDocument list = JsonDocument.Parse(json))
            {
                // ServiceID is read as a string, so ids compare as text such as "1003".
                string[] ids = list.RootElement.GetProperty("ChList").EnumerateArray().Select(ch => ch.GetProperty("ServiceID").GetString()).ToArray();
                Assert.Equal(count, ids.Length);
                return ids;
            }
        }

        [Fact]
        public void AChannelChangeIsReported()
        {
            Watch(1002, 1001);

            ChannelChangedEventArgs change = NextChange();
            // A tune is reported as CAEVENT_REFRESH, and its EventData is the channel as JSON.
            Assert.Equal(ContextAwareEventType.CAEVENT_REFRESH, change.EventType);
            using (JsonDocument channel = JsonDocument.Parse(change.EventData))
            {
                Assert.Equal("1002", channel.RootElement.GetProperty("ServiceID").GetString());
                Assert.Equal("Nine Sports", channel.RootElement.GetProperty("ChName").GetString());
            }
            Assert.Equal(change.EventData.Length, change.EventSize);
        }

        [Fact]
        public void ChannelListComesInPreferenceOrder()
        {
            // Watches 1001, then tunes 1003; each NextChange drains one tune's event.
            Watch(1001, 1003);
            NextChange();
            Tune(1003);
            NextChange();

            // The most recently watched channel comes first, so 1003 is ahead of 1001.
            Assert.Equal(new[] { "1003", "1001" }, PreferredServiceIds().Take(2));
        }

        [Fact]
        public void RemovingAChannelTakesItOffTheList()
        {
            Watch(1002, 1001);
            // Draining the tune's event here means the NextChange after the removal reads the
            // removal's own event.
            NextChange();
            Assert.Contains("1002", PreferredServiceIds());

            ContextAwareManager.RemoveChannelFromListWithServiceID(9, 1, "1002", ContextAwareSrcExtType.AIR);

            // A removal is reported as CAEVENT_REPLACE, unlike the CAEVENT_REFRESH of a tune.
            Assert.Equal(ContextAwareEventType.CAEVENT_REPLACE, NextChange().EventType);
            Assert.DoesNotContain("1002", PreferredServiceIds());
        }
    }
}
