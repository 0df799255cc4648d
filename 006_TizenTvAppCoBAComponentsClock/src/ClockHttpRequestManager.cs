/*
 * Fetches placement data for the clock feature, filters it down to clock sub-items keyed by
 * sub-item id, and downloads preview images, reporting results through callbacks.
 * GetPlacementSubitems awaits GetPlacement, which builds request parameters from device
 * configuration and asks the data manager. MakeSubitemsDicFromJson then checks the response
 * status, and IterateForFilterJsonDic keeps only clock items. The result reaches the listener
 * through an event handled by NotifyCompleteSubitemJsonDic, which passes an empty dictionary when
 * there is no payload. Image requests reuse an existing path when there is one; otherwise they
 * start a download, and DownloadDone routes the result through the shared Instance to
 * NotifyUpdate.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Network.Curl;
using System.Text;
using System.Threading.Tasks;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
	public class ClockHttpRequestManager
	{
		public enum EventType
		{
			Update,
			Remove,
			ClearAll
		}
		public delegate void ClockHttpRequestHandler(EventType eventType, bool success, string id ,string data, string url);

		private const char CHAR_DELIMITER = '|';
		private const char ATTR_DELIMITER = '_';
		/// <summary>
		/// DownloadDone always reports through this shared instance. Handlers registered on an
		/// instance built directly with the public constructor do not receive download results.
		/// </summary>
		private static readonly ClockHttpRequestManager instance = new ClockHttpRequestManager();
		private FSCielDataManager cdm = null;
		/// <summary>
		/// A multicast delegate that stays null until a handler is registered, which is why every
		/// invoke uses ?.Invoke.
		/// </summary>
		private ClockHttpRequestManager.ClockHttpRequestHandler notifier = null;
		private FSDownloadManager downLoadManager = null;
		private DownloadDone downLoadListener = new DownloadDone();

		public static ClockHttpRequestManager Instance
		{
			get { return instance; }
		}

		public void RegisterEventHandler(ClockHttpRequestHandler eventHandler)
		{
			notifier += eventHandler;
		}

		public void UnregisterEventHandler(ClockHttpRequestHandler eventHandler)
		{
			notifier -= eventHandler;
		}

		public ClockHttpRequestManager()
		{
			cdm = new FSCielDataManager();
			downLoadManager = new FSDownloadManager();
			downLoadListener = new DownloadDone();
		}

		/// <summary>
		/// The method is async void, so callers cannot await it and get no exception back. Each
		/// outcome, including failure, ends with a completion event to httplistener, so the
		/// listener is not left waiting.
		/// </summary>
		public async void GetPlacementSubitems(ISubItemsRequestListener httplistener, FSCielDataManager.ICielDataChangedListener cdmlistener)
		{
			try
			{
				FSLogger.Info("GetPlacementSubitems start");
				string jsonString = await GetPlacement(cdmlistener);
				if (string.IsNullOrEmpty(jsonString))
				{
					FSLogger.Error("placement jsonString null or empty");
					// A null payload makes NotifyCompleteSubitemJsonDic hand the listener an empty
					// dictionary rather than null.
					FSEventManager.Object nullEventObj = new FSEventManager.Object(httplistener, null);
					FSEventManager.Send<FSEventManager.Object>(NotifyCompleteSubitemJsonDic, nullEventObj, FSEventManager.Priority.NORMAL);
					return;
				}

				// Substring needs at least 10 characters; a shorter reply throws here and is
				// caught below, where the listener gets a completion event with no payload.
				FSLogger.Info("GetPlacementSubitems jsonString.Substring(0,10): "+ jsonString.Substring(0, 10) + " ...");
				// The data manager can return the string form of this status code in place of
				// JSON, so the reply is compared as text before any parsing.
				if (jsonString == FSHttpRequest.CoBAHttpStatusCode.CoBA_EVENT_HTTP_CIEL_RESULT_WRONG.ToString())
				{
					FSLogger.Error("Wrong result value from 400 to 409. return!");
					FSEventManager.Object nullEventObj = new FSEventManager.Object(httplistener, null);
					FSEventManager.Send<FSEventManager.Object>(NotifyCompleteSubitemJsonDic, nullEventObj, FSEventManager.Priority.NORMAL);
					return;
				}

				// A parse failure or a stat other than ok throws here and is caught below, where
				// the listener gets a completion event with no payload.
				Dictionary<string, string> ret = MakeSubitemsDicFromJson(jsonString);
				FSEventManager.Object eventObj = new FSEventManager.Object(httplistener, new object[] { ret });
				FSEventManager.Send<FSEventManager.Object>(NotifyCompleteSubitemJsonDic, eventObj, FSEventManager.Priority.NORMAL);
			}
			catch (Exception e)
			{
				FSLogger.Debug("Exception occur: " + e);
				FSEventManager.Object errorEventObj = new FSEventManager.Object(httplistener, null);
				FSEventManager.Send<FSEventManager.Object>(NotifyCompleteSubitemJsonDic, errorEventObj, FSEventManager.Priority.NORMAL);
			}
		}

		/// <summary>
		/// Any exception is logged and the method returns "", which GetPlacementSubitems treats as
		/// a failed request.
		/// </summary>
		private async Task<string> GetPlacement(FSCielDataManager.ICielDataChangedListener cdmlistener)
		{
			string jsonString = "";
			try
			{
				FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.NETWORK_COUNTRY_CODE, out string countryCode);
				FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.COMBINED_MODEL_ID_STR, out string modelId);

				CurlManager.GetInfoLinkFirmcodeout(out StringBuilder firmCodeKey, out StringBuilder firmCode);
				FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VIDEO_RESOLUTION, out int resolution);

				FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SYSTEM_LANGUAGE, out string lang);
				// Keeps the text before the first dot, so "en_US.UTF-8" becomes "en_US". A value
				// without a dot is kept whole.
				lang = lang.Split('.')[0]; //cut .UTF-8

				Dictionary<string, string> param = new Dictionary<string, string>
                {
                    ["countrycode"] = countryCode,
                    ["modelid"] = modelId.ToString(),
                    ["firmcode"] = firmCode.ToString(),
                    ["resolution"] = resolution.ToString(),
                    ["vdlangcode"] = lang.ToString(),
                    ["mode"] = "aod"
                };

				FSHttpRequest.RequestData data = new FSHttpRequest.RequestData() { Parameter = param };
				jsonString = await cdm.GetPlacementData(data, cdmlistener);
				FSLogger.Debug("jsonData: " + jsonString);
			}
			catch (Exception e)
			{
				FSLogger.Error(e);
			}


			return jsonString;
		}

		/// <summary>
		/// Throws on empty input, on unparsable JSON, and on a stat other than "ok". A missing
		/// "rsp" or "stat" member also throws, through a null dereference.
		/// </summary>
		private Dictionary<string, string> MakeSubitemsDicFromJson(string json)
		{
			if (string.IsNullOrEmpty(json))
			{
				throw new Exception("invalid json");
			}

			JObject root = JObject.Parse(json);
			if (root["rsp"]["stat"].ToString() != "ok")
			{
				throw new Exception("stat is not ok : " + root["rsp"]["stat"].ToString());
			}

			Dictionary<string, string> subitemDics = IterateForFilterJsonDic(root["rsp"]["items"]);

			// print jsondic entries
			foreach (KeyValuePair<string, string> subitem in subitemDics)
			{
				FSLogger.Debug("app id: " + subitem);
			}

			return subitemDics;
		}

		/// <summary>
		/// get json of clock sub_items. json key is subItemId
		/// </summary>
		/// <param name="jo">placement api result data</param>
		/// <returns></returns>
		private Dictionary<string, string> IterateForFilterJsonDic(JToken jo)
		{
			// Keys are sub-item ids and values are the sub-item's own JSON text.
			Dictionary<string, string> dic = new Dictionary<string, string>();

			foreach (JToken item in jo)
			{
				// Each item has its own try, so a malformed item is logged and skipped without
				// losing items already collected.
				try
				{
					string itemType = item["item_type"].ToString();

					/*
					 * Clock Application's items
					*/
					string attr = item["item_attribute"].ToString();
					string categoryId = null;
					if (!string.IsNullOrEmpty(attr))
					{
						// Example: "type_x|appid_123" splits into "type_x" and "appid_123". The
						// second piece yields "123" at index 1. When several pieces contain
						// "appid_", the last one wins.
						string[] attrFigures = attr.Split(CHAR_DELIMITER);
						foreach (string onefigure in attrFigures)
						{
							if (onefigure.Contains("appid_"))
							{
								// Only the text between the first and second underscore is taken,
								// so "appid_a_b" gives "a".
								string[] value = onefigure.Split(ATTR_DELIMITER);
								categoryId = value[1];
							}
						}
					}

					if (!string.IsNullOrEmpty(categoryId) && Globals.CATEGORY_ID_CLOCK == categoryId)
					{
						FSLogger.Debug("IterateForFilter CATEGORY_ID_CLOCK case");

						JToken sub_items = item["sub_items"];
						string subItemId = null;
						foreach (JToken child in sub_items)
						{
							subItemId = child[Globals.PLACEMENT_SUBITEM_ID].ToString();
							// Add throws on a duplicate sub-item id. The catch then abandons the
							// rest of this item's sub-items, but entries added earlier stay.
							dic.Add(subItemId, child.ToString());
							FSLogger.Debug("IterateForFilter added subItemId: " + subItemId);
						}
					}
				}
				catch (Exception e)
				{
					FSLogger.Error(e.ToString());
				}
			}
			return dic;
		}

		/// <summary>
		/// Runs when FSEventManager delivers the event sent by GetPlacementSubitems. The param,
		/// when present, is a one-element object array holding the dictionary.
		/// </summary>
		private void NotifyCompleteSubitemJsonDic(FSEventManager.Object ob)
		{
			ISubItemsRequestListener target = (ISubItemsRequestListener)ob.userdata;
			Dictionary<string, string> ret = new Dictionary<string, string>();
			if (ob.param != null)
			{
				ret = (Dictionary<string, string>)((object[])ob.param)[0];
			}

			// The dictionary is unpacked before the null check, so a null listener simply drops
			// the result.
			if (target == null)
				return;

			target.OnCompleteItemJsonDic(ret);
		}

		/// <summary>
		/// The key is passed back as the id in the Update notification so handlers can tell which
		/// image finished.
		/// </summary>
		public void RequestDownloadImage(string key, string url)
		{
			if (url == null)
			{
				FSLogger.Debug("url is null");
				return;
			}

			FSLogger.Debug("clock preview image key: " + key + ", url: " + url);

			// A non-empty path counts as already downloaded. Handlers are told at once with
			// success true, and no download starts.
			string downloadPath = downLoadManager.GetPath(url, false);
			if (!string.IsNullOrEmpty(downloadPath))
			{
				notifier?.Invoke(EventType.Update, true,key, downloadPath, url);
				FSLogger.Debug("clock preview image downloadPath:" + downloadPath+" exist already, invoke notifier");
				return;
			}
			else
				downLoadManager.RequestDownloadImage(new FSDownloadManager.FSUrl("", key, url), downLoadListener);
		}

		public void NotifyUpdate(bool success, string id, string url)
		{
			FSLogger.Debug("clock preview image NotifyUpdate id: " + id);
			// The path is looked up again from the URL because the download callback carries only
			// the key and the source URL.
			string downloadPath = downLoadManager.GetPath(url, false);
			FSLogger.Debug("clock preview image downloadPath : " + downloadPath);

			notifier?.Invoke(EventType.Update, success, id, downloadPath, url);
		}

		/// <summary>
		/// Passed to every download request; it forwards each completion, success or failure, to
		/// NotifyUpdate on the shared instance.
		/// </summary>
		public class DownloadDone : IFSDownloadManagerListener
		{
			public void OnDownloadComplete(bool success, FSDownloadManager.FSUrl url)
			{
				FSLogger.Debug("clock preview image OnDownloadComplete Result:" + (success ? "SUCCESS" : "FAIL") + "  URI:" + url.srcUrl);

				ClockHttpRequestManager.Instance.NotifyUpdate(success, url.key, url.srcUrl);
			}
		}
	}
}
