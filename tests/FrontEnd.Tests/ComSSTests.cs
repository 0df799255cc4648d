/*
 * Checks that the GPM country code decides which server address GetGPMUrl gives for a service
 * name, and that an unknown country or service raises ComSSAPIException instead of returning a
 * value.
 */
using Tizen.TV.DownloadableApplications.ComSS;
using Xunit;

namespace FrontEnd.Tests
{
    public class ComSSTests
    {
        [Fact]
        public void CountryCodeChoosesTheGpmServerOfAService()
        {
            var comss = new ComSSAPI();
            comss.GetCountryList(out string countries);
            Assert.Contains("DE", countries.Split(','));

            comss.SetGPMCountryCode("DE");
            try
            {
                comss.GetGPMUrl("store", out string url);
                Assert.Equal("https://de-store.tvservices.example.com", url);

                Assert.Throws<ComSSAPIException>(() => comss.SetGPMCountryCode("XX"));
                Assert.Throws<ComSSAPIException>(() => comss.GetGPMUrl("nosuchservice", out string none));
            }
            finally
            {
                // Runs even when an assertion fails, so later tests always find the country code
                // set to GB.
                comss.SetGPMCountryCode("GB");
            }
        }
    }
}
