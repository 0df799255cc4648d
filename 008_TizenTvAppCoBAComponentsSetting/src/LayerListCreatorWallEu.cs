/*
 * Wall list for type Eu: the Wall common block, then subtitle, network, store demo and more.
 * Unlike the Eu TV list, it has no audio language, PIP or picture options beyond the common block.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorWallEu : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorWallEu start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddWallCommonComponent(componentList);
            componentList.Add(CompSettingSubtitle.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            return componentList;
        }
    }
}
