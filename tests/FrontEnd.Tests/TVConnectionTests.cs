/*
 * Checks that the network online-state event reports the current state as soon as a handler
 * subscribes, and reports again when the settings file flips its online line. SetOnline rewrites
 * only lines that start with online= and leaves the rest of the file as it was.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Network.TVConnection;
using Xunit;

namespace FrontEnd.Tests
{
    public class TVConnectionTests
    {
        private static readonly string Settings = Path.Combine(AppHost.DeviceRoot, "network", "settings");

        /// <summary>The network goes up or down, as the TV's network daemon records it.</summary>
        private static void SetOnline(bool online)
        {
            // If no line starts with online=, the file is written back unchanged and no state
            // change follows.
            var lines = File.ReadAllLines(Settings);
            for (int i = 0; i < lines.Length; i++)
                if (lines[i].StartsWith("online="))
                    lines[i] = "online=" + (online ? "1" : "0");
            File.WriteAllLines(Settings, lines);
        }

        [Fact]
        public void OnlineStateIsReportedAndFollowsTheNetwork()
        {
            var results = new BlockingCollection<int>();
            EventHandler<IsOnlineAsyncStateChangedEventArgs> handler = (s, e) => results.Add(e.Result);
            SetOnline(true);
            NetworkAPIs.IsOnlineAsyncStateEventArgs += handler;
            try
            {
                // The first result arrives on subscribing, before any change is made. A result of
                // 0 means online, and any other value means offline.
                Assert.True(results.TryTake(out int online, 5000));
                Assert.Equal(0, online);
                SetOnline(false);
                Assert.True(results.TryTake(out int offline, 5000));
                Assert.NotEqual(0, offline);
            }
            finally
            {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= handler;
                // The network is left online for later tests.
                SetOnline(true);
            }
        }
    }
}
