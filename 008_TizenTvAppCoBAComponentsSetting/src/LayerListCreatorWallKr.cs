/*
 * Wall list shared by types Kr and Cn, since LayerListFactory maps both here: the Wall common
 * block, then sleep timer, network, store demo and more, with no subtitle or caption.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorWallKr : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorWallKr start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddWallCommonComponent(componentList);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            return componentList;
        }
    }
}
