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
    /// 060's ComponentManager as the first screen starts it (PreStart, then Start): it loads the
    /// installed component packages (support-fs-external-component=true, platform privilege) from
    /// their shared/res. Its members are the framework's own, reached here as the program reaches them.
    /// </summary>
    internal static class ComponentHost
    {
        private static readonly object gate = new object();
        private static bool started;

        private static object Call(string name, params object[] args) =>
            typeof(ComponentManager).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Singleton<ComponentManager>.GetInstance(), args);

        /// <summary>A component made by the loaded factories, once the loading is over.</summary>
        public static Component Instance(string id, Component parent = null)
        {
            CoBAHost.Start();
            lock (gate)
            {
                if (!started)
                {
                    started = true;
                    Call("PreStart");
                    Call("Start");
                    Call("Sync");
                }
            }
            Component comp = null;
            CoBAHost.WaitFor(() => (comp = (Component)Call("Instance", id, parent)) != null, 30000);
            return comp;
        }

        /// <summary>The UI data of the component's element, as the presentation gets it.</summary>
        public static JObject UIData(Component comp)
        {
            comp.UpdateElements();
            return JObject.Parse(comp.CurrentElement.UIJson);
        }
    }

    public class AppsComponentTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        [Fact]
        public void PackageIsLoadedAndItsComponentsAreCreatedWithTheirTexts()
        {
            Component apps = ComponentHost.Instance("s/apps");
            Assert.NotNull(apps);
            Assert.Equal("Apps", (string)ComponentHost.UIData(apps)["title"]);
            Assert.Equal("Recent", (string)ComponentHost.UIData(ComponentHost.Instance("s/apps.recent_layer"))["title"]);
            Assert.Equal("Recommended Apps", (string)ComponentHost.UIData(ComponentHost.Instance("s/apps.recommend_layer"))["title"]);
        }
    }
}
