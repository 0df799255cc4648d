/*
 * Computes the child IDs of the Live TV component. When no setup result is pending, a background
 * task decides whether the TV still needs setup, while the current call goes on to build the
 * normal list. If setup is needed, the task posts a ReloadChild, and the next call returns only
 * the setup layer. Otherwise the children are one function layer chosen by FuncService, then
 * channel layers chosen by ChannelService. Preview-DB sections among those channel layers are
 * ordered by their position value. The isSetupTV flag is the state shared between the worker task
 * and GetItems.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using System.Collections.Generic;
using Tizen.TV.System;
using Tizen.System;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class CompCacheLiveTV : ComponentCache
    {
        private const string SETUP_LAYER_CLASS_ID = "s/setup.layer";
        private const string SETUP_TV_INSTANCE_ID = "SetupTV";
        private const string DATA_SERVICE_LAYER_CLASS_ID = "s/livetv.func_layer.data_service";
        private const string MBR_LAYER_CLASS_ID = "s/livetv.func_layer.mbr";
        private const string HTTP_LAYER_CLASS_ID = "s/livetv.func_layer.http";
        private const string RVU_LAYER_CLASS_ID = "s/livetv.func_layer.rvu";
        private const string CONTEXT_AWARE_LAYER_CLASS_ID = "s/livetv.ch_layer.context_aware";
        private const string PDB_TVPLUS_LAYER_CLASS_ID = "s/livetv.ch_layer.pdb_tvplus";
        private const string PDB_LIVETV_LAYER_CLASS_ID = "s/livetv.ch_layer.pdb_livetv";
        private const string WEBAPP_LAYER_CLASS_ID = "d/webapp.layer";
        private const string TVPLUS_APP_ID = "tvplus";

        /// <summary>
        /// Null means no result is waiting to be consumed. True (written by the background task)
        /// means setup is needed. False means it is not needed. GetItems resets the flag to null
        /// whenever it reads true or false, so a later call starts a new check.
        /// </summary>
        private bool? isSetupTV = null;
        private enum PDBSectionType
        {
            LiveTV,
            TVPlus,
            FSWebApp
        }

        public CompCacheLiveTV(CompLiveTV comp) : base(comp)
        {
        }

        public override bool GetItems(out string[] items)
        {
            CompLiveTV comp = m_component as CompLiveTV;
            if (comp == null)
            {
                items = null;
                return false;
            }

            List<string> temp = new List<string>();

            // Setup TV
            if (isSetupTV == null)
            {
                // CheckSetupTV runs off the calling thread with 5000 passed as its timeout. This
                // call does not wait and builds the regular list below. Only a true result
                // triggers Update.
                FSParallelThread.Task((object o) =>
                {
                    isSetupTV = CheckSetupTV();
                    if (isSetupTV == true)
                    {
                        // update child
                        Update();
                    }
                    return null;
                }, null, false, 5000); // add timeout
            }
            else // from Update()
            {
                if (isSetupTV == true)
                {
                    // Only the "SetupTV" setup layer is returned, and every other child is
                    // skipped. The flag is cleared so the following reload builds the normal list
                    // again.
                    items = new string[1] { Component.ComponentID(SETUP_LAYER_CLASS_ID, SETUP_TV_INSTANCE_ID) };
                    isSetupTV = null;
                    return true;
                }
                else
                {
                    // A false result is consumed here, and the regular list is built in this same
                    // call.
                    isSetupTV = null;
                }
            }

            // For an HDMI source whose port has no MBR available, the method returns an empty list
            // with true. The exception is Http plus PdbLiveTV, which falls through to show the STB
            // preview.
            if (comp.Param.Source == ParamSource.HDMI)
            {
                if (Singleton<MbrManager>.GetInstance().IsAvailable(comp.Param.HdmiPort) == false)
                {
                    if (comp.FuncService == FuncService.Http && comp.ChannelService == ChannelService.PdbLiveTV)
                    {
                        FSLogger.Info("Show STB Preview (IP Control MVPD)");
                    }
                    else
                    {
                        items = temp.ToArray();
                        return true;
                    }
                }
            }

            // Exactly one function layer is added, using this component's instance ID. TvApp and
            // TvKey also get a data-service layer when LiveTVLayer supports it. A FuncService
            // value not listed adds nothing.
            switch (comp.FuncService)
            {
                case FuncService.TvApp:
                    temp.Add(Component.ComponentID(CompFuncLayerTvApp.CLASS_ID, comp.InstanceID));
                    if (LiveTVLayer.IsDataServiceListSupported())
                    {
                        temp.Add(Component.ComponentID(DATA_SERVICE_LAYER_CLASS_ID, comp.InstanceID));
                    }
                    break;
                case FuncService.TvKey:
                    temp.Add(Component.ComponentID(CompFuncLayerTvKey.CLASS_ID, comp.InstanceID));
                    if (LiveTVLayer.IsDataServiceListSupported())
                    {
                        temp.Add(Component.ComponentID(DATA_SERVICE_LAYER_CLASS_ID, comp.InstanceID));
                    }
                    break;
                case FuncService.Mbr:
                    temp.Add(Component.ComponentID(MBR_LAYER_CLASS_ID, comp.InstanceID));
                    break;
                case FuncService.Http:
                    temp.Add(Component.ComponentID(HTTP_LAYER_CLASS_ID, comp.InstanceID));
                    break;
                case FuncService.Rvu:
                    temp.Add(Component.ComponentID(RVU_LAYER_CLASS_ID, comp.InstanceID));
                    break;
            }

            FSLogger.Debug(string.Format("ChannelService:{0}, PreviewDBAppID:{1}",
                comp.ChannelService, comp.PreviewDBAppID));

            // WebAppAndPdbTVPlus adds the web app's sections first, then the TV Plus sections, so
            // the web app children come earlier in the list.
            switch (comp.ChannelService)
            {
                case ChannelService.PdbLiveTV:
                    AddPreviewDBSections(comp.PreviewDBAppID, ref temp, PDBSectionType.LiveTV);
                    break;
                case ChannelService.ContextAware:
                    temp.Add(Component.ComponentID(CONTEXT_AWARE_LAYER_CLASS_ID, comp.InstanceID));
                    break;
                case ChannelService.PdbTVPlus:
                    AddPreviewDBSections(TVPLUS_APP_ID, ref temp, PDBSectionType.TVPlus);
                    break;
                case ChannelService.WebAppAndPdbTVPlus:
                    AddPreviewDBSections(comp.PreviewDBAppID, ref temp, PDBSectionType.FSWebApp);
                    AddPreviewDBSections(TVPLUS_APP_ID, ref temp, PDBSectionType.TVPlus);
                    break;
            }

            items = temp.ToArray();

            FSLogger.Debug(string.Format("Children [{0}] [Count {1}]", m_component.InstanceID, items.Length));
            foreach (var t in items)
            {
                FSLogger.Debug("Child: " + t);
            }

            // The result is true even when temp is empty, unlike the TV-key cache, which returns
            // false on an empty list.
            return true;
        }

        /// <summary>
        /// Setup is needed only when the TV Plus, RF and MBR set-top-box counts are all zero. On
        /// Tizen Lite, the initial-tuning-completed flag must also be true. Any nonzero count, or
        /// an unset tuning flag, returns false at once without reading the remaining counts.
        /// </summary>
        private bool CheckSetupTV()
        {
            if (FSSystemProperty.IsTizenLite == true)
            {
                FSConfigAdapter.GetInstance().GetConfigBool(FSConfigAdapter.BoolKey.SET_TLITE_SYS_INITIALTUNING_COMPLETED, out bool isSetup);
                if (isSetup != true)
                {
                    return false;
                }
            }

            int tvplus = LiveTVUtil.GetTVPlusChannelCount();
            FSLogger.Debug(string.Format("[Current State] TVPlus {0}", tvplus));
            if (tvplus != 0)
            {
                return false;
            }

            int rf = LiveTVUtil.GetRFChannelCount();
            FSLogger.Debug(string.Format("[Current State] RF {0}", rf));
            if (rf != 0)
            {
                return false;
            }

            int mbr = LiveTVUtil.GetMbrSTBCount();
            FSLogger.Debug(string.Format("[Current State] MbrSTB {0}", mbr));
            if (mbr != 0)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Appends one child per preview-DB section of appID to idList, choosing the class ID by
        /// sectionType. TVPlus and LiveTV prefix the section with this instance ID and a dot, while
        /// FSWebApp uses the section name alone. Nothing is added when there are no sections. A
        /// single section is added without reading its data.
        /// </summary>
        private void AddPreviewDBSections(string appID, ref List<string> idList, PDBSectionType sectionType)
        {
            CompLiveTV comp = m_component as CompLiveTV;
            if (comp == null)
            {
                return;
            }

            PreviewManager manager = new PreviewManager();
            string[] sections = manager.Childs(appID);
            if (sections == null || sections.Length == 0)
            {
                FSLogger.Error("[Sections] " + appID + " Count 0");
                return;
            }

            FSLogger.Error(string.Format("[Sections] {0} Count {1}", appID, sections.Length));

            if (sections.Length == 1)
            {
                string id = null;
                switch(sectionType)
                {
                    case PDBSectionType.TVPlus:
                        id = Component.ComponentID(PDB_TVPLUS_LAYER_CLASS_ID, comp.InstanceID + "." + sections[0]);
                        break;
                    case PDBSectionType.FSWebApp:
                        // A null section name becomes an empty instance part.
                        id = Component.ComponentID(WEBAPP_LAYER_CLASS_ID, sections[0] ?? "");
                        break;
                    default: // LiveTV
                        id = Component.ComponentID(PDB_LIVETV_LAYER_CLASS_ID, comp.InstanceID + "." + sections[0]);
                        break;

                }
                idList.Add(id);
                FSLogger.Error("[Add Section] "+ "Position : 0, ID: " + id);
            }
            else
            { 
                // make sorted dictionary. Key is combination of position and section.
                SortedDictionary<string, string> positionMap = new SortedDictionary<string, string>();
                // Each key is the position zero-padded to five digits, then a comma, then the
                // section. This makes string order in the SortedDictionary follow numeric order.
                // For example, positions 3 and 12 give "00003,a" before "00012,b", whereas
                // unpadded "12" would sort before "3". Equal positions fall back to section-name
                // order.
                foreach (string section in sections)
                {
                    try
                    {
                        string _json = manager.Data(section);
                        FSLogger.Debug("[" + section + "] " + _json);

                        // A missing or non-numeric "position" leaves position at 0, so that
                        // section sorts first.
                        int.TryParse(LiveTVUtil.GetJsonValue(_json, "position"), out int position);

                        string sectionPositionKey = string.Format("{0:D5}", position) + "," + section;
                        // Add throws on a repeated key. The catch below then logs it and drops
                        // only that section, as it does for failures in Data or JSON reading. The
                        // remaining sections are still added.
                        positionMap.Add(sectionPositionKey, section);
                    }
                    catch (global::System.Exception e)
                    {
                        FSLogger.Error("Can't add preview section. " + e.Message);
                    }
                }
                foreach (KeyValuePair<string, string> item in positionMap)
                {
                    string id = null;
                    switch (sectionType)
                    {
                        case PDBSectionType.TVPlus:
                            id = Component.ComponentID(PDB_TVPLUS_LAYER_CLASS_ID, comp.InstanceID + "." + item.Value);
                            break;
                        case PDBSectionType.FSWebApp:
                            id = Component.ComponentID(WEBAPP_LAYER_CLASS_ID, item.Value ?? "");
                            break;
                        default: // LiveTV
                            id = Component.ComponentID(PDB_LIVETV_LAYER_CLASS_ID, comp.InstanceID + "." + item.Value);
                            break;

                    }
                    idList.Add(id);
                    FSLogger.Error("[Add Section] " + "PositionKey : " + item.Key + ", ID: " + id );
                }
            }
        }

        /// <summary>
        /// Hands ReloadChild to FSEventManager instead of calling it directly on the background
        /// task that invokes Update.
        /// </summary>
        private void Update()
        {
            FSEventManager.Send<FSEventManager.Object>((o) =>
            {
                m_component.ReloadChild();
            },
            new FSEventManager.Object());
        }
    }
}
