/*
 * A web app tile element that keeps its UIJson in step with lock state, progress and the icon and
 * title data for one store id. The constructor queues registration with WebAppCommon, keyed by the
 * parent's InstanceID, and with AppSyncManager, keyed by store id; the finalizer unregisters both
 * with the same keys. Manager callbacks either store progress values or rewrite UIJson, and both
 * paths then queue UpdateAll on the parent through FSEventManager. Update rebuilds UIJson by
 * merging the stored JSON with lock status, the progress fields and preview manager values.
 */
using System;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class WebAppElement : Tizen.TV.Service.CoBA.BPI.Element, IChangedWebAppListener, IAppSync
    {
        /// <summary>
        /// Shape of UIJson; Newtonsoft matches these field names to JSON keys by name.
        /// </summary>
        private class WebAppElementData
        {
            public string stored_id = null;
            public string title = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string type = null;
            public bool fixed_position = false;
            public WebAppElementExtensionData extension = new WebAppElementExtensionData();
        }

        /// <summary>
        /// Whenever UIJson is non-empty, Update overwrites all four values from local state, so
        /// values stored in the JSON itself are not kept.
        /// </summary>
        private class WebAppElementExtensionData
        {
            public bool is_lock = false;
            public bool dim = false;
            public int percent = 0;
            public string progress_image = "";
        }

        private WebAppElementData elementData;
        private string storeId;
        /// <summary>
        /// Latest state from OnProgress. While all three keep their defaults and the app is
        /// unlocked, Update skips work during the idle check.
        /// </summary>
        private bool dim = false;
        private int percent = 0;
        private string progress_image = "";

        public WebAppElement(Entity parent, string json, string stored_id) : base(parent, json)
        {
            storeId = stored_id;
            // Registration runs in a queued action rather than inline. The finalizer must use the
            // same two keys: the parent InstanceID for WebAppCommon and the store id for
            // AppSyncManager.
            FSEventManager.Send(o =>
            {
                Singleton<WebAppCommon>.GetInstance().RegisterListenerByStoreId(parent.InstanceID, this);
                Singleton<AppSyncManager>.GetInstance().RegisterAppSyncListener(stored_id,this);
            });
        }

        ~WebAppElement()
        {
            Singleton<WebAppCommon>.GetInstance().UnregisterListenerByStoreId(this.Parent.InstanceID, this);
            Singleton<AppSyncManager>.GetInstance().UnregisterAppSyncListener(storeId, this);
        }

        public override void Update()
        {
            using (new CheckTime("CT:Update:" + this.Parent.ID))
            {
                FSLogger.Debug("UIJson:" + UIJson);

                /*
                 * TV Service does not update app lock status until it becomes idle state.
                 * App lock status can be obtained immediately when it becomes idle state.
                 */
                if (Singleton<Vdb>.GetInstance().Data(Vdb.IntegerKey.Idle) == 0)
                {
                    // While the Vdb idle value is 0, UIJson is left as it is unless there is
                    // progress or a lock to show. For example, dim=false, percent=0 and unlocked
                    // returns here, but percent=40 carries on.
                    if ((!dim && percent == 0) && !Singleton<WebAppCommon>.GetInstance().LockStatus(this.Parent.InstanceID))
                    {
                        FSLogger.Debug("Ignore");
                        return;
                    }
                }

                if (!string.IsNullOrEmpty(UIJson))
                {
                    // The stored JSON supplies stored_id and title. The lock flag is looked up by
                    // that stored_id, type is forced to WebAppLauncher, and the extension block is
                    // replaced from the fields.
                    elementData = JsonConvert.DeserializeObject<WebAppElementData>(UIJson);
                    elementData.extension.is_lock = Singleton<WebAppCommon>.GetInstance().LockStatus(elementData.stored_id);
                    elementData.extension.dim = dim;
                    elementData.extension.percent = percent;
                    elementData.extension.progress_image = progress_image;
                    elementData.type = "WebAppLauncher";

                    // fixed_position, focused_icon and unfocused_icon are read again from the preview manager.
                    string fixed_position = "";
                    string focused_icon = "";
                    string unfocused_icon = "";

                    PreviewManager pm = new PreviewManager();
                    pm.Get(storeId, "fixed_position", ref fixed_position);
                    pm.Get(storeId, "focused_icon", ref focused_icon);
                    pm.Get(storeId, "unfocused_icon", ref unfocused_icon);

                    // Only the exact string "true" sets fixed_position; any other value, including
                    // the initial empty string, clears it.
                    if (string.Equals(fixed_position, "true"))
                    {
                        elementData.fixed_position = true;
                    }
                    else
                    {
                        elementData.fixed_position = false;
                    }

                    // These replace the JSON icons unconditionally, so an empty value from the
                    // preview manager blanks the icon.
                    elementData.focused_icon = focused_icon;
                    elementData.unfocused_icon = unfocused_icon;


                }
                else
                {
                    FSLogger.Debug("UIJson is null");
                    // With no JSON, a minimal record is built whose title is the parent ID and
                    // whose other fields keep their defaults; it then becomes the new UIJson.
                    elementData = new WebAppElementData();
                    elementData.title = Parent.ID;
                }


                UIJson = JsonConvert.SerializeObject(elementData);
                FSLogger.Debug("===> UIJson:" + UIJson);
            }
        }

        public void OnChangedUSBApp(string storedId, bool isExist)
        {

        }

        /// <summary>
        /// Any lock change refreshes the whole parent component; the cast throws if Parent is not a
        /// Component.
        /// </summary>
        public void OnChangedLockApp(string storedId, bool islocked)
        {
            ((Component)Parent).UpdateAll();
        }

        public string WebAppTitle()
        {

            // Null until Update or OnWASIconUpdated has set elementData.
            return elementData?.title;
        }

        public void OnProgress(bool dim, int percent, string progress_image)
        {
            FSLogger.Debug(string.Format("Parent.InstanceID:{0} / dim:{1} / percent:{2} / progress_img:{3}", Parent.InstanceID, dim, percent, progress_image));
            this.dim = dim;
            this.percent = percent;
            this.progress_image = progress_image;
            // The values are only stored here; they reach UIJson when Update next runs and copies
            // them into the extension block.
            OnDataChange();
        }

        public void OnDataChange()
        {
            FSLogger.Debug("OnDataChange");
            FSEventManager.Send((obj) =>
            {
                (this.Parent as Component)?.UpdateAll();
            }
            );
        }

        public void OnChangedSetupPreview(string storeId)
        {

        }

        public void OnInstallcomplete()
        {
            FSLogger.Debug("InstallComplete : " + this.storeId);
        }

        public void OnWASIconUpdated()
        {
            FSLogger.Debug("WAS Icon Update (" + storeId + ")");
            try
            {
                FSLogger.Debug("UIJson:" + UIJson);
                if (string.IsNullOrEmpty(UIJson))
                {
                    FSLogger.Error("UIJson is null");
                    return;
                }
                // Fresh title and icon paths come from FSWebApp.AddToHome; below, an empty string
                // for any of them keeps the existing JSON value.
                FSWebApp.AddToHome(storeId, out string newTitle, out string newFocusedIconPath, out string newUnfocusedIconPath, out string newUnfocusedPreview);

                FSLogger.Debug("iconPathFocus:" + newFocusedIconPath);
                FSLogger.Debug("iconPathUnFocus:" + newUnfocusedIconPath);
                elementData = JsonConvert.DeserializeObject<WebAppElementData>(UIJson);
                // A mismatch is only logged, and the element's own store id then overwrites the
                // JSON value.
                if (elementData.stored_id != this.storeId)
                {
                    FSLogger.Error("stored_id is different.");
                }

                elementData.stored_id = this.storeId;
                elementData.title = (newTitle != "") ? newTitle : elementData.title;
                elementData.unfocused_icon = (newUnfocusedIconPath != "") ? newUnfocusedIconPath : elementData.unfocused_icon;
                elementData.focused_icon = (newFocusedIconPath != "") ? newFocusedIconPath : elementData.focused_icon;

                UIJson = JsonConvert.SerializeObject(elementData);
                FSLogger.Debug("elementData.focused_icon:" + elementData.focused_icon);
                FSLogger.Debug("elementData.unfocused_icon:" + elementData.unfocused_icon);

                // The merged values are written back to the preview manager, because Update reads
                // the icons from there and would otherwise replace them.
                PreviewManager pm = new PreviewManager();
                pm.Set(elementData.stored_id, "title", elementData.title, true);
                pm.Set(elementData.stored_id, "focused_icon", elementData.focused_icon, true);
                pm.Set(elementData.stored_id, "unfocused_icon", elementData.unfocused_icon, true);

                FSEventManager.Send(obj =>
                {
                    if (this.Parent is Component parentComponent)
                    {
                        // The tile is made visible once it has a focused icon; an empty icon
                        // leaves Visible as it was.
                        if (!string.IsNullOrEmpty(elementData.focused_icon))
                        {
                            parentComponent.Visible = true;
                        }
                        parentComponent.UpdateAll();
                    }
                });
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
