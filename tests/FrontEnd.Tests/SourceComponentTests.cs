using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The source components (012, with 037's resources) and the source widget (020), installed as
    /// com.quavilor.tv.coba.source and loaded by 060's ComponentManager and WidgetLoader.
    /// </summary>
    public class SourceComponentTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        private static object Manager(string name, params object[] args) =>
            typeof(ComponentManager).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Singleton<ComponentManager>.GetInstance(), args);

        /// <summary>A component made by the loaded factories, as the first screen's start loads them.</summary>
        private static Component Instance(string id)
        {
            CoBAHost.Start();
            var manager = Singleton<ComponentManager>.GetInstance();
            if (typeof(ComponentManager).GetField("compCache", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager) == null)
            {
                Manager("PreStart");
                Manager("Start");
                Manager("Sync");
            }
            Component comp = null;
            CoBAHost.WaitFor(() => (comp = (Component)Manager("Instance", id, null)) != null, 30000);
            return comp;
        }

        [Fact]
        public void PackageLoadsTheSourcesTileAndTheWidgetRegistersItsPopups()
        {
            Component source = Instance("s/source");
            Assert.NotNull(source);
            source.UpdateElements();
            JObject tile = JObject.Parse(source.CurrentElement.UIJson);
            Assert.Equal("System", (string)tile["type"]);
            Assert.Equal("Source", (string)tile["title"]);

            Singleton<WidgetLoader>.GetInstance();
            Assert.True(CoBAHost.WaitFor(() => ServiceManager.GetInstance().IsServiceReady("launch_edit_source_popup")
                && ServiceManager.GetInstance().IsServiceReady("launch_usb_detail_info"), 20000));
        }
    }
}
