/*
 * Chooses the child component IDs for an HDMI source's list from the layer type that the owning
 * CompSourceHdmi reports. The private list class keeps a reference to that component and reads its
 * ID and SourceInfo on every GetItems call. For a game-console layer, the ID is built from the
 * detected device name and source type, and only if IsGameConsole accepts that name against the
 * static console list.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public partial class CompSourceHdmi : CompSourceBase
    {
        /// <summary>
        /// Uses an exact, case-sensitive match of DetectedName against GameConsoleSourceList. A
        /// null name never matches, and "Xbox One" would not match "XBOX One".
        /// </summary>
        protected override bool IsGameConsole()
        {
            bool ret = GameConsoleSourceList.Any(item => SourceInfo.DetectedName == item);
            FSLogger.Info($"Is [{SourceInfo.DetectedName}] GameConsole? => [{ret}]");
            return ret;
        }

        /// <summary>
        /// Created in the CompSourceHdmi constructor and handed to ComponentControl, but only for
        /// duplicated, non-original instances.
        /// </summary>
        private class CompSourceHdmiList : ComponentCache
        {
            CompSourceHdmi hdmiComponent;

            public CompSourceHdmiList(CompSourceHdmi component)
            {
                this.hdmiComponent = component;
            }

            /// <summary>
            /// Returns true for every layer type except a box layer with an invalid MBR activity
            /// index. Other unlisted layers still give true, with an empty array.
            /// </summary>
            public override bool GetItems(out string[] items)
            {
                bool ret = false;
                List<string> classIDs = new List<string>();

                Globals.SourceLocation layerType = hdmiComponent.GetLayerType();
                FSLogger.Info($"[{layerType}]");
                switch (layerType)
                {
                    case Globals.SourceLocation.AppLayerForSetupTV:
                        FSLogger.Info("[" + hdmiComponent.ID + "] has SetupTV Layer.");
                        classIDs.Add(Component.ComponentID(Globals.SETUP_LAYER_CLASS_ID, "SetupTV"));
                        ret = true;
                        break;
                    case Globals.SourceLocation.AppLayerForUHDBD:
                    case Globals.SourceLocation.AppLayerForBD:
                    case Globals.SourceLocation.AppLayerForHTS:
                    case Globals.SourceLocation.AppLayerForSTB:
                        // An invalid MBR activity index adds no function layer, and
                        // GetItems returns false with an empty list.
                        if (hdmiComponent.SourceInfo.MbrActivityIndex == SourceMbrActivityIndex.Invalid)
                        {
                            FSLogger.Info("[" + hdmiComponent.ID + " has invalid mbrActivityIndex...");
                            break;
                        }

                        // The instance part of the function-layer ID is the string form of the
                        // function-layer type converted from this layer type.
                        classIDs.Add(Component.ComponentID(CompSourceFuncLayer.CLASS_ID, CompSourceFuncLayer.ConvertSourceLocationToFunctionLayerType(layerType).ToString()));
                        ret = true;
                        break;
                    case Globals.SourceLocation.AppLayerForGameConsole:
                        // ret is true even when the device is not a console; in that case classIDs
                        // comes back empty.
                        GetGameConsoleItems(out classIDs);
                        ret = true;
                        break;
                    default:
                        ret = true;
                        break;
                }

                items = classIDs.ToArray();
                foreach (var item in items)
                {
                    FSLogger.Info("[" + hdmiComponent.ID + "] : " + item);
                }

                return ret;
            }

            private void GetGameConsoleItems(out List<string> gameConsoleItems)
            {
                gameConsoleItems = new List<string>();

                if (hdmiComponent.IsGameConsole())
                {
                    // Example: DetectedName "XBOX One" on HDMI2 passes the class
                    // "extrasection&s/ads" and the instance "XBOX One/HDMI2" to ComponentID.
                    string classID = Component.ComponentID(PREFIX_ADDITIONAL_SECTION + "s/ads", hdmiComponent.SourceInfo.DetectedName + "/" + hdmiComponent.SourceInfo.SourceType.ToString());
                    FSLogger.Info($"GameConsole Component : [{classID}|{hdmiComponent.ID}]");
                    gameConsoleItems.Add(classID);
                }
                else
                {
                    FSLogger.Error($"[{hdmiComponent.ID}] is not a GameConsole Component!");
                }
            }
        }
    }
}
