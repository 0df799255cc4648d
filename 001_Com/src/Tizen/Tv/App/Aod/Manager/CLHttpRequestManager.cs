/*
 * Sends three requests to an ambient-mode server and turns each reply into a bool or a support
 * state. PostPortlandSetting posts the caller's body along with the device's platform id and mode
 * "aod". PostTimeline posts to the timeline endpoint. GetAmbientConfig queries with the country
 * code, model id and firmware code. Exceptions inside each try are logged and end in false or
 * Invalid, and the class declares no fields of its own.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Common.HttpRequest;
using static Tizen.TV.Service.CoBA.Common.FSConfigAdapter;

namespace Tizen.Tv.App.Aod.Manager
{
	public class CLHttpRequestManager : Singleton<CLHttpRequestManager>
	{
		public async Task<bool> PostPortlandSetting(string body)
		{
			try
			{
				StringBuilder platformVerstr;
				StringBuilder platformidstr;
				// Both builders are filled, and only the platform id goes into the request.
				CurlManager.GetDUIDValue(out platformVerstr, out platformidstr);

				Dictionary<string, string> Keys = new Dictionary<string, string>() {
					{ "platformid", platformidstr.ToString() },
					{ "mode", "aod" },
				};

				FSHttpRequest fsRequest = new FSHttpRequest();
				FSHttpRequest.RequestData requestData = new FSHttpRequest.RequestData()
				{
					Parameter = Keys,
					Body = body
				};

				FSLogger.Debug("body: " + body);

				string result = await fsRequest.GetHttpWebRequestData("/ciel/ambient/v3/config/ambientsetting", requestData);
				if (string.IsNullOrEmpty(result))
				{
					FSLogger.Error("result is null or empty");
					return false;
				}

				FSLogger.Error("Post Result : " + result);
				// This is a substring match, so any reply containing "ok" anywhere counts as
				// success, and a non-empty reply without it falls through to false.
				if (result.Contains("ok"))
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				FSLogger.Error(ex);
			}

			return false;
		}

		public async Task<bool> PostTimeline()
		{
			try
			{
				HttpRequest httpRequest = new HttpRequest();
				RequestDataPackage requestData = new RequestDataPackage();
				// An empty, non-null parameter map is passed, so this request adds no parameters
				// of its own.
				requestData.Parameter = new SortedDictionary<string, string>();
				requestData.API = "/ciel/ambient/v1/timeline";

				string result = await httpRequest.RequestData(requestData, RequestMethodType.POST, null);
				FSLogger.Error("done. result : " + result);

				if (string.IsNullOrEmpty(result))
				{
					FSLogger.Error("result is null or empty");
					return false;
				}

				FSLogger.Error("Post Result : " + result);
				if (result.Contains("ok"))
				{
					return true;
				}
			}
			catch (Exception ex)
			{
				FSLogger.Error(ex);
			}

			return false;
		}

		public async Task<AodSettingManager.ServerSetting.SERVER_SUPPORT> GetAmbientConfig()
		{
			// Invalid survives an empty reply or an exception, which keeps "no answer" apart from
			// NotSupport.
			AodSettingManager.ServerSetting.SERVER_SUPPORT ret = AodSettingManager.ServerSetting.SERVER_SUPPORT.Invalid;
			try
			{
				string countrycode;
				string modelid;

				FSConfigAdapter.GetInstance().GetConfigStr(StrKey.COUNTRY_CODE, out countrycode);
				FSConfigAdapter.GetInstance().GetConfigStr(StrKey.MODEL_ID, out modelid);

				StringBuilder firmwareVer;
				StringBuilder firmcode;
				CurlManager.GetInfoLinkFirmcodeout(out firmwareVer, out firmcode);

				Dictionary<string, string> Keys = new Dictionary<string, string>() {
						{ "countrycode", countrycode },
						{ "modelid", modelid.ToString() },
						{ "firmcode", firmcode.ToString() },
					};

				FSHttpRequest fsRequest = new FSHttpRequest();
				FSHttpRequest.RequestData requestData = new FSHttpRequest.RequestData() { Parameter = Keys };

				string result = await fsRequest.GetHttpWebRequestData("/ciel/ambient/v3/config", requestData);
				FSLogger.Error("result: " + result);

				if (!string.IsNullOrEmpty(result))
				{
					FSLogger.Error("Get Result : " + result);
					// Both substrings are needed: a reply with "ok" but no "aod" gives NotSupport.
					if (result.Contains("ok") && result.Contains("aod"))
					{
						FSLogger.Error("GetAmbientConfig true");
						ret = AodSettingManager.ServerSetting.SERVER_SUPPORT.Support;
					}
					else
					{
						FSLogger.Error("GetAmbientConfig false");
						ret = AodSettingManager.ServerSetting.SERVER_SUPPORT.NotSupport;
					}
				}
			}
			catch (Exception ex)
			{
				FSLogger.Error(ex);
			}

			// This logs the final state on every path, including after a caught exception.
			FSLogger.Error(string.Format("ret: {0}", ret));

			return ret;
		}
	}
}
