/*
 * Builds the view of one recommended app. The element registers with AppsRecommendManager under
 * its instance id. Update turns the manager's AppsData for that id into preview UI JSON and adds
 * the lock state from WebAppCommon. When the manager calls OnUpdateApp, the element asks its
 * parent component to update everything.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    /// <summary>
    /// Element of a recommended tile: the app's title and icon from AppsRecommendManager, redrawn
    /// when the manager reports a change of that app; in the recommend layer it offers Add to Home.
    /// </summary>
    class CompAppsRecommendElement : Element, IAppUpdate
    {
        private CompAppsRecommend parent;
        private string instanceId;
        private string componentId;

        public CompAppsRecommendElement(CompAppsRecommend parent, string instanceId, string componentId)
            : base(parent)
        {
            this.parent = parent;
            this.instanceId = instanceId;
            this.componentId = componentId;
            Singleton<AppsRecommendManager>.GetInstance().RegisterAppUpdateListner(instanceId, this);
        }

        ~CompAppsRecommendElement()
        {
            // Unregisters with the same id and object that the constructor registered.
            Singleton<AppsRecommendManager>.GetInstance().UnRegisterAppUpdateListener(instanceId, this);
        }

        public override void Update()
        {
            try
            {
                // The Add to Home menu is set only on this path; otherwise Menu is left as it was.
                if (parent.IsOriginalComponent())
                {
                    Menu = new List<MenuItem> { new AddToHomeMenuItem(componentId) };
                }

                AppsData data = Singleton<AppsRecommendManager>.GetInstance().AppsDataById(instanceId);
                if (data == null)
                {
                    // When the manager has no data for this id, the UI is cleared instead of
                    // keeping the old content.
                    UIJson = null;
                    return;
                }
                var uiData = new ResourcePreview();
                uiData.extension.is_lock = Singleton<WebAppCommon>.GetInstance().LockStatus(data.storeId);
                uiData.title = data.title;
                uiData.focused_icon = data.acceleratorIcon;
                UIJson = ResourceApps.Data(ResourceApps.UIType.PREVIEW, uiData);
            }
            catch (Exception e)
            {
                // Any exception is logged and swallowed, and UIJson keeps its previous value,
                // because it is assigned only as the last step.
                FSLogger.Exception(e);
            }
        }

        public void OnUpdateApp()
        {
            parent.UpdateAll();
        }
    }
}
