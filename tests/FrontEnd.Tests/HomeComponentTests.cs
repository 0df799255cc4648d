using System;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace FrontEnd.Tests
{
    public class HomeComponentTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        [Fact]
        public void PackageIsLoadedAndItsComponentsAreCreatedWithTheirTexts()
        {
            Component home = ComponentHost.Instance("s/home");
            Assert.NotNull(home);
            Assert.Equal("Home", (string)ComponentHost.UIData(home)["title"]);
            Assert.Equal("Layer", (string)ComponentHost.UIData(ComponentHost.Instance("s/home.layer@section"))["type"]);
        }
    }
}
