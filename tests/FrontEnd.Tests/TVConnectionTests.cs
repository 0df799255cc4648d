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
            EventHandler<IsOnlineAsyncStateChangedEventArgs> other = (s, e) => { };
            SetOnline(true);
            NetworkAPIs.IsOnlineAsyncStateEventArgs += other;
            NetworkAPIs.IsOnlineAsyncStateEventArgs += handler;
            try
            {
                Assert.True(results.TryTake(out int online, 5000));
                Assert.Equal(0, online);
                // Another subscriber leaves; this one still hears the changes.
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= other;
                SetOnline(false);
                // (each subscriber's registration may have reported the online state once more)
                int offline;
                do
                    Assert.True(results.TryTake(out offline, 5000));
                while (offline == 0);
            }
            finally
            {
                NetworkAPIs.IsOnlineAsyncStateEventArgs -= handler;
                SetOnline(true);
            }
        }
    }
}
