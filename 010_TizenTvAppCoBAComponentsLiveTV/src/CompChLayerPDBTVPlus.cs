/*
 * Channel-layer component that takes its content from a preview database section, reloading its
 * layers whenever that section's content or the broadcast service list changes. On a multiview
 * request, DumpLiveTVParameter sets previewPackageID to "tvplus" and picks the child section whose
 * JSON "title" is the recommended one. SetID registers content-status listeners for SectionID and,
 * when that package ID is set, for the package too, plus a service-list handler; OnExit removes
 * them under the same conditions. SetID registers the package listener only if previewPackageID is
 * already set, so on the multiview path DumpLiveTVParameter must run before SetID.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Core.Util;
using Tizen.TV.System;
using static Tizen.TV.Service.CoBA.Common.FSEventManager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompChLayerPDBTVPlus : CompChLayerBase, IContentStatusListener, ITitleUpdate, IServiceListChangedListener
    {
        /// <summary>
        /// Delay passed to the BPI timer factory when Run creates ReloadTimer; its unit is whatever
        /// GetTimer expects.
        /// </summary>
        private static readonly uint TIMER_DELAY = 500;
        public const string CLASS_ID = "s/livetv.ch_layer.pdb_tvplus";

        /// <summary>
        /// Stays null unless DumpLiveTVParameter saw a multiview request. It gates the package
        /// registration in SetID and OnExit, and OnUpdate compares it with the updated ID.
        /// </summary>
        private string previewPackageID = null;

        public CompChLayerPDBTVPlus(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompChLayerPDBTVPlus()
        {
            FSLogger.Debug("CompChLayerPDBTVPlus Destructor " + base.ID, "Finalize");
        }

        public override void OnExit()
        {
            base.OnExit();
            PreviewManager pm = new PreviewManager();

            // Same condition SetID used to register the package listener and essential list, so
            // only what was added there is removed here.
            if (!string.IsNullOrEmpty(previewPackageID) && Param.GetExtraActionType() == ActionType.MultiviewRequest)
            {
                pm.UnregisterContentStatusListener(this, previewPackageID);
                pm.RemoveEssentialList(previewPackageID);
            }

            pm.UnregisterContentStatusListener(this, Param.SectionID);
            Singleton<TVServiceManager>.GetInstance().UnregisterServiceListChangedHandler(this);
        }

        public override void SetID(string instanceID)
        {
            base.SetID(instanceID);
            // A new control and cache are built on every SetID, so the previous control object is
            // replaced.
            m_control = new ComponentControl(this, new CacheChLayerPDBTVPlus(this));

            PreviewManager pm = new PreviewManager();

            // An empty SectionID gets no listener; OnUpdate can register one later once a
            // recommended section is found.
            if (!string.IsNullOrEmpty(Param.SectionID))
            {
                pm.RegisterContentStatusListener(this, Param.SectionID);
            }

            Singleton<TVServiceManager>.GetInstance().RegisterServiceListChangedHandler(this);

            if (!string.IsNullOrEmpty(previewPackageID) && Param.GetExtraActionType() == ActionType.MultiviewRequest)
            {
                pm.RegisterContentStatusListener(this, previewPackageID);
                pm.SetEssentialList(previewPackageID);
                pm.Update(previewPackageID);
            }
        }

        protected override void DumpLiveTVParameter()
        {
            base.DumpLiveTVParameter();
            if (Param.GetExtraActionType() == ActionType.MultiviewRequest)
            {
                previewPackageID = "tvplus";

                // Runs only on the multiview path, so SectionID keeps its incoming value for other
                // action types.
                SetRecommendedSectionID();
            }
            FSLogger.Debug("    - SectionID (" + Param.SectionID + ")", "DumpLiveTVParameter");
        }

        /// <summary>
        /// Walks the package's child sections in order and sets SectionID to the first one whose
        /// JSON "title" equals "COM_TV_SID_RECOMMENDED". For example, with children ["a","b"] where
        /// only "b" has that title, SectionID becomes "b". If no child matches, SectionID is left
        /// unchanged.
        /// </summary>
        private void SetRecommendedSectionID()
        {
            PreviewManager pm = new PreviewManager();

            string[] childs = pm.Childs("tvplus");

            // With no child sections the method returns early and leaves the current SectionID in
            // place.
            if (null == childs || childs.Length == 0)
            {
                FSLogger.Error("[Sections] tvplus Count 0", "SetRecommendedSectionID");
                return;
            }

            FSLogger.Error(String.Format("[Sections] {0} Count {1}", "tvplus", childs.Length), "SetRecommendedSectionID");

            foreach (string sid in childs)
            {
                string data = pm.Data(sid);
                FSLogger.Debug("[" + sid + "] " + data, "SetRecommendedSectionID");
                string titleId = LiveTVUtil.GetJsonValue(data, "title");

                // The first match wins; the break stops later children from overriding it.
                if (String.Equals(titleId, "COM_TV_SID_RECOMMENDED"))
                {
                    Param.SectionID = sid;
                    break;
                }
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);
            FSLogger.Debug("Run Start");
            try
            {
                // If the timer cannot be created, the exception is only logged, and ReloadTimer is
                // not assigned by this call.
                ReloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                ReloadTimer.SetHandler(this);
            }
            catch (Exception exception)
            {
                FSLogger.Error("Can't create timer " + exception.Message, "Run");
            }
        }

        public void OnServiceListChanged(ServiceListChangedEventArgs eventArgs)
        {
            FSLogger.Debug(String.Format("[{0}] ServiceCount: {1}", InstanceID, eventArgs.TotalServiceData));
            // A service-list change does not reload directly; it posts OnReloadLayers as a
            // normal-priority event with an empty payload.
            FSEventManager.Send(OnReloadLayers, new FSEventManager.Object(null), Priority.NORMAL);
        }

        public void OnUpdate(string id)
        {
            FSLogger.Error("PreviewDB has been updated : UpdatedID: " + id + ", InstanceID: " + InstanceID);

            // Only an update for the package itself can change which child section is the
            // recommended one. Updates for the section alone skip straight to the reload.
            if (id == previewPackageID)
            {
                string oldSectionID = Param.SectionID;
                SetRecommendedSectionID();
                // The listener follows the section. For example, if old "a" becomes "b", the
                // listener for "a" is removed and one for "b" is added, so later updates for "b"
                // reach OnUpdate.
                if (oldSectionID != Param.SectionID)
                {
                    PreviewManager pm = new PreviewManager();
                    if (!string.IsNullOrEmpty(oldSectionID))
                    {
                        pm.UnregisterContentStatusListener(this, oldSectionID);
                    }
                    if (!string.IsNullOrEmpty(Param.SectionID))
                    {
                        pm.RegisterContentStatusListener(this, Param.SectionID);
                    }
                }
            }

            // Layers are reloaded after every update, whether or not the section changed.
            FSEventManager.Send(OnReloadLayers, new FSEventManager.Object(null), Priority.NORMAL);
        }

        public void UpdateTitleText()
        {
            // Does nothing unless the current element is a ChLayerElement.
            ChLayerElement chElement = CurrentElement as ChLayerElement;
            if (null == chElement)
            {
                return;
            }
            chElement.UseSeperator = false;
            try
            {
                PreviewManager pm = new PreviewManager();

                string data = pm.Data(Param.SectionID);

                // When the section has no data, TitleText keeps its previous value.
                if (null != data)
                {
                    string titleId = LiveTVUtil.GetJsonValue(data, "title");
                    // A missing title becomes an empty string before the resource lookup.
                    if (null == titleId)
                    {
                        titleId = "";
                    }

                    string strText = ResourceHelper.Text(titleId);
                    FSLogger.Debug("sid [" + titleId + "], text [" + strText + "]", "UpdateTitleText");
                    // If the title ID has no localized text, the raw ID is shown instead.
                    if (string.IsNullOrEmpty(strText))
                    {
                        chElement.TitleText = titleId;
                    }
                    else
                    {
                        chElement.TitleText = strText;
                    }
                }

                FSLogger.Info("Current Title Text: [" + base.ID + "] -> " + chElement.TitleText, "UpdateTitleText");
            }
            catch (Exception e)
            {
                FSLogger.Error("Invalid section title. " + base.ID + ", " + e.Message, "UpdateTitleText");
            }
        }

        /// <summary>
        /// Factory that builds the component from a parent and an instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompChLayerPDBTVPlus(parent, instanceId);
        }
    }
}
