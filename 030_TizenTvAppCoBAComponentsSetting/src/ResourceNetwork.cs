/*
 * Maps network UI states to display data for a settings screen. Text turns a TextType into a
 * localized string through ResourceSettingHelper.Text. Data builds a ResourcePreview with a fixed
 * title, a state-dependent subtitle and icon path, and a caller-supplied dim flag, then returns
 * that object serialized as JSON. Both methods are static and share no state, so they can be
 * called in any order. Each one logs and returns an empty string for an enum value it does not
 * handle.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// Static lookup class: every result is rebuilt from resources on each call and nothing is
    /// cached between calls.
    /// </summary>
    public sealed class ResourceNetwork
    {
        /// <summary>
        /// Numeric values are explicit, but Data groups them by connected or disconnected and by
        /// signal level rather than by number. A value cast from an integer outside 0 to 15 falls
        /// to Data's default branch.
        /// </summary>
        public enum UIType
        {
            Checking = 0,
            ConnectedCellular = 1,
            ConnectedWifiMidium = 2,
            ConnectedWifiStrong = 3,
            ConnectedWifiVeryStrong = 4,
            ConnectedWifiVeryWeak = 5,
            ConnectedWifiWeak = 6,
            ConnectedWire = 7,
            ConnectedNoAccessWire = 8,
            DisconnectedNormal = 9,
            DisconnectedWifiMidium = 10,
            DisconnectedWifiNoSignal = 11,
            DisconnectedWifiStrong = 12,
            DisconnectedWifiVeryStrong = 13,
            DisconnectedWifiVeryWeak = 14,
            DisconnectedWifiWeak = 15,
        }
        /// <summary>
        /// NetworkStatus takes the value 1 implicitly, which matters if callers cast integers to
        /// this enum.
        /// </summary>
        public enum TextType { NetworkSetting = 0, NetworkStatus, }
        public static string Text(TextType type) 
        {
            switch (type)
            {
                case TextType.NetworkSetting:
                    return ResourceSettingHelper.Text("COM_TV_SID_NETWORK_SETTINGS");
                case TextType.NetworkStatus:
                    return ResourceSettingHelper.Text("COM_TV_SID_NETWORK_STATUS");
                default:
                    break;
            }

            // Reached only for a value outside the two defined members, for example (TextType)5.
            // The caller then gets an empty string instead of an exception, so it must check for
            // that itself.
            FSLogger.Debug("Wrong type !!! : " + type.ToString());
            return "";
        }

        /// <summary>
        /// The title is the same for every handled type, and flagDim is copied unchanged into
        /// extension.dim. Only the subtitle and the two icon paths depend on type.
        /// </summary>
        public static String Data(UIType type, bool flagDim) 
        {
            // A fresh object is built on each call, so repeated calls never share or alter an
            // earlier result.
            ResourcePreview resource = new ResourcePreview();
            resource.title = ResourceSettingHelper.Text("COM_SID_NETWORK");

            resource.extension.dim = flagDim;

            // Every branch sets the focused and unfocused icons to the same path, so focus does
            // not change the icon for any state.
            switch (type)
            {
                case UIType.ConnectedCellular:
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/42_network_3G Dongle.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/42_network_3G Dongle.json");
                    break; 
                // Wi-Fi strength maps to five icon levels: VeryWeak is Level0, Weak Level1, Midium
                // Level2, Strong Level3 and VeryStrong Level4. This order does not follow the
                // enum's numbers; for example, VeryWeak is 5 while Midium is 2.
                case UIType.ConnectedWifiVeryWeak:
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/31_network_Connected Level0.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/31_network_Connected Level0.json");
                    break;
                case UIType.ConnectedWifiWeak:
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/32_network_Connected Level1.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/32_network_Connected Level1.json");
                    break;
                case UIType.ConnectedWifiMidium:
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/33_network_Connected Level2.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/33_network_Connected Level2.json");
                    break;
                case UIType.ConnectedWifiStrong:
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/34_network_Connected Level3.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/34_network_Connected Level3.json");
                    break;
                case UIType.ConnectedWifiVeryStrong:
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/35_network_Connected Level4.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/35_network_Connected Level4.json");
                    break;
                case UIType.ConnectedWire: 
                    resource.subtitle = ResourceSettingHelper.Text("COM_SID_CONNECTED_FEMALEID");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/43_lan_Connected.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/43_lan_Connected.json");
                    break;
                // A wired connection without access uses the wired icon family, but it shares the
                // no-access subtitle with the disconnected cases.
                case UIType.ConnectedNoAccessWire:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/44_lan_No Access.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/44_lan_No Access.json");
                    break;
                // Checking uses the plain disconnected icon and the no-access subtitle, so a state
                // still being determined looks the same as a disconnection.
                // DisconnectedWifiNoSignal also lands here rather than on a signal-level icon.
                case UIType.Checking:
                case UIType.DisconnectedNormal:
                case UIType.DisconnectedWifiNoSignal:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/36_network_Disconnected.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/36_network_Disconnected.json");
                    break;
                // Disconnected Wi-Fi levels mirror the connected ones, from Level0 to Level4, but
                // use the no-access icon set.
                case UIType.DisconnectedWifiVeryWeak:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/37_network_NoAccss Level0.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/37_network_NoAccss Level0.json");
                    break;
                case UIType.DisconnectedWifiWeak:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/38_network_NoAccess Level1.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/38_network_NoAccess Level1.json");
                    break;
                case UIType.DisconnectedWifiMidium:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/39_network_NoAccess Level2.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/39_network_NoAccess Level2.json");
                    break;
                case UIType.DisconnectedWifiStrong:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/40_network_NoAccess Level3.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/40_network_NoAccess Level3.json");
                    break;
                case UIType.DisconnectedWifiVeryStrong:
                    resource.subtitle = ResourceSettingHelper.Text("TV_SID_NO_ACCESS");
                    resource.focused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/41_network_NoAccess Level4.json");
                    resource.unfocused_icon = ResourceSettingHelper.GetResourcePath("Eden QuickSetting/41_network_NoAccess Level4.json");
                    break;
                // Every defined member has a case, so this runs only for an out-of-range cast such
                // as (UIType)16. It returns before serialization, so the caller gets an empty
                // string rather than JSON.
                default:
                    FSLogger.Debug("Wrong type !!! : " + type.ToString());
                    return "";
            }

            // Serialized with JsonConvert's default settings, so the caller receives a JSON string
            // rather than the ResourcePreview object and must parse it to read individual fields.
            return Newtonsoft.Json.JsonConvert.SerializeObject(resource);


        }
    }
}
