using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.TV.Service.ContentService;
using Tizen.TV.Service.CoBA.Common;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>The category rows (007, the package com.quavilor.tv.coba.dhcategory) on the first screen.</summary>
    public class CategoryComponentTests : IDisposable
    {
        private readonly ComponentScreen screen = new ComponentScreen();
        /// <summary>The content provider, whose preview the category shows: this test's package.</summary>
        private const string Provider = TestHost.PackageId;
        private const string Category = "d/dhcategory@" + Provider;
        private const string Tile = "d/dhcategory.layer.tile@tile@";

        public CategoryComponentTests()
        {
            // The home layout has the provider's category in the app row.
            using (var cache = new FSStreamWriter(ComponentScreen.Data + ".appLayerCache"))
                cache.WriteLine(Category);
        }

        public void Dispose()
        {
            File.Delete(Path.Combine(AppHost.DeviceRoot, "contentdb", Provider + ".json"));
            screen.Dispose();
        }

        /// <summary>A tile of the provider's preview that opens the app at the url, shown in the window (Unix seconds) if one is given.</summary>
        private static JObject PreviewTile(int id, string title, string app, long from = 0, long until = 0) =>
            new JObject { ["_id"] = id, ["title"] = title, ["extra_app_id"] = app, ["action_play_url"] = "play/" + id, ["display_from"] = from, ["display_until"] = until };

        [Fact]
        public void RowsComeFromTheContentDBATimedTileGoesOnTheRecheckAndReturnLaunches()
        {
            string app = screen.Install("Movies");
            using (var run = ComponentScreen.Start())
            {
                // The first screen listens to the content DB once the content service is ready.
                Assert.True(CoBAHost.WaitFor(() => run.Logged("Success Listen function"), 60000));

                // The provider publishes its preview in the content DB: one row with a tile always shown, one
                // shown until a time 20 s on, and one from then.
                long until = DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 20;
                var row = new JObject { ["_id"] = 7, ["title"] = "Movies", ["position"] = 0, ["tiles"] = new JArray(
                    PreviewTile(71, "Trailer", app), PreviewTile(72, "Live now", app, until - 3600, until), PreviewTile(73, "Next", app, until, until + 3600)) };
                Assert.True(ContentDBAPI.SetPreviewMetadata(new JObject { ["_id"] = 1, ["app_pkg_name"] = Provider, ["enabled"] = 1,
                    ["sections"] = new JArray(row) }.ToString(), Provider));
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=d/dhcategory.layer@section@7 to parent=" + Category));
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=" + Tile + "72 to parent=d/dhcategory.layer@section@7"));
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=" + Tile + "71 to parent=d/dhcategory.layer@section@7"));

                // Past the window, the tiles change at the re-check, a minute after the rows were made.
                while (DateTimeOffset.UtcNow.ToUnixTimeSeconds() <= until)
                    Thread.Sleep(500);
                Assert.False(run.Logged("RemoveItem ID=" + Tile + "72"));
                run.Send("clock 60");
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.RemoveItem ID=" + Tile + "72"));
                Assert.True(ComponentScreen.Logged(run, "ImplNUI.AddItem entity=" + Tile + "73 to parent=d/dhcategory.layer@section@7"));

                // The category's tile in the app row shows the row; Return on a tile has the web app service
                // launch the provider's app.
                ComponentScreen.Focus(run, Category);
                var dump = FirstScreenTests.Dump(run);
                Assert.Equal(2, ComponentScreen.Row(dump, "Movies").Count);
                Assert.Contains(dump, l => l.EndsWith("text=\"Next\""));
                ComponentScreen.Keys(run, "Up", "Return");
                Assert.True(CoBAHost.WaitFor(() => ComponentScreen.Running().Contains(app)));
            }
        }
    }
}
