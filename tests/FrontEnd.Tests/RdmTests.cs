using System;
using Xunit;
using Tizen.TV.Service.Rdm;

namespace FrontEnd.Tests
{
    public class RdmTests
    {
        // The privilege inspector of the registered-device manager is not supported on this platform,
        // so every call is refused before it reaches the device manager.
        [Fact]
        public void DeviceCallsAreRefusedOnThisPlatform()
        {
            Assert.Throws<PlatformNotSupportedException>(() => Rdm.Initialize());
            Assert.Throws<PlatformNotSupportedException>(() => Rdm.GetList(out string list, out int size));
            Assert.Throws<PlatformNotSupportedException>(() => Rdm.RemoveAll());
        }
    }
}
