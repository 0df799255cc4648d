/*
 * Supplies the item ids of the recommendation layer. It gathers the store ids of launcher apps
 * plus visible recent apps, hands them to AppsRecommendManager as the current items, and then
 * returns the manager's recommendation ids.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
	public class CompAppsRecommendLayerList : ComponentCache
	{
		/// <summary>
		/// Always returns true.
		/// </summary>
		public override bool GetItems(out string[] items)
		{
			FSLogger.Debug("GetAppsRecommendID Start");
			List<string> othersList = GetOthersDataList();
			Singleton<AppsRecommendManager>.GetInstance().UpdateCurrentItemList(othersList);
			items = Singleton<AppsRecommendManager>.GetInstance().GetAppsRecommendID();
			return true;
		}

		/// <summary>
		/// A null launcher list becomes an empty one. For example, launcher ids [a, b] plus one
		/// visible recent item with store id c give [a, b, c], and duplicates are not removed.
		/// </summary>
		private List<string> GetOthersDataList()
		{
			List<string> storeIds = null;
			AppsCommon.LauncherAppListByStoreId(out storeIds);
			if (storeIds == null) {
				storeIds = new List<string>();
			}

			List<AppsData> recentItems = Singleton<AppsRecentManager>.GetInstance().GetItems();
			foreach (AppsData data in recentItems) {
				FSLogger.Debug("aa title:" + data.title + " / visiable:" + data.visible.ToString());
				if (data.visible) {
					storeIds.Add(data.storeId);
				}
			}

			foreach (string storeId in storeIds) {
				FSLogger.Debug("launcher_recent data :" + storeId);
			}
			return storeIds;
		}
	}
}
