/*
 * Launcher component for one app in the recommended row. It works like CompAppsRecent but reads
 * its data from AppsRecommendManager. Its single CompAppsRecommendElement receives both the
 * instance id and the full component id. Selection launches the app unless Valsalin.ShowPopup
 * returns true. The accelerator type and section strings differ from those of the recent row.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class CompAppsRecommend : Component
    {
        /// <summary>
        /// Class part of the component id; AddToHomeMenuItem compares against it to read from
        /// AppsRecommendManager.
        /// </summary>
        public static readonly string CLASS_ID = "s/apps.layer.recommend";

        public CompAppsRecommend(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("CompAppsRecommend Start");
            // ID is read after the base constructor has run, so the element receives the composed
            // component id.
            Elements = new Element[] { new CompAppsRecommendElement(this, instanceId, ID) };
            CurrentElement = Elements[0];
        }

        ~CompAppsRecommend()
        {
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompAppsRecommend(parent, instanceId);
        }

        /// <summary>
        /// Same focus rule as the recent row: priority 100 while the named app is in the
        /// foreground, the base rule otherwise.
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
            FSLogger.Debug("CompAppsRecommend OnSelected");
            base.OnSelected(element);
            // A true result from ShowPopup ends selection here, with no KPI event and no launch.
            if (Valsalin.ShowPopup() == true)
            {
            }
            else
            {
                KPIManager.SendSelect(this);
                try
                {
                    FSLogger.Debug("InstanceID:" + InstanceID);
                    // Null or empty ids are never launched; launch exceptions are logged and not
                    // rethrown.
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
            // Returns "title,storeId" from the recommended manager, or an empty string when the id
            // is unknown there.
            AppsData data = Singleton<AppsRecommendManager>.GetInstance().AppsDataById(InstanceID);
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
            // Differs from the recent row, which returns "app".
            return "apps";
        }

        public override string AcceleratorSectionInfo()
        {
            return "Recommended Apps";
        }

        public override string ContentType() {
            return "apps";
        }

        public override string ContentInfo() {
            return "com.quavilor.tv.store";
        }

        /// <summary>
        /// True only when the direct parent is the recommend layer.
        /// </summary>
        public bool IsOriginalComponent()
        {
            return Parent is CompAppsRecommendLayer;
        }
    }
}
