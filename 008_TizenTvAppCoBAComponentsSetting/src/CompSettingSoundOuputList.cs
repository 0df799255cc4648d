/*
 * Builds the child component ID list for a sound output layer. It adds one multi-screen sound
 * output ID for each output the parent layer reports, then adds the speaker list ID when
 * SoundOutputCommon.FlagSupportBt() is true. GetItems returns the list as an array.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    public sealed class CompSettingSoundOuputList : ComponentCache
    {
        private CompSettingSoundOuputLayer parent;

        public CompSettingSoundOuputList(Component component) : base(component)
        {
            // The cast yields null when the component is not a CompSettingSoundOuputLayer, and
            // ComponentList calls parent without a check, so the layer type is a precondition.
            parent = component as CompSettingSoundOuputLayer;
        }

        public override bool GetItems(out string[] items)
        {
            List<string> componentList = ComponentList();
            // ComponentList never returns null, so this fails only on an empty list, for example
            // zero outputs with the flag off.
            if (componentList == null || componentList.Count <= 0)
            {
                items = null;
                return false;
            }
            else
            {
                items = componentList.ToArray();
                return true;
            }
        }

        private List<string> ComponentList()
        {
            List<string> componentList = new List<string>();
            FSLogger.Debug(string.Format("count: {0}", parent.SoundOutputCount()));
            // The loop index becomes the instance part of each ID; a count of 2 yields IDs for "0"
            // and "1", with the speaker list ID after them.
            for (int i = 0; i < parent.SoundOutputCount(); i++)
            {
                componentList.Add(Component.ComponentID(CompSettingMultiScreenSoundOutput.CLASS_ID, i.ToString()));
            }

            if (SoundOutputCommon.FlagSupportBt())
            {
                componentList.Add(CompSettingSpeakerList.CLASS_ID);
            }
            
            return componentList;
        }
    }
}
