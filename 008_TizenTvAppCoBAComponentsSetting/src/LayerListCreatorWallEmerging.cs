/*
 * Wall list for type Emerging: the Wall common block (picture mode if supported, sound mode, sound
 * output, game mode), then subtitle, caption, sleep timer, network, store demo and more. Store
 * demo comes before more, the reverse of the Us, Eu, Kr, Cn and Emerging TV lists.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorWallEmerging : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorWallEmerging start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddWallCommonComponent(componentList);
            componentList.Add(CompSettingSubtitle.CLASS_ID);
            componentList.Add(CompSettingCaption.CLASS_ID);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            return componentList;
        }
    }
}
