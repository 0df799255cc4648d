/*
 * Fetches and caches access tokens for each client ID of a logged-in account, and keeps them both
 * in memory and in a JSON file whose name ends with the account GUID. GetSAccessToken gives each
 * client ID a ManualResetEvent, asks Update to start a refresh, then waits up to TIMEOUT for that
 * event or for cancellation before reading the cache. Update runs at most one refresh per client
 * at a time: it resets the event, and a background task reloads or clears the cache, checks expiry
 * and, when needed, trades an auth code for a token over HTTP before setting the event again. Each
 * dictionary is locked on itself.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

using Tizen.TV.System.Config;
using Tizen.Applications;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.Sso;


namespace Tizen.TV.Service.CoBA.Common.HttpRequest
{
    internal class SATManager : Singleton<SATManager>
    {
        /// <summary>
        /// Milliseconds, so callers wait up to 30 seconds.
        /// </summary>
        private const int TIMEOUT = 30 * 1000;
        private const string FILE_NAME = ".TokenCache.";
        /// <summary>
        /// For a GUID "abc" this gives the data directory followed by ".TokenCache.abc", so each
        /// account has its own cache file.
        /// </summary>
        private string TokenPath { get { return tokenPathPre + FILE_NAME + guid; } }

        /// <summary>
        /// One event per client ID: signaled means idle, reset means a refresh is running. Entries
        /// are added but never removed.
        /// </summary>
        private Dictionary<string, ManualResetEvent> working
            = new Dictionary<string, ManualResetEvent>();

        private Dictionary<string, TokenInfo> tokenInfo
            = new Dictionary<string, TokenInfo>();

        private string guid = "";
        private bool resetFlag = false;
        private string tokenPathPre = null;

        /// <summary>
        /// Uses the current application's data directory when there is one, and falls back to a
        /// fixed shared path when there is none or when the lookup throws.
        /// </summary>
        private SATManager()
        {
            try
            {
                if (global::Tizen.Applications.Application.Current != null)
                {
                    tokenPathPre = global::Tizen.Applications.Application.Current.DirectoryInfo.Data;
                }
                else
                {
                    tokenPathPre = "/home/owner/share/tmp/";
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e.ToString());
                tokenPathPre = "/home/owner/share/tmp/";
            }
        }

        /// <summary>
        /// Only the background task reads this flag, so the cache and file are cleared at the start
        /// of the next refresh, not now.
        /// </summary>
        public void Reset()
        {
            resetFlag = true;
        }

        public TokenInfo GetSAccessToken(string clientID, CancellationToken ct)
        {
            if (!SsoUtil.IsLogin())
            {
                FSLogger.Info("IsLogin is false");
                return null;
            }
            ct.ThrowIfCancellationRequested();

            lock (working)
            {
                if (!working.ContainsKey(clientID))
                {
                    // New events start signaled, so the first Update sees no refresh running and
                    // starts one.
                    working.Add(clientID, new ManualResetEvent(true));
                }
            }

            // Cancelling ends this waiter's wait at once through the token's wait handle; the
            // ThrowIfCancellationRequested after the wait then reports the cancel.

            Update(clientID, ct);

            // WaitAny returns the index of the signaled handle, or WaitTimeout after 30 seconds. A
            // refresh that has just started keeps the event reset until its finally block runs.
            if (WaitHandle.WaitAny(new WaitHandle[] { working[clientID], ct.WaitHandle }, TIMEOUT) != WaitHandle.WaitTimeout)
            {
                ct.ThrowIfCancellationRequested();

                TokenInfo value;
                lock (tokenInfo)
                {
                    // A failed refresh only logs its error, so a missing entry here is reported as
                    // a general exception.
                    if (tokenInfo.TryGetValue(clientID, out value))
                    {
                        FSLogger.Error("got sat");
                        return value;
                    }
                    else
                    {
                        throw new Exception("failed to get sat");
                    }
                }
            }
            else
            {
                throw new TimeoutException("sat time out");
            }
        }

        /// <summary>
        /// Starts a background refresh for clientID unless one is already running, and does not
        /// wait for it to finish.
        /// </summary>
        private void Update(string clientID, CancellationToken ct)
        {
            FSLogger.Info("Update");
            lock (working)
            {
                // WaitOne(0) tests the event without blocking. The test and the Reset below share
                // one lock, so two callers cannot both start a refresh.
                if (!working[clientID].WaitOne(0))
                {
                    FSLogger.Info("already working. skip");
                    return;
                }

                ct.ThrowIfCancellationRequested();
                FSLogger.Info("start update sat");

                working[clientID].Reset();
            }

            // The task is not awaited. Its result reaches callers only through tokenInfo and the
            // event set in finally.
            Task.Run(async () =>
            {
                try
                {
                    ct.ThrowIfCancellationRequested();
                    if (resetFlag)
                    {
                        RemoveSAccessToken();
                        resetFlag = false;
                    }

                    // When the account GUID differs from the last one seen, the old account's
                    // tokens are dropped and the new account's file is loaded, since TokenPath
                    // follows guid.
                    string currentGuid = Sso.Sso.GetGuid();
                    if (!String.Equals(guid, currentGuid))
                    {
                        RemoveSAccessToken();

                        guid = currentGuid;
                        LoadSAccessToken();
                    }

                    lock (tokenInfo)
                    {
                    if (tokenInfo.ContainsKey(clientID))
                    {
                        long currentUTC = FSLogger.CurrentUTC();
                        if (FSSystemProperty.IsDevelopMode)
                        {
                            FSLogger.Info("CurrentUTC : " + currentUTC.ToString() + ", tokenInfo[" + clientID + "].ExpiredTime : " + tokenInfo[clientID].ExpiredTime.ToString());
                        }
                        // ExpiredTime is absolute: with CurrentUTC 1000 and a stored 4600, the
                        // token stays in use; at 4600 or later it is removed and the shortened
                        // cache is saved before a new token is fetched.
                        if (tokenInfo[clientID].ExpiredTime <= currentUTC)
                        {
                            FSLogger.Info("Token is expired. need to update for " + clientID);
                            tokenInfo.Remove(clientID);
                            SaveSAccessToken();
                        }
                        else
                        {
                            FSLogger.Info("no need to update for " + clientID + ".");
                            // Returning from inside try still runs finally, so the event is set
                            // and waiters read the cached token.
                            return;
                        }
                    }
                    }

                    ct.ThrowIfCancellationRequested();
                    string json = await SsoUtil.GetAuthCodeAsync(clientID, ct).ConfigureAwait(false);
                    JObject jo = JObject.Parse(json);
                    // A missing field makes the indexer return null and ToString throw, which the
                    // catch below logs.
                    string code = jo["code"].ToString();
                    string apiDomain = jo["ssp_api_domain"].ToString();
                    string sspDomain = jo["ssp_domain"].ToString();
                    string code_verifyer = jo["code_verifier"].ToString();

                    if (FSSystemProperty.IsDevelopMode)
                    {
                        FSLogger.Debug("auth code response keys : " + string.Join(", ", jo.Properties().Select(p => p.Name)));
                    }

                    ct.ThrowIfCancellationRequested();
                    // The auth code, its verifier and the sign-in domain are exchanged for the
                    // token. The API domain is kept in the token for later requests.
                    string result = await GetSAccessTokenAsync(code, code_verifyer, sspDomain, clientID, ct);
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        FSLogger.Info("SAccessToken result length : " + (result?.Length ?? 0).ToString());
                    }

                    JObject tokenJson = JObject.Parse(result);
                    string stat = tokenJson["rsp"]["stat"].ToString();
                    if (String.Equals(stat, "ok"))
                    {
                        long currentUTC = FSLogger.CurrentUTC();
                        string accessToken = tokenJson["rsp"]["result"]["access_token"].ToString();
                        string expiresIn = tokenJson["rsp"]["result"]["access_token_expires_in"].ToString();

                        TokenInfo token = new TokenInfo();
                        token.SAccessToken = accessToken;
                        token.SClientID = clientID;
                        token.SApiUrl = apiDomain;
                        // expires_in is added to the current time: for example, 1000 plus "3600"
                        // gives an ExpiredTime of 4600. A non-numeric value throws and no token is
                        // stored.
                        token.ExpiredTime = currentUTC + long.Parse(expiresIn);

                        lock (tokenInfo)
                        {
                            tokenInfo[clientID] = token;
                        }
                        SaveSAccessToken();
                    }
                    else
                    {
                        FSLogger.Error("Failed to get SAccessToken");
                        if (FSSystemProperty.IsDevelopMode)
                        {
                            FSLogger.Error(result);
                        }
                    }
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
                finally
                {
                    // Setting the event on every path, including cancellation and errors, makes
                    // sure waiters never stay blocked beyond their own timeout.
                    working[clientID].Set();
                    FSLogger.Error("end update sat");
                }
            }).ConfigureAwait(false);
        }

        /// <summary>
        /// Posts a form-encoded body carrying the code, client ID, verifier and auth server domain
        /// to the token API. The headers identify the app ID, package version, platform version and
        /// model. Returns the raw response text for Update to parse.
        /// </summary>
        private async Task<string> GetSAccessTokenAsync(string code, string code_verifyer, string sspDomain, string clientID, CancellationToken ct)
        {
            ct.ThrowIfCancellationRequested();

            RequestDataPackage inputData = new RequestDataPackage();
            inputData.API = "/auth/openapi/v1/oauth2/accesstoken";
            inputData.Body = "code=" + code + "&client_id=" + clientID + "&code_verifier=" + code_verifyer
                + "&auth_server_url=" + sspDomain;

            string modelId = null;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.ModelId, out modelId);

            inputData.Header = new SortedDictionary<string, string>
                                {
                                    { "Package-Name", global::Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId },
                                    { "Package-Version", Tizen.Applications.PackageManager.GetPackage(global::Tizen.Applications.Application.Current.ApplicationInfo.ApplicationId).Version },
                                    { "Client-OS-Version", Tizen.TV.System.Config.system_info.GetString(SystemInfoKeye.SCHEMA_PLATFORM_VERSION_NAME) },
                                    { "Client-Model", modelId },
                                    { "Content-Type", "application/x-www-form-urlencoded" }
                                };

           foreach ( KeyValuePair<string, string> header in inputData.Header) 
           {
                FSLogger.Debug(header.Key + " : " + header.Value);
           }

           HttpRequest httpRequest = new HttpRequest();  
           return await httpRequest.RequestData(inputData, RequestMethodType.POST, null).ConfigureAwait(false);
        }

        /// <summary>
        /// Clears the memory cache and deletes the current GUID's file under the same lock.
        /// Failures are only logged.
        /// </summary>
        private void RemoveSAccessToken()
        {
            FSLogger.Debug("RemoveSAccessToken");

            try
            {
                lock (tokenInfo)
                {
                    this.tokenInfo.Clear();
                    File.Delete(this.TokenPath);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to remove token info : " + e.Message.ToString());
            }
        }

        /// <summary>
        /// Merges entries from the current GUID's file without overwriting entries already in
        /// memory.
        /// </summary>
        private void LoadSAccessToken()
        {
            try
            {
                FSLogger.Debug("LoadSAccessToken");

                Dictionary<string, TokenInfo> tData = new Dictionary<string, TokenInfo>();

                using (FSStreamReader reader = new FSStreamReader(this.TokenPath))
                {
                    tData = JsonConvert.DeserializeObject<Dictionary<string, TokenInfo>>(reader.ReadToEnd());

                    if (tData != null)
                    {
                        lock (tokenInfo)
                        {
                            foreach (KeyValuePair<string, TokenInfo> entry in tData)
                            {
                                if (!tokenInfo.ContainsKey(entry.Key))
                                {
                                    tokenInfo[entry.Key] = entry.Value;
                                }
                            }
                        }
                    }
                }
            }
            catch (FileNotFoundException e)
            {
                // A missing file is normal for a new account and leaves the cache as it was.
                FSLogger.Error("FileNotFoundException" + e);
            }
            catch (JsonException e)
            {
                FSLogger.Error("JsonException" + e);
                // An unparsable file is deleted so later loads do not keep failing on it.
                File.Delete(this.TokenPath);
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to load token info : " + e.Message.ToString());
                lock (tokenInfo)
                {
                    this.tokenInfo.Clear();
                }
            }
        }

        /// <summary>
        /// Writes the whole dictionary as one JSON line, replacing the file. The lock keeps the
        /// snapshot consistent with concurrent updates.
        /// </summary>
        private void SaveSAccessToken()
        {
            try
            {
                FSLogger.Debug("SaveSAccessToken");
                lock (tokenInfo)
                {
                    string json = JsonConvert.SerializeObject(this.tokenInfo);

                    using (FSStreamWriter writer = new FSStreamWriter(this.TokenPath))
                    {
                        writer.WriteLine(json);
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error("failed to save sac : " + e.Message.ToString());
                // After a failed write the file is deleted, so the next load starts from no file.
                File.Delete(this.TokenPath);
            }
        }

        /// <summary>
        /// Json.NET serializes these public fields. ExpiredTime is an absolute time on the same
        /// scale as FSLogger.CurrentUTC.
        /// </summary>
        internal class TokenInfo
        {
            public string SAccessToken;
            public string SClientID;
            public string SApiUrl;
            public long ExpiredTime;
        }
    }
}
