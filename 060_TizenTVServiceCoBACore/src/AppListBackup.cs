/*
 * Collects per-app preview fields into a list and submits it as one JSON payload to the Bnr backup
 * service. A caller clears the list with Init, adds store ids with AddApp, and then calls Backup.
 * Each added entry reads its contentId, title and icon fields from PreviewManager when it is
 * constructed. Backup acts only when the WIZARD_MODE config reads "OFF". It serializes the whole
 * BackupAppList on a worker task and skips the request when the JSON matches the last payload that
 * Bnr accepted.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Bnr;
using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core
{
    using Bnr = Tizen.TV.Service.Bnr.Bnr;

    internal class BackupAppList
    {
        /// <summary>
        /// Json.NET serializes public fields by default, so this list appears as the "apps" array,
        /// and each entry's public string fields become its JSON properties.
        /// </summary>
        public List<Apps> apps = new List<Apps>();

        public class Apps
        {
            public string store_id;
            public string contentId;
            public string focused_icon;
            public string unfocused_icon;
            public string title;
            /// <summary>
            /// Being private, this reader is left out of the serialized payload under Json.NET's
            /// default settings.
            /// </summary>
            private PreviewManager pm = new PreviewManager();

            public Apps(string _store_id)
            {
                this.store_id = _store_id;
                pm.Get(store_id, "contentId", ref contentId);
                // Only contentId gets a fallback. A null or empty value becomes "LAUNCHER_APPS2",
                // while title and the icons may stay null in the JSON.
                if(string.IsNullOrEmpty(contentId))
                {
                    contentId = "LAUNCHER_APPS2";
                }
                pm.Get(store_id, "title", ref title);
                pm.Get(store_id, "focused_icon", ref focused_icon);
                pm.Get(store_id, "unfocused_icon", ref unfocused_icon);
            }
        }
    }
    internal class CloudAppList : Singleton<CloudAppList>
    {
        private BackupAppList backupAppList;
        public readonly string OOBE_FIRSTSCREEN_ID = "<OOBE_FIRSTSCREEN_APP_ID>";
        /// <summary>
        /// Holds the last JSON that Bnr.Backup accepted. It starts empty, and a serialized object
        /// is never an empty string, so the first Backup call always sends a request.
        /// </summary>
        private string currentJsonSchema = "";

        public CloudAppList()
        {
            FSLogger.Debug("CloudAppList");
            backupAppList = new BackupAppList();
        }

        ~CloudAppList()
        {
            FSLogger.Debug("~CloudAppList");
        }
        internal void Init()
        {
            backupAppList.apps.Clear();
        }
        internal void AddApp(string storeId)
        {
            FSLogger.Debug("AddApp : " + storeId);
            backupAppList.apps.Add(new BackupAppList.Apps(storeId));
        }

        internal void Backup()
        {
            string wizardMode;
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.WIZARD_MODE, out wizardMode);
            FSLogger.Debug("wizardMode:" + wizardMode);
            // Any other value, including null, ends the call without sending a backup.
            if (wizardMode != "OFF")
                return;

            Task.Run(() =>
            {
                FSLogger.Debug(String.Format("Backup :{0}" ,backupAppList.apps.Count));
                string jsonData = JsonConvert.SerializeObject(backupAppList);
                FSLogger.Debug("CloudAppList : " + jsonData);

                // An unchanged payload is not sent again. For example, two Backup calls with the
                // same three store ids and unchanged preview data produce equal JSON, so the
                // second call stops here.
                if (jsonData.Equals(currentJsonSchema))
                {
                    FSLogger.Debug("This schema is same.");
                    return;
                }
                try
                {
                    Bnr.Initialize(OOBE_FIRSTSCREEN_ID, "OOBEFirstScreen");
                    Bnr.ErrorCode requestResult = Bnr.ErrorCode.None;
                    requestResult = Bnr.Backup(OOBE_FIRSTSCREEN_ID, jsonData, null);

                    if (requestResult == Bnr.ErrorCode.None)
                    {
                        FSLogger.Debug("Backup requested successfully");
                        // The payload is recorded only on success, so after a failed request the
                        // same data is sent again on the next Backup call.
                        currentJsonSchema = jsonData;
                    }
                    else
                        FSLogger.Debug("bnr backup error :" + requestResult);
                    // Each request is wrapped in its own Initialize/Finalize pair for the same id.
                    Bnr.Finalize(OOBE_FIRSTSCREEN_ID);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            });
        }
    }
}
