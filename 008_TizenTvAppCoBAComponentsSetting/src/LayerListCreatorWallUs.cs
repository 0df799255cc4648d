/*
 * Wall list for type Us: the Wall common block, then caption, sleep timer, network, store demo and
 * more. The Wall block leaves out the e-manual, projector and aitech entries that the TV lists
 * start with.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorWallUs : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            FSLogger.Debug("LayerListCreatorWallUs start");
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();

            AddWallCommonComponent(componentList);
            componentList.Add(CompSettingCaption.CLASS_ID);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            componentList.Add(CompSettingMore.CLASS_ID);
            return componentList;
        }
    }
}
