using System;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Xunit;

namespace FrontEnd.Tests
{
    /// <summary>
    /// The installed component packages as 060's ComponentManager loads them at the first screen's start
    /// (PreStart, then Start): each package's Factory registers its components, which it then creates.
    /// </summary>
    internal static class ComponentPackages
    {
        private static readonly Lazy<ComponentManager> manager = new Lazy<ComponentManager>(() =>
        {
            CoBAHost.Start();
            var cm = Singleton<ComponentManager>.GetInstance();
            Invoke(cm, "PreStart");
            Invoke(cm, "Start");
            return cm;
        });

        private static object Invoke(ComponentManager cm, string name, params object[] args) =>
            typeof(ComponentManager).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cm, args);

        public static Component Create(string id)
        {
            Component comp = null;
            CoBAHost.WaitFor(() => (comp = (Component)Invoke(manager.Value, "Instance", id, null)) != null, 30000);
            return comp;
        }

        public static JObject UI(Component comp)
        {
            comp.UpdateElements();
            return JObject.Parse(comp.CurrentElement.UIJson);
        }
    }

    public class SearchComponentTests : IDisposable
    {
        public void Dispose() => CoBAHost.Stop();

        [Fact]
        public void PackageLoadsAndTheSearchTileShowsItsTitle()
        {
            Component tile = ComponentPackages.Create("s/search");
            Assert.Equal("Search", (string)ComponentPackages.UI(tile)["title"]);
        }
    }
}
