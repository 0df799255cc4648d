/*
 * Connects the app to Bixby voice requests. Init registers handlers for the tvLauncher.Open and
 * tvLauncher.Close actions and for app-state queries, and DeInit clears them and disposes the
 * Bixby instance. The open and close handlers read an item parameter to choose between the
 * notification center and the settings popup. They act on the views, then report SUCCESS or FAIL
 * back through the request's action handler key.
 */
using LitJson;
using System;
using Tizen.Applications.NotificationEventListener;
using Tizen.Bixby;
using Tizen.TV.NUI;

namespace Com.Quavilor.TV.NotificationApp.Voice
{
    public static class BixbyManager
    {
        /// <summary>
        /// These are item values expected in action parameters; notiCenter is also the state text
        /// reported to Bixby.
        /// </summary>
        private const string notiCenter = "noticenter";
        private const string settings = "settings";
        private static Bixby bixby;
        private static EventHandler<StateRequestEventArgs> stateRequestedCallback;
        private static EventHandler<ActionRequestEventArgs> openRequestedCallback;
        private static EventHandler<ActionRequestEventArgs> closeRequestedCallback;

        private enum Response
        {
            SUCCESS,
            FAIL
        }

        #region Initializer

        /// <summary>
        /// Must run before requests can arrive. An exception while registering is logged, and any
        /// registrations after the failing step are not made.
        /// </summary>
        public static void Init()
        {
            try
            {
                NotiLogger.Error("Init");
                bixby = Bixby.Instance;
                stateRequestedCallback = new EventHandler<StateRequestEventArgs>(OnBixbyStateRequest);
                openRequestedCallback = new EventHandler<ActionRequestEventArgs>(OnOpenRequsted);
                closeRequestedCallback = new EventHandler<ActionRequestEventArgs>(OnCloseRequested);
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = openRequestedCallback;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = closeRequestedCallback;
                bixby.ApplicationStateRequestedEventHandler = stateRequestedCallback;
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Clears every registration before disposing the instance, then drops the reference.
        /// </summary>
        public static void DeInit()
        {
            try
            {
                stateRequestedCallback = null;
                openRequestedCallback = null;
                closeRequestedCallback = null;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Open"] = null;
                bixby.ActionExecutionRequestedEventHandler["tvLauncher.Close"] = null;
                bixby.ApplicationStateRequestedEventHandler = null;
                bixby?.Dispose();
                bixby = null;
            }
            catch (Exception e)
            {
                NotiLogger.Error(e.ToString());
            }
        }

        /// <summary>
        /// Logs every action parameter key and its value; does nothing when the arguments or
        /// parameters are null.
        /// </summary>
        private static void PrintArgs(ActionRequestEventArgs e)
        {
            if (e == null || e.Parameters == null)
            {
                return;
            }

            foreach (var key in e.Parameters.Keys)
            {
                NotiLogger.Error(string.Format("key : {0} value : {1}", key, e.Parameters.GetItem(key)));
            }
        }
        #endregion

        #region Callbacks

        private static void OnBixbyStateRequest(object sender, StateRequestEventArgs e)
        {
            NotiLogger.Info("StateRequest");
            // Reports "noticenter" only while the notification center is the current status; in
            // any other state a single space is sent.
            e.ApplicationState = AppStatus.CurrentStatus == AppStatus.StatusValue.Center ? notiCenter : " ";
        }

        /// <summary>
        /// An unknown or missing item matches no case and does nothing, but the reply is still
        /// SUCCESS; FAIL is sent only when showing a view throws.
        /// </summary>
        private static void OnOpenRequsted(object o, ActionRequestEventArgs e)
        {
            NotiLogger.Error("............................. ");
            PrintArgs(e);
            Response response = Response.SUCCESS;
            try
            {
                string item = e.GetItemFromActionURI();
                switch (item)
                {
                    case notiCenter:
                        NotificationApp.Instance.ShowNotificationCenter();
                        break;
                    case settings:
                        NotificationApp.Instance.ShowSettingPopup(null);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                NotiLogger.Error(ex.ToString());
                response = Response.FAIL;
            }
            SendResponse(e.ActionHandlerKey, response);
        }

        /// <summary>
        /// Any item other than settings, including a missing one, closes the banner if one is
        /// shown. With no banner, it removes all views and calls AppStatus.TryExitAfter(5).
        /// </summary>
        private static void OnCloseRequested(object sender, ActionRequestEventArgs e)
        {
            NotiLogger.Error("............................. ");
            PrintArgs(e);
            Response response = Response.SUCCESS;
            try
            {
                //check if controller is in Setting state
                string item = e.GetItemFromActionURI();
                switch (item)
                {
                    case settings:
                        if (ViewManager.Instance.SettingPopup != null)
                        {
                            ViewManager.Instance.SettingPopup.Destroy();
                        }
                        break;
                    default:
                        if (ViewManager.Instance.Banner != null)
                        {
                            if (ViewManager.Instance.Banner.info != null)
                            {
                                // HiddenByUser is sent for the banner's notification before
                                // Destroy, while the banner's info is still reachable.
                                NotificationDataController.Instance.SendEvent(ViewManager.Instance.Banner.info, UserEventType.HiddenByUser);
                            }
                            ViewManager.Instance.Banner.Destroy();
                        }
                        else
                        {
                            ViewManager.Instance.RemoveAll();
                            AppStatus.TryExitAfter(5);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                NotiLogger.Error(ex.ToString());
                response = Response.FAIL;
            }
            SendResponse(e.ActionHandlerKey, response);
        }

        /// <summary>
        /// The JSON carries the enum name, for example {"result_code":"SUCCESS"}. An error while
        /// replying is caught and ignored, so the handlers do not throw from here.
        /// </summary>
        private static void SendResponse(int actionHandlerKey, Response response)
        {
            try
            {
                JsonData actionResult = new JsonData();
                actionResult["result_code"] = response.ToString();
                bixby.CompleteExecutionRequestHandler(actionHandlerKey, actionResult.ToJson());
                NotiLogger.Info(actionResult.ToJson());
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Extension that the handlers use to read the item parameter. Returns null when the
        /// arguments, the parameters or the item are absent, and the switches then take their
        /// default case.
        /// </summary>
        private static string GetItemFromActionURI(this ActionRequestEventArgs e)
        {
            if (e == null || e.Parameters == null)
            {
                return null;
            }
            string value;
            if (!e.Parameters.TryGetItem("item", out value))
            {
                return null;
            }
            return value;
        }
        #endregion
    }
}
