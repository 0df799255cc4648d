using System;
using System.Collections.Generic;
using System.IO;
using BigGustave;
using Tizen.Applications;
using Tizen.Applications.Messages;
using Tizen.NUI;
using Tizen.TV.Service.Ambient;
using Xunit;

namespace FrontEnd.Tests
{
    public class AmbientTests
    {
        /// <summary>A content app, as the ambient apps write them on the base: it keeps the events it gets.</summary>
        private class ContentApp : NUIContentAppBase
        {
            public readonly List<string> Events = new List<string>();

            protected override void OnEvent(object sender, ContentAppEventArgs e)
            {
                base.OnEvent(sender, e);
                Events.Add(e.eventType + " " + e.value);
            }
        }

        // The base takes the launch keys (the font colour from a light background image is black), hands
        // a key that the ambient app sends over "AmbientMessage" to the app's events, and tells the
        // ambient app when the first rendering is done and when the app ends.
        [Fact]
        public void BaseTakesTheLaunchKeysAndTalksWithTheAmbientApp()
        {
            string image = Path.Combine(Path.GetTempPath(), "frontend-ambient-light.png");
            PngBuilder light = PngBuilder.Create(4, 4, false);
            for (int x = 0; x < 4; x++)
                for (int y = 0; y < 4; y++)
                    light.SetPixel(230, 230, 220, x, y);
            File.WriteAllBytes(image, light.Save());

            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            var app = new ContentApp();
            EFontStyle font = EFontStyle.E_INVALID_FONT;
            int send = AppHost.AddTimer(100, () =>
            {
                font = app.GetFontColor();
                using (var key = new Bundle())
                {
                    key.AddItem("Event", "TemplateAppKey");
                    key.AddItem("Value", "Right");
                    new MessagePort("ambient-test", false).Send(key, TestHost.PackageId, "AmbientMessage");
                }
            });
            int end = AppHost.AddTimer(300, () =>
            {
                app.NotiFirstRenderFinished();
                app.Exit();
            });
            try
            {
                app.Run(new[] { "BackgroundImage=" + image, "LaunchStyle=FirstRenderPause" });
            }
            finally
            {
                AppHost.CancelTimer(send);
                AppHost.CancelTimer(end);
                // The base leaves the program's window ignoring the input's keys (they come as messages).
                TVWindow.ReceiveKeyEvent(Window.Instance);
                Console.SetOut(console);
                File.Delete(image);
            }

            Assert.Equal(EFontStyle.E_BLACK_FONT, font);
            Assert.Equal(ELaunchStyle.E_LAUNCH_FIRST_RENDER_PAUSE, app.FirstRender);
            Assert.Contains("E_EVENT_KEY_RECEIVED Right", app.Events);
            Assert.Contains("ambient app: Event=FirstRenderingFinish", output.ToString());
            Assert.Contains("ambient app: Status=AppTerminated", output.ToString());
        }
    }
}
