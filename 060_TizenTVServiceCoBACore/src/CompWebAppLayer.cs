/*
 * Builds a preview layer component whose children are web-app tiles listed by PreviewManager under
 * this instance ID. The constructor wires a ComponentCacheWebAppLayer into a ComponentControl and
 * can hide the layer based on its JSON section properties. On reduced (Tizen Lite) systems the
 * cache first returns only a few tiles, and the first OnShow switches to the full list.
 * ResetProgressTimer starts a periodic UpdateTimer whose ticks run OnUpdateTiles through
 * FSEventManager, and OnExit destroys that timer. OnUpdateTiles either reloads the children or
 * refreshes the tiles in place.
 */
using System;
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;

namespace Tizen.TV.Service.CoBA.Core
{
    /// <summary>
    /// Layer component registered under CLASS_ID, with children supplied by the nested cache and
    /// element classes below.
    /// </summary>
    class CompWebAppLayer : Component
    {
        public static readonly string CLASS_ID = "d/webapp.layer";

        /// <summary>
        /// Timer that pushes a tile-update event to its parent layer. Construction starts it
        /// immediately and Destroy stops it.
        /// </summary>
        private class UpdateTimer : Tizen.TV.Service.CoBA.BPI.Library.ITimer
        {
            /// <summary>
            /// Tick period in milliseconds (60000 ms, one minute), cast to uint for the library
            /// timer.
            /// </summary>
            public const int CHANNEL_UPDATE_INTERVAL = 60000;
            CompWebAppLayer parent = null;
            CSTimer updateTimer = null;

            public UpdateTimer(CompWebAppLayer parentComp)
            {
                parent = parentComp;
                FSLogger.Info(string.Format("Starting webapptile update timer [{0}] Inverval: {1}",
                    parent.ID, CHANNEL_UPDATE_INTERVAL));

                // The timer is created, given this object as its handler and started, so OnTimer
                // can fire once the constructor returns.
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer((uint)CHANNEL_UPDATE_INTERVAL);
                updateTimer.SetHandler(this);
                updateTimer.Start();
            }

            ~UpdateTimer()
            {
                FSLogger.Info("Stop webapptile update timer [" + parent.ID + "]");
            }

            /// <summary>
            /// Stops the timer and drops the reference. A second call does nothing because the
            /// field is already null.
            /// </summary>
            public void Destroy()
            {
                if (updateTimer != null) updateTimer.Stop(true);
                updateTimer = null;
            }

            public bool OnTimer()
            {
                FSLogger.Info("Send Event to update the progress bar on the preivew channel [" + parent.ID + "].");
                // The update runs as an event on FSEventManager rather than directly inside the
                // timer callback.
                FSEventManager.Send<FSEventManager.Object>(parent.OnUpdateTiles, new FSEventManager.Object());
                return true;
            }
        };

        /// <summary>
        /// Source of this layer's JSON data and of its child channel IDs.
        /// </summary>
        private PreviewManager pm = new PreviewManager();
        /// <summary>
        /// Null until ResetProgressTimer runs. It is set back to null in OnExit.
        /// </summary>
        UpdateTimer tileUpdateTimer = null;
        /// <summary>
        /// The same instance is handed to ComponentControl, so OnShow's partial-mode switch changes
        /// what later loads return.
        /// </summary>
        private ComponentCacheWebAppLayer layerList = null;

        public CompWebAppLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            layerList = new ComponentCacheWebAppLayer(this);
            layerList.InstanceID = instanceId;
            m_control = new ComponentControl(this, layerList);

            // Partial mode limits the first load to a few tiles. OnShow turns it off later.
            if (FSSystemProperty.IsTizenLite) layerList.SetPartialMode(true);

            // This JSON is given to the element and also read below for the visibility check.
            string jsonString = pm.Data(instanceId);

            Element[] e = new Element[]
            {
                new WebAppLayerElement(this, jsonString)
            };

            Elements = e;
            CurrentElement = Elements[0];

            // The visibility check applies only when the grandparent is the "s/terra.layer"
            // component. The null-conditional guards only Parent, not Parent.Parent.
            if (Parent?.Parent.ID == "s/terra.layer")
            {
                // 서브 컴포넌트에서 visibility를 판단하기에 json에 정보가 기입되어 있지 않은경우에는 정보를 보이도록 true로 처리하여 넘어감;
                if (!String.IsNullOrEmpty(jsonString))
                {
                    if (jsonString.Contains("target_service"))
                    {
                        try
                        {
                            JObject jsonObj = JObject.Parse(jsonString);
                            // section_property is read as a string and then parsed again as a JSON
                            // array.
                            string strProperty = jsonObj["section_property"]?.ToString();
                            if (!string.IsNullOrEmpty(strProperty))
                            {
                                JArray properties = JArray.Parse(strProperty);
                                foreach (JToken property in properties)
                                {
                                    string strTarget = property["target_service"]?.ToString();
                                    if (strTarget == "universalguide")
                                    {
                                        // A universalguide entry without a visibility key is
                                        // skipped, so the layer stays visible.
                                        if (property["visibility"] is null) continue;
                                        // Only an explicit false hides the layer. Any parse or
                                        // cast error is caught below and leaves Visible unchanged.
                                        if (!(bool)property["visibility"])
                                        {
                                            FSLogger.Info($"Do not display {ID}");
                                            Visible = false;
                                        }
                                    }
                                }

                            }
                        }
                        catch (Exception ex)
                        {
                            Common.FSLogger.Error(ex);
                        }
                    }
                }
            }
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompWebAppLayer(parent, instanceId);
        }

        public override void OnShow()
        {
            try
            {
                FSLogger.Debug("OnShow " + ID);

                base.OnShow();

                // The first show after a partial load clears the flag, so the next load returns
                // every matching tile.
                if (layerList.GetPartialMode())
                {
                    layerList.SetPartialMode(false);
                    // The full reload is posted as an event rather than run inside OnShow.
                    FSEventManager.Send<FSEventManager.Object>(o =>
                    {
                        m_control?.LoadAndUpdateAsync();
                    });
                }
            }
            catch(Exception e)
            {
                FSLogger.Exception(e, "OnShow");
            }
        }

        public override void OnExit()
        {
            base.OnExit();

            // Stops the periodic tile refresh when the layer exits.
            if (tileUpdateTimer != null) tileUpdateTimer.Destroy();
            tileUpdateTimer = null;
        }

        /// <summary>
        /// Restarts the one-minute cycle from now. The old timer is destroyed on the event thread
        /// before a new one replaces it.
        /// </summary>
        public void ResetProgressTimer()
        {
            FSEventManager.Send<FSEventManager.Object>(
                (obj) =>
                {
                    if (tileUpdateTimer != null)
                        tileUpdateTimer.Destroy();

                    tileUpdateTimer = new UpdateTimer(this);
                },
                new FSEventManager.Object());
        }

        /// <summary>
        /// Counts the child tiles that show a progress bar and those whose progress bar has timed
        /// out. Non-tile children are ignored.
        /// </summary>
        private void OnUpdateTiles(FSEventManager.Object obj)
        {
            int channelWithProgressTile = 0;
            int channelWithTimeoutTile = 0;
            if (m_control == null)
            {
                FSLogger.Debug("m_conitrol of " + ID + " is null");
                return;
            }
            foreach (Component component in m_control.listComponent)
            {
                if (component is CompWebAppTile)
                {
                    CompWebAppTile tile = (CompWebAppTile)component;
                    if (tile.HasProgressBar())
                        channelWithProgressTile++;

                    if (tile.IsProgressBarTimeOut())
                        channelWithTimeoutTile++;
                }
            }

            FSLogger.Debug(string.Format("[{0}] ProgressTile {1}, TimeoutTile {2}",
                ID, channelWithProgressTile, channelWithTimeoutTile));

            // A timed-out tile calls for a full ReloadChild, which runs GetItems again so tiles
            // outside their time window drop out. A timeout takes precedence over in-place
            // progress updates.
            if (channelWithTimeoutTile > 0)
            {
                // We need to Update timeout tile as well
                FSLogger.Debug("[" + ID + "] Reload children tiles.");
                ReloadChild();
            }
            else if (channelWithProgressTile > 0)
            {
                FSLogger.Debug("[" + ID + "] Update children tiles.");
                // With no timeouts, each tile refreshes its elements and item without rebuilding
                // the child list.
                foreach (Component component in m_control.listComponent)
                {
                    if (component is CompWebAppTile)
                    {
                        component.UpdateElements();
                        component.UpdateItem();
                    }
                }
            }
        }

        /// <summary>
        /// Cache that builds the child component IDs for one layer instance from PreviewManager,
        /// filtering out tiles whose display window does not include the current time.
        /// </summary>
        protected class ComponentCacheWebAppLayer : ComponentCache
        {
            Component parent = null;
            PreviewManager pm = new PreviewManager();

            public string InstanceID { get; set; }

            bool partialMode = false;
            /// <summary>
            /// Maximum number of tiles returned while partial mode is on.
            /// </summary>
            int partialCount = 3;
            public ComponentCacheWebAppLayer(Component parent)
            {
                this.parent = parent;
            }

            public void SetPartialMode(bool mode)
            {
                FSLogger.Debug($"SetPartialMode : {mode} / {InstanceID}");
                partialMode = mode;
            }

            public bool GetPartialMode()
            {
                return partialMode;
            }

            /// <summary>
            /// Returns false with items set to null when PreviewManager has no child list.
            /// Otherwise it returns true, even if the array is empty.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                FSLogger.Debug("parent:" + parent.Parent.InstanceID+", InstanceID:" + InstanceID);
                List<string> list = new List<string>();
                // Current UTC time, compared against each tile's from/until bounds.
                int cur = FSLogger.CurrentUTC();

                string[] Channels = pm.Childs(InstanceID);

                if (Channels == null)
                {
                    FSLogger.Debug("item null");
                    items = null;
                    return false;
                }

                FSLogger.Debug(string.Format("CompWebAppLayer CompList Count: {0}", Channels.Length));

                for (int i = 0; i < Channels.Length; i++)
                {
                    uint from = 0;
                    uint until = 0;
                    bool show = false;
                    // Reads the display window from each child's JSON. The bounds start at 0 in
                    // case the JSON supplies none.
                    CompWebAppTile.GetExtension(pm.Data(Channels[i]), ref from, ref until, ref show);

                    FSLogger.Debug(string.Format("cur:{0}, from:{1}, until:{2}", cur, from, until));

                    // The window is inclusive at both ends, and until == 0 means no window. For
                    // example, with cur = 1000 and from = 900, until = 1100 the tile is kept; with
                    // until = 950 it is dropped; with until = 0 it is kept whatever from is.
                    if ((cur >= from && cur <= until) || until == 0)
                    {
                        list.Add(Component.ComponentID(CompWebAppTile.CLASS_ID, Channels[i]));
                        FSLogger.Debug("Add Item, CompWebAppTile ID: " + Channels[i]);
                    }
                    else
                    {
                        FSLogger.Debug("Delete Item, CompWebAppTile ID: " + Channels[i]);
                    }

                    // In partial mode the loop stops once 3 tiles have been kept. Rejected tiles
                    // do not count toward the limit.
                    if (partialMode && list.Count == partialCount) break;
                }

                items = list.ToArray();

                // Development builds show a toast when the tile count exceeds
                // AppListManager.MAX_TILE. The list itself is not trimmed.
                if (FSSystemProperty.IsDevelopMode)
                {
                    if (items.Length > AppListManager.MAX_TILE)
                        BPIFactory.GetInstance().ShowToastPopup(new ToastPopup($"The number of the {parent.Parent.InstanceID}'s tils is the {items.Length}"));
                }
                return true;
            }
        };

        /// <summary>
        /// Single element of the layer, built from the instance's JSON.
        /// </summary>
        class WebAppLayerElement : Element
        {
            public WebAppLayerElement(Entity parent, string json = null) : base(parent, json)
            {

            }

            /// <summary>
            /// Left empty, so updating this element changes nothing.
            /// </summary>
            public override void Update()
            {
            }
        }
    };


}
