/*
 * Broadest fixed list, which LayerListFactory returns for the TestAll type and for any type value
 * it does not recognise. It skips the common TV block, so e-manual, projector, the aitech tile and
 * game mode are absent. PIP is added without the PIP_MAX_NUMBER check, and picture mode only if
 * supported. Store demo comes before more here.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorAll : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();
            componentList.Add(CompSettingAudioLang.CLASS_ID);
            componentList.Add(CompSettingCaption.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            AddPictureMode(componentList);
            componentList.Add(CompSettingPip.CLASS_ID);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingSoundMode.CLASS_ID);
            componentList.Add(CompSettingSoundOutput.CLASS_ID);
            componentList.Add(CompSettingSubtitle.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            return componentList;
        }
    }
}
