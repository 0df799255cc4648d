/*
 * Looks up the current app's ID, name and version only when first needed. The ID comes from the
 * platform's application info. Name and version come from a JSON array file in the app's shared
 * resource directory, whose file name is given by an application metadata entry. Each property
 * getter starts a load when its backing field is still null, and one load fills every field it
 * can.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.Applications;

namespace Tizen.Uix.Bixby
{
    internal class BixbyInfo
    {
        /// <summary>
        /// Null means "not loaded yet". A getter that finds null calls LoadBixbyInfo, so a field
        /// that is still null after a load makes every later read of it load again.
        /// </summary>
        private static string appId = null;
        private static string appName = null;
        private static string appVersion = null;

        internal static string AppId
        {
            get
            {
                if (appId == null)
                {
                    LoadBixbyInfo();
                }

                return appId;
            }
        }

        internal static string AppName
        {
            get
            {
                if (appName == null)
                {
                    LoadBixbyInfo();
                }

                return appName;
            }
        }

        internal static string AppVersion
        {
            get
            {
                if (appVersion == null)
                {
                    LoadBixbyInfo();
                }

                return appVersion;
            }
        }

        /// <summary>
        /// One entry of the JSON array. Any of its keys may be absent, which leaves the matching
        /// property null.
        /// </summary>
        internal class BixbyInfoData
        {
            public string AppId
            {
                get;
                set;
            }

            public string AppName
            {
                get;
                set;
            }

            public string AppVersion
            {
                get;
                set;
            }
        }

        private static void LoadBixbyInfo()
        {
            try
            {
                ApplicationInfo appInfo = Application.Current.ApplicationInfo;

                // This is set before the lookup loop, so the AppId getter used there finds a value
                // and does not call this method again.
                appId = appInfo.ApplicationId;

                string bixbyInfoFileName = appInfo.Metadata["http://developer.quavilor.com/tizen/metadata/support-bixby"];

                // Path.GetFileName drops any directory part of the metadata value, so the file is
                // always looked for directly under the shared resource path. For example,
                // "res/info.json" becomes SharedResourcePath + "info.json".
                string bixbyInfoFilePath = appInfo.SharedResourcePath + Path.GetFileName(bixbyInfoFileName);
                Log.Info(Configuration.LogTag, "Bixby Info Path : " + bixbyInfoFilePath);

                string jsonString = File.ReadAllText(bixbyInfoFilePath);
                Log.Info(Configuration.LogTag, "json convert start");

                List<BixbyInfoData> _bixbyInfo = new List<BixbyInfoData>();
                JArray bixbyinfo = JArray.Parse(jsonString);
                int size = bixbyinfo.Count;
                Log.Info(Configuration.LogTag, "array size = " + size);

                for (int i=0; i<size; i++)
                {
                    BixbyInfoData data = new BixbyInfoData();

                    // Keys missing from an entry are skipped here rather than stored. The ID key
                    // is spelled "appID", with a capital D.
                    if(bixbyinfo[i]["appName"] != null)
                    {
                        data.AppName = bixbyinfo[i]["appName"].ToString();
                    }

                    if(bixbyinfo[i]["appID"] != null)
                    {
                        data.AppId = bixbyinfo[i]["appID"].ToString();
                    }

                    if(bixbyinfo[i]["appVersion"] != null)
                    {
                        data.AppVersion = bixbyinfo[i]["appVersion"].ToString();
                    }

                    _bixbyInfo.Add(data);
                }

                Log.Info(Configuration.LogTag, "json convert end");


                if (_bixbyInfo == null)
                {
                    Log.Error(Configuration.LogTag, "Failed to parse bixby info json file : result is null");
                    return;
                }

                // The first entry whose ID equals this app's ID wins, and later entries with the
                // same ID are ignored. If no entry matches, name and version stay null.
                foreach (BixbyInfoData info in _bixbyInfo)
                {
                    if (info.AppId == AppId)
                    {
                        appName = info.AppName;
                        appVersion = info.AppVersion;
                        Log.Info(Configuration.LogTag, "appName : " + appName);
                        Log.Info(Configuration.LogTag, "appVersion : " + appVersion);
                        break;
                    }
                }
            }
            catch (System.Exception e)
            {
                // An exception anywhere in the load is only logged. Fields assigned before it was
                // thrown, such as appId, keep their values.
                Log.Error(Configuration.LogTag, "Failed to read bixby info json file : " + e.Message);
            }
        }
    }
}
