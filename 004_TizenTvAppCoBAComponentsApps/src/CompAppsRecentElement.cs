/*
 * Renders one recent-app tile and keeps it in step with web-app changes. The constructor requires
 * a CompAppsRecent owner, fetches that app's data once from AppsRecentManager and registers as a
 * change listener under the instance id; the finalizer unregisters it. Update rebuilds the context
 * menu and turns the cached data into preview UI JSON. The lock and visibility callbacks refresh
 * the owner through UpdateAll.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    class CompAppsRecentElement : Element, IChangedWebAppListener
    {
        CompAppsRecent parent;

        /// <summary>
        /// The constructor replaces this empty object with the manager's lookup, which may be null;
        /// Update and both accessors allow for null.
        /// </summary>
        AppsData appsRecentData = new AppsData();

        public CompAppsRecentElement(Entity entity)
            : base(entity)
        {
            parent = entity as CompAppsRecent;
            if (parent == null)
            {
                // Construction fails unless the entity is a CompAppsRecent, because every method
                // here dereferences parent.
                throw new Exception("CompAppsRecent should not be null.");
            }

            FSLogger.Debug("instanceId:" + parent.InstanceID +
                " / ID:" + parent.ID);

            // Update Data
            appsRecentData = Singleton<AppsRecentManager>.GetInstance().AppsDataById(parent.InstanceID);
            Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(parent.InstanceID, this);
        }

        private void UpdateMenuItems()
        {
            // The menu is built only for a tile whose parent is the recent layer; in every other
            // case Menu is left untouched.
            if (parent.IsOriginalComponent())
            {
                FSLogger.Debug("UpdateMenuItems " + parent.InstanceID);

                Menu = new List<MenuItem>();
                // Add-to-home receives the full component id, while remove and uninstall receive
                // only the instance id.
                var addToHomeMenuItem = new AddToHomeMenuItem(parent.ID);
                var instanceId = parent.InstanceID;
                var removeMenuItem = new RemoveMenuItem(instanceId);
                var clearAllMenuItem = new ClearAllMenuItem();

                int isSupportRemoveApp;
                // The uninstall entry is added only when the config value equals 1. When present
                // it comes first, ahead of clear-all, remove and add-to-home.
                FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_SUPPORT_GO_REMOVE_APP, out isSupportRemoveApp);
                if (isSupportRemoveApp == 1)
                {
                    var uninstallMenuItem = new UninstallMenuItem(instanceId);
                    Menu.Add(uninstallMenuItem);
                }

                Menu.Add(clearAllMenuItem);
                Menu.Add(removeMenuItem);
                Menu.Add(addToHomeMenuItem);

                // The Wall needs hide context menu
                if (FSSystemProperty.IsTheWall)
                {
                    // When that system flag is set, the items are still built but every one is
                    // hidden.
                    foreach(var item in Menu)
                    {
                        item.Visible = false;
                    }
                }
            }
        }

        ~CompAppsRecentElement()
        {
            // Unregisters with the same instance id used at registration; Parent here is the
            // owning component.
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(Parent.InstanceID, this);
        }

        public override void Update()
        {
            FSLogger.Debug("Update()");
            try
            {
                UpdateMenuItems();

                // Without data the tile gets null UI JSON. An exception is logged and leaves the
                // previous UIJson in place.
                if (appsRecentData == null)
                {
                    UIJson = null;
                    return;
                }
                UIJson = AcceleratorUIData(appsRecentData);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            FSLogger.Debug(UIJson);
        }

        private string AcceleratorUIData(AppsData appsRecentData)
        {
            var uiData = new ResourcePreview();
            // The lock state is queried from WebAppCommon on each update. The title and icon come
            // from the cached data, and the focused icon uses the accelerator icon.
            uiData.extension.is_lock = Singleton<WebAppCommon>.GetInstance().LockStatus(appsRecentData.storeId);
            uiData.title = appsRecentData.title;
            uiData.focused_icon = appsRecentData.acceleratorIcon;
            uiData.type = "ImagePreview";
            return ResourceApps.Data(ResourceApps.UIType.PREVIEW, uiData);
        }

        public string CompAppsRecentTitle()
        {
            return appsRecentData?.title;
        }

        public string CompAppsRecentStoreId()
        {
            return appsRecentData?.storeId;
        }

        public void OnChangedLockApp(string storeId, bool islocked)
        {
            FSLogger.Debug(string.Format("storeId:{0}, islocked:{1}", storeId, islocked));
            // storeId is only logged; the owner is refreshed whichever app changed.
            parent.UpdateAll();
        }

        public void OnChangedUSBApp(string storeId, bool isExist)
        {
            // Tile visibility follows isExist directly, and the owner is refreshed in both cases.
            if (isExist == false)
                parent.Visible = false;
            else
                parent.Visible = true;
            parent.UpdateAll();
        }

        public void OnChangedSetupPreview(string storeId)
        {
        }

        public void OnWASIconUpdated()
        {
        }
    }
}
