/*
 * Builds Tizen AppControl launch requests for preview deep links and runs them through a fallback
 * chain. First the downloadable-apps AppLaunch API is tried, then a direct AppControl request with
 * extra flags, and finally the detail page of a fixed install application for the stored id.
 * AddExtraData appends requestor and focus-entry keys before the preview requests are sent.
 * LaunchByAppControl rethrows not-found so the caller's fallback runs. The reply callback records
 * the launched app id and the reply extras as JSON in the shared Vdb singleton.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.Applications.Exceptions;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.DownloadableApplications;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    using AppMessage = Tizen.TV.Service.CoBA.Core.Util.Message;

    public sealed partial class AppLauncher
    {
        /// <summary>
        /// Stops without launching when Show returns true for the DRM warning. A null or empty
        /// callerId becomes DB.PACKAGE_NAME. Only a DownLoadableAppException moves on to
        /// LaunchPreviewViaAppControl, passing no command; any other error is only logged.
        /// </summary>
        private static void LaunchPreview(string storedId, string payLoad, string callerId = null)
        {
            if (AppMessage.Show(AppMessage.Type.DrmWarning, null, false))
            {
                return;
            }

            FSLogger.Error(" " + storedId + ", " + payLoad);

            try
            {
                string tmpCallerId = DB.PACKAGE_NAME;
                if (!string.IsNullOrEmpty(callerId))
                {
                    tmpCallerId = callerId;
                }

                AppDB db = new AppDB();
                string appId = storedId;
                appId = db.GetAppId(storedId);

                FSLogger.Debug("storedId: " + storedId + " /appId: " + appId + " /callerId:" + tmpCallerId);
                AppLaunch launcher = new AppLaunch();
                AppControl appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.ExtraData.Add("CallerId", tmpCallerId);
                appControl.ExtraData.Add("PayLoad", payLoad);
                appControl.ExtraData.Add("Operation", "DeepLink");
                // Runs after ApplicationId is set, because AddExtraData's profile check compares
                // that id.
                AddExtraData(ref appControl);
                launcher.SendLaunchRequest(appControl);
            }
            catch (DownLoadableAppException e)
            {
                FSLogger.Error(e);
                LaunchPreviewViaAppControl(storedId, payLoad);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// If the id lookup throws, storedId itself is used as the app id, so the launch is still
        /// attempted.
        /// </summary>
        private static void LaunchPreviewViaAppControl(string storedId, string payLoad, string command = null)
        {
            FSLogger.Info("LaunchPreviewViaAppControl " + storedId + ", " + payLoad + ", " + command);

            string appId = null;
            try
            {
                AppDB db = new AppDB();
                appId = db.GetAppId(storedId);
                FSLogger.Debug("storedId: " + storedId + " /appId: " + appId);
            }
            catch (Exception)
            {
                appId = storedId;
            }

            FSLogger.Info("appId : " + appId);

            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = appId;
                appControl.ExtraData.Add("CallerId", DB.PACKAGE_NAME);
                appControl.ExtraData.Add("PayLoad", payLoad);
                appControl.ExtraData.Add("Operation", "DeepLink");
                appControl.ExtraData.Add("KeyDeviceType", BPIFactory.GetInstance().RemoteType().ToString());
                // KeyDeviceType and these two flags are sent only on this stage, never by
                // LaunchPreview.
                appControl.ExtraData.Add("__NO_LOADING_LAUNCH", "enable");
                appControl.ExtraData.Add("__NO_RAISE_WINDOW", "enable");

                // Only LaunchCommand supplies a command; the LaunchPreview fallback passes none.
                if (!string.IsNullOrEmpty(command))
                {
                    appControl.ExtraData.Add("Command", command);
                }

                AddExtraData(ref appControl);

                LaunchByAppControl(appControl);
            }
            catch (Exception e)
            {
                // Any failure, including the AppNotFoundException rethrown by LaunchByAppControl,
                // opens the install page for storedId.
                FSLogger.Error(e);
                LaunchIntallApp(storedId);
            }
        }

        /// <summary>
        /// Last stage of the chain. Key_List names the two keys that follow, separated by a space.
        /// AddExtraData is not called, and a failure is only logged.
        /// </summary>
        private static void LaunchIntallApp(string storedId)
        {
            FSLogger.Debug("storedId: " + storedId);

            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "com.quavilor.tv.store";
                appControl.ExtraData.Add("Key_List", "Sub_Menu widget_id");
                appControl.ExtraData.Add("Sub_Menu", "detail");
                appControl.ExtraData.Add("widget_id", storedId);
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);

                LaunchByAppControl(appControl);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The app id goes to Vdb before the try, so it is stored even when copying the reply
        /// fails; in that case AppControlReplyData keeps its old value.
        /// </summary>
        private static void DelegateAppControlReplyCallback(AppControl launchRequest, AppControl replyRequest, AppControlReplyResult result)
        {
            FSLogger.Debug($"Reqest:[{launchRequest.ApplicationId}] reply result: [{result}]");
            Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.CallerAppId, launchRequest.ApplicationId);

            try
            {
                var dictionary = new Dictionary<string, string>();
                foreach (string key in replyRequest.ExtraData.GetKeys())
                {
                    string value;
                    replyRequest.ExtraData.TryGet(key, out value);
                    dictionary.Add(key, value);
                }

                string jsonString = JsonConvert.SerializeObject(dictionary);
                Singleton<Vdb>.GetInstance().Set(Vdb.StringKey.AppControlReplyData, jsonString);
                FSLogger.Debug("ExtraData: [" + jsonString + "]");
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
            }
        }

        /// <summary>
        /// When IsEdenProfile is set, a target other than this package or the multiscreen id is
        /// marked as requested by "user".
        /// </summary>
        private static void AddExtraData(ref AppControl appControl)
        {
            try
            {
                FSLogger.Debug("AddExtraData");
                if (FSSystemProperty.IsEdenProfile)
                {
                    if (appControl.ApplicationId != DB.PACKAGE_NAME && appControl.ApplicationId != "com.quavilor.tv.multiscreen")
                    {
                        appControl.ExtraData.Add("__K_EX_LAUNCH_REQUESTOR", "user");
                    }
                }

                // Entry is the ID of the focused component's grandparent. With no focused
                // component, nothing more is added. An exception is logged and the request is
                // still sent with the keys already added.
                Component component = Singleton<ComponentObserver>.GetInstance().LastFocusedComponent();
                if (component == null)
                {
                    return;
                }

                string entryPoint = component.Parent.Parent.ID;
                if (!string.IsNullOrEmpty(entryPoint))
                {
                    FSLogger.Debug("Entry:" + entryPoint);
                    appControl.ExtraData.Add("Entry", entryPoint);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private static void LaunchByAppControl(AppControl appControl, AppControlReplyCallback appControlReplyCallback = null)
        {
            try
            {
                // Rejected and permission-denied launches are only logged and return normally, so
                // callers cannot tell them apart from success. Other exceptions, including
                // not-found, reach the caller's catch.
                AppControl.SendLaunchRequest(appControl, appControlReplyCallback);
            }
            catch (LaunchRejectedException ex)
            {
                FSLogger.Info("Launch rejected will be launched by AppControl!: " + ex.Message);
            }
            catch (PermissionDeniedException ex)
            {
                FSLogger.Info("AppControl permission denied: " + ex.Message);
            }
            catch (AppNotFoundException ex)
            {
                FSLogger.Info("AppControl AppNotFoundException: " + ex.Message);
                // Rethrown so callers' catch blocks run their fallback, such as opening the
                // install page.
                throw;
            }
        }
    }
}
