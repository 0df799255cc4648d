using System;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace FrontEnd.Tests
{
    public class DHCategoryTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        [Fact]
        public void PackageIsLoadedAndItsComponentsAreCreated()
        {
            Assert.NotNull(ComponentHost.Instance("d/dhcategory@c1"));
            Assert.NotNull(ComponentHost.Instance("d/dhcategory.layer@l1"));
            Assert.NotNull(ComponentHost.Instance("d/dhcategory.layer.tile@t1"));
        }
    }
}
