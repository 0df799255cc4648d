/*
 * Defines the Apps tile and its pieces. CompApps is built with one element, CompAppsElement, whose
 * UI comes from the launcher resource. Its ComponentControl is fed by CompAppsList, which names
 * the recent and recommend layer classes as the tile's children. Selecting the tile launches the
 * app that ContentInfo names and reports the selection.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// The Apps tile of the system row: its layers are the recent apps and the recommended apps, and
    /// selecting it opens the store.
    /// </summary>
    public class CompApps : Component
    {
        public static readonly string CLASS_ID = "s/apps";

        public CompApps(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompApps Constructor");
            Elements = new Element[] { new CompAppsElement(this) };
            CurrentElement = Elements[0];
            // The control reads its child class ids from CompAppsList, which returns the recent
            // layer id first and then the recommend layer id.
            m_control = new ComponentControl(this, new CompAppsList());
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompApps(parent, instanceId);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
            // ContentInfo is both the launch target here and the tile's reported content info, so
            // changing it changes both.
            AppLauncher.LaunchApp(ContentInfo());
            KPIManager.SendSelect(this);
        }

        public override string ContentType()
        {
            return "apps";
        }

        public override string ContentInfo()
        {
            return "com.quavilor.tv.store";
        }
    }

    internal class CompAppsElement : Element
    {
        public CompAppsElement(Entity parent) : base(parent)
        {
        }

        public override void Update()
        {
            UIJson = ResourceApps.Data(ResourceApps.UIType.LAUNCHER);
        }
    }

    internal class CompAppsList : ComponentCache
    {
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompAppsRecentLayer.CLASS_ID, CompAppsRecommendLayer.CLASS_ID };
            // Always true, because the list is fixed and never empty.
            return true;
        }
    }
}
