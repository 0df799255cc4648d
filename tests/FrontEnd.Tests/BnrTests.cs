using System;
using Xunit;
using BnrService = Tizen.TV.Service.Bnr.Bnr;

namespace FrontEnd.Tests
{
    public class BnrTests
    {
        // The privilege inspector of the backup service is not supported on this platform, so every
        // call is refused before it reaches the backup daemon.
        [Fact]
        public void BackupAndRestoreAreRefusedOnThisPlatform()
        {
            Assert.Throws<PlatformNotSupportedException>(() => BnrService.Initialize("applist", TestHost.PackageId));
            Assert.Throws<PlatformNotSupportedException>(() => BnrService.Backup("applist", "{}", "/tmp/applist.json"));
            Assert.Throws<PlatformNotSupportedException>(() => BnrService.Restore("applist", "/tmp"));
        }
    }
}
