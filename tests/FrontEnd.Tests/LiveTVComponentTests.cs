using System;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace FrontEnd.Tests
{
    public class LiveTVComponentTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        [Fact]
        public void PackageLoadsAndTheLiveTVTileShowsItsTitle()
        {
            Component tile = ComponentPackages.Create("s/livetv@RF");
            Assert.Equal("Live TV", (string)ComponentPackages.UI(tile)["title"]);
        }
    }
}
