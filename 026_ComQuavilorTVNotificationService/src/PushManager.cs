using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.Messaging.Push;
using Tizen.TV.System;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Manager class for handling push service to connect and push push service and receive message.
    /// </summary>
    class PushManager
    {
        /// <summary>
        /// The push connect state is a flag to be used when the push message receiver is called just once.
        /// </summary>
        private bool statePushConnect = false;

        /// <summary>
        /// This flag is used to preventing push server registration message receiver duplicated calling.
        /// </summary>
        private bool statePushRegister = false;

        /// <summary>
        /// The delegate of push message receiver.
        /// </summary>
        public System.Action<string> NotiReceivedEvent { get; internal set; }

        /// <summary>
        /// The delegate of push message receive error receiver.
        /// </summary>
        public Action<string> NotiReceivedError { get; internal set; }

        private static readonly string pushAppId = "YOUR_PUSH_APP_ID";

        /// <summary>
        /// The flag indicating the push connection and push server authentication is complete.
        /// </summary>
        public static bool IsCompleteRegisterPush { get; internal set; } = false;

        /// <summary>
        /// Attempts to connect push service and register to it.
        /// </summary>
        public void PushConnect()
        {
            ComUtil.LOGI("connect push");

            // Up to 100 attempts, 2 s apart: about 200 s of sleeping on the calling thread before
            // it returns with no error raised to the caller.
            int count = 0;
            while (count < 100)
            {
                try
                {
                    // Handlers are attached before connecting so that state changes raised by the
                    // connect call reach them.
                    PushClient.StateChanged -= OnNotificationStateChanged;
                    PushClient.NotificationReceived -= OnNotificationReceived;
                    PushClient.StateChanged += OnNotificationStateChanged;
                    PushClient.NotificationReceived += OnNotificationReceived;
                    PushClient.PushServiceConnect(pushAppId);
                    ComUtil.LOGI("succeed to connect");
                    // Only a connect call that returns without throwing ends the loop.
                    break;
                }
                catch(InvalidOperationException e)
                {
                    ComUtil.LOGE("invalid operation exception:" + e.Message);
                }
                catch(Exception e)
                {
                    ComUtil.LOGE("exception:" + e.Message);
                }

                ComUtil.LOGE("retry..." + count.ToString());
                Thread.Sleep(2000);
                count++;
            }
        }

        /// <summary>
        /// Registers to the push server.
        /// </summary>
        public async void PushServerRegister()
        {
            ComUtil.LOGI("register push");
            try
            {
                // The method is async void, so callers cannot await it or observe a failure; the
                // outcome is only logged.
                ServerResponse serverRegisterResult = await PushClient.PushServerRegister();
                ComUtil.LOGI(string.Format("ServerResult:{0}", serverRegisterResult.ServerResult));
                if (serverRegisterResult.ServerResult == ServerResponse.Result.Success)
                {
                    ComUtil.LOGI("succeed to register");
                }
                else
                {
                    ComUtil.LOGI("failed to register");
                }
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Disconnects the push service.
        /// </summary>
        public void PushDisconnect()
        {
            ComUtil.LOGI("disconnect push");
            try
            {
                PushClient.PushServiceDisconnect();
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }

            // Handlers are removed and both flags reset even if the disconnect threw, so a later
            // PushConnect runs the register sequence again.
            PushClient.NotificationReceived -= OnNotificationReceived;
            PushClient.StateChanged -= OnNotificationStateChanged;
            this.statePushConnect = false;
            this.statePushRegister = false;
        }

        /// <summary>
        /// Requests unread message.
        /// </summary>
        public void RequestUnreadMessage()
        {
            try
            {
                // Unread notifications arrive through the NotificationReceived handler, not as a
                // return value here.
                PushClient.GetUnreadNotifications();
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Unregisters to the push server.
        /// </summary>
        /// <returns>An asynchronous task for unregistration.</returns>
        public async Task UnregisterPushServer()
        {
            ComUtil.LOGI("unregister push");
            try
            {
                // The server response is discarded; failures are only logged.
                ServerResponse serverResponse = await PushClient.PushServerUnregister();
            }
            catch (Exception e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// The receiver method to events when any push connect state is changed.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The push connection state event arguments.</param>
        private void OnNotificationStateChanged(object sender, PushConnectionStateEventArgs args)
        {
            ComUtil.LOGI("OnNotificationStateChanged State:" + args.State.ToString());

            switch (args.State)
            {
                case PushConnectionStateEventArgs.PushState.Registered:
                    // Acts only on the first Registered event per connection; the flag is cleared
                    // only in PushDisconnect.
                    if (!statePushRegister)
                    {
                        // IsCompleteRegisterPush is static, so every instance shares it.
                        lock (typeof(PushManager))
                        {
                            IsCompleteRegisterPush = true;
                        }

                        this.statePushRegister = true;
                        SetRegId(PushClient.GetRegistrationId());
                        // Pending unread notifications are requested only after the registration
                        // id has been stored.
                        RequestUnreadMessage();
                    }
                    break;
                case PushConnectionStateEventArgs.PushState.Unregistered:
                    // Registration is requested once per connection, even if Unregistered is
                    // reported again.
                    if (!statePushConnect)
                    {
                        this.statePushConnect = true;
                        PushServerRegister();
                    }
                    break;
                case PushConnectionStateEventArgs.PushState.StateError:
                    // Disconnecting resets both flags before the error callback runs; the callback
                    // receives the state name as text.
                    PushDisconnect();
                    NotiReceivedError?.Invoke(args.State.ToString());
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The receiver method to events when any push message is received from the push server.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The push message event arguments.</param>
        private void OnNotificationReceived(object sender, PushMessageEventArgs args)
        {
            ComUtil.LOGI("OnNotificationReceived");
            if (args == null)
            {
                return;
            }

            ComUtil.LOGI("RequestId:" + args.RequestId);
            ComUtil.LOGI("Sender: " + args.Sender);
            ComUtil.LOGI("SessionInfo: " + args.SessionInfo);
            ComUtil.LOGI("ReceivedAt: " + args.ReceivedAt.ToString());
            ComUtil.LOGI("Message: " + args.Message);
            ComUtil.LOGI("Type: " + args.Type.ToString());
            ComUtil.LOGI("AppData: " + args.AppData);

            // Payloads without app data are logged and dropped; the message text alone is never
            // passed on.
            if (String.IsNullOrEmpty(args.AppData))
            {
                ComUtil.LOGE("app data is null");
                return;
            }

            try
            {
                // The receiver runs on the thread pool, so the push callback returns without
                // waiting for the display step.
                Task.Run(() => { NotiReceivedEvent?.Invoke(args.AppData); });
            }
            catch (ArgumentNullException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Stores the acquired registration ID to the platform system storage.
        /// </summary>
        /// <param name="regId">The registration identifier.</param>
        private void SetRegId(string regId)
        {
            try
            {
                // Stored as a string system setting under the notification service client id key,
                // once per connection.
                Tizen.TV.System.Information.SystemSettings.SetValueString(Tizen.TV.System.Information.SystemSettingsKey.NotificationServiceClientId, regId);
                ComUtil.LOGI("regId:" + regId);
            }
            catch (ArgumentNullException e)
            {
                ComUtil.LOGE("error:" + e.Message);
            }
        }
    }
}
