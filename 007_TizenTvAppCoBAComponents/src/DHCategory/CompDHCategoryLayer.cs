/*
 * Shows one layer of a preview category. CompDHCategoryLayer keeps its own JSON in a
 * CompDHCategoryLayerElement and lists its child previews through CompDHCategoryLayerList.
 * GetItems reads each child's display_from and display_until Unix-second strings and keeps only
 * children with no end time or whose window contains the current time, turning them into tile
 * component IDs. When at least one kept child has a window, a library timer is started or
 * restarted. The timer's OnTimer callback has the layer component reload its children and update
 * everything.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    public class CompDHCategoryLayer : Component
    {
        public static readonly string CLASS_ID = "d/dhcategory.layer";

        private PreviewManager pm = PreviewManager.GetInstance();

        public CompDHCategoryLayer(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
            // The cache needs the instance ID before GetItems runs, since it asks PreviewManager
            // for this layer's children by that ID.
            var cache = new CompDHCategoryLayerList(this);
            cache.InstanceID = instanceId;

            Elements = new Element[] { new CompDHCategoryLayerElement(this, pm.Data(instanceId)) };
            CurrentElement = Elements[0];
            m_control = new ComponentControl(this, cache);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompDHCategoryLayer(parent, instanceId);
        }
        /// <summary>
        /// Refreshes the element's JSON from PreviewManager before base.Run; an exception is only
        /// logged.
        /// </summary>
        public override void Run(int syncCount = 0)
        {
            FSLogger.Debug($"Run : {InstanceID} / {syncCount}");

            try
            {
                // update ui data for parent
                CurrentElement.UIJson = pm.Data(InstanceID);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            base.Run(syncCount);
        }
    }

    internal class CompDHCategoryLayerElement : Element
    {
        public CompDHCategoryLayerElement(Entity parent, string json = null) : base(parent, json)
        {
        }

        /// <summary>
        /// Only logs; the JSON this element shows is set by CompDHCategoryLayer.Run.
        /// </summary>
        public override void Update()
        {
            FSLogger.Debug("UIJson:" + UIJson);
        }
    }

    /// <summary>
    /// Also acts as the timer handler, so each cache drives the periodic refresh of its own layer.
    /// </summary>
    internal class CompDHCategoryLayerList : ComponentCache, ITimer
    {
        Component parent = null;
        PreviewManager pm = new PreviewManager();
        CSTimer updateTimer = null;
        /// <summary>
        /// Interval passed to the library timer that triggers OnTimer.
        /// </summary>
        const uint UPDATE_INTERVAL = 60000;

        public string InstanceID { get; set; }

        public CompDHCategoryLayerList(Component parent)
        {
            this.parent = parent;
        }

        ~CompDHCategoryLayerList()
        {
            FSLogger.Debug("CompDHCategoryLayerList Destructor " + InstanceID);
            updateTimer = null;
        }

        public override bool GetItems(out string[] items)
        {
            // Requires the layer to have a parent component, since parent.Parent is read here.
            FSLogger.Debug("parent:" + parent.Parent.InstanceID + ", InstanceID:" + InstanceID);

            var list = new List<string>();
            var previews = pm.Childs(InstanceID);

            if (previews == null)
            {
                FSLogger.Debug("item null");
                items = null;
                return false;
            }
            FSLogger.Debug($"CompDHCategoryLayerList CompList Count: {previews.Length}");
            // Current time is taken once as Unix seconds, so every child is compared against the
            // same instant.
            int utcCurrent = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            bool hasTime = false;
            for (var i = 0; i < previews.Length; i++)
            {
                try
                {
                    // A throw from Deserializer or int.Parse below lands in the catch and only
                    // skips this child.
                    DHPreviewData previewData = DHPreviewData.Deserializer<DHPreviewData>(pm.Data(previews[i]));
                    if (previewData == null)
                    {
                        FSLogger.Error($"{previews[i]} has no data");
                        continue;
                    }

                    string time_from = previewData.extension?.display_from;
                    string time_until = previewData.extension?.display_until;

                    int displayFrom = 0;
                    int displayUntil = 0;
                    // Both bounds must be present; with either one missing, both stay 0 and the
                    // child is treated as untimed.
                    if (!string.IsNullOrEmpty(time_from) && !string.IsNullOrEmpty(time_until))
                    {
                        displayFrom = int.Parse(time_from);
                        displayUntil = int.Parse(time_until);
                    }

                    FSLogger.Debug($"[displayFrom] {displayFrom}");
                    FSLogger.Debug($"[utcCurrent] {utcCurrent}");
                    FSLogger.Debug($"[displayUntil]   {displayUntil}");

                    // Example: from 1000, until 2000, now 1500 adds the tile and sets hasTime; now
                    // 2500 fails both checks and the tile is left out. Both bounds are exclusive,
                    // so now equal to 1000 or 2000 also leaves it out.
                    if (displayFrom < utcCurrent && utcCurrent < displayUntil)
                    {
                        list.Add(Component.ComponentID(CompDHCategoryTile.CLASS_ID, previews[i]));
                        FSLogger.Debug("Add Item, CompDHCategoryTile ID: " + previews[i] + "," + previewData.title);
                        hasTime = true;
                        continue;
                    }

                    // Untimed children (until 0) are always shown but leave hasTime unchanged, so
                    // on their own they start no timer; a window starting later, such as 3000 to
                    // 4000 at now 1500, is skipped without setting hasTime either.
                    if (displayUntil == 0)
                    {
                        list.Add(Component.ComponentID(CompDHCategoryTile.CLASS_ID, previews[i]));
                        FSLogger.Debug("Add Item, CompDHCategoryTile ID: " + previews[i] + "," + previewData.title);
                    }
                    else
                    {
                        FSLogger.Debug("Not Add Item, CompDHCategoryTile ID: " + previews[i] + "," + previewData.title);
                    }
                }
                catch(Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                    continue;
                }
            }
            FSLogger.Debug($"[hasTime] : {hasTime}");

            if (hasTime)
            {
                // The timer is created once per cache and reused; Stop(true) followed by Start
                // restarts its countdown on each GetItems call that kept a timed child.
                if (updateTimer == null)
                {
                    updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(UPDATE_INTERVAL);
                    updateTimer.SetHandler(this);
                }
                updateTimer.Stop(true);
                updateTimer.Start();
            }

            items = list.ToArray();

            return true;
        }

        /// <summary>
        /// Asks the layer component to reload its children and update all of them, timed by
        /// CheckTime.
        /// </summary>
        public bool OnTimer()
        {
            using (new CheckTime("OnTimer::ReloadChild"))
            {
                parent.ReloadChild();
                parent.UpdateAll();
            }

            return false;
        }
    }

}
