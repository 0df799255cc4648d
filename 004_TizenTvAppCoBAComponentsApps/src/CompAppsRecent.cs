/*
 * Launcher component for one app in the recent row, keyed by an instance id that the code also
 * passes where a store id is expected. It owns a single CompAppsRecentElement that renders the
 * tile and builds its menu. Selection launches the app unless Valsalin.ShowPopup returns true. The
 * accelerator and content overrides report fixed strings plus a title and store-id pair for the
 * tile.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{

    public class CompAppsRecent : Component
    {
        /// <summary>
        /// Class part of the component id; AddToHomeMenuItem compares against it to choose
        /// AppsRecentManager as the data source.
        /// </summary>
        public static readonly string CLASS_ID = "s/apps.layer.recent";

        public CompAppsRecent(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompAppsRecent Alloc Start");
            // The single element is created here, so CurrentElement can point at it as soon as
            // construction ends.
            Elements = new Element[] { new CompAppsRecentElement(this) };
            CurrentElement = Elements[0];
            FSLogger.Debug("CompAppsRecent Alloc End");
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsRecent(parent, instanceId);
        }

        /// <summary>
        /// Claims focus with priority 100 while the named app is in the foreground; otherwise
        /// defers to the base rule.
        /// </summary>
        public override bool WantToFocus(ref int priority)
        {
            if (CommonApp.IsForeground("com.quavilor.tv.store"))
            {
                FSLogger.Debug("WantToFocus !!");
                priority = 100;
                return true;
            }

            return base.WantToFocus(ref priority);
        }

        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // When ShowPopup returns true, nothing else runs: no KPI event is sent and no launch
            // happens.
            if (Valsalin.ShowPopup() == true)
            {
            }
            else
            {
                KPIManager.SendSelect(this);
                try
                {
                    FSLogger.Debug("InstanceID:" + InstanceID);
                    // A null or empty instance id is never launched; launch exceptions are logged
                    // and swallowed.
                    if (!(string.IsNullOrEmpty(InstanceID)))
                    {
                        AppLauncher.LaunchDownloadApps(InstanceID);
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        public override string AcceleratorInfo()
        {
            // Example: title "News" with store id "123" gives "News,123". An id that the manager
            // does not know gives an empty string.
            AppsData data = Singleton<AppsRecentManager>.GetInstance().AppsDataById(InstanceID);
            if (data == null)
            {
                return "";
            }
            string title = data.title;
            string storeId = data.storeId;
            FSLogger.Debug("title:" + title + ", storeID:" + storeId + ", InstanceID:" + InstanceID);
            return title + "," + storeId;
        }

        public override string AcceleratorType()
        {
            return "app";
        }

        public override string AcceleratorSectionInfo()
        {
            return "RECENT";
        }

        public override string ContentType() {
            return "apps";
        }

        public override string ContentInfo() {
            return "com.quavilor.tv.store";
        }

        /// <summary>
        /// True only when the direct parent is the recent layer; the element builds its context
        /// menu only in that case.
        /// </summary>
        public bool IsOriginalComponent()
        {
            return Parent is CompAppsRecentLayer;
        }
    }
}
