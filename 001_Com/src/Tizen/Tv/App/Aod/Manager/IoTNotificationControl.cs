/*
 * Connects to an IoT server channel once a config integer reports the server as ready, and hands
 * JSON requests arriving on that channel to MobileCommand. Load registers for changes to that key
 * and sets up at once if the value is already 1; OnChange does the same on a later change to 1 and
 * then loads AodSettingManager. InitServer creates the server and the named channel and attaches
 * the handlers. If setup throws, a timer calls OnTimer, which retries while the server state is
 * still 1, up to RETRY_TIME times. Send writes outgoing text to the channel, and GetDeviceID reads
 * the device id from the stored sign-in JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.IoT.Server;
using ITimer = Tizen.TV.Service.CoBA.BPI.Library.ITimer;

namespace Tizen.Tv.App.Aod.Manager
{
    public class IoTNotificationControl : Singleton<IoTNotificationControl>, IConfigIntListener , ITimer
    {
        /// <summary>
        /// Guards InitServer so the server, the channel and the handlers are set up only once after
        /// a success; it is set back to false when setup throws, so a retry can run.
        /// </summary>
        private bool initialized = false;
        private CSTimer retryTimer = null;
        /// <summary>
        /// Only ever increases, so at most RETRY_TIME retries happen over the object's life, not
        /// per failure.
        /// </summary>
        private int retryCount = 0;
        private const int RETRY_TIME = 3;
        private readonly string AOD_CHANNEL_NAME = "aodBrowser";
        private IChannel channel;
        private IServer server;

        private IoTNotificationControl()
        {
        }
        /// <summary>
        /// Drops the server and channel references and unregisters the config listener that Load
        /// registered.
        /// </summary>
        ~IoTNotificationControl()
        {
            FSLogger.Error("Destructor");
            this.channel = null;
            this.server = null;
            FSConfigAdapter.GetInstance().UnregisterConfigIntChanged(FSConfigAdapter.IntKey.SA_SYSTEM_MIRROR_IOT_SERVER_STATE, this);
        }

        public void Load()
        {
            FSLogger.Error("IoTNotificationControl");
            // Registering before reading the current value means a change to ready after the read
            // still reaches OnChange.
            FSConfigAdapter.GetInstance().RegisterConfigIntChanged(FSConfigAdapter.IntKey.SA_SYSTEM_MIRROR_IOT_SERVER_STATE, this);
            int isServerReady; FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SA_SYSTEM_MIRROR_IOT_SERVER_STATE, out isServerReady);
            if (isServerReady == 1)
            {
                InitServer();
            }
            else
            {
                FSLogger.Error("iot server is not ready.");
            }
        }

        public void OnChange(FSConfigAdapter.IntKey key, int changedValue)
        {
            FSLogger.Info(String.Format("Config Changed : key[{0}] value[{1}]", key.ToString(), changedValue));
            switch (key)
            {
                case FSConfigAdapter.IntKey.SA_SYSTEM_MIRROR_IOT_SERVER_STATE:
                    // Only a change to 1 acts. InitServer ignores the call once initialized, but
                    // AodSettingManager.Load still runs each time the value becomes 1.
                    if (changedValue == 1)
                    {
                        InitServer();
                        Singleton<Tizen.Tv.App.Aod.Manager.AodSettingManager>.GetInstance().Load();
                    }
                    break;
            }
        }
        /// <summary>
        /// Before InitServer succeeds the channel is null; the resulting exception is only logged
        /// and the data is dropped.
        /// </summary>
        public void Send(string data)
        {
            try
            {
                FSLogger.Debug("Send: " + data);
                this.channel.Send(data);
            }
            catch (global::System.Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

        private void InitServer()
        {
            FSLogger.Error();
            if (initialized)
            {
                FSLogger.Error("already initialized");
            }
            else
            {
                try
                {
                    // A null server or channel is turned into an exception, so both take the same
                    // catch path that schedules a retry.
                    server = ServerFactory.Create();
                    if (server == null)
                    {
                        throw new Exception("server is null");
                    }
                    channel = server.Channel(AOD_CHANNEL_NAME);
                    if (channel == null)
                    {
                        throw new Exception("channel is null");
                    }
                    channel.OnReceived += OnReceivedByChannel;
                    channel.OnConnectionChanged += (object obj, ConnectionEventArgs args) =>
                    {
                        FSLogger.Error("OnConnectionChanged  : " + args.Data);
                    };
                    initialized = true;
                }
                catch (global::System.Exception exception)
                {
                    FSLogger.Error(exception);
                    initialized = false;
                    StartTimer();
                }
            }
        }
        private void StartTimer()
        {
            // The timer is created on the first failure and reused afterwards, so repeated
            // failures never stack timers.
            if (retryTimer == null)
            {
                retryTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(1500);
                retryTimer.SetHandler(this);
            }
            else
            {
                retryTimer.Stop(true);
            }
            retryTimer.Start();
        }

        public bool OnTimer()
        {
            FSLogger.Debug();

            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.SA_SYSTEM_MIRROR_IOT_SERVER_STATE, out int isServerReady);
            // Trace: setup fails, the timer fires, and retryCount goes from 0 to 1 before
            // InitServer runs again. Each further failure restarts the timer, until retryCount
            // reaches 3. After that, ticks do nothing.
            if (isServerReady == 1 && retryCount < RETRY_TIME)
            {
                FSLogger.Error("Retry InitServer : " + (++retryCount));
                InitServer();
            }

            return false;
        }

        private void OnReceivedByChannel(object sender, ReceivedDataEventArgs e)
        {
            FSLogger.Debug();
            try
            {
                // The data is parsed here only to log it and parsed again in
                // ParseRequestedMessage. Parse errors and exceptions from the command are caught
                // and logged here.
                var result = JObject.Parse(e.Data);
                FSLogger.Error("Channel_OnReceived" + result.ToString());
                ParseRequestedMessage(e.Data);
            }
            catch (Exception exception)
            {
                FSLogger.Error(exception);
            }
        }

        public void ParseRequestedMessage(string data)
        {
            FSLogger.Error("data: " + data);
            JObject o = JObject.Parse(data);
            // A missing "request" key makes this line throw. An empty value is only logged, and a
            // MobileCommand is still built with it.
            string request = o["request"].ToString();
            if (string.IsNullOrEmpty(request))
            {
                FSLogger.Error("request is null or empty");
            }
            MobileCommand mobilecmd = new MobileCommand(request);
            mobilecmd.RequestAction(o);
        }

        public string GetDeviceID()
        {
            // Only the length of the sign-in string is logged. A null or malformed string, or a
            // missing dev_info.di path, throws to the caller.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.SA_COBA_MIRROR_IOT_SIGNIN_INFO, out string iotSigninInfo);
            FSLogger.Info("IotSigninInfo length : " + (iotSigninInfo == null ? 0 : iotSigninInfo.Length));

            JObject parsedData = JObject.Parse(iotSigninInfo);
            string deviceId = parsedData["dev_info"]["di"].ToString();
            FSLogger.Info("device id : " + deviceId);

            return deviceId;
        }
    }
}
