/*
 * Public launch entry points. They gate a launch behind network, disclaimer, DRM or setup checks
 * and build an AppControl from an app id, operation, URL or stored id. They then hand it to
 * AddExtraData and LaunchByAppControl, or to the LaunchPreview chain. Generic launches pass the
 * default reply callback, so replies are recorded in Vdb. Preview methods first turn an action URL
 * or content id into a payload string whose format depends on the target. Most launch failures are
 * logged rather than thrown, so callers get no failure signal.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.TV.DownloadableApplications;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    using AppMessage = Tizen.TV.Service.CoBA.Core.Util.Message;

    public sealed partial class AppLauncher
    {
        /// <summary>
        /// A single static delegate, passed by the short overloads, routes replies to
        /// DelegateAppControlReplyCallback.
        /// </summary>
        private static AppControlReplyCallback replyCallback = new AppControlReplyCallback(DelegateAppControlReplyCallback);

        public static void LaunchApp(string appName, Dictionary<string, string> payLoad = null, bool preloading = false)
        {
            LaunchApp(appName, payLoad, preloading, replyCallback);
        }

        /// <summary>
        /// The checks run in order, and the first whose Show returns true stops the launch; the DRM
        /// check applies only to the fixed store id. appName is sent as an operation when
        /// AppOperation accepts it, otherwise as an application id.
        /// </summary>
        public static void LaunchApp(string appName, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback)
        {
            FSLogger.Debug("LaunchApp: " + appName);

            if (AppMessage.Show(AppMessage.Type.NetworkDisable, appName, false))
            {
                FSLogger.Debug("NetworkDisable return");
                return;
            }

            if (AppMessage.Show(AppMessage.Type.DisclaimerWarning, appName, false))
            {
                FSLogger.Debug("DisclaimerWarning return");
                return;
            }

            if (appName == "com.quavilor.tv.store" && AppMessage.Show(AppMessage.Type.DrmWarning, null, false))
            {
                FSLogger.Debug("DrmWarning return");
                return;
            }

            AppControl appControl = new AppControl();
            try
            {
                if (Tizen.TV.Application.AppOperation.IsValidOperation(appName))
                {
                    appControl.Operation = appName;
                }
                else
                {
                    appControl.ApplicationId = appName;
                }

                if (payLoad != null)
                {
                    foreach (KeyValuePair<string, string> item in payLoad)
                    {
                        FSLogger.Debug("Extra Data key: " + item.Key + " data: " + item.Value);
                        appControl.ExtraData.Add(item.Key, item.Value);
                    }
                }

                AddExtraData(ref appControl);
                LaunchByAppControl(appControl, appControlReplyCallback);
                // Also logged after rejected or permission-denied launches, since
                // LaunchByAppControl returns normally for those.
                FSLogger.Debug(appName + " launched!");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public static void LaunchAppOperation(string operation, Dictionary<string, string> payLoad = null, bool preloading = false)
        {
            LaunchAppOperation(operation, payLoad, preloading, replyCallback);
        }

        /// <summary>
        /// Like LaunchApp, but with no message checks, and the string is always sent as the
        /// operation.
        /// </summary>
        public static void LaunchAppOperation(string operation, Dictionary<string, string> payLoad, bool preloading, AppControlReplyCallback appControlReplyCallback)
        {
            FSLogger.Debug("LaunchApp: " + operation);

            AppControl appControl = new AppControl();
            try
            {
                appControl.Operation = operation;

                if (payLoad != null)
                {
                    foreach (KeyValuePair<string, string> item in payLoad)
                    {
                        FSLogger.Debug("Extra Data key: " + item.Key + " data: " + item.Value);
                        appControl.ExtraData.Add(item.Key, item.Value);
                    }
                }

                AddExtraData(ref appControl);
                LaunchByAppControl(appControl, appControlReplyCallback);
                FSLogger.Debug(operation + " launched!");
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Only the network check gates this launch. No reply callback is passed, so replies are
        /// not recorded in Vdb.
        /// </summary>
        public static void LaunchWebBrowser(string url)
        {
            if (AppMessage.Show(AppMessage.Type.NetworkDisable, "org.tizen.browser", false))
            {
                return;
            }

            FSLogger.Debug("url: " + url);

            try
            {
                AppControl appControl = new AppControl();
                appControl.ApplicationId = "org.tizen.browser";
                appControl.Uri = url;
                appControl.ExtraData.Add("BookmarkLaunch", "true");
                appControl.ExtraData.Add("SignalUseType", "No");
                appControl.ExtraData.Add("__K_SPLASH_SCREEN", "LA_UI_DEFAULT");
                appControl.ExtraData.Add("__K_RELOCATE_BELOW", DB.PACKAGE_NAME);
                AddExtraData(ref appControl);
                LaunchByAppControl(appControl, null);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// A useMode of 0 runs the setup disclaimer and then the DRM warning; any other value runs
        /// only the CIS block check. A true result from any check stops the launch.
        /// </summary>
        public static void LaunchDownloadApps(string storedId)
        {
            int useMode;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.UseMode, out useMode);
            FSLogger.Debug($"useMode :{useMode}");

            if (useMode == 0)
            {
                if (Singleton<Disclaimer>.GetInstance().Launch(Disclaimer.LaunchType.SmartHubSetup, null, null, null))
                {
                    return;
                }

                if (AppMessage.Show(AppMessage.Type.DrmWarning, null, false))
                {
                    return;
                }
            }
            else
            {
                if (Singleton<Disclaimer>.GetInstance().ShowCISBlock())
                {
                    return;
                }
            }

            try
            {
                using (new CheckDeadlock("LaunchDownloadApps"))
                {
                    AppDB db = new AppDB();
                    FSLogger.Debug("storedId [" + storedId + "]");
                    string appId = db.GetAppId(storedId);
                    FSLogger.Debug("storedId: " + storedId + "/appId: " + appId);

                    AppLaunch launcher = new AppLaunch();
                    AppControl appControl = new AppControl();
                    appControl.ExtraData.Add("CallerId", DB.PACKAGE_NAME);
                    // ApplicationId is still unset here, so when IsEdenProfile is set,
                    // AddExtraData always adds the user requestor key.
                    AddExtraData(ref appControl);
                    appControl.ApplicationId = appId;
                    launcher.SendLaunchRequest(appControl);
                }
            }
            catch (DownLoadableAppException e)
            {
                // Goes straight to the install page, skipping the AppControl stage that
                // LaunchPreview uses.
                FSLogger.Error(e);
                LaunchIntallApp(storedId);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// actionUrl must not be null. Quotes are escaped and the value is wrapped as a JSON
        /// string: a"b gives {"values":"a\"b"}. This skips the AppLaunch stage and passes the
        /// command along.
        /// </summary>
        public static void LaunchCommand(string storedId, string actionUrl, string command)
        {
            FSLogger.Debug("storedId: " + storedId);
            FSLogger.Debug("actionUrl: " + actionUrl);

            string escapedUrl = actionUrl.Replace("\"", "\\\"");
            string payLoad = "{\"values\":\"" + escapedUrl + "\"}";
            LaunchPreviewViaAppControl(storedId, payLoad, command);
        }

        /// <summary>
        /// A null or empty actionUrl is logged but still launched with {"values":""}.
        /// </summary>
        public static void LaunchCommonPreview(string storedId, string actionUrl)
        {
            FSLogger.Debug("storedId: " + storedId);
            FSLogger.Debug("actionUrl: " + actionUrl);

            string escapedUrl = "";
            if (string.IsNullOrEmpty(actionUrl))
            {
                FSLogger.Error("actionUrl is empty for " + storedId);
            }
            else
            {
                escapedUrl = actionUrl.Replace("\"", "\\\"");
            }

            string payLoad = "{\"values\":\"" + escapedUrl + "\"}";
            LaunchPreview(storedId, payLoad, null);
        }

        public static void LaunchYoutubePreview(string storedId, string actionUrl)
        {
            FSLogger.Debug("storedId: " + storedId);
            FSLogger.Debug("actionUrl: " + actionUrl);

            string prefix;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.YoutubePreviewPrefix, out prefix);
            string suffix = actionUrl;

            ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication("9Ur5IzDKqV");
            // constant is null when that app's metadata lacks the key, and string concatenation
            // then treats it as empty.
            string constant = null;
            appInfo?.Metadata.TryGetValue("http://quavilor.com/tv/metadata/launch_social_v.link", out constant);

            // The text between the first and second "v=" is used: "watch?v=abc" splits to
            // ["watch?","abc"] and gives abc. Because empty entries are dropped, "v=abc" yields
            // only ["abc"], so the whole actionUrl is appended. A null actionUrl throws here, and
            // nothing here catches it.
            string[] separator = new string[] { "v=" };
            string[] parts = suffix.Split(separator, StringSplitOptions.RemoveEmptyEntries);

            string payLoad;
            if (parts.Length >= 2)
            {
                payLoad = prefix + constant + parts[1];
            }
            else
            {
                payLoad = prefix + constant + actionUrl;
            }

            FSLogger.Debug("prefix: " + prefix);
            FSLogger.Debug("suffix: " + suffix);
            FSLogger.Debug("constant: " + constant);
            LaunchPreview(storedId, payLoad, null);
        }

        public static void LaunchAmazonePreview(string storedId, string actionUrl)
        {
            FSLogger.Debug("storedId: " + storedId);
            FSLogger.Debug("actionUrl: " + actionUrl);
            // actionUrl is passed unchanged as the payload.
            LaunchPreview(storedId, actionUrl, null);
        }

        public static void LaunchNetflixPreview(string storedId, string actionUrl, string callerId)
        {
            FSLogger.Debug("storedId: " + storedId);
            FSLogger.Debug("actionUrl: " + actionUrl);

            string payLoad = "action_play_url&" + actionUrl;
            // A null or empty callerId becomes this package's name inside LaunchPreview.
            LaunchPreview(storedId, payLoad, callerId);
        }

        public static void LaunchContentPreview(string storedId, string contentId)
        {
            FSLogger.Debug("contentId: " + contentId);

            // contentId is inserted unquoted, so it must already be JSON: 42 gives { "values":42}.
            // The lookups below are not in a try, so their exceptions reach the caller.
            string payLoad = "{ \"values\":" + contentId + "}";
            AppDB db = new AppDB();
            string appId = db.GetAppId(storedId);
            FSLogger.Debug("storedId: " + storedId + " /appId: " + appId);

            ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appId);
            string compareStr = null;
            if (appInfo != null)
            {
                appInfo.Metadata.TryGetValue("http://quavilor.com/tv/metadata/launch_social_v.link", out compareStr);
            }
            FSLogger.Debug("medatData: " + compareStr);
            // The template's placeholder is replaced, and the result becomes the payload only if
            // it then contains contentId: "id=%% CONTENT_ID %%" with 42 gives id=42. An empty
            // contentId accepts any non-null template.
            compareStr = compareStr?.Replace("%% CONTENT_ID %%", contentId);
            FSLogger.Debug("compareStr: " + compareStr);

            if (compareStr != null && compareStr.Contains(contentId))
            {
                payLoad = compareStr;
            }

            LaunchPreview(storedId, payLoad, null);
        }
    }
}
