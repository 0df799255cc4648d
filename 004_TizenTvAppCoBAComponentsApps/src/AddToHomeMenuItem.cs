/*
 * Context menu entry that copies an app shown in the recent or recommended row onto the home
 * screen. The constructor stores the full component id of the tile. Update sets the localized
 * title. OnSelected runs AppsAddToHome, which splits that id, reads the app's data from the
 * manager that owns its class, writes preview fields and then registers a new web-app component.
 * Failures are logged rather than thrown.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class AddToHomeMenuItem : CommonMenuItem
    {
        /// <summary>
        /// Full component id of the owning tile (class id plus instance id), split again when the
        /// entry is selected.
        /// </summary>
        private string childId;

        public AddToHomeMenuItem(string id)
        {
            VoiceType = MenuItem.VoiceMenuType.ADD_TO_HOME;
            childId = id;
        }

        public override void Update()
        {
            Title = ResourceApps.Text(ResourceApps.TextType.AddToHome);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            AppsAddToHome(childId);
        }

        public void AppsAddToHome(string childID)
        {
            try
            {
                FSLogger.Debug("childID:" + childID);
                string className, instanceId;
                // Splits the id into class and instance parts. Only the recent and recommend class
                // ids lead to a lookup; any other class leaves data null, and the method then does
                // nothing.
                Component.SeperateComponentID(childID, out className, out instanceId);
                AppsData data = null;
                if (className == CompAppsRecent.CLASS_ID)
                {
                    data = Singleton<AppsRecentManager>.GetInstance().AppsDataById(instanceId);
                }
                else if (className == CompAppsRecommend.CLASS_ID)
                {
                    data = Singleton<AppsRecommendManager>.GetInstance().AppsDataById(instanceId);
                }

                if (data != null)
                {
                    AppListManager appCache = new AppListManager(null);
                    // The home component reuses the instance id under the "d/webapp" class, so
                    // adding the same app twice yields the same id and is caught by CheckComponent
                    // below.
                    string componentID = Component.ComponentID("d/webapp", instanceId);
                    FSLogger.Debug("instanceId:" + instanceId + " /title:" + data.title + " / componentID:" + componentID);
                    if (!appCache.CheckComponent(componentID))
                    {
                        // Preview fields are written before the component is added. Only the title
                        // and contentId writes pass true as the last argument.
                        PreviewManager pManager = new PreviewManager();
                        pManager.Set(instanceId, "focused_icon", data.focusedIcon, false);
                        pManager.Set(instanceId, "unfocused_icon", data.normalIcon, false);
                        pManager.Set(instanceId, "stored_id", data.storeId, false);
                        pManager.Set(instanceId, "title", data.title, true);
                        // One launcher type is mapped to a fixed content id; every other launcher
                        // type is stored as contentId unchanged.
                        if (string.Equals(data.launcherAppType, "SS1"))
                        {
                            pManager.Set(instanceId, "contentId", "QUAVILOR_SERVICE1", true);
                        }
                        else
                        {
                            pManager.Set(instanceId, "contentId", data.launcherAppType, true);
                        }
                        bool addResult = appCache.AddComponent(componentID, true, null);
                        FSLogger.Debug(string.Format("addResult:{0}", addResult));
                    }
                    else
                    {
                        // An existing component is only reported through the exception log, never
                        // thrown, so the action simply ends.
                        var e = new Exception("This componentID is exist!!:" + componentID);
                        FSLogger.Exception(e);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
