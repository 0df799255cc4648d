/*
 * Tests the client against an account holding two devices and a scene. xUnit builds a new instance
 * for each test, so every test connects in the constructor and disconnects in Dispose. Replies
 * arrive as events, so each request carries a unique callback name. A handler completes a
 * TaskCompletionSource only for that name, and the test waits up to five seconds before removing
 * the handler.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Quavilor.Tizen.SmartThings.Client;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// 039: the SmartThings client on the client library's stand-in, whose account
    /// (out/device/smartthings/home) has a light, a plug and a "Good Night" scene.
    /// </summary>
    public class SmartThingsClientTests : IDisposable
    {
        private readonly SmartThingsClient client = new SmartThingsClient();

        public SmartThingsClientTests()
        {
            // Wait returns false if connecting takes over five seconds, which fails the
            // constructor and so the test.
            var connecting = client.ConnectAsync();
            Assert.True(connecting.Wait(5000));
            Assert.Equal(ConnectionStatus.Connected, connecting.Result);
        }

        public void Dispose() => client.Disconnect();

        /// <summary>
        /// Single throws unless exactly one device has the id light-1.
        /// </summary>
        private Device Light => client.GetDevices().Single(d => d.Id == "light-1");

        /// <summary>The light's attributes of the resource, as the client reads them back.</summary>
        private static string ReadAttributes(Device device, string uri)
        {
            // The GUID makes the name unique, so other replies raised on the same device do not
            // complete this read.
            string name = "read" + Guid.NewGuid().ToString("N");
            var reply = new TaskCompletionSource<string>();
            EventHandler<RemoteAttributesEventArgs> handler = (s, e) => { if (e.PluginCallbackName == name) reply.TrySetResult(e.Attributes); };
            device.RemoteAttributesChanged += handler;
            try
            {
                device.GetRemoteAttributes(uri, null, name);
                Assert.True(reply.Task.Wait(5000));
                return reply.Task.Result;
            }
            finally
            {
                device.RemoteAttributesChanged -= handler;
            }
        }

        [Fact]
        public void ConnectedClientListsTheAccountsDevices()
        {
            var devices = client.GetDevices().ToList();
            Assert.Equal(new[] { "Living Room Light", "Coffee Maker Plug" }, devices.Select(d => d.Name));
            var light = devices[0];
            Assert.Equal(CloudDeviceState.Online, light.CloudDeviceState);
            Assert.Equal(new[] { "oic.d.light" }, light.DeviceTypes);
            Assert.Equal(new[] { "/switch/0", "/dimming/0" }, light.Resources.Select(r => r.Uri));
            Assert.Equal(2, light.ResourceCount);
        }

        [Fact]
        public void SetAttributeIsAnsweredAndReportedToTheSubscriber()
        {
            var light = Light;
            // A random level from 1 to 99 keeps a value left by an earlier run from passing the
            // checks.
            int level = new Random().Next(1, 100);
            string name = "set" + Guid.NewGuid().ToString("N");
            var answered = new TaskCompletionSource<string>();
            var updated = new TaskCompletionSource<string>();
            EventHandler<RemoteAttributesEventArgs> onAnswer = (s, e) => { if (e.PluginCallbackName == name) answered.TrySetResult(e.Attributes); };
            EventHandler<SubscribeEventArgs> onUpdate = (s, e) => { if (e.DeviceId == "light-1" && e.ResourceUri == "/dimming/0") updated.TrySetResult(e.ResourceUri); };
            light.RemoteAttributesChanged += onAnswer;
            light.SubscribeChanged += onUpdate;
            try
            {
                // Subscribing before the set lets the change to /dimming/0 reach onUpdate.
                light.Subscribe("[\"/dimming/0\"]", name);
                light.SetRemoteAttributes("{\"dimmingSetting\":" + level + "}", "/dimming/0", null, name);
                Assert.True(answered.Task.Wait(5000));
                Assert.True(updated.Task.Wait(5000));
                Assert.Equal("{\"dimmingSetting\":" + level + "}", answered.Task.Result);
                // The new level is checked three ways: in the direct answer, in the client's
                // cached representation, and in a fresh read.
                Assert.Equal("{\"dimmingSetting\":" + level + "}", light.Resources.Single(r => r.Uri == "/dimming/0").Representation);
                Assert.Equal("{\"dimmingSetting\":" + level + "}", ReadAttributes(light, "/dimming/0"));
            }
            finally
            {
                light.RemoteAttributesChanged -= onAnswer;
                light.SubscribeChanged -= onUpdate;
                // Unsubscribing in finally ends the subscription even when an assertion above
                // fails.
                light.Unsubscribe("[\"/dimming/0\"]");
            }
        }

        [Fact]
        public void SceneSetsItsDevicesAttributes()
        {
            var light = Light;
            // The light is switched on first, so finding it off afterwards can only be the scene's
            // doing.
            light.SetRemoteAttributes("{\"value\":true}", "/switch/0", null, "scene test");
            var scene = client.GetScenes().Single(s => s.Id == "scene-goodnight");
            Assert.Equal("{\"sceneName\":\"Good Night\"}", scene.Value);
            var result = new TaskCompletionSource<SceneResultEventArgs>();
            EventHandler<SceneResultEventArgs> handler = (s, e) => result.TrySetResult(e);
            scene.SceneResultChanged += handler;
            try
            {
                scene.DoScene();
                Assert.True(result.Task.Wait(5000));
                Assert.Equal("scene-goodnight", result.Task.Result.SceneId);
                Assert.Equal("", result.Task.Result.OCFErrorCode);
            }
            finally
            {
                scene.SceneResultChanged -= handler;
            }
            Assert.Equal("{\"value\":false}", ReadAttributes(light, "/switch/0"));
        }
    }
}
