/*
 * Static helpers that ask the Tizen application manager about another application's state.
 * IsForeground keeps a cached recent-applications list and the last id found in the foreground.
 * Both are judged against a timestamp that every IsForeground call renews. It asks
 * ApplicationRunningContext for the live state only when the cache cannot answer. IsRunning and
 * IsInstalled make a direct call each time inside a CheckDeadlock scope and turn every exception
 * into false.
 */
using System;
using Tizen.Applications;
using System.Collections.Generic;
using System.Linq;

namespace Tizen.TV.Service.CoBA.Common
{
    public sealed class CommonApp
    {
        /// <summary>
        /// Id last seen in the foreground; an empty string means there is no cached answer.
        /// </summary>
        private static string foregroundApp = "";
        /// <summary>
        /// Time of the last IsForeground call in FSLogger.CurrentTime units; 100000 of these units
        /// form the cache window.
        /// </summary>
        private static long checkTime = 0L;
        private static IEnumerable<RecentApplicationInfo> recentApplicationsInfo = null;
        /// <summary>
        /// Guards recentApplicationsInfo, which a refresh replaces and a lookup enumerates.
        /// </summary>
        private static object autolock = new object();

        public static bool IsForeground(string appId)
        {
            bool ret = _IsForeground(appId);
            // Stamped after the check. Calls arriving less than 100000 apart therefore never reach
            // the refresh or cache-clearing paths.
            checkTime = FSLogger.CurrentTime();
            return ret;
        }

        private static bool _IsForeground(string appId)
        {
            // Refreshes the recent list only when the last call is older than the window. The
            // local checkTime in this using block is the timing scope, not the static timestamp.
            if (FSLogger.CurrentTime() - checkTime > 100000)
            {
                using (var checkTime = new CheckTime("GetRecentApplication"))
                {
                    lock (autolock)
                    {
                        try
                        {
                            recentApplicationsInfo = ApplicationManager.GetRecentApplications();
                            if (recentApplicationsInfo == null)
                            {
                                FSLogger.Debug("GetRecentApplications is null");
                                // A null list answers false at once; IsForeground still stamps the
                                // time afterwards.
                                return false;
                            }

                            foreach (RecentApplicationInfo info in recentApplicationsInfo)
                            {
                                FSLogger.Debug("   Check Foreground : " + info.ApplicationId);
                            }
                        }
                        catch (Exception ex)
                        {
                            FSLogger.Error(ex);
                        }
                    }
                }
            }

            // Within the window, a cached foreground id answers without any system call, so every
            // other appId gets false from the cache alone. Outside the window, the cached id is
            // cleared.
            if (FSLogger.CurrentTime() - checkTime < 100000)
            {
                if (string.IsNullOrEmpty(foregroundApp) == false)
                {
                    bool bRet = foregroundApp.Equals(appId);
                    FSLogger.Debug(string.Format(" IsForeground App:{0}, currentApp:{1}, ret:{2}", foregroundApp, appId, bRet));
                    return bRet;
                }
            }
            else
            {
                foregroundApp = "";
            }

            lock (autolock)
            {
                // An app missing from the recent list is reported as not in the foreground,
                // without querying its context.
                RecentApplicationInfo recentApp = recentApplicationsInfo?.FirstOrDefault(data => data.ApplicationId.Equals(appId));
                if (recentApp == null)
                {
                    FSLogger.Debug(" App /" + appId + "/ is not found in RecentApp");
                    return false;
                }
            }

            try
            {
                using (var checkTime = new CheckTime("IsForeground", true))
                {
                    using (var ctx = new ApplicationRunningContext(appId))
                    {
                        FSLogger.Debug(string.Format("##IsForeground : {0} {1}", appId, ctx.State));
                        if (ctx.State == ApplicationRunningContext.AppState.Foreground)
                        {
                            // Only a foreground result is cached. Reaching here means
                            // foregroundApp was empty, and a background or failed result leaves it
                            // empty.
                            foregroundApp = appId;
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception from building or reading the context yields false, logged at debug
                // level.
                FSLogger.Debug("##IsForeground : " + appId + " is not running : " + ex.Message);

            }
            return false;
        }

        public static bool IsRunning(string appId)
        {
            try
            {
                using (var checkDeadlock = new CheckDeadlock("IsRunning"))
                {
                    FSLogger.Debug("appId: " + appId);
                    if (ApplicationManager.IsRunning(appId))
                    {
                        FSLogger.Debug("[" + appId + "] is already running!");
                        return true;
                    }
                }
            }
            catch (ArgumentException ae)
            {
                FSLogger.Debug("ArgumentException: " + ae);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }

        public static bool IsInstalled(string appId)
        {
            bool ret = false;
            try
            {
                using (var checkDeadlock = new CheckDeadlock("IsInstalled"))
                {
                    var applicationInfo = ApplicationManager.GetInstalledApplication(appId);
                    // Installed means the manager returned application info. Null or an exception
                    // gives false, and the outcome is logged either way.
                    if (applicationInfo != null)
                    {
                        ret = true;
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Error(string.Format("Exception: {0}", e));
            }
            FSLogger.Info(string.Format("  [{0}] - Installed:{1}", appId, ret));
            return ret;
        }
    }
}
