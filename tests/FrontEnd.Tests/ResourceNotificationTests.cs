using Newtonsoft.Json.Linq;
using Tizen.Tv.App.CoBA.Components.Notification;
using Xunit;

namespace FrontEnd.Tests
{
    public class ResourceNotificationTests
    {
        // The notifications entry of the system layer: its title from the text assembly, its icons
        // under the given folder, and a badge with the count, capped at 99 (none when there are none).
        [Fact]
        public void SystemLayerGivesTheTileWithTheBadgeCappedAt99()
        {
            JObject tile = JObject.Parse(ResourceNotification.SystemLayer(0, 150, "/res/"));

            Assert.Equal("Notification", (string)tile["title"]);
            Assert.Equal("System", (string)tile["type"]);
            Assert.Equal("/res/Resource/notification/eden_lt_icon_notification.png", (string)tile["unfocused_icon"]);
            Assert.Equal(99, (int)tile["extension"]["badge_number"]);

            JObject empty = JObject.Parse(ResourceNotification.SystemLayer(1, 0, "/res/"));
            Assert.Null(empty["extension"]["badge_number"]);
            Assert.Equal("/res/Resource/notification/eden_lt_icon_notification_hc.png", (string)empty["unfocused_icon"]);
        }
    }
}
