/*
 * List for TV type Us: the common TV block, caption, sleep timer, network, colour tone, auto
 * motion when KEY_AUTO_MOTION_MODE_SUPPORT is true, audio format, device manager, more and store
 * demo. No subtitle, audio language or PIP entries. Colour tone and audio format use the same
 * literal IDs CompSettingLayer keeps in its disable list.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorUs : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorUs start");

            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddTvCommonComponent(componentList);
            componentList.Add(CompSettingCaption.CLASS_ID);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add("s/setting.layer.colortone");
            AddAutoMotion(componentList);
            componentList.Add("s/setting.layer.audioformat");
            componentList.Add(DEVICE_MANAGER_CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            return componentList;
        }
    }
}
