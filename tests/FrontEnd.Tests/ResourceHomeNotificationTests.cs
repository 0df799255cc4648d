using System.IO;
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
            JObject tile = JObject.Parse(ResourceHomeNotification.CreateNotificationUIJsonData(7));
            Assert.Equal("SourcePreview", (string)tile["type"]);
            Assert.Equal("Notification", (string)tile["title"]);
            // The package as the build lays it out holds the images.
            Assert.Equal(AppHost.PackageRoot("com.quavilor.tv.coba.home-notification") + "/shared/res/Resource/mask_profile_f.png", (string)tile["focused_bg_icon"]);
            Assert.True(File.Exists((string)tile["focused_bg_icon"]));
            Assert.True(File.Exists((string)tile["focused_icon"]));
            Assert.Equal(7, (int)tile["extension"]["badge_number"]);
        }
    }
}
