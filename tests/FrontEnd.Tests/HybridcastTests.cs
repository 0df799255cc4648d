/*
 * Tests the Hybridcast APIs from HybridcastAPIFactory: tunable and featured channel lists, the TV
 * Plus preview JSON, mapping a channel to its service id, and a thumbnail download. The download
 * is served once by a local HTTP server and awaited through the event subscriber before the stored
 * file is read back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.Hybridcast.Types;
using Xunit;

namespace FrontEnd.Tests
{
    public class HybridcastTests
    {
        /// <summary>An http server on 127.0.0.1 that answers one GET with the body.</summary>
        private static string ServeOnce(byte[] body, string path)
        {
            // Port 0 lets the system pick a free port. The URL reads the chosen port back from
            // LocalEndpoint after Start.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            // The server runs on a pool task so the test thread can go on to request the URL. It
            // accepts one connection, answers it, then stops the listener.
            Task.Run(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    var request = new StringBuilder();
                    var buffer = new byte[1024];
                    // Bytes are read until the blank line that ends the request headers, which may
                    // take several reads.
                    while (!request.ToString().Contains("\r\n\r\n"))
                    {
                        request.Append(Encoding.ASCII.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                    }
                    // Only a GET for exactly this path gets a 200 and the body. Any other request
                    // gets a 404 with no body.
                    bool found = request.ToString().StartsWith("GET " + path + " ");
                    byte[] head = Encoding.ASCII.GetBytes(found
                        ? "HTTP/1.0 200 OK\r\nContent-Type: image/png\r\nContent-Length: " + body.Length + "\r\n\r\n"
                        : "HTTP/1.0 404 Not Found\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    if (found)
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                listener.Stop();
            });
            // The URL is returned before any request arrives. The listener is already started, so
            // a connection made now waits in its queue.
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + path;
        }

        [Fact]
        public void ChannelsAreListedAServiceIdIsMappedAndAThumbnailIsFetched()
        {
            var live = HybridcastAPIFactory.GetLiveAPI();
            Assert.True(live.GetTunableChannelList(LiveContentActivity.OTHER, out List<LiveChannelAttribute> tunable));
            Assert.Equal(new[] { "Seven News", "Nine Sports", "Eleven Kids" }, tunable.Select(c => c.ChannelName));
            Assert.Equal((7, 1), (tunable[0].Major, tunable[0].Minor));
            Assert.True(live.GetFeaturedChannels(LiveContentActivity.OTHER, out List<LiveChannelAttribute> featured));
            Assert.Equal(new[] { "PS-7-1", "PS-11-2" }, featured.Select(c => c.ProgramSourceID));

            var tvPlus = HybridcastAPIFactory.GetTVPlusAPI();
            Assert.True(tvPlus.SetTVPlusOnOff(true));
            Assert.True(tvPlus.GetTvplusPreviewData(out string preview));
            Assert.Equal(new[] { "Plus Movies", "Plus Music" },
                JObject.Parse(preview)["channel_array"].Select(c => (string)c["str_channel_name"]));

            // tunable[1], "Nine Sports", maps to service id 1002.
            Assert.True(HybridcastAPIFactory.GetServiceFinderAPI().GetServiceIDByLiveChannel(LiveContentActivity.OTHER, tunable[1], out ulong serviceId));
            Assert.Equal(1002UL, serviceId);

            // As the live TV screen does: the logo is requested, and read when the service says it is there.
            var downloaded = new ManualResetEventSlim();
            // Stays -1 until the download event arrives, then holds the id the event carried so it
            // can be matched to the request.
            int doneId = -1;
            var events = HybridcastAPIFactory.GetEventSubscriber();
            // doneId is written before Set, so once Wait returns on the test thread it holds the
            // id from the event.
            events.SetEventHandler((name, param1, param2, param3) =>
            {
                if (name == HybridcastEvent.EVENT_DOWNLOAD_MSO_CHANNEL_LOGO)
                {
                    doneId = param1;
                    downloaded.Set();
                }
            });
            // The download event is raised under LiveMsoStatus, so the subscription must be in
            // place before the download is requested.
            events.SubscribeEvent(HybridcastEvent.LiveMsoStatus);
            // A new GUID in both the bytes and the path makes each run's content and URL
            // different, so only a file fetched in this run can match the bytes.
            byte[] logo = Encoding.ASCII.GetBytes("\x89PNG logo " + Guid.NewGuid());
            string url = ServeOnce(logo, "/logos/" + Guid.NewGuid().ToString("N") + ".png");

            IThumbnail thumbnail = HybridcastAPIFactory.GetThumbnailAPI();
            // The request returns an id and a path at once. The test waits for the event carrying
            // that same id before it reads the item, then compares the stored file with the bytes
            // that were served.
            Assert.NotEqual(DownloadStatus.DownloadStatusFail, thumbnail.RequestDownloadItem(url, DownloadLocation.Common, out int id, out string path));
            Assert.True(id >= 0);
            Assert.True(downloaded.Wait(10000));
            Assert.Equal(id, doneId);
            Assert.NotEqual(DownloadStatus.DownloadStatusFail, thumbnail.GetDownloadedItem(id, out path));
            Assert.Equal(logo, File.ReadAllBytes(path));
            // Unsubscribing ends delivery of LiveMsoStatus events to this test's handler.
            events.UnsubscribeEvent(HybridcastEvent.LiveMsoStatus);
        }
    }
}
