/*
 * Fixed list for the SDK emulator, which LayerListFactory picks before any Wall or region check.
 * Every entry is unconditional, including e-manual, which the TV lists add only when the feature
 * flag is on. No picture mode, sound mode, game mode, PIP or more entries appear.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class LayerListCreatorEmulator : LayerListCreator
    {
        public override global::System.Collections.Generic.List<string> ComponentList()
        {
            global::System.Collections.Generic.List<string> componentList = new global::System.Collections.Generic.List<string>();
            componentList.Add("s/setting.layer.emanual");
            componentList.Add(CompSettingSoundOutput.CLASS_ID);
            componentList.Add(CompSettingCaption.CLASS_ID);
            componentList.Add(CompSettingSleepTimer.CLASS_ID);
            componentList.Add(CompSettingNetwork.CLASS_ID);
            componentList.Add("s/setting.layer.audioformat");
            componentList.Add(DEVICE_MANAGER_CLASS_ID);
            componentList.Add(CompSettingStoreDemo.CLASS_ID);
            return componentList;
        }
    }
}
