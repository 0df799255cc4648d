/*
 * A channel layer that shows preview channels from a preview database for live TV. For multiview
 * requests it resolves the bound package ID, registers as that package's content-status listener
 * and essential list, and sets Param.SectionID to the child section titled "COM_TV_SID_ON_NOW".
 * For RF or HDMI sources it also listens on that section. A preview update re-picks the section
 * and sends a layer reload event. A one-minute timer created in Run either reloads the children
 * when a progress bar has timed out or refreshes those still showing one, and OnExit undoes the
 * registrations and destroys that timer.
 */
using System;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompChLayerPDBLiveTV : CompChLayerBase, IContentStatusListener, ITitleUpdate, IParameterUpdate
    {
        public const string CLASS_ID = "s/livetv.ch_layer.pdb_livetv";

        /// <summary>
        /// Package ID of the service bound to Param, kept so that a change can be detected and the
        /// old package's listener and essential list removed; null until first resolved.
        /// </summary>
        private string previewPackageID = null;
        private bool IsContentStatusRegistered = false;
        /// <summary>
        /// Holds the section the listener was actually registered on, so unregistering does not
        /// depend on the current Param.SectionID.
        /// </summary>
        private string registeredSectionID = null;
        private UpdateTimer tileUpdateTimer = null;

        /// <summary>
        /// Delay given to the BPI timer for ReloadTimer in Run, in the same units as the 60 * 1000
        /// used for UpdateTimer's one-minute interval.
        /// </summary>
        private static readonly uint TIMER_DELAY = 500;

        public CompChLayerPDBLiveTV(Component parent, string instanceId) : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompChLayerPDBLiveTV()
        {
            FSLogger.Debug("CompChLayerPDBLiveTV Destructor " + ID);
        }

        public override void OnExit()
        {
            base.OnExit();

            // The package listener and the essential list are only set for multiview requests, so
            // they are only removed on exit in that case.
            if (!string.IsNullOrEmpty(previewPackageID) && Param.GetExtraActionType() == ActionType.MultiviewRequest)
            {
                PreviewManager manager = new PreviewManager();
                manager.UnregisterContentStatusListener(this, previewPackageID);
                manager.RemoveEssentialList(previewPackageID);
            }
            
            // The section listener is removed for any source that registered one, whatever the
            // action type.
            UnRegisterPreviewManagerEvent();

            // Nulling the field after Destroy makes a repeated OnExit skip this step.
            tileUpdateTimer?.Destroy();
            tileUpdateTimer = null;
        }

        public override void SetID(string instanceID)
        {
            // Each SetID replaces the control and its cache. The section listener is registered
            // here only if SectionID is already set, and the registered flag stops a repeated call
            // from registering twice.
            base.SetID(instanceID);

            m_control = new ComponentControl(this, new CacheChLayerPDBLiveTV(this));

            RegisterPreviewManagerEvent();
        }

        protected override void DumpLiveTVParameter()
        {
            base.DumpLiveTVParameter();

            // Package and section lookup happen only for multiview requests; other requests keep
            // whatever SectionID Param already carries.
            if (Param.GetExtraActionType() == ActionType.MultiviewRequest)
            {
                if (UpdatePreviewPackageID() == true)
                {
                    SetOnNowSectionID();
                }
            }

            FSLogger.Debug("    - SectionID (" + Param.SectionID + ")");
        }

        /// <summary>
        /// Returns true only when a non-empty package ID differs from the stored one. In that case
        /// it moves the listener and essential list from the old package to the new one and calls
        /// Update on the new one. An empty ID or the same ID returns false and changes nothing.
        /// </summary>
        private bool UpdatePreviewPackageID()
        {
            FuncService fs;
            ChannelService cs;
            string packageID;

            LiveTVLayer.GetBindedService(Param, out fs, out cs, out packageID);

            if (string.IsNullOrEmpty(packageID))
            {
                FSLogger.Error("previewDBAppID is null or empty. Can't get preview data");
                return false;
            }
            
            if (previewPackageID != packageID)
            {
                FSLogger.Debug(previewPackageID + " -> " + packageID);

                PreviewManager manager = new PreviewManager();
                if (!string.IsNullOrEmpty(previewPackageID))
                {
                    manager.UnregisterContentStatusListener(this, previewPackageID);
                    manager.RemoveEssentialList(previewPackageID);
                }
                previewPackageID = packageID;
                if (!string.IsNullOrEmpty(previewPackageID))
                {
                    manager.RegisterContentStatusListener(this, previewPackageID);
                    manager.SetEssentialList(previewPackageID);
                }
                manager.Update(previewPackageID);

                FSLogger.Debug("Update Sucess");
                return true;
            }

            FSLogger.Debug("previewPackageID[" + previewPackageID + "]");
            return false;
        }

        /// <summary>
        /// Scans the package's child sections in order and takes the first whose JSON "title"
        /// equals "COM_TV_SID_ON_NOW". When there are no sections or none matches, Param.SectionID
        /// keeps its previous value.
        /// </summary>
        private void SetOnNowSectionID()
        {
            PreviewManager manager = new PreviewManager();
            string[] sections = manager.Childs(previewPackageID);

            if (sections == null || sections.Length == 0)
            {
                FSLogger.Error("[Sections] " + previewPackageID + " Count 0");
            }
            else
            {
                FSLogger.Error($"[Sections] {previewPackageID} Count {sections.Length}");

                foreach (string section in sections)
                {
                    string sectionData = manager.Data(section);
                    FSLogger.Debug("[" + section + "] " + sectionData);

                    string sectionTitle = LiveTVUtil.GetJsonValue(sectionData, "title");
                    if (string.Equals(sectionTitle, "COM_TV_SID_ON_NOW"))
                    {
                        Param.SectionID = section;
                        break;
                    }
                }
            }
        }

        public override void Run(int syncCount = 0)
        {
            base.Run(syncCount);

            FSLogger.Debug("Run Start");

            // Timer creation errors are logged and swallowed, so Run still returns but without
            // periodic tile updates.
            try
            {
                ReloadTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(TIMER_DELAY);
                ReloadTimer.SetHandler(this);
                tileUpdateTimer = new UpdateTimer(this);
            }
            catch (Exception e)
            {
                FSLogger.Error("Can't create timer " + e.Message);
            }
        }

        public void OnUpdate(string id)
        {
            FSLogger.Error("PreviewDB has been updated : Updated ID: " + id + ", InstanceID: " + this.InstanceID);

            // For the bound package, the section listener is moved in this order because
            // unregistering needs the flag set and registering needs it cleared: unregister from
            // the old section, re-pick SectionID, then register on the possibly new section.
            if (id == previewPackageID)
            {
                UnRegisterPreviewManagerEvent();
                SetOnNowSectionID();
                RegisterPreviewManagerEvent();
            }

            // A reload event is sent for every update, whether or not the ID matched the package.
            FSEventManager.Send<FSEventManager.Object>(OnReloadLayers, new FSEventManager.Object(null));
        }

        private void RegisterPreviewManagerEvent()
        {
            // Registers at most once, only for RF or HDMI sources and only with a non-empty
            // SectionID; otherwise the flag stays false and nothing is registered.
            if (IsContentStatusRegistered == false && 
                (Param.Source == ParamSource.RF || Param.Source == ParamSource.HDMI) && 
                !string.IsNullOrEmpty(Param.SectionID))
            {
                PreviewManager manager = new PreviewManager();
                manager.RegisterContentStatusListener(this, Param.SectionID);

                registeredSectionID = Param.SectionID;
                IsContentStatusRegistered = true;
            }
        }

        private void UnRegisterPreviewManagerEvent()
        {
            // The listener is taken off the section it was registered for, even if SectionID has
            // changed since.
            if (IsContentStatusRegistered == true && 
                (Param.Source == ParamSource.RF || Param.Source == ParamSource.HDMI) && 
                !string.IsNullOrEmpty(registeredSectionID))
            {
                PreviewManager manager = new PreviewManager();
                manager.UnregisterContentStatusListener(this, registeredSectionID);

                IsContentStatusRegistered = false;
            }
        }

        /// <summary>
        /// Runs on each UpdateTimer tick. It counts preview children showing a progress bar and
        /// those whose bar timed out. Any timeout reloads all children, even if others only show
        /// progress; for example, 2 with progress and 1 timed out leads to a reload. Progress alone
        /// refreshes every preview child's element and item, and with neither nothing happens.
        /// </summary>
        private void OnUpdateTiles(FSEventManager.Object obj)
        {
            int residuCount = 0;
            int timeoutCount = 0;

            //Update children progress or load more children
            if (null == m_control)
            {
                FSLogger.Debug("m_conitrol of " + ID + " is null");
                return;
            }

            foreach (Component child in m_control.listComponent)
            {
                if (child is CompPreviewChLiveTV)
                {
                    CompPreviewChLiveTV component = (CompPreviewChLiveTV)child;
                    if (component.HasProgressBar())
                    {
                        residuCount++;
                    }

                    if (component.IsProgressBarTimeOut())
                    {
                        timeoutCount++;
                    }
                }
            }

            FSLogger.Debug($"[{ID}] ProgressTile {residuCount}, TimeoutTile {timeoutCount}");

            if (timeoutCount > 0)
            {
                FSLogger.Debug("[" + ID + "] Reload children tiles.");

                //Reload children
                ReloadChild();
            }
            else if (residuCount > 0)
            {
                FSLogger.Debug("[" + ID + "] Update children tiles.");

                foreach (Component child in m_control.listComponent)
                {
                    if (child is CompPreviewChLiveTV)
                    {
                        child.CurrentElement.Update();
                        child.UpdateItem();
                    }
                }
            }
        }

        public void UpdateTitleText()
        {
            // Only a ChLayerElement has a title to set; any other current element leaves the
            // method at once.
            if (!(CurrentElement is ChLayerElement elem))
            {
                return;
            }

            PreviewManager manager = new PreviewManager();
            string json = manager.Data(Param.SectionID);
            // The section's JSON "title" is used as a resource key. The resource text is shown
            // when non-empty, otherwise the raw key is shown, and a missing title becomes an empty
            // key. If the section has no data, the title is left unchanged.
            if (json != null)
            {
                string sid = LiveTVUtil.GetJsonValue(json, "title");
                if (sid == null)
                {
                    sid = "";
                }

                string text = ResourceHelper.Text(sid);

                FSLogger.Debug("sid [" + sid + "], text [" + text + "]");

                if (string.IsNullOrEmpty(text))
                {
                    elem.TitleText = sid;
                }
                else
                {
                    elem.TitleText = text;
                }

                elem.UseSeperator = false;
            }

            FSLogger.Info("Current Title Text: [" + ID + "] -> " + elem.TitleText);
        }

        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompChLayerPDBLiveTV(parent, instanceId);
        }
        
        /// <summary>
        /// A section is re-picked only when the package changed. A true result therefore can also
        /// mean an earlier SectionID was kept.
        /// </summary>
        public bool UpdateLiveTVParam()
        {
            if (UpdatePreviewPackageID() == true)
            {
                SetOnNowSectionID();
            }

            return !string.IsNullOrEmpty(Param.SectionID);
        }

        #region INTERNAL CLASS

        /// <summary>
        /// Starts a one-minute repeating channel timer as soon as it is constructed and sends
        /// OnUpdateTiles events to its parent until Destroy stops it.
        /// </summary>
        private class UpdateTimer : ITimer
        {
            public const int CHANNEL_UPDATE_INTERVAL = 60 * 1000; //1 Minutes

            private CompChLayerPDBLiveTV parent = null;
            private CSTimer updateTimer = null;

            public UpdateTimer(CompChLayerPDBLiveTV parentComp)
            {
                parent = parentComp;

                FSLogger.Info($"Starting channel update timer [{parent.ID}] Inverval: {CHANNEL_UPDATE_INTERVAL}");
                updateTimer = BPIFactory.GetInstance().GetLibrary().GetTimer((uint)CHANNEL_UPDATE_INTERVAL);
                updateTimer.SetHandler(this);
                updateTimer.Start();
            }

            ~UpdateTimer()
            {
                FSLogger.Info("Stop channel update timer [" + parent.ID + "]");
            }

            public void Destroy()
            {
                updateTimer?.Stop(true);
                updateTimer = null;
            }

            //Send Event to update the progress bar
            public bool OnTimer()
            {
                FSLogger.Info("Send Event to update the progress bar on the preivew channel [" + parent.ID + "].");
                FSEventManager.Object obj = new FSEventManager.Object(null);
                FSEventManager.Send<FSEventManager.Object>(parent.OnUpdateTiles, obj);

                return true;
            }
        }

        #endregion
    }
}
