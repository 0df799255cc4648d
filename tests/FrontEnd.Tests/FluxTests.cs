/*
 * Tests the FLUX core: App runs a FluxApplication through the AppHost loop and records its
 * lifecycle calls, a FluxView turns unit sizes and positions into pixels on an 8-pixel grid, and
 * TVWindow grabs and releases keys by name and mode. The component tests rely on the 8 pixels per
 * unit asserted here.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Xunit;
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
using TVWindow = Tizen.TV.FLUX.TVWindow;

namespace FrontEnd.Tests
{
    /// <summary>The FLUX core (046): the application, views sized in units, and the window's key grabs.</summary>
    public class FluxTests
    {
        /// <summary>
        /// Records create with the window size, then posts Exit so the loop ends right after
        /// creation, and records terminate before the base call.
        /// </summary>
        private class App : FluxApplication
        {
            public readonly List<string> Calls = new List<string>();

            protected override void OnCreate()
            {
                base.OnCreate();
                Calls.Add("create " + Window.Instance.WindowSize);
                AppHost.Post(Exit);
            }

            protected override void OnTerminate()
            {
                Calls.Add("terminate");
                base.OnTerminate();
            }
        }

        [Fact]
        public void FluxApplicationRunsThroughTheAppHost()
        {
            var app = new App();
            // If the posted Exit never ends Run, this timer quits the host loop so the test cannot
            // hang. It is cancelled in finally either way.
            int failSafe = AppHost.AddTimer(10000, AppHost.Quit);
            try
            {
                app.Run(new string[0]);
            }
            finally
            {
                AppHost.CancelTimer(failSafe);
            }
            Assert.Equal(new[] { "create 1920x1080", "terminate" }, app.Calls);
        }

        [Fact]
        public void AViewInUnitsTakesThePixelsOfTheScreensGridAndTellsItsSizeChanges()
        {
            // A 1080-line screen is 135 units high: 8 pixels a unit.
            Assert.Equal(8, DisplayMetrics.Instance.PPU);
            // At 8 pixels a unit: width 39 × 8 = 312, height 9 × 8 = 72, X 2 × 8 = 16.
            var view = new FluxView { UnitSize = new UnitSize(39, 9), UnitPosition = new UnitPosition(2, 3) };
            int changes = 0;
            view.SizeChanged += (s, e) => changes++;

            Assert.Equal(312, view.SizeWidth);
            Assert.Equal(72, view.SizeHeight);
            Assert.Equal(16, view.PositionX);
            // A part set through the view's own unit position moves it.
            view.UnitPosition.X = 5;
            Assert.Equal(40, view.PositionX);
            // Pixels set directly are read back in units.
            view.Size2D = new Size2D(160, 48);
            Assert.Equal(20, view.UnitSizeWidth);
            // 6 units is 48 pixels, the height Size2D already set, so neither assignment changes
            // the size. The one counted change comes from Size2D.
            view.UnitSizeHeight = 6;
            view.UnitSizeHeight = 6;
            Assert.Equal(1, changes);
            // 1920 / 8 = 240 and 1080 / 8 = 135 units.
            var screen = TVWindow.GetWindowUnitSize(Window.Instance);
            Assert.Equal((240, 135), (screen.Width, screen.Height));
        }

        [Fact]
        public void WindowGrabsKeysByListAndLetsThemGo()
        {
            var keys = new List<KeyValuePair<string, TVKeyGrabModes>>
            {
                new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.Shared),
                new KeyValuePair<string, TVKeyGrabModes>("XF86Exit", TVKeyGrabModes.Topmost),
            };
            Assert.True(TVWindow.GrabKeyList(Window.Instance, keys));
            // A key ungrabs once. The second ungrab fails because the key is no longer grabbed,
            // and a null window makes the grab fail.
            Assert.True(TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Topmost));
            Assert.False(TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.Topmost));
            Assert.True(TVWindow.UnGrabKeyList(Window.Instance, keys.GetRange(0, 1)));
            Assert.False(TVWindow.GrabKey(null, "Up", TVKeyGrabModes.Shared));
        }
    }
}
