/*
 * Keeps the CURRENT_SOURCE config string set to the app source when app-related config keys
 * change, and offers helpers that decide whether a store app can be offered to the launcher. After
 * construction, a low-priority event registers listeners for three string keys. OnChange sends
 * each key to its own handler, and each handler may write the JSON object
 * {"source_type":"app-source"} into CURRENT_SOURCE. GetDownloadAppInfoByStoreId looks up an app,
 * filters out hidden apps, QUAVILOR_SERVICE1 apps and apps already in the launcher, and builds an
 * AppsData. For the launcher check it depends on LauncherAppListByStoreId, and the other static
 * helpers search, filter and reverse AppsData lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
	/// <summary>
	/// Singleton that implements IConfigStrListener through OnChange and IChangeApp through the
	/// OnAddApp, OnMoveApp and OnRemoveApp callbacks.
	/// </summary>
	public class AppsCommon : Singleton<AppsCommon>, IChangeApp, IConfigStrListener
	{
		#region Public Declarations
		/// <summary>
		/// App id checked by OnLastServiceChanged to see whether the remote workspace app is in the
		/// foreground.
		/// </summary>
		public static readonly string REMOTE_WORKSPACE = "com.quavilor.tv.remote-workspace";
		#endregion

		#region Constructors
		// Constructor
		public AppsCommon()
		{
			// Listener registration is queued to FSEventManager at LOW priority instead of running
			// directly in the constructor body.
			FSEventManager.Send<FSEventManager.Object>(_ =>
			{
				RegisterConfigChange();
			}, null, FSEventManager.Priority.LOW);
		}
		/// <summary>
		/// Runs only when the garbage collector finalizes the instance, and removes the same three
		/// listeners that RegisterConfigChange added.
		/// </summary>
		~AppsCommon()
		{
			UnRegisterConfigChange();
		}

		#endregion
		#region Public Methods
		/// <summary>
		/// Reads LAST_SERVICE_APP once before subscribing, so a value that is already "app-source"
		/// is copied into CURRENT_SOURCE without waiting for a change event.
		/// </summary>
		public void RegisterConfigChange()
		{
			string lastService;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LAST_SERVICE_APP, out lastService);
			FSLogger.Debug("lastService:" + lastService);
			if (lastService.Equals("app-source"))
			{
				JObject currentSourceObj = new JObject();
				currentSourceObj.Add("source_type", "app-source");
				FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE, currentSourceObj.ToString());
			}

			// Each key registered here must have a case in OnChange, because any other key reaches
			// the default branch and throws.
			FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LAST_SERVICE_APP, this);
			FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.MOST_RECENT_FG_APP_INFO, this);
			FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.LAST_SERVICE_APP_RESUME, this);
		}

		public void UnRegisterConfigChange()
		{
			FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LAST_SERVICE_APP, this);
			FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.MOST_RECENT_FG_APP_INFO, this);
			FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.LAST_SERVICE_APP_RESUME, this);
		}

		public void OnChange(FSConfigAdapter.StrKey key, string changedValue)
		{
			switch(key)
			{
				case FSConfigAdapter.StrKey.LAST_SERVICE_APP:
					OnLastServiceChanged(key, changedValue);
					break;
				case FSConfigAdapter.StrKey.MOST_RECENT_FG_APP_INFO:
					OnMostRecentFgChanged(key, changedValue);
					break;
				case FSConfigAdapter.StrKey.LAST_SERVICE_APP_RESUME:
					OnLastServiceAppResumeChanged(key, changedValue);
					break;
				default:
					// Any key without a handler throws, so adding a registration without adding a
					// case breaks change delivery.
					throw new Exception(string.Format("Unknown key:{0}", key));
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// Acts only when the new value is "app-source". Nothing changes if CURRENT_SOURCE is null
		/// or empty, or if it mentions remoteworkspace while the remote workspace app is in the
		/// foreground. Example: a CURRENT_SOURCE of {"source_type":"usb"} contains "usb", so it is
		/// replaced with the app source.
		/// </summary>
		private void OnLastServiceChanged(FSConfigAdapter.StrKey key, string changedValue)
		{
			FSLogger.Debug("changedValue: " + changedValue);
			if(!changedValue.Equals("app-source"))
				return;

			string currentSource;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE, out currentSource);
			FSLogger.Debug("currentSource:" + currentSource + " / changedValue:" + changedValue);
			if(string.IsNullOrEmpty(currentSource))
			{
				return;
			}
			else if(currentSource.Contains("remoteworkspace"))
			{
				// foreground cp latest + remote workspace latest 조건 확인
				bool isForeground = CommonApp.IsForeground(REMOTE_WORKSPACE);
				FSLogger.Debug(string.Format("isForeground : {0}", isForeground));
				if(isForeground)
				{
					return;
				}
			}

			// Plain substring tests on the raw JSON text. A source containing none of these six
			// words is left as it is.
			if(currentSource.Contains("tv-service") || currentSource.Contains("usb") || currentSource.Contains("dlna") || currentSource.Contains("ptp") || currentSource.Contains("widi") || currentSource.Contains("remoteworkspace"))
			{
				JObject currentSourceObj = new JObject();
				currentSourceObj.Add("source_type", "app-source");
				FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE, currentSourceObj.ToString());
			}
		}

		/// <summary>
		/// The value can be a store id or an app id. An empty value or "none" is only logged. An
		/// unknown app, a ticker or a hidden app leaves CURRENT_SOURCE unchanged.
		/// </summary>
		private void OnMostRecentFgChanged(FSConfigAdapter.StrKey key, string storeId)
		{
			FSLogger.Debug("changedValue:" + storeId);
			if(string.IsNullOrEmpty(storeId) || storeId.Equals("none"))
			{
				FSLogger.Debug("empty~");
			}
			else
			{
				var appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
				if (appInfo == null)
				{
					return;
				}

				FSLogger.Debug(string.Format("appInfo.IsTicker:{0} / appInfo.IsHidden:{1}", appInfo.IsTicker, appInfo.IsHidden));
				if (appInfo.IsTicker || appInfo.IsHidden)
				{
					FSLogger.Debug("this is ticker");
					return;
				}

				JObject currentSourceObj = new JObject();
				currentSourceObj.Add("source_type", "app-source");
				FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE, currentSourceObj.ToString());
			}
		}

		/// <summary>
		/// Unlike the other handlers, any value that is not empty and not "none" switches to the
		/// app source without checking the app or the current source.
		/// </summary>
		private void OnLastServiceAppResumeChanged(FSConfigAdapter.StrKey key, string changedValue)
		{
			FSLogger.Debug("changedValue:" + changedValue);
			if(string.IsNullOrEmpty(changedValue) || changedValue.Equals("none"))
			{
				FSLogger.Debug("empty~");
			}
			else
			{
				JObject currentSourceObj = new JObject();
				currentSourceObj.Add("source_type", "app-source");
				FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.CURRENT_SOURCE, currentSourceObj.ToString());
			}
		}

		/// <summary>
		/// Returns the store id of the app named by "app_id" in the JSON value. It returns "" while
		/// the wizard is in SMARTHUB_SETUP or PNP_SETUP, and also for empty input, a missing
		/// app_id, an app with no store id, or any parse or lookup failure. Example: {"app_id":"x"}
		/// looks up "x" and returns its StoreId.
		/// </summary>
		internal string GetStoreIdByAppsReentChanged(string changedValue)
		{
			string wizardMode;
			FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out wizardMode);
			FSLogger.Debug("wizardMode:" + wizardMode + " / chagneValue:" + changedValue);
			if (wizardMode.Equals("SMARTHUB_SETUP") || wizardMode.Equals("PNP_SETUP"))
				return "";

			if (string.IsNullOrEmpty(changedValue))
				return "";

			try
			{
				JObject objects = JObject.Parse(changedValue);
				var applicationId = objects["app_id"]?.ToString();
				if (!string.IsNullOrEmpty(applicationId))
				{
					FSLogger.Debug("obj[applicationId]:" + applicationId);

					var wasAppInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(applicationId);
					if(string.IsNullOrEmpty(wasAppInfo?.StoreId))
					{
						FSLogger.Debug("wasAppInfo.storedId : null or empty");
						return "";
					}
					else
					{
						FSLogger.Debug("wasAppInfo.storedId : " + wasAppInfo.StoreId);
						return wasAppInfo.StoreId;
					}
				}
			}
			catch(JsonReaderException e)
			{
				FSLogger.Debug("Exception :" + e.Message);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}

			return "";
		}

		/// <summary>
		/// Returns false to block uninstall while SETUP_STATE_DS is 0. It also returns false while
		/// apps sync is unfinished, the process is not running for CP, and IS_EMULATION is nonzero.
		/// Example: setup 1, sync false, CP false, emulation 1 gives false; the same inputs with
		/// emulation 0 give true.
		/// </summary>
		internal bool CheckUninstallState()
		{
			int setupState;
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SETUP_STATE_DS, out setupState);
			if (setupState == 0)
			{
				// setup process
				FSLogger.Debug("This is setup page, return!");
				return false;
			}

			bool appsSyncState = AppSyncManager.CheckAppsSyncState();
			int isEmul;
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_EMULATION, out isEmul);
			bool isForCP;
			FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.IS_RUNNING_FOR_CP, out isForCP);
			FSLogger.Debug(string.Format("appsSyncState:{0} / isEmul:{1} / isForCP:{2}", appsSyncState, isEmul, isForCP));
			if (!appsSyncState && !isForCP && isEmul != 0)
			{
				FSLogger.Debug("AppsSync ~ing, uninstall return!");
				return false;
			}
			return true;
		}
		#endregion

		#region override functions
		// ====== Override for AppListManager
		public void OnAddApp(string id)
		{
			// These IChangeApp callbacks only log the id.
			FSLogger.Debug("OnAddApp :" + id);
		}

		public void OnMoveApp(string id)
		{
			FSLogger.Debug("OnMoveApp :" + id);
		}
		public void OnRemoveApp(string id)
		{
			FSLogger.Debug("OnRemoveApp :" + id);
		}
		#endregion

		/// <summary>
		/// Collects ids of launcher components whose class id is "d/webapp" or "org.tizen.browser".
		/// It uses the instance id when one exists and falls back to the class id. A new
		/// AppListManager is built on every call. The out list is always created, so it is empty,
		/// not null, when the launcher returns no list.
		/// </summary>
		public static void LauncherAppListByStoreId(out List<string> appsDataList)
		{
			appsDataList = new List<string>();

			var instance = new AppListManager(null);
			var launcherAppList = instance.Components();
			if(launcherAppList == null)
			{
				FSLogger.Debug("LauncherAppList is null");
				return;
			}

			foreach(var appsData in launcherAppList)
			{
				Component.SeperateComponentID(appsData, out string classId, out string instanceId);
				FSLogger.Debug("appsData:" + appsData + " / classId:" + classId + " / instanceId:" + instanceId);

				if (classId == "d/webapp" || classId == "org.tizen.browser")
				{
					if (string.IsNullOrEmpty(instanceId))
					{
						appsDataList.Add(classId);
					}
					else
					{
						appsDataList.Add(instanceId);
					}
				}
			}
		}

		/// <summary>
		/// Linear search that returns the first entry whose storeId matches, or null if none does.
		/// </summary>
		public static AppsData CheckDuplication(List<AppsData> appsDataList, string storeId)
		{
			foreach (AppsData data in appsDataList)
			{
				if (storeId == data.storeId)
				{
					return data;
				}
			}
			return null;
		}

		/// <summary>
		/// Builds a new list of only the visible entries, in reverse order, and leaves the original
		/// list unchanged. Example: [A visible, B hidden, C visible] gives [C, A].
		/// </summary>
		public static void ReverseShowCacheData(out List<AppsData> appsData, List<AppsData> original)
		{
			appsData = new List<AppsData>();
			foreach (AppsData data in original)
			{
				if(data.visible)
				{
					appsData.Add(data);
				}
			}
			appsData.Reverse();
		}


		/// <summary>
		/// True only when IS_COMMERCIAL_USEMODE is 1 and SETUP_STATE_DS is 0.
		/// </summary>
		internal bool IsStoreMode()
		{
			FSLogger.Debug("GetIsStoreMode");
			int disclaimerAgree, storeMode;
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SETUP_STATE_DS, out disclaimerAgree);
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_COMMERCIAL_USEMODE, out storeMode);
			FSLogger.Debug(string.Format("disclaimerAgree:{0} StoreMode :{1}", disclaimerAgree, storeMode));
			if (storeMode == 1 && disclaimerAgree == 0)
				return true;

			return false;
		}

		/// <summary>
		/// Returns true with appsData filled only for a known app that is not hidden, not
		/// QUAVILOR_SERVICE1 and not already in the launcher. useMode, setupState and the sync
		/// state are only logged and never stop the lookup.
		/// </summary>
		internal bool GetDownloadAppInfoByStoreId(string storeId, out AppsData appsData, out bool isRecommendedApp)
		{
			appsData = null;
			isRecommendedApp = false;
			if (string.IsNullOrEmpty(storeId))
				return false;

			int useMode;
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.IS_COMMERCIAL_USEMODE, out useMode);
			FSLogger.Debug(string.Format("useMode :{0}", useMode));

			int setupState;
			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SETUP_STATE_DS, out setupState);
			FSLogger.Debug(string.Format("DefaultDisclaimerAgree:{0}", setupState));

			try
			{
				if (!AppSyncManager.CheckAppsSyncState())
				{
					FSLogger.Debug("App Sync -ing... !");
				}

				var appInfo = FSWebApp.GetAppInfoByStoreIdOrAppId(storeId);
				if (appInfo != null)
				{
					FSLogger.Debug("wasAppInfo.AppId:" + appInfo.AppId + " / storedId:" + storeId);
					FSLogger.Debug("IsHidden:" + appInfo.IsHidden);
					FSLogger.Debug("IsPremiumGame:" + appInfo.IsPremiumGame);
					FSLogger.Debug("Title:" + appInfo.Title);
					FSLogger.Debug("Type:" + appInfo.Type);
					FSLogger.Debug("FirstscreenIconDir:" + appInfo.FirstscreenIconDir);
					FSLogger.Debug("FirstscreenIconPath:" + appInfo.FirstscreenIconPath);
					FSLogger.Debug(string.Format("AppsPreminumGame:{0}", appInfo.IsPremiumGame));
					FSLogger.Debug(string.Format("InstalledSourceType:{0}", appInfo.InstalledSourceType));
					FSLogger.Debug(string.Format("AppsFeature:{0}", appInfo.Featured));
					FSLogger.Debug(string.Format("IsHidden:{0}", appInfo.IsHidden));
					FSLogger.Debug("IsLocked:" + appInfo.IsLocked);

					// isRecommendedApp is set before the hidden check, so it can be true even when
					// the method returns false.
					if(appInfo.Featured == Tizen.TV.DownloadableApplications.DownloadableApp.AppsFeature.APP_INFO_FEATURED_RECOMMONDED)
					{
						isRecommendedApp = true;
					}

					if (appInfo.IsHidden)
					{
						FSLogger.Debug("hidden app, Return!");
						return false;
					}

					PreviewManager preview = new PreviewManager();
					string contentId = "";
					// Apps whose preview content id marks them as QUAVILOR_SERVICE1 are never
					// offered for pinning.
					preview.Get(storeId, "contentId", ref contentId);
					// The preview lookup fills contentId by ref. An empty result skips the check.
					if (!string.IsNullOrEmpty(contentId))
					{
						FSLogger.Debug("value:" + contentId);
						if (string.Equals(contentId, "QUAVILOR_SERVICE1"))
						{
							FSLogger.Debug("This is QUAVILOR_SERVICE1 App");
							return false;
						}
					}

					if (appInfo.InstalledSourceType == 3)
					{
						FSLogger.Debug("apps installed source type local from usb");
					}

					string packageName = "";
					bool bPackage = Singleton<WebAppCommon>.GetInstance().GetPackageName2(storeId, ref packageName);

					FSLogger.Debug("packageName:" + packageName);
					// The launcher duplicate check runs only when a package name was found for the
					// store id.
					if (bPackage && CheckLauncherDuplicate(storeId))
					{
						FSLogger.Debug("CheckDuplicate:true");
						return false;
					}

					// New entries start visible, so ReverseShowCacheData keeps them.
					appsData = new AppsData();
					appsData.packageName2 = packageName;
					appsData.storeId = storeId;
					appsData.title = appInfo.Title;
					appsData.normalIcon = FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.normal);
					appsData.focusedIcon = FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.focus);
					appsData.acceleratorIcon = FSWebApp.GetWasIcon(appInfo, FSWebApp.WasIconType.accelator);
					appsData.installedSourceType = appInfo.InstalledSourceType;
					appsData.visible = true;
				}
				else
				{
					return false;
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
				appsData = null;
				return false;
			}

			return true;
		}

		/// <summary>
		/// True if any launcher id from LauncherAppListByStoreId equals the store id. The loop is
		/// safe on an empty launcher because that list is never null.
		/// </summary>
		private bool CheckLauncherDuplicate(string storeId)
		{
			List<string> applicationIdList = null;
			LauncherAppListByStoreId(out applicationIdList);
			foreach (string applicationId in applicationIdList)
			{
				if (applicationId == storeId)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Sends the add-to-home KPI for the first component that matches id, together with its
		/// position index. Nothing is sent when no component matches, and any exception is only
		/// logged.
		/// </summary>
		internal void SendKPIAddToHome(string id)
		{
			try
			{
				FSLogger.Debug("");
				Component comp = null;
				List<Component> comps = new List<Component>();
				AppListManager.GetInstance().GetComponents(id, ref comps);
				comp = comps.FirstOrDefault();
				if(comp != null)
				{
					int positionIndex = -1;
					string positionId = "";
					int count = 0;
					comp.PositionIndex(ref positionIndex, ref positionId, ref count);
					FSLogger.Debug(string.Format("comp:{0}, positionIndex:{1}, positionId:{2}, count:{3}", comp.ID, positionIndex, positionId, count));
					KPIManager.SendAddToHome(comp, positionIndex);
				}
			}
			catch(Exception e)
			{
				FSLogger.Error(e);
			}
		}
	}
}
