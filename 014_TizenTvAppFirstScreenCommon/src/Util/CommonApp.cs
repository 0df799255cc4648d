/*
 * Answers three yes/no questions about another application given its app id: whether it is in the
 * foreground, whether it is running, and whether it is installed. Each method catches the platform
 * exceptions, logs them and reports false, so callers get a plain bool and never an exception from
 * these calls.
 */
using System;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.System.Framework;
using Tizen.TV.Logger;
using Tizen.TV.System.Information;

namespace Tizen.Tv.App.FirstScreen.Common.Util
{
    public sealed class CommonApp
    {
        public static bool IsForeground(string appId)
        {
            try
            {
                // The using block disposes the running context on every path, including the early
                // return of true.
                using (var appContext = new ApplicationRunningContext(appId))
                {
                    Logger.Debug(string.Format("##IsForeground : {0} {1}",appId, appContext.State));
                    if (appContext.State == ApplicationRunningContext.AppState.Foreground)
                    {
                        return true;
                    }
                }
            }
            catch (Exception e)// not foreground
            {
                // Any exception from creating or querying the context is treated as not foreground
                // and ends in false.
                Logger.Debug("##IsForeground : " + appId + " is not running : " + e.Message);
            }

            return false;
        }

        public static bool IsRunning(string appId)
        {
            try
            {
                Logger.Debug("appId: " + appId);
                if (ApplicationManager.IsRunning(appId))
                {
                    Logger.Debug("[" + appId + "] is already running!");
                    return true;
                }
            }
            catch (ArgumentException e)
            {
                // An ArgumentException is logged only at debug level and any other exception goes
                // to the exception log; both paths then return false.
                Logger.Debug("ArgumentException: " + e);
            }
            catch (Exception e)
            {
                Logger.Exception(e);
            }

            return false;
        }

        public static bool IsInstalled(string appId)
        {
            bool installed = false;
            try {
                ApplicationInfo appInfo = ApplicationManager.GetInstalledApplication(appId);
                if (appInfo != null) {
                    installed = true;
                }
            }
            catch (Exception e) {
                Logger.Error(String.Format("Exception: {0}", e));
            }
            finally {
                // The finally block logs the outcome on both the success and the exception path; a
                // null info result leaves installed false.
                Logger.Info(string.Format("  [{0}] - Installed:{1}", appId, installed));
            }
            return installed;
        }
    }
}
