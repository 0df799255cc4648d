/*
 * List for TV type Emerging: the common TV block, subtitle, audio language unless ruled out,
 * caption, PIP when more than one display is allowed, then sleep timer, network, device manager,
 * more and store demo. Audio language is the only entry gated by the broadcast checks defined
 * here; the other conditional entries come from the base helpers.
 */
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Settings;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorEmerging : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorEmerging start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddTvCommonComponent(componentList);
            componentList.Add(CompSettingSubtitle.CLASS_ID);
            AddAudioLanguage(componentList);
            componentList.Add(CompSettingCaption.CLASS_ID);
            AddPip(componentList);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(DEVICE_MANAGER_CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            return componentList;
        }

        /// <summary>
        /// ATSC is tested first, then the ATV-only test; the ID is added only when both are false.
        /// Example: a non-ATSC set with 5 DTV and 20 ATV programs gets false from FlagATVOnly, so
        /// audio language is added.
        /// </summary>
        private void AddAudioLanguage(global::System.Collections.Generic.List<string> componentList)
        {
            if (CompSettingCommon.FlagATSC())
            {
                FSLogger.Debug("ATSC region do not add audio language component");
            }
            else if (FlagATVOnly())
            {
                FSLogger.Debug("ATV Only do not add audio language component");
            }
            else
            {
                componentList.Add(CompSettingAudioLang.CLASS_ID);
            }
        }

        /// <summary>
        /// True only when the DTV program count is 0 and the ATV count is not 0. Example: 0 DTV and
        /// 12 ATV gives true and audio language is skipped; 0 and 0 gives false, so a set with no
        /// programs still gets audio language.
        /// </summary>
        private bool FlagATVOnly()
        {
            int proginfoNumOfDtv = -1;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUM_OF_DTV, out proginfoNumOfDtv);
            int proginfoNumOfAtv = 0;
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KEY_NUM_OF_ATV, out proginfoNumOfAtv);
            FSLogger.Debug("KEY_NUM_OF_DTV: " + proginfoNumOfDtv + " /KEY_NUM_OF_ATV: " + proginfoNumOfAtv);
            if (proginfoNumOfDtv == 0 && proginfoNumOfAtv != 0)
            {
                return true;
            }
            return false;
        }
    }
}
