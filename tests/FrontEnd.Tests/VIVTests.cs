/*
 * Tests the VIV manager loading a clock plug-in from an installed package, and staying usable
 * after a package that claims VIV support but has no plug-in DLL. CreateClock starts the host and
 * initialises VIV before every create. Dispose stops the host after each test, because xUnit makes
 * a new class instance for every test. ShownTime reads the clock's displayed digits back from the
 * image URLs of all views under the parent.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.VIV;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The VIV manager (072) with the clock plug-in (082) installed in the apps folder as
    /// com.quavilor.tv.coba.clock (shared/res/VIVClock.dll, metadata support-viv-plugin=true).
    /// </summary>
    public class VIVTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        private static readonly string[] Sections = { "1st", "2nd", "3rd", "4th" };

        /// <summary>
        /// The host must start before VIV is initialised with the test package id. The JSON names
        /// the plug-in class, an id, a position string and the clock mode.
        /// </summary>
        private static ViewPlugin CreateClock(View parent)
        {
            // As the host (001) does: CoBA.Initialize, then VIV.Initiailize.
            CoBAHost.Start();
            VIV.Initiailize(TestHost.PackageId);
            return VIVManager.GetInstance().Create(parent, JObject.Parse(
                "{\"vivObj\":\"VIVClock\",\"id\":\"clock\",\"position\":\"0,0,1,1\",\"mode\":\"clock_simple\"}"));
        }

        /// <summary>
        /// Walks the tree depth first, yielding each child before its own descendants.
        /// </summary>
        private static IEnumerable<View> Descendants(View view) =>
            view.Children.SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>The digits the clock's four sections show, as "hh:mm" (12-hour).</summary>
        private static string ShownTime(View parent)
        {
            // One slot per section. A section with no matching image stays null and adds nothing
            // to the result.
            var digits = new string[4];
            foreach (ImageView image in Descendants(parent).OfType<ImageView>())
            {
                // Images whose URL does not match are ignored, and a null URL is treated as empty.
                // For example, a URL ending c2_3rd_4.png puts 4 in the third slot.
                var m = Regex.Match(image.ResourceUrl ?? "", @"/shared/res/Resource/clock_02/c2_(1st|2nd|3rd|4th)_(\d)\.png$");
                if (m.Success)
                    digits[Array.IndexOf(Sections, m.Groups[1].Value)] = m.Groups[2].Value;
            }
            // The first two digits, a colon, then the last two: digits 0, 9, 4, 5 give "09:45".
            return string.Concat(digits.Take(2)) + ":" + string.Concat(digits.Skip(2));
        }

        [Fact]
        public void ManagerLoadsInstalledClockPluginShowingTheTime()
        {
            var parent = new View { Size2D = new Size2D(1920, 1080) };
            // The time is read on both sides of creation, so a minute ticking over during create
            // still passes.
            DateTime before = TimeUtil.CurrentTime;
            ViewPlugin clock = CreateClock(parent);
            DateTime after = TimeUtil.CurrentTime;

            Assert.NotNull(clock);
            Assert.Equal("VIVClock", clock.ClassID);
            // The hh format gives the 12-hour clock, matching how ShownTime reads the display.
            Assert.Contains(ShownTime(parent), new[] { before.ToString("hh:mm"), after.ToString("hh:mm") });
        }

        /// <summary>
        /// A package that claims VIV support but carries no VIV DLL: its install event is handled without
        /// an error escaping, it registers nothing, and the clock is still served.
        /// </summary>
        [Fact]
        public void PackageWithoutPluginDllIsSkipped()
        {
            var parent = new View { Size2D = new Size2D(1920, 1080) };
            Assert.NotNull(CreateClock(parent));

            // A fixed id lets the finally block uninstall the package. Any old zip is deleted
            // first because ZipFile.Open in Create mode fails on an existing file.
            const string id = "org.tizen.frontend.tests.vivnodll";
            string zip = Path.Combine(Path.GetTempPath(), id + ".tpk");
            File.Delete(zip);
            using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
            using (var writer = new StreamWriter(archive.CreateEntry("tizen-manifest.xml").Open()))
            {
                // The manifest carries only the VIV-support metadata and one privilege, and the
                // archive holds no DLL at all.
                writer.Write("<manifest package=\"" + id + "\"><service-application appid=\"" + id + "\">" +
                    "<metadata key=\"http://developer.quavilor.com/tizen/metadata/support-viv-plugin\" value=\"true\"/>" +
                    "</service-application><privileges><privilege>http://tizen.org/privilege/internal/default/platform</privilege>" +
                    "</privileges></manifest>");
            }
            try
            {
                // The install must succeed, and handling it must not throw into the test.
                Assert.True(PackageManager.Install(zip, PackageType.Tpk, InstallationMode.Quiet));
                // No plug-in class of this name is registered, so Create returns null rather than
                // throwing.
                Assert.Null(VIVManager.GetInstance().Create(parent, JObject.Parse(
                    "{\"vivObj\":\"VIVWeather\",\"id\":\"w\",\"position\":\"0,0,1,1\"}")));
                // The clock must still be served after the package without a DLL was handled.
                Assert.NotNull(CreateClock(parent));
            }
            finally
            {
                PackageManager.Uninstall(id, null);
                File.Delete(zip);
            }
        }
    }
}
