/*
 * Connects the Tizen Bixby voice service to an IBixbyListener supplied by the app. Initialize
 * takes the Bixby instance, answers state queries with a fixed string and binds three action keys
 * to handlers. Each handler reads the "item" parameter, asks the listener to open or close it, and
 * reports SUCCESS or FAILURE back to Bixby through MakeResponse. The handlers call the listener
 * directly, so SetListener needs to run before an action arrives. MakeResponse uses the bixby
 * field that Initialize stores, so Initialize needs to run before any action. Close releases the
 * Bixby instance.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Bixby;
using Newtonsoft.Json.Linq;

namespace Com.Quavilor.TV.Aod.Voice
{
    public class BixbyManager : Singleton<BixbyManager>
    {
        private Bixby bixby;
        private IBixbyListener listener;
        /// <summary>
        /// Set only after every handler is bound, so a failed Initialize leaves it false and a
        /// later call tries again.
        /// </summary>
        private Boolean isInitialized = false;

        public BixbyManager()
        {
            FSLogger.Info("");
        }

        /// <summary>
        /// Initialize the bixby manager
        /// </summary>
        internal void Initialize()
        {
            try
            {
                // Calling Initialize again after success only logs and returns, so the handlers
                // are never bound twice.
                if (isInitialized)
                {
                    FSLogger.Error("BixbyManager already initialized");
                    return;
                }

                bixby = Bixby.Instance;
                bixby.ApplicationStateRequestedEventHandler = BixbyStateRequest;

                // If any assignment throws, the catch binds every key again, clearing each one to
                // null before assigning it.
                try
                {
                    bixby.ActionExecutionRequestedEventHandler["tvLauncher.OpenSeroTVContents"] = this.ShowContents;
                    bixby.ActionExecutionRequestedEventHandler["tvSettings.OpenSeroTVContents"] = this.SettingsOpenSeroTVContents;
                    bixby.ActionExecutionRequestedEventHandler["tvSettings.CloseSeroTVContents"] = this.SettingsCloseSeroTVContents;
                }
                catch (Exception e)
                {
                    // Every handler is re-registered here, including the settings keys.
                    FSLogger.Error("already added. " + e.Message);
                    bixby.ActionExecutionRequestedEventHandler["tvLauncher.OpenSeroTVContents"] = null;
                    bixby.ActionExecutionRequestedEventHandler["tvLauncher.OpenSeroTVContents"] = this.ShowContents;
                    bixby.ActionExecutionRequestedEventHandler["tvSettings.OpenSeroTVContents"] = null;
                    bixby.ActionExecutionRequestedEventHandler["tvSettings.OpenSeroTVContents"] = this.SettingsOpenSeroTVContents;
                    bixby.ActionExecutionRequestedEventHandler["tvSettings.CloseSeroTVContents"] = null;
                    bixby.ActionExecutionRequestedEventHandler["tvSettings.CloseSeroTVContents"] = this.SettingsCloseSeroTVContents;
                }

                isInitialized = true;
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex.ToString());
            }
        }

        public void SetListener(IBixbyListener listener)
        {
            // Only the first non-null listener is kept and later calls are ignored. Passing null
            // leaves the field empty, so a later call can still set it.
            if(this.listener == null)
            {
                FSLogger.Debug("SetListener");
                this.listener = listener;
            }
        }

        private void BixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            FSLogger.Debug("BixbyStateRequest!");
            // Every state request gets this same fixed string, whatever the app is doing.
            e.ApplicationState = "Defined state does not exist";
        }


        /// <summary>
        /// Close the bixby manager
        /// </summary>
        public void Close()
        {
            FSLogger.Debug("BixbyManager Close");
            try
            {
                // Null when Initialize never reached Bixby.Instance.
                if (bixby != null)
                {
                    bixby.ActionExecutionRequestedEventHandler["tvLauncher.OpenSeroTVContents"] = null;
                    bixby.ApplicationStateRequestedEventHandler = null;
                    bixby.Dispose();
                }
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        internal void ShowContents(object sender, ActionRequestEventArgs e)
        {
            FSLogger.Info("Show Contents");

            // The TryGetItem result is not checked, so the listener gets item whether or not the
            // key was found.
            e.Parameters.TryGetItem("item", out string item);
            FSLogger.Debug("showContents :" + item);

            // True from the listener becomes SUCCESS and false becomes FAILURE.
            bool result = listener.BixbyLauncherOpen(item);
            FSLogger.Debug(string.Format("result:{0}", result));

            if (result)
            {
                this.MakeResponse(e.ActionHandlerKey, "SUCCESS");
            }
            else
            {
                this.MakeResponse(e.ActionHandlerKey, "FAILURE");
            }
        }

        /// <summary>
        /// Same flow as ShowContents, but it routes the item to the listener's settings-open
        /// callback.
        /// </summary>
        private void SettingsOpenSeroTVContents(object sender, ActionRequestEventArgs e)
        {
            FSLogger.Info("");

            e.Parameters.TryGetItem("item", out string item);
            FSLogger.Debug("SettingsOpenSeroTVContents  :" + item);

            bool result = listener.BixbySettingsOpen(item);
            FSLogger.Debug(string.Format("result:{0}", result));

            if (result)
            {
                this.MakeResponse(e.ActionHandlerKey, "SUCCESS");
            }
            else
            {
                this.MakeResponse(e.ActionHandlerKey, "FAILURE");
            }
        }

        /// <summary>
        /// Same flow as ShowContents, but it routes the item to the listener's settings-close
        /// callback.
        /// </summary>
        private void SettingsCloseSeroTVContents(object sender, ActionRequestEventArgs e)
        {
            FSLogger.Info("");

            e.Parameters.TryGetItem("item", out string item);
            FSLogger.Debug("SettingsCloseSeroTVContents  :" + item);

            bool result = listener.BixbySettingsClose(item);
            FSLogger.Debug(string.Format("result:{0}", result));

            if (result)
            {
                this.MakeResponse(e.ActionHandlerKey, "SUCCESS");
            }
            else
            {
                this.MakeResponse(e.ActionHandlerKey, "FAILURE");
            }
        }

        private void MakeResponse(Int32 handlerKey, string result)
        {
            // For example, "SUCCESS" gives a JSON object with result_code set to "SUCCESS". It is
            // sent with the handler key from the request, so Bixby can match the reply to its
            // action.
            JObject response = new JObject { { "result_code", result } };
            FSLogger.Debug(string.Format("response: {0}, handlerKey: {1}", response, handlerKey));
            bixby.CompleteExecutionRequestHandler(handlerKey, response.ToString());
        }
    }
}
