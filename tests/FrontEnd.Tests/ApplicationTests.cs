/*
 * Tests of the app helpers: whether a package is installed, which app serves an operation (read
 * from a manifest the test writes under a package root), and how the UI type is set, read back and
 * announced through a static event.
 */
using System;
using System.IO;
using Tizen.Applications;
using Tizen.TV.Application;
using Xunit;

namespace FrontEnd.Tests
{
    public class ApplicationTests
    {
        [Fact]
        public void InstalledAppIsFoundAndMissingOneIsNot()
        {
            Assert.True(AppManagerExtension.IsApplicationInstalled(TestHost.PackageId));
            Assert.False(AppManagerExtension.IsApplicationInstalled("org.tizen.frontend.notinstalled"));
        }

        [Fact]
        public void DefaultAppOfAnOperationIsTheInstalledAppThatServesIt()
        {
            string dir = AppHost.PackageRoot("org.tizen.frontend.epg");
            Directory.CreateDirectory(dir);
            // The manifest declares one ui-application serving the EPG operation, which is what
            // GetDefaultApp must return.
            File.WriteAllText(Path.Combine(dir, "tizen-manifest.xml"),
                "<manifest package=\"org.tizen.frontend.epg\"><ui-application appid=\"org.tizen.frontend.epg.guide\">" +
                "<app-control><operation name=\"" + AppOperationName.EPG + "\"/></app-control></ui-application></manifest>");
            try
            {
                Assert.True(AppOperation.IsValidOperation(AppOperationName.EPG));
                Assert.Equal("org.tizen.frontend.epg.guide", AppOperation.GetDefaultApp(AppOperationName.EPG));

                // Nothing written here serves MultiView, so it is invalid and asking for its
                // default app throws.
                Assert.False(AppOperation.IsValidOperation(AppOperationName.MultiView));
                Assert.Throws<InvalidOperationException>(() => AppOperation.GetDefaultApp(AppOperationName.MultiView));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void UITypeIsKeptForTheAppAndToldToListeners()
        {
            string changedApp = null;
            UIType changedType = UIType.Unknown;
            // The handler keeps the app id and type of the last change, for the asserts below.
            EventHandler<AppUITypeChangeEventArgs> handler = (s, e) => { changedApp = e.ApplicationId; changedType = e.Type; };
            AppContextExtension.AppUITypeChanged += handler;
            try
            {
                AppContextExtension.SetUIType(UIType.Menu);
                Assert.Equal(UIType.Menu, AppContextExtension.GetUITypeByApplicationId(TestHost.PackageId));
                Assert.Equal(TestHost.PackageId, changedApp);
                Assert.Equal(UIType.Menu, changedType);

                // Unknown is refused as a value to set.
                Assert.Throws<ArgumentException>(() => AppContextExtension.SetUIType(UIType.Unknown));
                Assert.Throws<InvalidOperationException>(() => AppContextExtension.GetUITypeByApplicationId("org.tizen.frontend.notinstalled"));
            }
            finally
            {
                // The event is static, so the handler is removed even after a failed assert;
                // otherwise it would hear later tests' changes.
                AppContextExtension.AppUITypeChanged -= handler;
            }
        }
    }
}
