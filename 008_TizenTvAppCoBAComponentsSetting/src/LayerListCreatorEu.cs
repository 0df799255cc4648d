/*
 * List for TV type Eu: the common TV block, subtitle, audio language, PIP if allowed, network,
 * picture size, colour tone, auto motion if supported, contrast enhancer, audio format, colour
 * space, device manager, more and store demo. It is the only list here with colour space and
 * contrast enhancer. Unlike Emerging, it adds audio language with no broadcast checks, and it has
 * no sleep timer.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorEu : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorEu start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddTvCommonComponent(componentList);
            componentList.Add(CompSettingSubtitle.CLASS_ID);
            componentList.Add(CompSettingAudioLang.CLASS_ID);
            AddPip(componentList);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(CompSettingPictureSize.CLASS_ID);
            componentList.Add("s/setting.layer.colortone");
            AddAutoMotion(componentList);
            componentList.Add("s/setting.layer.contrastenhancer");
            componentList.Add("s/setting.layer.audioformat");
            componentList.Add(CompSettingColorSpace.CLASS_ID);
            componentList.Add(DEVICE_MANAGER_CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            return componentList;
        }
    }
}
