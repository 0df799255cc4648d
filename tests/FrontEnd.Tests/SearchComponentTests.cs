using System;
using System.IO;
using System.Linq;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>The search tile and its recent searches, and the favorites (011 with its resources 036), on
    /// the running first screen.</summary>
    public class SearchComponentTests
    {
        private const string SearchApp = "com.quavilor.tv.searchall";
        private static readonly string Cache = HomeScreen.Data + ".searchCache";

        /// <summary>Installs the search app: its package in the apps folder, as the TV's installer lays it out.</summary>
        private static void InstallSearchApp()
        {
            string root = AppHost.PackageRoot(SearchApp);
            Directory.CreateDirectory(root);
            File.WriteAllText(Path.Combine(root, "tizen-manifest.xml"), "<manifest package=\"" + SearchApp + "\" version=\"1.0.0\">" +
                "<ui-application appid=\"" + SearchApp + "\" exec=\"searchall\" type=\"dotnet\"/></manifest>");
        }

        [Fact]
        public void SearchTileLaunchesTheSearchAppOrTellsItIsNotReady()
        {
            if (Directory.Exists(AppHost.PackageRoot(SearchApp)))
                Directory.Delete(AppHost.PackageRoot(SearchApp), true);
            using (var home = new HomeScreen())
            {
                home.Start();
                home.Focus("s/search");
                Assert.Contains("Search", HomeScreen.Texts(home.Dump()));
                home.Select();
                home.Run.Send("wait 1500");
                Assert.Contains(HomeScreen.Texts(home.Dump()), t => t.EndsWith("Smart Hub is being updated. Try again later."));
                home.Run.Send("key Return");

                InstallSearchApp();
                home.Focus("s/search");
                home.Select();
                Assert.Contains("app=" + SearchApp + " Title=Search enter_point=firstscreen", home.Run.Expect("launch request: "));
            }
            Directory.Delete(AppHost.PackageRoot(SearchApp), true);
        }

        private static string CachedSearches()
        {
            using (var reader = new FSStreamReader(Cache))
                return reader.ReadToEnd();
        }

        [Fact]
        public void RecentSearchesFromTheSearchAppAreKeptShownReopenedAndRemoved()
        {
            using (new FSStreamWriter(Cache))
            {
            }
            using (var home = new HomeScreen())
            {
                home.Start();
                // The search app tells the first screen of two searches on its port.
                home.Run.Send("message firstscreenPort type_new=tv keyword=news name=News title=News");
                home.Run.Send("message firstscreenPort type_new=app keyword=weather name=Weather title=Weather");
                home.Run.Send("wait 2000");
                home.Focus("s/search.layer.recent@tvNewsNews");
                Assert.Contains("Recent Searches", HomeScreen.Texts(home.Dump()));
                Assert.Contains("\"keyword\":\"news\"", CachedSearches());
                Assert.True(home.Run.Logged("ImplNUI.AddItem entity=s/search.layer.recent@appWeatherWeather to parent=s/search.layer"));

                home.Select();
                Assert.Contains("keywords=news", home.Run.Expect("app=" + SearchApp));
                home.Dump();
                Assert.Single(home.Run.Seen, l => l.Contains("launch request: "));

                // The tile's menu: Remove (its last item), then Clear All (above it), each confirmed.
                Assert.Contains("Remove from List", home.OpenMenu("s/search.layer.recent@tvNewsNews"));
                home.ConfirmMenuItem();
                Assert.True(home.Run.Logged("ImplNUI.RemoveItem ID=s/search.layer.recent@tvNewsNews"));
                Assert.DoesNotContain("news", CachedSearches());
                Assert.Contains("weather", CachedSearches());

                Assert.Contains("Delete All", home.OpenMenu("s/search.layer.recent@appWeatherWeather", "Up"));
                home.ConfirmMenuItem();
                Assert.True(home.Run.Logged("ImplNUI.RemoveItem ID=s/search.layer.recent@appWeatherWeather"));
                Assert.Equal("", CachedSearches().Trim());
            }
        }

        [Fact]
        public void FavoriteMenusAddAnItemToTheFavoritesAndRemoveIt()
        {
            using (var home = new HomeScreen("s/favorite", "s/livetv@RF"))
            {
                home.Start();
                // The favorites' menu on an item of the home screen (its last item): Add To Favorite,
                // confirmed (the box's first button).
                Assert.Contains("Add To Favorite", home.OpenMenu("s/livetv.func.tv_app@RF.EPG"));
                home.ConfirmMenuItem();
                Assert.True(home.Run.Logged("ImplNUI.AddItem entity=s/livetv.func.tv_app@RF.EPG to parent=s/favorite.layer"));

                // In the favorites, the item's menu has Remove Favorite, which takes it out.
                Assert.Contains("Remove Favorite", home.OpenMenu("s/livetv.func.tv_app@RF.EPG"));
                home.ConfirmMenuItem();
                Assert.True(home.Run.Logged("ImplNUI.RemoveItem ID=s/livetv.func.tv_app@RF.EPG"));
            }
        }
    }
}
