/*
 * Supplies the child component IDs of a function layer. GetItems turns the layer's instance ID
 * into a layer type and takes that type's fixed list of function names. It keeps only the
 * functions the connected device supports and turns each kept name into a CompSourceFunction
 * component ID.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceFuncLayerList : ComponentCache
    {
        private CompSourceFuncLayer funcLayerComponent;

        public CompSourceFuncLayerList(CompSourceFuncLayer component)
        {
            funcLayerComponent = component;
        }

        /// <summary>
        /// Function names per layer type. Each name must match a CompSourceFunction.Type member
        /// exactly, because the filter parses it with Enum.Parse without ignoring case.
        /// </summary>
        private static readonly Dictionary<CompSourceFuncLayer.Type, List<string>> FunctionList = new Dictionary<CompSourceFuncLayer.Type, List<string>>()
        {
            { CompSourceFuncLayer.Type.UHDBD,
              new List<string>() { "UHDBDPlayDisc", "UHDBDDiscMenu", "UHDBDTitleMenu", "UHDBDTools", "UHDBDSettings", "UHDBDConnectedDevice", "UHDBDOpenCloseTray", "UHDBDPower" }
            },
            { CompSourceFuncLayer.Type.BD,
              new List<string>() { "DiskTray", "Tools" }
            },
            { CompSourceFuncLayer.Type.HTS,
              new List<string>() { "Source", "SoundMode", "DiskTray", "Tools" }
            },
            { CompSourceFuncLayer.Type.STB,
              new List<string>() { "Record" }
            },
        };

        public override bool GetItems(out string[] items)
        {
            CompSourceFuncLayer.Type layerType = CompSourceFuncLayer.FunctionLayerType(funcLayerComponent.InstanceID);
            items = FunctionList[layerType].Where(
                function =>
                {
                    // UHDBD layers skip the key-map check and always list all eight functions.
                    if (layerType == CompSourceFuncLayer.Type.UHDBD) return true;
                    // Other layers look up the source info of the function layer's parent
                    // component, then pick the supported key map by its source type and MBR
                    // activity index.
                    SourceManager.GetInstance().GetSourceInfo(funcLayerComponent.Parent.InstanceID, out SourceInfo sourceInfo);
                    CompSourceFunction.Type type = (CompSourceFunction.Type)global::System.Enum.Parse(typeof(CompSourceFunction.Type), function);
                    bool[] supportedKeyMap = Singleton<MbrManager>.GetInstance().GetSupportedKeyMap(sourceInfo.SourceType, (int)sourceInfo.MbrActivityIndex);
                    if (supportedKeyMap == null)
                    {
                        FSLogger.Debug("supportedKeyMap is null");
                        return false;
                    }
                    // The map is indexed by the enum value. For an HTS layer, a map that is true
                    // only at 33 and 44 keeps Source and DiskTray. A null map drops every
                    // function.
                    return supportedKeyMap[(int)type];
                }
            ).Select(function => Component.ComponentID(CompSourceFunction.CLASS_ID, function)).ToArray();
            return true;
        }
    }
}
