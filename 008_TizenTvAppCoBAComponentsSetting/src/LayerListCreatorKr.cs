/*
 * List for TV type Kr: the common TV block, then sleep timer, network, picture size, device
 * manager, more and store demo. It equals the Cn list except for the picture size entry after
 * network.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorKr : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorKr start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddTvCommonComponent(componentList);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(CompSettingPictureSize.CLASS_ID);
            componentList.Add(DEVICE_MANAGER_CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            return componentList;
        }
    }
}
