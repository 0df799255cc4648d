using System;
using System.Net;
using System.IO;
using System.Text;
using System.IO.Compression;
using System.Security.Cryptography;

using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Network.Curl;
using Tizen.TV.System;

using Newtonsoft.Json.Linq;
using Tizen.Applications;

namespace Tizen.TV.Service.VIV
{
    /// <summary>
    /// Singleton that polls the weather service hourly while the ambient clock is allowed to
    /// connect, retries up to three times on failure and stops for good once the server reports an
    /// unsupported country.
    /// </summary>
    internal class WeatherServerLinker
    {
        const int ConnectionPeriod = 3600000;
        /// <summary>
        /// Ten seconds short of ConnectionPeriod so an hourly tick that fires slightly early still
        /// counts as due; e.g. 3,595,000 ms since the last success is not blocked.
        /// </summary>
        const int ReconnectPrevetionPeriod = 3590000;
        const int RetryPeriod = 3000;
        const int RetryCount = 3;
        /// <summary>
        /// Error code the server returns for a country it does not serve; matching it clears
        /// ConnectSupport and no further request is ever made.
        /// </summary>
        const string ErrCodeUnsupportedCountry = "1674513";

        static readonly WeatherServerLinker _instance = new WeatherServerLinker();

        public static WeatherServerLinker Instance { get { return _instance; } }
        WeatherServerData WeatherServerData;

        WeatherUpdateDoneDel UpdateDoneDel;
        Timer ConnectionTimer;
        Timer RetryTimer;

        /// <summary>
        /// Counts down on each failed attempt; reset to RetryCount after a success or once retries
        /// run out, so one failure burst makes at most four requests.
        /// </summary>
        int retry = RetryCount;

        bool ConnectSupport;
        bool ConnectUserOption;
        bool ConnectAvailableFocused;
        /// <summary>
        /// Connectiondate
        /// The date and time the last successful connection to the server.
        /// Set the date and time of a response as a successful connection.
        /// </summary>
        DateTime ConnectedTime = new DateTime();

        public WeatherServerLinker()
        {
            FSLogger.Debug("Weather Server Linker Created");
            WeatherServerData = new WeatherServerData();
            Init();
        }

        /// <summary>
        /// clear all resource
        /// </summary>
        public void Dispose()
        {
            TimerDeinit(RetryTimer);
            RetryTimer = null;
            TimerDeinit(ConnectionTimer);
            ConnectionTimer = null;
        }

        /// <summary>
        /// Initializing the instance members of the WeatherServerLinker class
        /// </summary>
        public void Init()
        {
            // Kept when already present so a second Init does not start a duplicate hourly timer.
            if (ConnectionTimer == null)
            {
                ConnectionTimer = TimerInit(ConnectionPeriod, HandleConnectionTimer);
            }
            ConnectSupport = true;
            ConnectAvailableFocused = true;
            // Requests stay off until the user option is switched on through
            // SetConnectingUserOption.
            ConnectUserOption = false;
            ConnectedTime = new DateTime();
        }

        /// <summary>
        /// Initializing the timer
        /// </summary>
        private Timer TimerInit(uint timeout, EventHandlerWithReturnType<object, Timer.TickEventArgs, bool> handler)
        {
            try
            {
                Timer timer = new Timer(timeout);
                timer.Tick += handler;
                timer.Start();

                return timer;
            }
            catch (Exception exc)
            {
                FSLogger.Debug("Exception raised in TimerInit: " + exc.Message);
                return null;
            }
        }

        /// <summary>
        /// Releasing the timer
        /// </summary>
        private void TimerDeinit(Timer timer)
        {
            try
            {
                if (timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    // Clears only the parameter; callers reset their own field so a new timer
                    // is created when needed.
                    timer = null;
                }
            }
            catch (Exception exc)
            {
                FSLogger.Debug("Exception raised in TimerDeinit " + exc.Message);
            }
        }

        /// <summary>
        /// Handling the tick timer for the connection 
        /// </summary>
        private bool HandleConnectionTimer(object source, Timer.TickEventArgs e)
        {
            Update();
            return true; // must return true to keep the timer running
        }

        /// <summary>
        /// Handling the tick timer for the retyring the request
        /// </summary>
        private bool HandleRetryTimer(object source, Timer.TickEventArgs e)
        {
            Update();
            return false; // one-shot; restarted by ServerConnectionAsync on the next failure
        }

        /// <summary>
        /// Building the HTTP header to request for getting the weather information for server
        /// </summary>
        /// <param name="request"> HTTP request object</param + >
        /// <param name="timeStamp">Time stamp string</param>

        private void BuildHeader(HttpWebRequest request, string timeStamp)
        {
            try
            {
                request.ContentType = "application/json;charset=utf8";
                request.Accept = "application/json";
                request.Headers["Cache-control"] = "no-cache";
                request.Headers["Accept-Encoding"] = "gzip,deflate";

                StringBuilder key;
                StringBuilder value;
                // Each value is added as a header, and a null key or value throws into the catch
                // below, leaving the rest of the headers unset.
                CurlManager.GetATokenValue(out key, out value);
                FSLogger.Debug("GetATokenValue returned values key : " + key?.ToString());
                request.Headers[key.ToString()] = value.ToString();

                StringBuilder key1;
                StringBuilder value1;
                CurlManager.GetDUIDValue(out key1, out value1);
                FSLogger.Debug("GetDUIDValue returned values key : " + key1?.ToString() + "  value : " + value1?.ToString());
                request.Headers[key1.ToString()] = value1.ToString();

                StringBuilder key2;
                StringBuilder value2;
                CurlManager.GetSmartTVClient(out key2, out value2);
                FSLogger.Debug("GetSmartTVClient returned values key : " + key2?.ToString() + " value : " + value2?.ToString());
                request.Headers[key2.ToString()] = value2.ToString();

                string localTime = string.Empty;
                string pattern = "yyyy-MM-ddTHH:mm:sszzz";
                localTime = DateTime.Now.ToLocalTime().ToString(pattern);
                FSLogger.Debug("CurrentTime: " + localTime);

                request.Headers["LocalTime"] = localTime;
                // Must be the same timestamp that was hashed into the sig parameter, or the
                // signature cannot be checked against it.
                request.Headers["TimeStamp"] = timeStamp;

                //build caller_info
                int nCurrentID;
                string callerApp;

                // The app id of this process is sent as X-Vd-Caller to identify the calling app.
                nCurrentID = global::System.Diagnostics.Process.GetCurrentProcess().Id;
                callerApp = ApplicationManager.GetAppId(nCurrentID);

                FSLogger.Debug($"process Id[{nCurrentID}], callerApp[{callerApp}]");
                request.Headers["X-Vd-Caller"] = callerApp;
            }
            catch (Exception exc)
            {
                FSLogger.Debug("Exception raised in Build Header:" + exc.Message);
            }
        }

        /// <summary>
        /// Building the HTTP Request to connect for recieving weather data from server
        /// </summary>
        private HttpWebRequest GetRequest()
        {
            try
            {
                string countryCode = Vconf.GetString("db/comss/countrycode");
                string zipCode = Vconf.GetString("db/provider_setup/entered_zipcode");
                FSLogger.Info("countryCode : " + countryCode + ", zipCode : " + zipCode);

                string Timestamp = DateTimeOffset.Now.ToUnixTimeSeconds().ToString();

                string sysTextLanguage;
                FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SYSTEM_TEXT_SUPPORT_LANGUAGE, out sysTextLanguage);
                // Keeps only the part before the first dot, e.g. "en_US.UTF-8" becomes "en_US".
                sysTextLanguage = sysTextLanguage.Split('.')[0];
                FSLogger.Info("vdlangcode : " + sysTextLanguage.ToString());

                string uriParameters = "?action=retrieve&vdlangcode=" + sysTextLanguage.ToString() + "&zipcode=" + zipCode +
                        "&countrycode=" + countryCode +
                        "&serviceid=" + Globals.APP_ID +
                        "&sig=" + GetMd5Hash(Timestamp + Globals.APP_SECRETKEY);

                StringBuilder uri = new StringBuilder();
                CurlManager.GetUri("/ciel/ambient/v2/weather", uriParameters, out uri);
                FSLogger.Info("Activated uri: " + uri.ToString());

                HttpWebRequest request = WebRequest.Create(uri.ToString()) as HttpWebRequest;
                if (request != null)
                {
                    request.Method = "GET";
                    request.Timeout = 10000;
                    BuildHeader(request, Timestamp);
                }
                return request;
            }
            catch (Exception exc)
            {
                FSLogger.Error("Exception raised in GetRequest:" + exc.Message);
                // Every failure here becomes a WebException, so the caller's WebException path
                // handles it; that exception has no Response.
                throw new WebException("Get Request Err");
            }
        }

        /// <summary>
        /// Converting the server response to raw data
        /// </summary>
        /// <param name="response"> Response data from server</param + >
        /// <returns>returns raw data</returns>
        private string getRawData(HttpWebResponse response)
        {
            try
            {
                string rawData = string.Empty;

                using (Stream stream = response.GetResponseStream())
                {
                    // The request advertises gzip, so a gzip body is decompressed before being
                    // read as text.
                    if (response.ContentEncoding == "gzip")
                    {
                        using (GZipStream gzipStream = new GZipStream(stream, CompressionMode.Decompress))
                        {
                            using (StreamReader reader = new StreamReader(gzipStream))
                            {
                                rawData = reader.ReadToEnd();
                            }
                        }
                    }
                    else
                    {
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            rawData = reader.ReadToEnd();
                        }
                    }
                }

                return rawData;
            }
            catch (Exception exc)
            {
                FSLogger.Error("Exception raised in getData:" + exc.Message);
                throw new WebException("Get Data Err");
            }
        }

        /// <summary>
        /// Async void: exceptions cannot reach the caller, so every failure is caught here and fed
        /// into the retry logic at the end.
        /// </summary>
        private async void ServerConnectionAsync()
        {
            bool ret = false;
            try
            {
                if (ConnectionTimer == null)
                {
                    ConnectionTimer = TimerInit(ConnectionPeriod, HandleConnectionTimer);
                }
                //Connction Timer Start
                ConnectionTimer.Start();

                //build request
                HttpWebRequest serverRequest = GetRequest();
                if (serverRequest == null)
                {
                    FSLogger.Error("serverRequest null");
                    return;
                }

                FSLogger.Info("Start get response");

                //Response
                HttpWebResponse serverResponse = await serverRequest.GetResponseAsync() as HttpWebResponse;

                if (serverResponse == null)
                {
                    FSLogger.Error("serverResponse null");
                    // Resetting to the default value removes the early-reconnect guard so the next
                    // Update may connect at once.
                    ConnectedTime = new DateTime();
                    return;
                }

                // Set before parsing, so a response that later fails to parse still counts as a
                // connection and blocks reconnects for an hour.
                ConnectedTime = DateTime.Now;  // Update Successful Connection Time
                FSLogger.Info(string.Format("Server connected time: {0}", ConnectedTime));

                //Data Raw
                string rawData = getRawData(serverResponse);

                //Data Parsing
                WeatherServerData.DataParsing(rawData);

                FSLogger.Debug("------------------------------------------------------------");
                FSLogger.Debug("-- WeatherServerLinker.Update():  callback start");
                FSLogger.Debug("------------------------------------------------------------");
                // Throws NullReferenceException when no callback is registered, which the general
                // catch treats as a failed attempt.
                UpdateDoneDel();
                FSLogger.Debug("------------------------------------------------------------");
                FSLogger.Debug("End get response");
                ret = true;
            }
            catch (WebException webException)
            {
                FSLogger.Error("WebException raised in Server connection: " + webException.Message);
                ret = false;

                WebExceptionHandle(webException);
                // Closes the error response so its connection is released.
                webException.Response?.Close();

            }
            catch (Exception e)
            {
                FSLogger.Error("Exception raised in Server connection: " + e.Message);
                ret = false;
            }

            // Connect retry handler
            FSLogger.Info($"ConnectSupport {ConnectSupport}");
            // Retries only while attempts remain and the country has not been rejected; an
            // unsupported-country reply goes straight to the reset branch.
            if (ret == false && retry > 0 && ConnectSupport)
            {
                if (RetryTimer == null)
                {
                    RetryTimer = TimerInit(RetryPeriod, HandleRetryTimer);
                }
                FSLogger.Error("RetryTimer start");
                // Each retry tick calls Update, which goes through the same enable and timing
                // checks as the hourly tick.
                RetryTimer.Start();
                FSLogger.Info("retry count(max:3) :" + retry.ToString());
                retry--;
            }
            else
            {
                retry = RetryCount;
                TimerDeinit(RetryTimer);
                RetryTimer = null;
                FSLogger.Info("ServerConnectionAsync finished and retry init");
            }
        }

        private void WebExceptionHandle(WebException webException)
        {
            /* For unsupported country not to connect server anymore */
            try
            {
                // Runs first for every WebException, including ones with no response body.
                this.WeatherServerData.ServerExceptionHandle();
            }
            catch (Exception exc)
            {
                FSLogger.Debug("Exception raised in WebExceptionHandle:" + exc.Message);
            }

            if (webException.Response == null)
            {
                FSLogger.Debug("Response is null.");
                return;
            }
            HttpWebResponse exceptionResponse = (HttpWebResponse)webException.Response;
            string exceptionRawData = string.Empty;
            try
            {
                exceptionRawData = getRawData(exceptionResponse);
            }
            catch (Exception exc)
            {
                FSLogger.Debug("Exception raised in WebExceptionHandle:" + exc.Message);
            }
            FSLogger.Info("exceptionResponse :" + exceptionRawData);
            // Any other failure body, or one that fails to parse, sets ConnectSupport back to
            // true.
            ConnectSupport = IsUnsupportedServer(exceptionRawData) ? false : true;
        }

        /// <summary>
        /// Check data is unsupported server info.(ex.country)
        /// </summary>
        /// <param name="rawData">Input string data.</param>
        /// <returns>bool{true: is unsupported, false: supported}</returns>
        private bool IsUnsupportedServer(string rawData)
        {
            bool ret = false;

            try
            {
                FSLogger.Debug("Parsing Start");
                JObject weatherDataJson = JObject.Parse(rawData);
                if (weatherDataJson["rsp"] is JObject rspObj)
                {
                    // Only a body whose rsp.stat is "fail" can mark the country as unsupported;
                    // anything else falls to the catch and returns false.
                    if (rspObj["stat"].ToString() != "fail")
                    {
                        throw new Exception("Status is not fail");
                    }

                    if (rspObj["err"] is JObject errObj)
                    {
                        string errCode = errObj["code"].ToString();
                        FSLogger.Info("errCode: " + errCode);

                        if (errCode == ErrCodeUnsupportedCountry)
                        {
                            FSLogger.Error("errCode is 1674513 Unsupported Country");
                            ret = true;
                            FSLogger.Info("Should not connect server again for Unsupported Country");
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                FSLogger.Debug("Exception raised in Data parsing:" + exc.Message);
            }

            return ret;
        }

        /// <summary>
        /// Converting the 'input' string to MD5 Hash value
        /// </summary>
        /// <param name="input"> Input string</param + >
        /// <returns>returns MD5 Hash value</returns>
        private static string GetMd5Hash(string input)
        {
            // Create a new instance of the MD5 object.
            MD5 md5Hasher = MD5.Create();

            // Convert the input string to a byte array and compute the hash.
            byte[] data = md5Hasher.ComputeHash(Encoding.UTF8.GetBytes(input));

            // Create a new Stringbuilder to collect the bytes
            // and create a string.
            StringBuilder sBuilder = new StringBuilder();

            // Loop through each byte of the hashed data
            // and format each one as a hexadecimal string.
            for (int i = 0; i < data.Length; i++)
            {
                // Two lowercase hex digits per byte, so the 16-byte digest gives a 32-character
                // string.
                sBuilder.Append(data[i].ToString("x2"));
            }

            FSLogger.Debug("sBuilder:" + sBuilder.ToString());
            // Return the hexadecimal string.
            return sBuilder.ToString();
        }

        /// <summary>
        /// Sets the connection option for connecting the server
        /// </summary>
        /// /// <param name="on">flag for setting the user option<>
        public void SetConnectingUserOption(bool on)
        {
            ConnectUserOption = on;
            FSLogger.Info($"ConnectUserOption {ConnectUserOption}");
        }

        /// <summary>
        /// Sets the connection option for the focus in (for connecting the server)
        /// </summary>
        /// <param name="on">flag for setting the option<>
        public void SetConnectingAvailableByFocused(bool on)
        {
            ConnectAvailableFocused = on;
            FSLogger.Info($"ConnectAvailableFocused {ConnectAvailableFocused}");
        }

        /// <summary>
        /// Updates the meteorological information
        /// </summary>
        public void Update()
        {
            if (ConnectSupport == false)
            {
                FSLogger.Error("ConnectSupport false");
                return;
            }

            if (ConnectUserOption == false)
            {
                FSLogger.Error("ConnectUserOption false");
                return;
            }

            if (ConnectAvailableFocused == false)
            {
                FSLogger.Error("ConnectAvailableFocused false");
                return;
            }

            /* For Checking Connection all - available period */
            FSLogger.Info($"Before ConnectionTime:{ConnectedTime}");
            FSLogger.Info($"Current Time:{DateTime.Now}");
            // Skipped until the first success, so the first request is never held back.
            if (ConnectedTime != new DateTime())
            {
                var timespan = DateTime.Now - ConnectedTime;
                FSLogger.Info($"timespan milisec :{timespan.TotalMilliseconds}");
                // Skips the request if the last success was less than 3,590,000 ms ago.
                if (ReconnectPrevetionPeriod > timespan.TotalMilliseconds)
                {
                    FSLogger.Info($"Connection time not finished, No need update yet");
                    return;
                }
                else if (ConnectionPeriod < timespan.TotalMilliseconds)
                {
                    FSLogger.Info($"Connection time over, Need reset timer");
                    // More than an hour since the last success: the old timer is stopped and
                    // disposed, and ServerConnectionAsync creates a new one.
                    TimerDeinit(ConnectionTimer);
                    ConnectionTimer = null;
                }
            }

            FSLogger.Info($"ServerConnectionAsync");
            ServerConnectionAsync();
        }

        public WeatherServerData GetData()
        {
            return WeatherServerData;
        }

        /// <summary>
        /// Registers the callback handler 
        /// </summary>
        /// <param name="callBack"> pointer to the callback function</param + >
        public void RegisterUpdateDoneCallback(WeatherUpdateDoneDel callback)
        {
            // Several callbacks can be chained; all run after each successful parse.
            UpdateDoneDel += callback;
        }

        /// <summary>
        /// Unregisters the callback handler 
        /// </summary>
        /// <param name="callBack"> pointer to the callback function</param + >
        public void UnregisterUpdateDoneCallback(WeatherUpdateDoneDel callback)
        {
            UpdateDoneDel -= callback;
        }
    }
}
