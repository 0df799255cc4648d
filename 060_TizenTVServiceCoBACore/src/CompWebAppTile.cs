using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Util;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// This class is a component which retained by WebAppLayer(10) component
    /// </summary>
    /// <seealso cref="Tizen.TV.Service.CoBA.BPI.Component" />
    internal class CompWebAppTile : Component
    {
        /// <summary>
        /// The component class identifier
        /// </summary>
        public static readonly string CLASS_ID = "d/webapp.layer.tile";

        /// <summary>
        /// class which contains menu information.
        /// </summary>
        public class MenuUrl
        {
            /// <summary>
            /// The menu items.
            /// </summary>
            public string Menu;
        }

        /// <summary>
        /// class which contains menu information.
        /// </summary>
        public class MenuData
        {
            public string title;
            /// <summary>
            /// The menu items.
            /// </summary>
            public MenuUrl extra_data = new MenuUrl();
        }

        /// <summary>
        /// Gets the extension from PreviewManager Data.
        /// </summary>
        /// <param name="json">The json.</param>
        /// <param name="display_from"> The UTC time to start showing progress bar</param>
        /// <param name="display_until"> The UTC time to hide progress bar</param>
        /// <param name="is_progress">if set to <c>true</c> [is progress].</param>
        /// <returns>True : Success, FALSE : fail to get extension information</returns>
        public static bool GetExtension(string json, ref uint display_from, ref uint display_until, ref bool is_progress)
        {
            FSLogger.Debug(string.Format("current Time:{0}", FSLogger.CurrentUTC()));

            try
            {
                JObject o = JObject.Parse(json);
                if (o["extension"] != null)
                {
                    if (o["extension"]["display_from"] != null)
                    {
                        // uint.Parse throws on negative or non-integer values, so the whole call
                        // returns false. Fields assigned before the failure keep their new values.
                        display_from = uint.Parse(o["extension"]["display_from"].ToString());
                        FSLogger.Debug(string.Format("extension.display_from :{0}", display_from));
                    }

                    if (o["extension"]["display_until"] != null)
                    {
                        display_until = uint.Parse(o["extension"]["display_until"].ToString());
                        FSLogger.Debug(string.Format("extension.display_until:{0}", display_until));
                    }

                    if (o["extension"]["is_progress"] != null)
                    {
                        // Any nonzero integer counts as true. A value that is not an integer
                        // throws, and the method then returns false.
                        is_progress = int.Parse(o["extension"]["is_progress"].ToString()) == 0 ? false : true;

                        FSLogger.Debug(string.Format("extension.is_progress:{0}", is_progress));
                    }

                    // Returns true whenever "extension" exists, even if none of the three keys is
                    // present. In that case the ref values stay unchanged.
                    return true;
                }
            }
            catch (Exception ex)
            {
                FSLogger.Error(ex);
                return false;
            }
            return false;
        }

        #region VARIABLES
        private ImageManager cim = null;
        /// <summary>
        /// The launch data.
        /// </summary>
        internal WebAppTileLaunchData launchData = null;

        /// <summary>
        /// The component element
        /// </summary>
        private TileElement element = null;


        /// <summary>
        /// Indicates has progress bar.
        /// </summary>
        private bool IsProgress = false;

        /// <summary>
        /// Display From, UTC Time
        /// </summary>
        private uint DisplayFrom = 0;

        /// <summary>
        /// Display Until, UTC Time
        /// </summary>
        private uint DisplayUntil = 0;

        /// <summary>
        /// Timer Timeout
        /// </summary>
        private Timeout timerTimeout = null;

        #endregion

        #region CONSTRUCTOR_DESTRUCTOR
        /// <summary>
        /// Initializes a new instance of the <see cref="CompWebAppTile"/> class.
        /// </summary>
        /// <param name="parent">The parent component</param>
        /// <param name="instanceId">The instance identifier.</param>
        public CompWebAppTile(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            using (new CheckTime("CompWebAppTile:" + instanceId))
            {
                element = new TileElement(this);

                Elements = new Element[] { element };
                try
                {
                    string data = PreviewManager.GetInstance().Data(instanceId);
                    // With no preview data the tile is hidden, and launchData, CurrentElement and
                    // the timer are never set.
                    if (string.IsNullOrEmpty(data))
                    {
                        Visible = false;
                        return;
                    }

                    this.launchData = LaunchData(data);

                    FSLogger.Debug("  DATA:" + data);

                    // Image loading and timer setup are posted to the event thread and then to a
                    // worker task. So cim and the timer do not exist yet when the constructor
                    // returns.
                    FSEventManager.Send(o =>
                    {
                        FSParallelThread.Task(new WorkerTask(oo =>
                        {
                            cim = new ImageManager(parent.Parent.InstanceID, instanceId);
                            cim.SetJson(data);

                            UpdateTimer(true);

                            return null;
                        }), null, false, 5000);

                    });

                    CurrentElement = element;

                    FSLogger.Debug("CompWebAppTile " + instanceId + "  org data : " + data);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }
            }
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="CompWebAppTile"/> class.
        /// </summary>
        ~CompWebAppTile()
        {
            FSLogger.Debug("Destructor");
        }
        #endregion

        /// <summary>
        /// Allocate CompWebAppTile component in the parent component
        /// </summary>
        /// <param name="parent">The parent component.</param>
        /// <param name="instanceId">The instance identifier.</param>
        /// <returns>The CompWebAppTile component instance</returns>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppTile(parent, instanceId);
        }


        /// <summary>
        /// Update Timer 
        /// </summary>
        /// <param name="firstUpdate"> True : First Timer Setting when load CompWebAppTile component</param>
        private void UpdateTimer(bool firstUpdate)
        {
            FSLogger.Debug("UpdateTimer:" + InstanceID);

            string data = PreviewManager.GetInstance().Data(InstanceID);
            if(string.IsNullOrEmpty(data))
            {
                FSLogger.Debug("data is null or empty");
                return;
            }

            // The return value is ignored. If parsing fails, the fields keep the values they had
            // before, or their initial zeros on the first run. A DisplayUntil of 0 means the time
            // has already passed.
            GetExtension(data, ref DisplayFrom, ref DisplayUntil, ref IsProgress);

            // A tile with a progress bar sets no timer of its own. The layer's progress timer
            // handles it, and the method returns before the display window is checked.
            if (IsProgress)
            {
                (Parent as CompWebAppLayer)?.ResetProgressTimer();
                return;
            }

            var cTime = FSLogger.CurrentUTC();
            FSLogger.Debug(string.Format("curr:{0}, DisplayUntil:{1}", cTime, DisplayUntil));
            // On the first update an expired tile only returns, with no reload. Later timer runs
            // ask the layer to reload its children. Reloading on the first pass would reload the
            // tile again while it is still being built.
            if (cTime > DisplayUntil)
            {
                if (!firstUpdate)
                {
                    FSLogger.Debug("ReloadChild");
                    (Parent as CompWebAppLayer)?.ReloadChild();
                }
                return;
            }

            // Adding 1 makes the timer fire one second after DisplayUntil, so the next check sees
            // cTime > DisplayUntil and reloads. For example, with DisplayUntil 1000 and the time
            // now 990, remain is 11 and the timer fires at 1001.
            uint remain = DisplayUntil - (uint)cTime + 1;
            FSLogger.Debug(string.Format("Remain: {0}, cur:{1}", remain, cTime));

            FSEventManager.Send(o =>
            {
                this.timerTimeout = new Timeout(this, remain);
                FSLogger.Debug(string.Format("EventManager Remain: {0}, cur:{1}, from:{2},  Until:{3}", remain, cTime, DisplayFrom, DisplayUntil));
            }, null);
        }

        public bool HasProgressBar()
        {
            return IsProgress;
        }

        public bool IsProgressBarTimeOut()
        {
            if (HasProgressBar())
            {
                int cTime = FSLogger.CurrentUTC();
                FSLogger.Debug(string.Format(" -> {0}, From:{1}, Until:{2}", cTime, DisplayFrom, DisplayUntil));
                // The bar counts as timed out outside the closed range DisplayFrom to
                // DisplayUntil. A tile without a progress bar never times out here.
                if (cTime < DisplayFrom || cTime > DisplayUntil)
                {
                    return true;
                }
            }
            return false;

        }

        #region OVERRIDE_METHODS
        /// <summary>
        /// A tile that leaves its layer stops its display-end timer, which would reload the layer.
        /// </summary>
        public override void OnExit()
        {
            base.OnExit();
            timerTimeout?.Destroy();
            timerTimeout = null;
        }

        /// <summary>
        /// This function occurs when selected during adding component.
        /// </summary>
        /// <param name="element">The component element.</param>
        public override void OnSelected(Element element)
        {
            base.OnSelected(element);

            // If the popup is shown, selection does nothing more.
            if (Tizen.TV.Service.CoBA.Core.Util.Valsalin.ShowPopup()) return;

            if (launchData == null)
            {
                FSLogger.Error("LaunchData is null");
                return;
            }

            // When the uninstall prompt is shown, the launch and the KPI report are skipped.
            // OnUnInstallHandler runs only if the user confirms.
            if (Tizen.TV.Service.CoBA.Core.Util.Message.ShowNeedToUninstallMessage(launchData?.stored_id, OnUnInstallHandler)) { return; }


            KPIManager.SendSelect(this);
            // If the data has no store id, the grandparent's instance id is used instead. It is
            // written back into launchData, so later calls see it too.
            if (string.IsNullOrEmpty(launchData.stored_id))
            {
                FSLogger.Debug("launchData.stored_id is empty");
                launchData.stored_id = Parent.Parent.InstanceID;
            }

            WebAppTileLauncher launcher = new WebAppTileLauncher(launchData, this);
            if (launcher.Launch() == false)
            {
                FSLogger.Debug("Launch Failed!!!");
            }
        }

        /// <summary>
        /// Give the infomation of title and app id to Content Service Agent
        /// </summary>
        /// <returns> Pair of title and storeid per each entry(Seperator : ",")</returns>
        public override string ContentInfo()
        {
            try
            {
                string title = FSWebApp.Title(launchData?.stored_id);
                // The result is "title,storeid". Null parts become empty, and an exception gives
                // "".
                return title + "," + launchData?.stored_id;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// return app Content type
        /// </summary>
        /// <returns> app </returns>
        public override string ContentType()
        {
            return "app";
        }

        /// <summary>
        /// Give the infomation of section title to Accelerator
        /// </summary>
        /// <returns> section title </returns>
        public override string AcceleratorSectionInfo()
        {
            return launchData?.section_title;
        }

        /// <summary>
        /// Give the infomation of tile id to Accelerator
        /// </summary>
        /// <returns> tile id </returns>
        public override string AcceleratorInfo()
        {
            // This is null when launchData is null.
            return launchData?.tile_id.ToString();
        }

        /// <summary>
        /// return content Accelerator type
        /// </summary>
        /// <returns> content </returns>
        public override string AcceleratorType()
        {
            return "content";
        }

        /// <summary>
        /// Get the information about whether to maintain the last focus.
        /// </summary>
        /// <returns>true if maintain focus, false if not.</returns>
        public override bool WantToMaintainLastFocus()
        {
            // The stored value is cast to bool, so a non-bool value throws here.
            object needReturn = Singleton<Vdb>.GetInstance().DataCustomKey("need_return");
            if (needReturn != null)
            {
                FSLogger.Debug(string.Format("needReturn: {0}", (bool)needReturn));
                return (bool)needReturn;
            }
            else { return false; }
        }

        #endregion

        private void OnUnInstallHandler()
        {
            FSLogger.Debug("OnUnInstallHandler");
            FSWebApp.Uninstall(launchData?.stored_id);

            // Removes the grandparent, not this tile, from its own parent. It is then also removed
            // from the factory's items.
            Parent.Parent.Parent.RemoveChild(Parent.Parent);
            BPIFactory.GetInstance().RemoveItem(Parent.Parent.Node);
        }

        #region INTERNAL_METHODS
        /// <summary>
        /// receives data as json.
        /// </summary>
        /// <param name="data">The data.</param>
        private WebAppTileLaunchData LaunchData(string data)
        {
            // A null result leaves launchData null, and OnSelected then logs an error and does
            // nothing.
            if (data == null)
            {
                return null;
            }

            try
            {
                return JsonConvert.DeserializeObject<WebAppTileLaunchData>(data);
            }
            catch (JsonException e)
            {
                FSLogger.Error(" Json could not be deserialized: " + data);
                FSLogger.Exception(e);
                return null;
            }
        }
        #endregion

        /// <summary>
        /// class which has a component element.
        /// </summary>
        /// <seealso cref="Tizen.TV.Service.CoBA.BPI.Element" />
        private class TileElement : Element
        {
            public TileElement(Tizen.TV.Service.CoBA.BPI.Entity parent) :
               base(parent)
            {
            }

            /// <summary>
            /// Reconstructed the extra data.
            /// Structure of extra data:
            /// ContentProvider Data {  "type", "content_provider"...{ extra_data: {ApplicationData}<---------------- reconstruct this  }}
            ///                         ApplicationData {  { "extra_data": { WebAppTileLaunchData extra_data }, { other previous extra_data } }
            /// </summary>
            public override void Update()
            {
                var parent = Parent as Component;
                var data = PreviewManager.GetInstance().Data(parent.InstanceID);

                if (! string.IsNullOrEmpty(data))
                {
                    // The menu is rebuilt only from reconstructed JSON. Empty preview data keeps
                    // the old UIJson and menu.
                    UIJson = Singleton<WebAppCommon>.GetInstance().ReconstructExtraData(data, parent);
                    CheckMenu();
                }
            }

            public void CheckMenu()
            {
                var parent = Parent as Component;
                FSLogger.Debug(" => " + UIJson);
                MenuData tdata = null;                
                try
                {
                    tdata = JsonConvert.DeserializeObject<MenuData>(UIJson);
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                if (tdata != null && tdata.extra_data != null)
                {
                    FSLogger.Debug(" MENU : " + tdata?.extra_data?.Menu);
                    if (tdata?.extra_data?.Menu != null)
                    {
                        // Commands are separated by "|", and empty entries are dropped. For
                        // example, "ClearAll||Remove" gives two commands.
                        var mCommands = tdata.extra_data.Menu.Split(new[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

                        if (mCommands.Length > 0)
                        {
                            var menuItems = new List<MenuItem>();
                            foreach (var cmd in mCommands)
                            {
                                FSLogger.Debug("COMMAND:" + cmd);
                                switch (cmd)
                                {
                                    case "ClearAll":
                                        menuItems.Add(new ClearAllMenuItem(parent));
                                        break;
                                    case "Remove":
                                        menuItems.Add(new RemoveMenuItem(parent, tdata?.title));
                                        break;

                                    default:
                                        // An unknown command is logged and skipped, and the rest
                                        // are still added.
                                        FSLogger.Exception(new Exception("Unknown Command:" + cmd));
                                        break;
                                }
                            }
                            // Menu is replaced only when at least one item is known. Otherwise the
                            // previous menu stays in place.
                            if (menuItems.Count > 0)
                            {
                                Menu = menuItems;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Timer Timeout
        /// </summary>
        /// <seealso cref="Tizen.TV.Service.CoBA.BPI.Library.ITimer" />
        private class Timeout : ITimer
        {
            private CompWebAppTile Parent = null;
            private CSTimer updateTimer = null;


            public Timeout(CompWebAppTile parent, uint remain_sec)
            {
                Tizen.TV.Service.CoBA.Common.FSLogger.Debug("Timeout");
                this.Parent = parent;
                // The value is converted from seconds to milliseconds. For example, 11 seconds
                // gives 11000.
                this.updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(remain_sec * 1000);
                this.updateTimer.SetHandler(this);
                this.updateTimer.Start();
            }

            ~Timeout()
            {
            }

            public void Destroy()
            {
                updateTimer?.Stop(true);
                updateTimer = null;
            }

            public bool OnTimer()
            {
                FSLogger.Debug("OnTimer");
                Parent.UpdateTimer(false);
                // Returns false, so this timer does not repeat. UpdateTimer creates a new Timeout
                // if one is still needed.
                return false;
            }
        }
    }
}
