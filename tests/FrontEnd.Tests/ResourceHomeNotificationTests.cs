using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.Tv.App.CoBA.Components.HomeNotification;
using Xunit;

namespace FrontEnd.Tests
{
    public class ResourceHomeNotificationTests
    {
        // The home notification tile: its title from the text assembly, its images under its package,
        // and the count as its badge.
        [Fact]
        public void NotificationTileCarriesTheCountAsItsBadge()
        {
            const string package = "com.quavilor.tv.coba.home-notification";
            string json = null;
            TestHost.AsPackage(package, new string[0], () => json = ResourceHomeNotification.CreateNotificationUIJsonData(7));

            JObject tile = JObject.Parse(json);
            Assert.Equal("SourcePreview", (string)tile["type"]);
            Assert.Equal("Notification", (string)tile["title"]);
            Assert.Equal(AppHost.PackageRoot(package) + "/shared/res/Resource/mask_profile_f.png", (string)tile["focused_bg_icon"]);
            Assert.Equal(7, (int)tile["extension"]["badge_number"]);
        }
    }
}
