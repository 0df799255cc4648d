/*
 * Handles clock app requests that arrive as a service command. The JSON message is parsed, and its
 * content info and raw text are stored per store id in DataManager. The app is then either run
 * straight away or installed first. Once it is present, either directly or after the installer
 * reports Completed for that id, AddApp queues it and rebuilds the children if its preview
 * component is missing. UpdateApp then focuses that preview and replies through the saved
 * callback. Content info and preview image paths go out on the per-store update-content-info
 * command, either at once when its service is ready or later from OnServiceReady. The constructor
 * registers the command, the installer listener and the HTTP handler, and OnExit removes them.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Components.Clock
{
    /// <summary>
    /// CompClock
    /// </summary>
    public class CompClock : Component, IHandleService, FSPackageInstaller.IListener, IServiceReady
    {
        /// <summary>
        /// CLASS_ID
        /// </summary>
        public static readonly string CLASS_ID = "s/clock";

        /// <summary>
        /// Store id whose update-content-app command this component registers for. It becomes part
        /// of the command id built by CommandID.
        /// </summary>
        private static readonly string STORE_ID = "3201901017676";
        /// <summary>
        /// Descriptive text handed to RegisterCommand with the command id. It names the key the
        /// incoming values are expected to carry.
        /// </summary>
        private static readonly string SERVICE_CMD_DOXYGEN = "key:SendMessage, Value: json from mobile";
        /// <summary>
        /// Key from which OnCommand reads the incoming JSON message. UpdateApp also uses it to echo
        /// the stored message back in its reply.
        /// </summary>
        private static readonly string SEND_MESSAGE = "SendMessage";
        /// <summary>
        /// Key of the reply entry that holds the JSON with current_app_id and stat.
        /// </summary>
        private static readonly string RESPONSE = "Response";

        /// <summary>
        /// Joins command and store id with a colon, so store id A1 gives "&lt;command&gt;:A1".
        /// Registering, readiness checks, invoking and the matching in OnServiceReady all build ids
        /// through this helper, so they must share this format.
        /// </summary>
        private string CommandID(string command, string storeId) {
            return command + ":" + storeId;
        }

        /// <summary>
        /// Handle returned by RegisterCommand, kept so OnExit can unregister it. OnExit skips
        /// unregistering when it is null.
        /// </summary>
        private object serviceCommand = null;
        private FSPackageInstaller packageInstaller = null;
        /// <summary>
        /// Reply callback from the latest OnCommand; each new command overwrites it. UpdateApp
        /// replies through it, and the InvokeService calls use it, falling back to SendResponse
        /// while it is null.
        /// </summary>
        private ServiceManager.ReplyCallback commandCallback = null;
        /// <summary>
        /// Last request_id seen. A later message without that field leaves the earlier value in
        /// place.
        /// </summary>
        private string requestId = "";
        /// <summary>
        /// Store id of the most recent install started by RunApp. OnInstallEvent ignores events for
        /// any other id, and OnServiceReady checks it first.
        /// </summary>
        private string installStoreId = "";
        /// <summary>
        /// Store id from the latest RunApp call, whether or not an install was needed.
        /// OnServiceReady matches against it.
        /// </summary>
        private string runStoreId = "";

        /// <summary>
        /// Shared HTTP manager whose preview-data events are delivered to OnPreviewDataChanged.
        /// </summary>
        private ClockHttpRequestManager httpRequest = ClockHttpRequestManager.Instance;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parent">parent component</param>
        public CompClock(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            FSLogger.Debug("Constructor");
            // The clock utility is initialised and its reset check is run before any elements or
            // children are set up.
            ClockUtil clockUtil = new ClockUtil();
            clockUtil.Init();
            clockUtil.CheckReset();

            this.Elements = new Element[]
            {
                new ClockLauncherElement(this)
            };
            // A single launcher element is created and made current.
            this.CurrentElement = this.Elements[0];
            // Children come from CompClockList, which yields only the clock layer component.
            m_control = new ComponentControl(this, new CompClockList());

            // Registers for update-content-app on STORE_ID so that OnCommand receives mobile
            // messages.
            serviceCommand = Singleton<ServiceManager>.GetInstance().RegisterCommand(CommandID(Globals.COMMAND_UPDATE_CONTENT_APP, STORE_ID), SERVICE_CMD_DOXYGEN, this);

            packageInstaller = new FSPackageInstaller();
            packageInstaller.AddListener(this);

            // Subscribed here and unsubscribed in OnExit, so an instance keeps receiving preview
            // events until OnExit runs.
            httpRequest.RegisterEventHandler(OnPreviewDataChanged);
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~CompClock()
        {
            FSLogger.Debug("Destructor");
        }

        /// <summary>
        /// OnExit
        /// </summary>
        public override void OnExit()
        {
            FSLogger.Debug("OnExit");
            base.OnExit();
            // Reverses the constructor's HTTP handler, installer listener and command
            // registrations.
            httpRequest.UnregisterEventHandler(OnPreviewDataChanged);
            packageInstaller.RemoveListener(this);
            if (serviceCommand != null) {
                Singleton<ServiceManager>.GetInstance().UnregisterCommand(serviceCommand);
            }
        }

        /// <summary>
        /// Run
        /// </summary>
        /// <param name="syncCount"></param>
        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug("Run Start");
            base.Run(syncCount);
            // DataManager is initialised after the base run, on every call to Run.
            Singleton<DataManager>.GetInstance().Init();
        }

        /// <summary>
        /// Alloc
        /// </summary>
        /// <param name="parent">parent component</param>
        /// <returns>instance of CompClock</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompClock(parent, instanceId);
        }

        /// <summary>
        /// wantToFocus
        /// </summary>
        /// <param name="priority">foucs priority for soc</param>
        /// <returns>success of failure</returns>
        /// <since_tizen> 6 </since_tizen>
        public override bool WantToFocus(ref int priority)
        {
            return base.WantToFocus(ref priority);
        }

        /// <summary>
        /// OnSelected
        /// </summary>
        /// <param name="element">selected element</param>
        /// <since_tizen> 6 </since_tizen>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);
        }

        /// <summary>
        /// OnCommand
        /// </summary>
        /// <param name="command">service command</param>
        /// <param name="values">service command values</param>
        /// <param name="callback">response callback</param>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("OnCommand for clock");
            // The callback is stored before parsing, so the later steps in UpdateApp and
            // SendContentInfo reply to this latest request.
            commandCallback = callback;

            string itemId = "";
            string content_info = "";

            // Without a SendMessage value nothing else happens; only the stored callback has been
            // replaced.
            bool ret = values.TryGetValue(SEND_MESSAGE, out string sendMessage);

            FSLogger.Info("OnCommand for clock ret" + ret.ToString());
            if (ret)
            {
                FSLogger.Info("OnCommand for clock sendMessage"+sendMessage);
                // JObject.Parse throws when the text is not a JSON object, so a malformed message
                // ends the call here before anything is saved.
                JObject json_data = JObject.Parse(sendMessage);
                if (json_data != null)
                {
                    // A missing field leaves itemId or content_info empty, and leaves requestId at
                    // its value from an earlier command.
                    if (json_data["item_id"] != null)
                    {
                        itemId = json_data["item_id"].ToString();
                    }

                    if (json_data["request_id"] != null)
                    {
                        requestId = json_data["request_id"].ToString();
                    }
                    if (json_data["content_info"] != null)
                    {
                        content_info = json_data["content_info"].ToString();
                    }
                }

                FSLogger.Info("OnCommand for clock item_id: " + itemId + ", request_id: " + requestId + " ");
                // item_id is used as the store id. For example, {"item_id":"A1"} stores empty
                // content info and the raw message under A1 and then runs A1. The order matters
                // because AddApp, SendContentInfo and UpdateApp read these values back from
                // DataManager.
                SaveContentInfo(itemId, content_info);
                SaveMobileCommand(itemId, sendMessage);
                RunApp(itemId);
            }
        }

        /// <summary>
        /// Returns true when the app is installed and the add and update work has been posted
        /// through FSEventManager. Returns false after starting an install, in which case
        /// OnInstallEvent carries the flow on when it sees Completed.
        /// </summary>
        bool RunApp(string storeId) {
            runStoreId = storeId;
            FSLogger.Info("RunApp storeId: " + runStoreId);
            if (!packageInstaller.IsInstalled(storeId))
            {
                // Recording the id before installing lets OnInstallEvent accept events for this
                // install only.
                installStoreId = storeId;
                packageInstaller.Install(storeId);
                return false;
            }
            // AddApp runs before UpdateApp in one posted event, so a rebuilt preview component
            // already exists when UpdateApp looks it up to focus it.
            FSEventManager.Send(
                (FSEventManager.Object o) => {
                        AddApp(storeId);
                        UpdateApp(storeId);
                    }
            );
            return true;
        }

        void AddApp(string storeId) {
            Singleton<DataManager>.GetInstance().AddClockShowQueue(storeId);
            // The preview component id combines the preview class id with the store id.
            string ret = Component.ComponentID(CompClockPreview.CLASS_ID, storeId);
            FSLogger.Info("AddApp for clock CLASS_ID: " + CompClockPreview.CLASS_ID + ", coba id: " + ret);
            AppListManager appListManager = new AppListManager(null);
            List<Component> list = new List<Component>();
            appListManager.GetComponents(ret, ref list);
            // When no preview component exists for this store id, the children are reloaded and
            // all are updated so the child set reflects the app.
            if(list.Count <= 0) {
                FSLogger.Debug("list.Count == 0 and ID is installed Reconstruct Child Component");
                base.ReloadChild();
                base.UpdateAll();
            }
            // Content info is sent now if the per-store service is ready. Otherwise this component
            // registers to be told, and OnServiceReady sends it later.
            if (Singleton<ServiceManager>.GetInstance().IsServiceReady(CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId)))
            {
                FSLogger.Info("already service ready " + CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId));
                SendContentInfo(storeId);
            }
            else
            {
                FSLogger.Info("register service ready " + CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId));
                Singleton<ServiceManager>.GetInstance().RegisterServiceReady(CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId), this);
            }
        }

        void UpdateApp(string storeId)
        {
            string currentStatus = "";
            string lastPreviewFocus = "";
            string strKeyValue = "";
            // Reads the stored AOD state JSON. The null-conditional calls leave currentStatus or
            // lastPreviewFocus null when that field is absent.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.AodState, out strKeyValue);
            if (!string.IsNullOrEmpty(strKeyValue))
            {
                JObject json_data = JObject.Parse(strKeyValue);
                if (json_data != null)
                {
                    currentStatus = json_data["currentStatus"]?.ToString();
                    lastPreviewFocus = json_data["lastPreviewFocus"]?.ToString();
                }
            }

            string ret = Component.ComponentID(CompClockPreview.CLASS_ID, storeId);
            FSLogger.Info("UpdateApp for clock CLASS_ID: " + CompClockPreview.CLASS_ID + ", coba id: " + ret);
            AppListManager appListManager = new AppListManager(null);
            List<Component> list = new List<Component>();
            appListManager.GetComponents(ret, ref list);
            // Focuses the first matching preview component, if one exists.
            if (list.Count > 0)
            {
                FSLogger.Info("OnCommand for clock class+instance id: " + list[0].ID);
                list[0].SetFocus();
            }

            FSLogger.Info("UpdateApp for clock storeId: " + storeId);
            if(commandCallback == null) {
                FSLogger.Info("commandCallback is null");
            }
            // The reply carries the stored mobile message under SendMessage and, under Response,
            // JSON such as {"current_app_id":"A1","stat":"ok"}. With no saved callback, nothing is
            // sent.
            Dictionary<string, string> values = new Dictionary<string, string>();
            string requestMessage = Singleton<DataManager>.GetInstance().GetRequestedMobileCommand(storeId);
            values.Add(SEND_MESSAGE, requestMessage);
            JObject responseJson = new JObject();
            responseJson["current_app_id"] = storeId;
            responseJson["stat"] = "ok";
            values.Add(RESPONSE, responseJson.ToString());
            commandCallback?.Invoke(values);
        }

        /// <summary>
        /// OnInstallEvent
        /// </summary>
        /// <param name="e">event</param>
        /// <param name="progress">progress</param>
        /// <param name="storeId">app store id</param>
        /// <since_tizen> 6 </since_tizen>
        public void OnInstallEvent(FSPackageInstaller.EventType e, int progress, string storeId)
        {
            FSLogger.Debug($"OnInstallEvent: {e}, storeId {storeId}");
            // Events for any store id other than the one this component asked to install are
            // dropped.
            if (installStoreId != storeId)
            {
                FSLogger.Debug("Not requested install store id");
                return;
            }
            switch (e)
            {
                case FSPackageInstaller.EventType.Completed:
                    // On Completed, the same AddApp-then-UpdateApp sequence as in RunApp is
                    // posted. Progress and Failed are only logged, so a failed install sends no
                    // reply.
                    FSEventManager.Send((FSEventManager.Object o) => {
                    AddApp(storeId);
                    UpdateApp(storeId);
                });
                    break;
                case FSPackageInstaller.EventType.Progress:
                    FSLogger.Debug($"{storeId}: {progress}%");
                    break;
                case FSPackageInstaller.EventType.Failed:
                    FSLogger.Debug($"{storeId} is failed");
                    break;
                default:
                    FSLogger.Debug($"Invalid EventType: {e}");
                    break;
            }
        }

        private void SaveContentInfo(string storeId, string contentInfo)
        {
            FSLogger.Info("");
            // Stores content info per store id for SendContentInfo to read later.
            Singleton<DataManager>.GetInstance().SetRequestedContent(storeId, contentInfo);
        }

        private void SaveMobileCommand(string storeId, string mobileCommand)
        {
            FSLogger.Info("");
            // Stores the raw mobile message per store id. UpdateApp echoes it back in the reply.
            Singleton<DataManager>.GetInstance().SetRequestedMobileCommand(storeId, mobileCommand);
        }

        private void SendContentInfo(string storeId)
        {
            FSLogger.Info("");
            Dictionary<string, string> dict = new Dictionary<string, string>();

            string requestedContent = Singleton<DataManager>.GetInstance().GetRequestedContent(storeId);
            FSLogger.Info("storeId: " + storeId + ", requestedContent: " + requestedContent);
            // Empty stored content falls back to the store id itself. For example, A1 with no
            // content_info sends "A1" as its content info.
            if (string.IsNullOrEmpty(requestedContent))
            {
                requestedContent = storeId;
                FSLogger.Info("requestedContent: fill default value for update");
            }
            dict.Add(Globals.COMMAND_TYPE_CONTENTINFO, requestedContent);

            // Holds whatever path OnPreviewDataChanged last stored for this store id.
            string previewImageFilePath = Singleton<DataManager>.GetInstance().GetPreviewImageFilePath(storeId);
            FSLogger.Info("storeId: " + storeId + ", previewImageFilePath: " + previewImageFilePath);
            dict.Add(Globals.COMMAND_TYPE_PREVIEWIMAGE, previewImageFilePath);
            // The latest command callback receives the service reply. If no command has arrived
            // yet, SendResponse is used, and it only logs.
            Singleton<ServiceManager>.GetInstance().InvokeService(CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId), dict, commandCallback != null ? commandCallback : SendResponse);

            string ret = Component.ComponentID(CompClockPreview.CLASS_ID, storeId);
            AppListManager appListManager = new AppListManager(null);
            List<Component> list = new List<Component>();
            appListManager.GetComponents(ret, ref list);
            // Focuses the preview component again after the content info is sent.
            if (list.Count > 0)
            {
                FSLogger.Info("OnCommand for clock class+instance id: " + list[0].ID);
                list[0].SetFocus();
            }
        }

        /// <summary>
        /// SendResponse
        /// </summary>
        /// <param name="data"> data </param>
        /// <since_tizen> 6 </since_tizen>
		public void SendResponse(object data)
        {
            FSLogger.Info("SendResponse for clock");
        }

        public void OnServiceReady(string command)
        {
            // Only the two tracked store ids are matched, and installStoreId is checked first.
            // Readiness for any other command is ignored.
            FSLogger.Info("OnServiceReady " + command + ", installStoreId " + installStoreId + ", runStoreId " + runStoreId);
            if (command == CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, installStoreId))
            {
                FSLogger.Info("OnServiceReady installStoreId SendContentInfo");
                SendContentInfo(installStoreId);
            }
            else if (command == CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, runStoreId))
            {
                FSLogger.Info("OnServiceReady runStoreId SendContentInfo");
                SendContentInfo(runStoreId);
            }
        }

        private void SendPreviewImageUrlOnly(string storeId, string url)
        {
            FSLogger.Info("");
            // Sends the given URL itself as the preview image, without content info.
            Dictionary<string, string> dict = new Dictionary<string, string>();

            FSLogger.Info("storeId: " + storeId + ", previewImageUrl: " + url);
            dict.Add(Globals.COMMAND_TYPE_PREVIEWIMAGE, url);
            Singleton<ServiceManager>.GetInstance().InvokeService(CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId), dict, commandCallback != null ? commandCallback : SendResponse);
        }
        private void SendPreviewImagePath(string storeId, string url)
        {
            FSLogger.Info("");
            // Sends the locally stored file path for the store id as the preview image, not the
            // URL.
            Dictionary<string, string> dict = new Dictionary<string, string>();

            string previewImageFilePath = Singleton<DataManager>.GetInstance().GetPreviewImageFilePath(storeId);
            FSLogger.Info("storeId: " + storeId + ", previewImageFilePath: " + previewImageFilePath);
            dict.Add(Globals.COMMAND_TYPE_PREVIEWIMAGE, previewImageFilePath);
            Singleton<ServiceManager>.GetInstance().InvokeService(CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, storeId), dict, commandCallback != null ? commandCallback : SendResponse);
        }

        private void OnPreviewDataChanged(ClockHttpRequestManager.EventType eventType, bool success, string id, string data, string url)
        {
            FSLogger.Debug($"OnPreviewDataChanged success : {success}, id(key) : {id},  data : {data}, url : {url}");
            // Only successful Update events are handled. Here id is the store id, data the local
            // image file path and url its source.
            if (eventType == ClockHttpRequestManager.EventType.Update & success)
            {
                Singleton<DataManager>.GetInstance().SetPreviewImageUrl(id, url);
                Singleton<DataManager>.GetInstance().SetPreviewImageFilePath(id, data);
                FSLogger.Debug($"SetPreviewImagePath done");
                // The path is pushed only when the service is already ready. Otherwise it waits in
                // DataManager until SendContentInfo reads it.
                if (Singleton<ServiceManager>.GetInstance().IsServiceReady(CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, id)))
                {
                    FSLogger.Info("already service ready " + CommandID(Globals.COMMAND_UPDATE_CONTENT_INFO, id));
                    SendPreviewImagePath(id, url);
                }
            }
        }
    }

    public sealed class CompClockList : ComponentCache
    {
        /// <summary>
        /// Always reports exactly one child, the clock layer class id, and returns true.
        /// </summary>
        public override bool GetItems(out string[] items)
        {
            items = new string[] { CompClockLayer.CLASS_ID };
            return true;
        }
    }
}
