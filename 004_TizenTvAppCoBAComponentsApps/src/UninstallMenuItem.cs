/*
 * Context menu entry that uninstalls an app after the shared remove confirmation dialog. It shares
 * the REMOVE voice type with RemoveMenuItem but shows the Delete title.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
    public class UninstallMenuItem : CommonMenuItem
    {
        private string instanceId;
        public UninstallMenuItem(string id)
        {
            VoiceType = MenuItem.VoiceMenuType.REMOVE;
            instanceId = id;
        }

        public override void Update()
        {
            Title = ResourceApps.Text(ResourceApps.TextType.Delete);
        }

        public override void OnSelected()
        {
            base.OnSelected();
            RemoveCommon.ShowConfirmMessageBox(instanceId, OnConfirmButtonSelected);
        }

        private void OnConfirmButtonSelected()
        {

           FSLogger.Debug("OnConfirmButtonSelected");
           // Unlike the remove entry, this removes the app from both the recent and recommended
           // rows before FSWebApp.Uninstall runs, instead of showing it again in the recommended
           // row.
           Singleton<AppsRecentManager>.GetInstance().RecentRemoveItemByStoreId(instanceId, false);
           Singleton<AppsRecommendManager>.GetInstance().RemoveItem(instanceId);

           FSLogger.Debug("Uninstall :" + instanceId);
           FSWebApp.Uninstall(instanceId);
        }
    }
}
