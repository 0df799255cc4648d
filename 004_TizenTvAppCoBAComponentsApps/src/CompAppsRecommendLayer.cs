/*
 * Drives the apps recommendation layer, a component with one element whose UI JSON comes from
 * ResourceApps and whose child list comes from CompAppsRecommendLayerList. It subscribes to
 * recommendation data updates and reset notifications. On either one, it posts a high-priority
 * event whose callback reloads the children. Adding an app hides the matching recommendation and
 * sends a KPI, and removing the app shows the recommendation again. OnExit drops both
 * subscriptions.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
	public class CompAppsRecommendLayer : Component, IChangeApp, IReset
	{
		public static readonly string CLASS_ID = "s/apps.recommend_layer";

		private AppListManager alm = null;

		public CompAppsRecommendLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
		{
			FSLogger.Debug("Constructor");
			using (new CheckTime("CompAppsRecommendLayer:Constructor")) {
				alm = new AppListManager(this);
				Elements = new Element[] { new CompAppsRecommendLayerElement(this) };
				CurrentElement = Elements[0];
				m_control = new ComponentControl(this, new CompAppsRecommendLayerList());
				// The handlers are attached in a high-priority event callback, not inline, and
				// OnExit detaches them again.
				FSEventManager.Send<FSEventManager.Object>((FSEventManager.Object o) => {
					RegisterUpdateHandler();
				}, null, FSEventManager.Priority.High);
			}
		}

		~CompAppsRecommendLayer()
		{
			FSLogger.Debug("Destructor");
		}

		public override void OnExit()
		{
			base.OnExit();
			UnregisterUpdateHandler();
		}

		public static Component Alloc(Component parent, string instanceId)
		{
			return new CompAppsRecommendLayer(parent, instanceId);
		}

		/// <summary>
		/// The item is hidden only when the manager accepts the stored id and its data is visible.
		/// The KPI gets the full component id, not the instance part.
		/// </summary>
		public void OnAddApp(string id)
		{
			FSLogger.Debug("");
			string instanceId;
			if (IsExistApp(id, out instanceId)) {
				AppsData data = Singleton<AppsRecommendManager>.GetInstance().AppsDataById(instanceId);
				FSLogger.Debug(String.Format("visible:{0}", data?.visible));
				if (data != null && data.visible) {
					Singleton<AppsRecommendManager>.GetInstance().HideItem(instanceId);
					Singleton<AppsCommon>.GetInstance().SendKPIAddToHome(id);
				}
			}
		}

		public void OnMoveApp(string id)
		{
		}

		/// <summary>
		/// Shows the recommendation again whenever the manager accepts the stored id, without
		/// checking whether it is visible.
		/// </summary>
		public void OnRemoveApp(string id)
		{
			FSLogger.Debug("");
			string instanceId;
			if (IsExistApp(id, out instanceId)) {
				Singleton<AppsRecommendManager>.GetInstance().ShowItem(instanceId);
			}
		}

		/// <summary>
		/// Exceptions from the configuration check are logged, so Run still returns normally after
		/// base.Run.
		/// </summary>
		public override void Run(int syncCount = 0)
		{
			base.Run(syncCount);
			FSLogger.Debug("CompAppsRecommendLayer Run Start");
			try {
				Singleton<AppsRecommendManager>.GetInstance().HasUpdateAppsConfiguration();
			} catch (Exception e) {
				FSLogger.Exception(e);
			}
		}

		private void RegisterUpdateHandler()
		{
			Singleton<AppsRecommendManager>.GetInstance().RegisterEventHandler(AppsType.RecommendDataUpdate, new AppsRecommendManager.ChangRecommendDataHandler(OnDataChanged));
			HandlerManager.GetInstance().AddResetListener(this);
		}

		private void UnregisterUpdateHandler()
		{
			Singleton<AppsRecommendManager>.GetInstance().UnRegisterEventHandler(AppsType.RecommendDataUpdate, new AppsRecommendManager.ChangRecommendDataHandler(OnDataChanged));
			HandlerManager.GetInstance().RemoveResetListener(this);
		}

		private void CbDataChangedForMainThread(FSEventManager.Object obj)
		{
			ReloadChild();
		}

		/// <summary>
		/// Does not reload here. It posts a high-priority event whose callback calls ReloadChild.
		/// </summary>
		private void OnDataChanged()
		{
			FSLogger.Debug("OnDataChanged");
			FSEventManager.Send<FSEventManager.Object>(CbDataChangedForMainThread, new FSEventManager.Object(this, null), FSEventManager.Priority.High);
		}

		/// <summary>
		/// A reset reloads the children the same way a data update does.
		/// </summary>
		public void OnReset(List<string> list)
		{
			FSLogger.Debug("");
			OnDataChanged();
		}

		/// <summary>
		/// Splits id into class and instance parts through SeperateComponentID, then returns the
		/// manager's UpdateRecommendDataByStoredId result for the instance part.
		/// </summary>
		private bool IsExistApp(string id, out string instanceId)
		{
			string classId;
			SeperateComponentID(id, out classId, out instanceId);
			FSLogger.Debug("classId:" + classId + " / instanceId:" + instanceId);
			return Singleton<AppsRecommendManager>.GetInstance().UpdateRecommendDataByStoredId(instanceId);
		}
	}

	/// <summary>
	/// The single element of the layer. It never takes focus and rebuilds its UI JSON from the
	/// RECOMMEND_LAYER resource at index 0 on each Update.
	/// </summary>
	internal class CompAppsRecommendLayerElement : Element
	{
		public CompAppsRecommendLayerElement(Entity parent) : base(parent, null)
		{
			Focusable = false;
		}

		public override void Update()
		{
			UIJson = UIData();
		}

		private string UIData()
		{
			return ResourceApps.Data(ResourceApps.UIType.RECOMMEND_LAYER, 0);
		}
	}
}
