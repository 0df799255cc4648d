/*
 * Obtains and caches the service access-token headers for the logged-in account. GetSAccessToken
 * starts Update, which runs the token exchange on a background task. It then blocks on the shared
 * working event until that task finishes, the token is cancelled, or the timeout passes. The
 * result is kept as JSON in a vconf key and reused while its stored guid matches the current
 * account; Reset clears it to force a new exchange. While an exchange is running, a second caller
 * finds working unsignalled and waits on it instead of starting another.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Applications;
using Tizen.TV.Network.Curl;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;
using Tizen.TV.System;
using Tizen.TV.System.Config;

namespace Tizen.TV.Service.Ambient.Util
{
    sealed class SATManager
    {
        private SATManager()
        {
            Log.Error(DEFINE.COMMON.LOG_TAG, "constructor");
        }

        public void Reset()
        {
            Log.Error(DEFINE.COMMON.LOG_TAG, "reset sat!");
            // An empty value makes the next Update skip the guid check and fetch a new token. It
            // also makes GetSAccessToken fail if the value is read before that.
            Vconf.SetString(DEFINE.COMMON.VCONF_KEY_SAT, "");
        }

        public Dictionary<string, string> GetSAccessToken(CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            if (!SsoUtil.IsLogin())
            {
                throw new NotLoggedInException();
            }
            // Cancellation ends the wait below at once through the token's wait handle; the check
            // after the wait then throws.
            Update(ct);
            if(WaitHandle.WaitAny(new WaitHandle[] { working, ct.WaitHandle }, DEFINE.COMMON.TIMEOUT) != WaitHandle.WaitTimeout)
            {
                ct.ThrowIfCancellationRequested();
                var ret = Vconf.GetString(DEFINE.COMMON.VCONF_KEY_SAT);
                // Empty here means the background task did not store a token, because that task
                // only logs its errors.
                if (string.IsNullOrEmpty(ret))
                {
                    throw new Exception("failed to get sat");
                }
                else
                {
                    Log.Error(DEFINE.COMMON.LOG_TAG, "got sat");
                    return JsonConvert.DeserializeObject<Dictionary<string, string>>(ret);
                }
            }
            else
            {
                // The background task keeps running after a timeout, and a later call finds
                // working still unsignalled and waits on the same task.
                throw new TimeoutException("sat time out");
            }
        }
        private void Update(CancellationToken ct)
        {
            Log.Error(DEFINE.COMMON.LOG_TAG, "Update!");
            // WaitOne(0) tests the event without blocking. Signalled means idle; unsignalled means
            // a task from an earlier call is still running.
            if(working.WaitOne(0) == false)
            {
                Log.Info(DEFINE.COMMON.LOG_TAG, "already working. skip");
                return;
            }
            ct.ThrowIfCancellationRequested();
            Log.Error(DEFINE.COMMON.LOG_TAG, "start update sat");
            // Unsignalling before the task starts makes the WaitAny in GetSAccessToken block until
            // the finally below sets the event again.
            working.Reset();
            // The task is not awaited: Update returns at once, and callers learn of completion
            // only through working.
            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    var ret = Vconf.GetString(DEFINE.COMMON.VCONF_KEY_SAT);
                    if (!string.IsNullOrEmpty(ret))
                    {
                        var tokenInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(ret);
                        if(tokenInfo != null)
                        {
                            // A stored token is kept only while its guid equals the current
                            // account's guid. Otherwise it is cleared before a new one is
                            // requested.
                            if (tokenInfo.ContainsKey("guid") && tokenInfo["guid"] != null && tokenInfo["guid"].Equals(Tizen.TV.Service.Sso.Sso.GetGuid()))
                            {
                                Log.Info(DEFINE.COMMON.LOG_TAG, "no need to update!");
                                return;
                            }
                            else
                            {
                                Log.Error(DEFINE.COMMON.LOG_TAG, "diff guid reset!");
                                Vconf.SetString(DEFINE.COMMON.VCONF_KEY_SAT, "");
                            }
                        }
                    }
                    ct.ThrowIfCancellationRequested();
                    var json = await SsoUtil.GetAuthCodeAsync(DEFINE.COMMON.AMBIENT_CLIENT_ID, ct).ConfigureAwait(false);
                    JObject jo = JObject.Parse(json);
                    // A missing field throws a NullReferenceException here, which the catch below
                    // only logs, so no token is stored.
                    var code = jo["code"].ToString();
                    var apiDomain = jo["ssp_api_domain"].ToString();
                    var sspDomain = jo["ssp_domain"].ToString();
                    var code_verifyer = jo["code_verifier"].ToString();
                    ct.ThrowIfCancellationRequested();
                    var result = await GetSAccessTokenAsync(code, code_verifyer, sspDomain, ct);
                    Log.Info(DEFINE.COMMON.LOG_TAG, "SAccessToken result length : " + result?.Length);
                    var tokenJson = JObject.Parse(result);
                    var token = tokenJson["rsp"]["result"]["access_token"].ToString();
                    // These four entries are what ApplySAccessHeaders later copies into request
                    // headers, one header per key.
                    var save = new Dictionary<string, string>
                    {
                        {"SAccessToken", token },
                        {"SClientID", DEFINE.COMMON.AMBIENT_CLIENT_ID },
                        {"SApiUrl", apiDomain },
                        {"guid", Tizen.TV.Service.Sso.Sso.GetGuid() }
                    };
                    var serialized = JsonConvert.SerializeObject(save);
                    Vconf.SetString(DEFINE.COMMON.VCONF_KEY_SAT, serialized);
                }
                catch(Exception e)
                {
                    Log.Error(DEFINE.COMMON.LOG_TAG, e.ToString());
                }
                finally
                {
                    // Set in finally so waiters always wake, whether the exchange stored a token,
                    // was skipped or failed.
                    working.Set();
                    Log.Error(DEFINE.COMMON.LOG_TAG, "end update sat");
                }
            }).ConfigureAwait(false);
        }

        private async Task<string> GetSAccessTokenAsync(string code, string code_verifyer, string sspDomain, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();
            using (new PerformanceTimer("GetSAccessTokenAsync"))
            {
                string api = "/auth/openapi/v1/oauth2/accesstoken";
                string queryString = "code=" + code + "&client_id=" + DEFINE.COMMON.AMBIENT_CLIENT_ID + "&code_verifier=" + code_verifyer + "&auth_server_url=" + sspDomain;
                StringBuilder url;
                CurlManager.GetUri(api, "", out url);
                var requestUrl = url.ToString();
                requestUrl = requestUrl.Split('?')[0];
                var request = (HttpWebRequest)WebRequest.Create(requestUrl);
                // Cancelling ct aborts the request, which ends the pending response with an
                // exception.
                ct.Register(() => { request.Abort(); }, false);
                request.AutomaticDecompression = DecompressionMethods.Deflate | DecompressionMethods.GZip;
                request.ApplyCommonHeaders();
                if(Tizen.Applications.Application.Current != null)
                {
                    request.Headers["Package-Name"] = Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId;
                    request.Headers["Package-Version"] = PackageManager.GetPackage(Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId)?.Version;
                }
                else
                {
                    Log.Error(DEFINE.COMMON.LOG_TAG, "Application.Current return null");
                }

                request.Headers["Client-OS-Version"] = system_info.GetString(SystemInfoKeye.BuildVersion);
                request.Headers["Client-Model"] = Vconf.GetString("db/comss/modelid");
                request.SetBody(queryString);
                // Replaces the JSON content type set by SetBody, because the body is a
                // form-encoded query string.
                request.ContentType = "application/x-www-form-urlencoded";
                Log.Info(DEFINE.COMMON.LOG_TAG, " url : " + requestUrl);
                foreach (var header in request.Headers.AllKeys)
                {
                    Log.Info(DEFINE.COMMON.LOG_TAG, "header " + header);
                }
                // Goes through GetResponseStringAsync, so ETag caching and the JSON error-code
                // mapping also apply to this call.
                return await request.GetResponseStringAsync().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Starts signalled, meaning no exchange is running.
        /// </summary>
        private ManualResetEvent working = new ManualResetEvent(true);
        public static SATManager Inst { get; } = new SATManager();
    }
}
