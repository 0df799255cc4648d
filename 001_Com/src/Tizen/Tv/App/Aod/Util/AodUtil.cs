/*
 * Static helpers shared by the AOD app. They read and update the AOD state JSON held in config,
 * check setup-wizard and OS-upgrade conditions, broadcast lifecycle status through the service
 * manager, query application state and register components. LastFocusId and GetAodStatusJson both
 * parse the AodState config string. UpdateJson edits a parsed object in place and reports whether
 * it changed. The OS-upgrade flag is a file under DB.PATH_DATA that IsOSUpgrading reads and
 * InitFlag deletes.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Manager;
using Tizen.Applications;
using Com.Quavilor.TV.Aod;
using DirectoryInfo = System.IO.DirectoryInfo;

namespace Tizen.Tv.App.Aod.Util
{
    public class AodUtil
    {
        public enum AOD_STATUS
        {
            None,

            BeforeShow,

            Resume,

            BeforeHide,

            Pause
        }

        private const string PORTLAND = "com.quavilor.tv.aod";
        public const string VCONF_CURRENT_FULLSCREEN_APPID = "memory/appfw/current_fullscreen_appid";
        public const string VCONF_MOBILE_KEY_LIST = "db/org.tizen.bleapp/added_mobile_keylist";

        public const string COMMAND_SHOW_NOTIFICATION = "show_notification";
        public const string COMMAND_APP_EVENT_DIMSTATE = "app_event_dimstate";
        public const string COMMAND_APP_EVENT_AMBIENT_SCREEN_STATE = "app_event_ambient_screen_state";

        public const string OSUpgradeFlag = ".mig_osupgrading";

        /// <summary>
        /// Returns true when the key was added or its value changed, and false when the stored
        /// value's string form already equals value. Example: {"a":"1"} with key "a" and value "1"
        /// returns false and leaves json untouched, while value "2" replaces it and returns true.
        /// Stored non-strings are compared through ToString, so a number 1 matches "1".
        /// </summary>
        public static bool UpdateJson(ref JObject json, string key, string value)
        {
            if (json[key] == null)
            {
                json.Add(key, value);
                return true;
            }
            else
            {
                if (json[key].ToString() != value)
                {
                    json[key] = value;
                    return true;
                }

                return false;
            }
        }

        public static bool IsOOBERunning()
        {
            int oobe = 0;
            // Only a NeedSetupWizardCheck value of exactly 1 counts as the setup wizard running.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.NeedSetupWizardCheck, out oobe);
            FSLogger.Info(string.Format("Need Setup Wizard:{0}", oobe));

            return oobe == 1;
        }

        public static bool IsOSUpgrading()
        {
            if (File.Exists(DB.PATH_DATA + OSUpgradeFlag))
            {
                FSLogger.Error("OSUpgradeFlag exist");
                return true;
            }

            return false;
        }

        public static void InitFlag()
        {
            // Deleting only when the file exists makes repeated calls harmless; IsOSUpgrading
            // returns false afterwards.
            if (File.Exists(DB.PATH_DATA + OSUpgradeFlag))
            {
                File.Delete(DB.PATH_DATA + OSUpgradeFlag);
                FSLogger.Info("OSUpgradeFlag deleted");
            }
        }

        /// <summary>
        /// Empties path but keeps the directory itself, deleting files first and then each
        /// subdirectory recursively. The first failure, such as a missing path or a locked file, is
        /// logged and stops the remaining deletions.
        /// </summary>
        public static void DeleteAllFiles(string path, bool forceDeleteAll)
        {
            try
            {

                FSLogger.Info(string.Format("DeleteAllFiles {0} {1}", path, forceDeleteAll));

                DirectoryInfo dir = new DirectoryInfo(path);

                foreach (FileInfo file in dir.GetFiles())
                {
                    FSLogger.Info("Delete " + file.FullName);
                    file.Delete();
                }

                foreach (DirectoryInfo subDir in dir.GetDirectories())
                {
                    FSLogger.Info("Delete " + subDir.FullName);
                    subDir.Delete(true);
                }
            }
            catch (global::System.Exception e)
            {
                FSLogger.Error("Can't delete file or directory. " + e.Message);
            }
        }

        public static bool IgnoredState(string appid)
        {
            FSLogger.Debug(string.Format("Deviced.DevicePowerGetState(): {0}", Deviced.DevicePowerGetState()));

            // The empty string and the literal "appid" are treated as invalid, while a null appid
            // passes as not ignored. The device power state is only logged.
            if (appid == string.Empty || appid == "appid")
            {
                FSLogger.Error("invalud app id");

                return true;
            }

            return false;
        }

        public static void AodStatusBroadcast(AOD_STATUS status)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();

            // None has no case, so its broadcast carries an empty dictionary; the "aod_status"
            // service is invoked for every status.
            switch (status)
            {
                case AOD_STATUS.BeforeShow:
                    values.Add("status", "beforeshow");
                    break;

                case AOD_STATUS.Resume:
                    values.Add("status", "resume");
                    break;

                case AOD_STATUS.BeforeHide:
                    values.Add("status", "beforehide");
                    break;

                case AOD_STATUS.Pause:
                    values.Add("status", "pause");
                    break;
            }

			FSLogger.Debug(string.Format("{0} InvokeService !!!!", status));
            Singleton<ServiceManager>.GetInstance().InvokeService("aod_status", values);
        }

        public static bool IsForeground(string appId)
        {
            try
            {
                // Only the Foreground state yields true. Any exception from creating the context
                // or reading its state is caught, logged and yields false.
                using (new CheckTime("IsForeground", true))
                {
                    using (ApplicationRunningContext context = new ApplicationRunningContext(appId))
                    {
                        FSLogger.Debug(String.Format("##IsForeground : {0} {1}", appId, context.State));
                        if (context.State == ApplicationRunningContext.AppState.Foreground)
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                FSLogger.Debug("##IsForeground : " + appId + " is not running : " + e.Message);
            }

            return false;
        }

        public static bool IsLandScapeBootReason(PowerWakeupReason bootReason)
        {
            // PowerKey, Lcd and RcuKey return true; every other wakeup reason returns false.
            switch(bootReason)
            {
                case PowerWakeupReason.PowerKey :
                case PowerWakeupReason.Lcd:
                case PowerWakeupReason.RcuKey:
                    FSLogger.Debug(String.Format("{0} is landscape booting reason", bootReason));
                    return true;
            }
            FSLogger.Debug(String.Format("{0} is not landscape booting reason", bootReason));
            return false;
        }

        public static string LastFocusId()
        {
            string aodStatus;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AodState, out aodStatus);
            FSLogger.Debug("aodStatus: " + aodStatus);

            // "s/clock" is returned when the config is empty or has no lastFocus. Example:
            // {"lastFocus":"s/photo"} returns "s/photo". Invalid JSON, or JSON that is not an
            // object, makes JObject.Parse throw to the caller.
            string lastFocusId = "s/clock";

            if (!string.IsNullOrEmpty(aodStatus))
            {
                JObject json = JObject.Parse(aodStatus);
                if (json != null && json["lastFocus"] != null)
                {
                    lastFocusId = json["lastFocus"].ToString();
                }
            }

            FSLogger.Debug("LastFocusId: " + lastFocusId);
            return lastFocusId;
        }

        public static void BuildConfiguration()
        {
            FSLogger.Debug("BuildConfiguration !!!!");

            // The first three entries register with CREATE_TYPE.SINGLETON and "s/autobluetooth"
            // with INDEPENDENT. Each is given an Alloc delegate rather than an instance.
            ComponentManager manager = Singleton<ComponentManager>.GetInstance();
            manager.AddComponent(AodFirstScreen.CLASS_ID, new DelegateFork(AodFirstScreen.Alloc), ComponentManager.CREATE_TYPE.SINGLETON);
            manager.AddComponent(ComponentSystemLayerBase.CLASS_ID, new DelegateFork(AodSystemLayer.Alloc), ComponentManager.CREATE_TYPE.SINGLETON);
            manager.AddComponent(AodAppLayer.CLASS_ID, new DelegateFork(AodAppLayer.Alloc), ComponentManager.CREATE_TYPE.SINGLETON);
            manager.AddComponent("s/autobluetooth", new DelegateFork(CompAutoBluetooth.Alloc), ComponentManager.CREATE_TYPE.INDEPENDENT);
        }

        /// <summary>
        /// Hands back an empty JObject when the config string is empty, so callers get a non-null
        /// object; malformed config makes JObject.Parse throw to the caller.
        /// </summary>
        public static void GetAodStatusJson(out JObject json)
        {
            string strConfig;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AodState, out strConfig);
            json = null;
            if (!string.IsNullOrEmpty(strConfig))
            {
                json = JObject.Parse(strConfig);
            }

            if (json == null)
            {
                json = new JObject();
            }

            FSLogger.Debug(string.Format("json:{0}", json));
        }

        /// <summary>
        /// Environment.TickCount is milliseconds since system start as an int, so it wraps to
        /// negative after about 24.9 days of uptime.
        /// </summary>
        public static int GetTickCount()
        {
            return Environment.TickCount;
        }
    }
}
