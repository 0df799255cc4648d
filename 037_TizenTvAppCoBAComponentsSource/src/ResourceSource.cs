/*
 * Turns a source name (TV, HDMI1, USB and others) and caller data into JSON strings that describe
 * titles, icons and layout types for source tiles, menus and popups. Lookups go through
 * resourceTable, which is keyed by a (ComponentType, source) tuple. Its text ids are localised by
 * ResourceHelper.Text, and its icon names become file paths through ResourcePath. Most builders
 * fill a UIJsonData, catch and log any failure, and still serialize whatever fields were set, so
 * callers get partial JSON instead of an exception. Text depends on the current menu language, and
 * the first request for each language loads that language's text resource assembly from BASE_PATH,
 * which is read once from the package manager and then cached.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.UIFW.UIConfig;
using Tizen.TV.System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;
using System.Reflection;
using System.Runtime.Loader;
using System.Linq;
using Tizen.TV.Application.Utility;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static partial class ResourceSource
    {
        //basePathPath must be private
        private static readonly string EDEN_HOME_PATH = "EDEN_HOME/";
        /// <summary>
        /// ResourcePath resolves icon names under this prefix through the common resource lookup,
        /// after stripping the prefix and the .svg extension. Icon names under every other prefix
        /// are resolved inside this package with the prefix kept.
        /// </summary>
        private static readonly string PRINCIPLE_PATH = "PRINCIPLE/FLUX/";
        private static readonly string SOURCE_PATH = "SOURCE/";
        private static readonly string SOURCE_BD_PATH = "SOURCE/bd/";
        private static readonly string SOURCE_MLED_PATH = "MLED/Source/";

        /// <summary>
        /// BASE_PATH is built from this package's install path, and ResourcePath resolves
        /// non-common icons under this id.
        /// </summary>
        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.source";
        /// <summary>
        /// Cache for BASE_PATH; null means the package path has not been read yet.
        /// </summary>
        private static string basePath = null;
        /// <summary>
        /// On first access, reads the install path from PackageManagerAgent, appends /shared/res/
        /// and keeps the result. Later accesses return the cached string. The text resource loader
        /// builds its per-language folder from this value.
        /// </summary>
        private static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent
                        .GetInstance().Path(PACKAGE_ID) + "/shared/res/";
                    FSLogger.Debug("[" + PACKAGE_ID + "] Resource Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Reading BASE_PATH here runs the package manager lookup during type initialization. This
        /// field must stay below basePath, because static initializers in a file run in textual
        /// order and a basePath = null initializer running later would discard the cached value.
        /// </summary>
        private static readonly string SHARED_BASE_PATH = ResourceSource.BASE_PATH;

        /// <summary>
        /// Suffix added to an HDMI source name to select the rows that carry numbered HDMI text ids
        /// (for example TV_SID_SOURCE_HDMI_2) instead of SID_UNKNOWN. SourceLauncher and
        /// SourceRawTitle strip it before choosing a case but keep it in the table key.
        /// </summary>
        public static readonly string NON_MBR_FLAG = "_NON_MBR_";

        /// <summary>
        /// Text ids for the context menu entries. MenuTitle indexes this directly, and every
        /// MenuItem value has an entry.
        /// </summary>
        private static readonly Dictionary<MenuItem, string> menuItemList = new Dictionary<MenuItem, string>{
            {MenuItem.AddToHome, "TV_SID_ADD_TO_HOME"},
            {MenuItem.AnynetPlus, "SID_ANYNETPLUS_HDMI_CEC"},
            {MenuItem.Edit, "COM_SID_EDIT"},
            {MenuItem.UniversalRemote, "TV_SID_UNIVERSAL_REMOTE"},
            {MenuItem.ViewInformation, "SID_INFORMATION"},
            {MenuItem.SetUpTV, "TV_SID_SET_UP_TV"}
        };

        /// <summary>
        /// JSON type string for each ComponentType. Some types share a string: SourceLauncher and
        /// SourceLauncherText both emit IconTitleLauncher, and both layer types emit Layer, so the
        /// consumer cannot tell them apart by type alone.
        /// </summary>
        private static readonly Dictionary<ComponentType, string> componentTypeList = new Dictionary<ComponentType, string>
        {
            {ComponentType.System, "System"},
            {ComponentType.SourcePreviewLayer, "Layer"},            
            {ComponentType.SourcePreview, "SourcePreview"},
            {ComponentType.SourceLauncher, "IconTitleLauncher"},
            {ComponentType.SourceLauncherMovable, "SourceLauncherMovable"},
            {ComponentType.SourceLauncherText, "IconTitleLauncher"},
            {ComponentType.SourceLauncherIcon, "SourceLauncherIcon"},
            {ComponentType.SourceLauncherPreviewLayer, "Layer"},
            {ComponentType.SourceLauncherPreview, "SourceLauncherPreview"},
            {ComponentType.BrandLogo, "Content"}
        };
        /// <summary>
        /// Fallback launcher icon. Only Item1 is set, so ResourcePath turns the other items into
        /// null.
        /// </summary>
        private static readonly Tuple<string, string, string, string> commonSourceLauncherIcons = new Tuple<string, string, string, string>
                (PRINCIPLE_PATH + "i_icon_device_m_hdmi.svg", null, null, null);

        /// <summary>
        /// Icon names for the receiver launcher, one for each ReceiverType value.
        /// </summary>
        private static readonly Dictionary<ReceiverType, string> receiverDeviceLauncherIcons = new Dictionary<ReceiverType, string>
        {
            {ReceiverType.Receiver, EDEN_HOME_PATH + "eden_i_icon_receiver.svg"},
            {ReceiverType.SoundBar, EDEN_HOME_PATH + "eden_i_icon_soundbar.svg"},
        };

        /// <summary>
        /// Main lookup table. Each key pairs a ComponentType with a source or function name, and
        /// freshly built tuples find their row because Tuple compares items by value, null items
        /// included. Item1 is a text id for ResourceHelper.Text. Item2 and Item3 are the focused
        /// and unfocused icon names for ResourcePath. Item4 is read only by
        /// GetResourceInfoWithFullPath. Item5 is the second text id that
        /// SourcePreviewWithoutExtension appends for the _EN rows. A null entry yields a null title
        /// or path.
        /// </summary>
        private static readonly Dictionary<Tuple<ComponentType, string>, Tuple<string, string, string, string, string>> resourceTable
            = new Dictionary<Tuple<ComponentType, string>, Tuple<string, string, string, string, string>>
        {
            {
                new Tuple<ComponentType, string>(ComponentType.System, null),
                new Tuple<string, string, string, string, string>("UID_SOURCE", EDEN_HOME_PATH + "eden_i_icon_source.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreviewLayer, null),
                new Tuple<string, string, string, string, string>("TV_SID_EDEN_SOURCES", null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "TV"),
                new Tuple<string, string, string, string, string>("COM_SID_TV", PRINCIPLE_PATH + "i_icon_device_m_tv.svg", PRINCIPLE_PATH + "i_icon_device_m_tv.svg", null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "TVPlus"),
                new Tuple<string, string, string, string, string>("COM_SID_TV", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "TVPlusOnly"),
                new Tuple<string, string, string, string, string>("TV_SID_QUAVILOR_TV_PLUS", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", SOURCE_PATH + "source_icon_device_quavilortvplus.svg", null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "AV1"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "AV2"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "AV3"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_AV", PRINCIPLE_PATH + "i_icon_device_m_av.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "COMP1"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "COMP2"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "COMP3"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT", PRINCIPLE_PATH + "i_icon_device_m_component.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI1"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", PRINCIPLE_PATH + "i_icon_device_m_hdmi1.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI2"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", PRINCIPLE_PATH + "i_icon_device_m_hdmi2.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI3"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", PRINCIPLE_PATH + "i_icon_device_m_hdmi3.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI4"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", PRINCIPLE_PATH + "i_icon_device_m_hdmi4.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI5"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", PRINCIPLE_PATH + "i_icon_device_m_hdmi5.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI6"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", PRINCIPLE_PATH + "i_icon_device_m_hdmi6.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI1" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_1", PRINCIPLE_PATH + "i_icon_device_m_hdmi1.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI2" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_2", PRINCIPLE_PATH + "i_icon_device_m_hdmi2.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI3" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_3", PRINCIPLE_PATH + "i_icon_device_m_hdmi3.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI4" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_4", PRINCIPLE_PATH + "i_icon_device_m_hdmi4.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI5" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_MLED_CAMAY_HDMI_FIVE", PRINCIPLE_PATH + "i_icon_device_m_hdmi5.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDMI6" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_MLED_CAMAY_HDMI_SIX", PRINCIPLE_PATH + "i_icon_device_m_hdmi6.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USB"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_USB", PRINCIPLE_PATH + "i_icon_device_m_usb.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "PTP"),
                new Tuple<string, string, string, string, string>("COM_SID_PTP", PRINCIPLE_PATH + "i_icon_device_m_camera.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "DLNA"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_NETWORK", PRINCIPLE_PATH + "i_icon_convergence_l_accessory.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "RVU"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_RVU", null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "WIDI"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_SCREEN_MIRRORING", PRINCIPLE_PATH + "i_icon_device_m_screenmirroring.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "CONNECTION_GUIDE"),
                new Tuple<string, string, string, string, string>("COM_CONNECTION_GUIDE_ABBR_EDEN", SOURCE_PATH + "source_icon_connectionguide.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "CONNECTION_GUIDE_EN"),
                new Tuple<string, string, string, string, string>("TV_SID_EDENHOME_CONNECTION", SOURCE_PATH + "source_icon_connectionguide.svg", null, null, "TV_SID_EDENHOME_GUIDE") // EDENHome's connection guide needs align adjustment
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "UNIVERSAL_REMOTE"),
                new Tuple<string, string, string, string, string>("COM_UNIVERSAL_REMOTE_SETUP", SOURCE_PATH + "source_icon_universalremote.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "UNIVERSAL_REMOTE_EN"),
                new Tuple<string, string, string, string, string>("TV_SID_EDENHOME_UNIVERSAL", SOURCE_PATH + "source_icon_universalremote.svg", null, null, "TV_SID_EDENHOME_REMOTE") // EDENHome's universal remote needs align adjustment
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "HDBT"),
                new Tuple<string, string, string, string, string>("COM_LFD_SID_NON_HDBT", PRINCIPLE_PATH + "i_icon_device_m_hdbt.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USBCAM"),
                new Tuple<string, string, string, string, string>("TV_SID_BJDEC_USBCAM_USB_CAMERA", PRINCIPLE_PATH + "i_icon_device_m_Logicam.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "TV"),
                new Tuple<string, string, string, string, string>(null, null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "TVPlus"),
                new Tuple<string, string, string, string, string>(null, null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "AV1"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_AV", EDEN_HOME_PATH + "eden_i_icon_av.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "AV2"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_AV", EDEN_HOME_PATH + "eden_i_icon_av.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "AV3"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_AV", EDEN_HOME_PATH + "eden_i_icon_av.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "COMP1"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT", EDEN_HOME_PATH + "eden_i_icon_component.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "COMP2"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT", EDEN_HOME_PATH + "eden_i_icon_component.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "COMP3"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_COMPONENT", EDEN_HOME_PATH + "eden_i_icon_component.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI1"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", EDEN_HOME_PATH + "eden_i_icon_hdmi1.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI2"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", EDEN_HOME_PATH + "eden_i_icon_hdmi2.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI3"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", EDEN_HOME_PATH + "eden_i_icon_hdmi3.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI4"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", EDEN_HOME_PATH + "eden_i_icon_hdmi4.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI5"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", EDEN_HOME_PATH + "eden_i_icon_hdmi5.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI6"),
                new Tuple<string, string, string, string, string>("SID_UNKNOWN", EDEN_HOME_PATH + "eden_i_icon_hdmi6.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI1" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_1", EDEN_HOME_PATH + "eden_i_icon_hdmi1.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI2" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_2", EDEN_HOME_PATH + "eden_i_icon_hdmi2.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI3" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_3", EDEN_HOME_PATH + "eden_i_icon_hdmi3.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI4" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_SOURCE_HDMI_4", EDEN_HOME_PATH + "eden_i_icon_hdmi4.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI5" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_MLED_CAMAY_HDMI_FIVE", EDEN_HOME_PATH + "eden_i_icon_hdmi5.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDMI6" + NON_MBR_FLAG),
                new Tuple<string, string, string, string, string>("TV_SID_MLED_CAMAY_HDMI_SIX", EDEN_HOME_PATH + "eden_i_icon_hdmi6.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "USB"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_USB", EDEN_HOME_PATH + "eden_i_icon_usb.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "PTP"),
                new Tuple<string, string, string, string, string>("COM_SID_PTP", EDEN_HOME_PATH + "eden_i_icon_camera.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "DLNA"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_NETWORK", null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "RVU"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_RVU", null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "WIDI"),
                new Tuple<string, string, string, string, string>("UID_SOURCE_SCREEN_MIRRORING", null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "HDBT"),
                new Tuple<string, string, string, string, string>("COM_LFD_SID_NON_HDBT", EDEN_HOME_PATH + "eden_i_icon_hdbt.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncher, "USBCAM"),
                new Tuple<string, string, string, string, string>("TV_SID_BJDEC_USBCAM_USB_CAMERA", EDEN_HOME_PATH + "eden_i_icon_logicam.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreviewLayer, "FUNCLAYER_UHDBD"),
                new Tuple<string, string, string, string, string>("COM_BDP_SID_UHD_BLURAY_MENU", null, null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDPlayDisc"),
                new Tuple<string, string, string, string, string>("COM_BDP_SID_HOME_PLAY_DISC_TEXT_KR_MTK", SOURCE_BD_PATH + "bd_functions_menu_play_disc.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDDiscMenu"),
                new Tuple<string, string, string, string, string>("COM_STR_DISC_MENU", SOURCE_BD_PATH + "bd_functions_menu_disc_menu.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDTitleMenu"),
                new Tuple<string, string, string, string, string>("COM_SID_TITLE_MENU", SOURCE_BD_PATH + "bd_functions_menu_title_menu.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDTools"),
                new Tuple<string, string, string, string, string>("COM_SID_TOOLS", SOURCE_BD_PATH + "bd_functions_menu_tools.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDSettings"),
                new Tuple<string, string, string, string, string>("SID_SETTINGS", SOURCE_BD_PATH + "bd_functions_menu_settings.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDConnectedDevice"),
                new Tuple<string, string, string, string, string>("SID_SELECT_DEVICE", SOURCE_BD_PATH + "bd_functions_menu_connected_device.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDOpenCloseTray"),
                new Tuple<string, string, string, string, string>("COM_BDP_SID_OPEN_CLOSE_RAY", SOURCE_BD_PATH + "bd_functions_menu_open_tray.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_UHDBDPower"),
                new Tuple<string, string, string, string, string>("COM_SID_POWER", SOURCE_BD_PATH + "bd_functions_menu_power.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_Record"),
                new Tuple<string, string, string, string, string>("UID_RECORD", SOURCE_BD_PATH + "bd_functions_menu_power.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_Source"),
                new Tuple<string, string, string, string, string>("TV_SID_ONSCREEN_REMOTE_HOME_THEATER_SOURCE", SOURCE_PATH + "op_icon_hts_source.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_SoundMode"),
                new Tuple<string, string, string, string, string>("SID_SOUND_MODE", SOURCE_PATH + "op_icon_sound_mode.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_DiskTray"),
                new Tuple<string, string, string, string, string>("COM_BDP_SID_OPEN_CLOSE_RAY", SOURCE_PATH + "op_icon_disk_tray.svg", null, null, null)
            },
            {
                new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, "FUNC_Tools"),
                new Tuple<string, string, string, string, string>("COM_SID_TOOLS", SOURCE_PATH + "op_icon_tools.svg", null, null, null)
            }
        };

        /// <summary>
        /// Selects which fixed text CommonText returns.
        /// </summary>
        public enum CommonTextType
        {
            Information,
            Ok,
            UpdateingTryAgain
        }

        /// <summary>
        /// Selects both the resourceTable rows and the JSON type string. SourceLauncherMovable,
        /// SourceLauncherText, SourceLauncherIcon and BrandLogo have type strings but no
        /// resourceTable rows.
        /// </summary>
        public enum ComponentType
        {
            System,                              //System
            SourcePreviewLayer,                  //MID Basic Type
            SourcePreview,                       //MID
            SourceLauncher,                      //LO
            SourceLauncherMovable,               //LO
            SourceLauncherText,                  //LO
            SourceLauncherIcon,                  //LO
            SourceLauncherPreviewLayer,          //MID
            SourceLauncherPreview,               //MID
            BrandLogo
        }

        public enum MenuItem
        {
            AddToHome,
            AnynetPlus,
            Edit,
            UniversalRemote,
            ViewInformation,
            SetUpTV
        }

        public enum ReceiverType
        {
            SoundBar,
            Receiver
        }

        /// <summary>
        /// Returns the resolved receiver icon path. Nothing is caught here, so a ReceiverType value
        /// outside the enum throws KeyNotFoundException to the caller.
        /// </summary>
        public static string GetReceiverLauncherIcon(ReceiverType receiverType)
        {
            return ResourcePath(receiverDeviceLauncherIcons[receiverType]);
        }

        /// <summary>
        /// Returns the localised menu title. A MenuItem value outside the enum throws
        /// KeyNotFoundException to the caller.
        /// </summary>
        public static string MenuTitle(MenuItem type)
        {
            return ResourceHelper.Text(menuItemList[type]);
        }

        /// <summary>
        /// Builds the System tile JSON directly as a JObject with type, title, focused_icon and an
        /// extension whose composition_item is true. Unlike the UIJsonData builders, it returns
        /// null instead of partial JSON when anything throws.
        /// </summary>
        public static string SystemLayer(int highContrast)
        {
            try
            {
                // The System row is keyed with a null source string.
                var tableKey = new Tuple<ComponentType, string>(ComponentType.System, null);
                JObject uiJsonObj = new JObject();
                uiJsonObj.Add("type", componentTypeList[ComponentType.System]);
                uiJsonObj.Add("title", ResourceHelper.Text(resourceTable[tableKey].Item1));
                // On Tizen Lite the icon name is given here directly instead of being read from
                // the table row.
                uiJsonObj.Add("focused_icon", FSSystemProperty.IsTizenLite ? ResourcePath(EDEN_HOME_PATH + "eden_i_icon_source.svg") : ResourcePath(resourceTable[tableKey].Item2));
                JObject extension = new JObject();
                extension.Add("composition_item", true);
                uiJsonObj.Add("extension", extension);

                return uiJsonObj.ToString();
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Reached only after a caught exception.
            return null;
        }

        /// <summary>
        /// Builds the header JSON for the source preview list, with no extension and item_separator
        /// false. If the title lookup throws, the JSON still goes out with type Layer and a null
        /// title.
        /// </summary>
        public static string SourcePreviewLayer()
        {
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourcePreviewLayer], false);

            try
            {
                // IsTheWall devices use a fixed text id in place of the table row.
                if (FSSystemProperty.IsTheWall)
                {
                    uiJsonObj.title = ResourceHelper.Text("TV_SID_EDEN_SOURCES_KR_SHORCUT");
                }
                else
                {
                    var tableKey = new Tuple<ComponentType, string>(ComponentType.SourcePreviewLayer, null);
                    uiJsonObj.title = ResourceHelper.Text(resourceTable[tableKey].Item1);
                }
                uiJsonObj.item_separator = false;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Exception(e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            // Serialized outside the try, so a failed lookup still returns JSON.
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Builds one preview tile that has an extension. BuildCommonSourcePreview sets the title
        /// and icons, then current_source, icon_downscale, icon_fit and the badge flag are copied
        /// from previewData. If the source has no SourcePreview row, the helper throws first, and
        /// the JSON carries only the type and the default extension values.
        /// </summary>
        public static string SourcePreview(SourceCommonData previewData)
        {
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourcePreview], true);
            try
            {
                // Throws for a source with no SourcePreview row, which skips every assignment
                // after it.
                BuildCommonSourcePreview(previewData, ref uiJsonObj);
                uiJsonObj.extension.current_source = previewData.current_source;
                uiJsonObj.extension.icon_downscale = previewData.icon_downscale;
                uiJsonObj.extension.icon_fit = previewData.icon_fit;
                if (previewData.bottom_badge_icon)
                {
                    // The badge is always this fixed icon; previewData only decides whether it
                    // appears.
                    uiJsonObj.extension.bottom_badge_icon = ResourcePath(SOURCE_MLED_PATH + "i_mled_thewall+_badge.svg");
                }

                // If the device does not support HDMI cable identification and the source is
                // powered off, the tile is dimmed, the power-off icon is dropped and power_state
                // is written as 0. In every other case the caller's power_state passes through
                // unchanged.
                if (IsNoHdmiIdent && previewData.power_state == global::System.Convert.ToInt32(SourcePowerState.Off))
                {
                    uiJsonObj.extension.dim = true;
                    uiJsonObj.extension.power_off_icon = null;
                    uiJsonObj.extension.power_state = 0;
                }
                else
                {
                    uiJsonObj.extension.power_state = previewData.power_state;
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Builds a preview tile with no extension for fixed entries such as CONNECTION_GUIDE and
        /// UNIVERSAL_REMOTE.
        /// </summary>
        public static string SourcePreviewWithoutExtension(string key)
        {
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourcePreview], false);

            try
            {
                string menuLanguage =  MenuLanguageUtil.GetInstance().MenuLanguage();
                // With a menu language starting en_, the key gets an _EN suffix and the title
                // joins two texts with a space. For example, CONNECTION_GUIDE gives
                // Text(TV_SID_EDENHOME_CONNECTION), a space, then Text(TV_SID_EDENHOME_GUIDE).
                // Only those two keys have _EN rows, so any other key under an English menu throws
                // KeyNotFoundException and the JSON leaves title and icon null.
                if (menuLanguage.StartsWith("en_"))
                {
                    var tableKey = new Tuple<ComponentType, string>(ComponentType.SourcePreview, key + "_EN");
                    uiJsonObj.title = ResourceHelper.Text(resourceTable[tableKey].Item1) + " " + ResourceHelper.Text(resourceTable[tableKey].Item5);
                    uiJsonObj.focused_icon = ResourcePath(resourceTable[tableKey].Item2);
                }
                else
                {
                    var tableKey = new Tuple<ComponentType, string>(ComponentType.SourcePreview, key);
                    uiJsonObj.title = ResourceHelper.Text(resourceTable[tableKey].Item1);
                    uiJsonObj.focused_icon = ResourcePath(resourceTable[tableKey].Item2);
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Builds a launcher tile JSON for a source. The caller's title and focused icon mostly
        /// take priority over the table, and the final type string depends on which of them ended
        /// up set. The componentType argument affects the type only when it is BrandLogo, or when
        /// the caller gave a title and a focused icon is present.
        /// </summary>
        public static string SourceLauncher(SourceCommonData launcherData, ComponentType componentType = ComponentType.SourceLauncher)
        {
            // The type starts as the generic launcher string and is replaced below once the title
            // and icon are known.
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourceLauncher], false);
            try
            {
                // The table key keeps the full source name with the flag, while the switch uses
                // the name with the flag cut off. For HDMI2_NON_MBR_, the case is HDMI2 but the
                // row read is (SourceLauncher, HDMI2_NON_MBR_), which gives text id
                // TV_SID_SOURCE_HDMI_2.
                var tableKey = new Tuple<ComponentType, string>(ComponentType.SourceLauncher, launcherData.source);
                string source = launcherData.source;
                // A null source throws here. The general catch logs it, and the JSON keeps only
                // the default type.
                if (launcherData.source.Contains(NON_MBR_FLAG))
                {
                    // Keeps only the text before the first occurrence of the flag.
                    source = launcherData.source.Substring(0, launcherData.source.IndexOf(NON_MBR_FLAG));
                    FSLogger.Debug("Input:" + launcherData.source + "   Org:" + source);
                }
                switch (source)
                {
                    // The SourceLauncher rows for TV and TVPlus hold only nulls, so both fields
                    // come out null whatever the caller passes.
                    case "TV":
                    case "TVPlus":
                        uiJsonObj.title = ResourceHelper.Text(resourceTable[tableKey].Item1);
                        uiJsonObj.focused_icon = ResourcePath(resourceTable[tableKey].Item2);
                        break;
                    case "AV1":
                    case "AV2":
                    case "AV3":
                    case "COMP1":
                    case "COMP2":
                    case "COMP3":
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[tableKey].Item1));
                        uiJsonObj.focused_icon = NullCoalescingOperator(launcherData.focused_icon, ResourcePath(resourceTable[tableKey].Item2));
                        break;
                    case "HDMI1":
                    case "HDMI2":
                    case "HDMI3":
                    case "HDMI4":
                    case "HDMI5":
                    case "HDMI6":
                    case "HDBT":
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[tableKey].Item1));
                        // For HDMI and HDBT, a caller title without a caller icon leaves
                        // focused_icon null, which makes the tile text only below. The table icon
                        // is used only when the caller gives neither.
                        uiJsonObj.focused_icon = NullCoalescingOperator(launcherData.focused_icon, (launcherData.title == null) ? ResourcePath(resourceTable[tableKey].Item2) : null);
                        break;
                    case "USB":
                        uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[tableKey].Item1));
                        // USB always takes the table icon and ignores the caller's focused icon.
                        uiJsonObj.focused_icon = ResourcePath(resourceTable[tableKey].Item2);
                        break;
                    case "PTP":
                    case "DLNA":
                    case "RVU":
                    case "WIDI":
                    case "USBCAM":
						uiJsonObj.title = NullCoalescingOperator(launcherData.title, ResourceHelper.Text(resourceTable[tableKey].Item1));
                        // ResourcePath returns null for the null icon entries of DLNA, RVU and
                        // WIDI, so those fall back to the common launcher icon, while PTP and
                        // USBCAM have their own. The caller's title still overrides the text, but
                        // the caller's focused icon is ignored in this group.
                        uiJsonObj.focused_icon = NullCoalescingOperator(ResourcePath(resourceTable[tableKey].Item2), ResourcePath(commonSourceLauncherIcons.Item1));
                        break;
                    // Unknown source names set neither field and do no table lookup, so they never
                    // throw here.
                    default:
                        break;
                }
                // Copied for every source, unknown ones included.
                uiJsonObj.unfocused_icon = launcherData.unfocused_icon;

                if (componentType == ComponentType.BrandLogo)
                {
                    FSLogger.Debug("BrandLogo Source!!!");
                    uiJsonObj.type = componentTypeList[ComponentType.BrandLogo];
                }
                else
                {
                    // This test and the next check the caller's title, not the resolved one. A
                    // caller title with no focused icon gives SourceLauncherText. A null caller
                    // title gives SourceLauncherIcon, because this method never assigns
                    // focused_bg_icon, so it stays null. Only a caller title together with an icon
                    // keeps the requested componentType.
                    if (launcherData.title != null && uiJsonObj.focused_icon == null)
                    {
                        FSLogger.Debug("Text Only Launcher Source!!!");
                        uiJsonObj.type = componentTypeList[ComponentType.SourceLauncherText];
                    }
                    else if(launcherData.title == null && uiJsonObj.focused_bg_icon == null)
                    {
                        FSLogger.Debug("Icon Only Launcher Source!!!");
                        uiJsonObj.type = componentTypeList[ComponentType.SourceLauncherIcon];
                    }
                    else
                    {
                        uiJsonObj.type = componentTypeList[componentType];
                    }
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Returns left unless it is null. Unlike the ?? operator, both arguments are evaluated
        /// before the call, so a fallback table lookup runs, and can throw KeyNotFoundException,
        /// even when the caller supplied a value.
        /// </summary>
        private static string NullCoalescingOperator(string left, string right)
        {
            return left != null ? left : right;
        }

        /// <summary>
        /// Returns the raw text id, not localised, or the caller's title for a source. The row is
        /// read for the given componentType. With the default SourceLauncher, TV and TVPlus yield
        /// null, while SourcePreview yields COM_SID_TV. TVPlusOnly has no SourceLauncher row, so it
        /// yields null after a logged KeyNotFoundException.
        /// </summary>
        public static string SourceRawTitle(SourceCommonData commonData, ComponentType componentType = ComponentType.SourceLauncher)
        {
            string title = null;
            try
            {
                var tableKey = new Tuple<ComponentType, string>(componentType, commonData.source);
                string source = commonData.source;
                if (commonData.source.Contains(NON_MBR_FLAG))
                {
                    source = commonData.source.Substring(0, commonData.source.IndexOf(NON_MBR_FLAG));
                    FSLogger.Debug("Input:" + commonData.source + "   Org:" + source);
                }
                switch (source)
                {
                    case "TV":
                    case "TVPlus":
                    case "TVPlusOnly":
                        // TV, TVPlus and TVPlusOnly ignore the caller's title and return the table
                        // id.
                        title = resourceTable[tableKey].Item1;
                        break;
                    case "AV1":
                    case "AV2":
                    case "AV3":
                    case "COMP1":
                    case "COMP2":
                    case "COMP3":
                    case "HDMI1":
                    case "HDMI2":
                    case "HDMI3":
                    case "HDMI4":
                    case "HDMI5":
                    case "HDMI6":
                    case "HDBT":
                    case "USBCAM":
                    case "USB":
                    case "PTP":
                    case "DLNA":
                    case "RVU":
                    case "WIDI":
                        // The fallback lookup runs first, so a source with no row for
                        // componentType returns null even when commonData.title is set.
                        title = NullCoalescingOperator(commonData.title, resourceTable[tableKey].Item1);
                        break;
                    default:
                        break;
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }

            return title;
        }

        /// <summary>
        /// Builds a movable launcher tile from the same fields as a preview tile. An extension
        /// exists only when from_hotplug, icon_downscale or icon_fit is set; otherwise extension is
        /// serialized as null.
        /// </summary>
        public static string SourceLauncherMovable(SourceCommonData previewData)
        {
            // Check icon_downscale or icon_fit in from_hotplug, icon_downscale or icon_fit
            bool withUIDExtension = previewData.from_hotplug || previewData.icon_downscale || previewData.icon_fit;
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourceLauncherMovable], withUIDExtension);
            try
            {
                BuildCommonSourcePreview(previewData, ref uiJsonObj);
                // Using new key 'from_hotplug'
                if (withUIDExtension)
                {
                    // The extension's field initializers fill the check and power-off icons; they
                    // are cleared here so a movable tile does not carry them.
                    uiJsonObj.extension.check_icon = null;
                    uiJsonObj.extension.power_off_icon = null;
                    uiJsonObj.extension.icon_downscale = previewData.icon_downscale;
                    uiJsonObj.extension.icon_fit = previewData.icon_fit;
                }
                if (previewData.from_hotplug)
                {
                    // Hotplug tiles carry the move-tile prompt text.
                    uiJsonObj.extension.text = ResourceHelper.Text("TV_SID_MOVE_TILE_LOCATION_PRESS_SELECT_BUTTON");
                }
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Fills the title, subtitle and both icons from the SourcePreview row for
        /// previewData.source, with any non-null caller value taking priority. The key is used as
        /// given, so names carrying the NON_MBR flag must match their own rows. A missing row
        /// throws before the title is assigned and leaves every field unchanged; the callers catch
        /// this.
        /// </summary>
        private static void BuildCommonSourcePreview(SourceCommonData previewData, ref UIJsonData uiJsonObj)
        {
            var tableKey = new Tuple<ComponentType, string>(ComponentType.SourcePreview, previewData.source);
            uiJsonObj.title = NullCoalescingOperator(previewData.title, ResourceHelper.Text(resourceTable[tableKey].Item1));
            uiJsonObj.subtitle = previewData.subtitle;
            uiJsonObj.focused_icon = NullCoalescingOperator(previewData.focused_icon, ResourcePath(resourceTable[tableKey].Item2));
            uiJsonObj.unfocused_icon = NullCoalescingOperator(previewData.unfocused_icon, ResourcePath(resourceTable[tableKey].Item3));
        }

        /// <summary>
        /// Header JSON for a function list such as the FUNCLAYER_UHDBD row. item_separator is true
        /// here, unlike in SourcePreviewLayer.
        /// </summary>
        public static string SourceLauncherPreviewLayer(string key)
        {
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourceLauncherPreviewLayer], false);
            try
            {
                var tableKey = new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreviewLayer, key);
                uiJsonObj.title = ResourceHelper.Text(resourceTable[tableKey].Item1);
                uiJsonObj.item_separator = true;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Function entry JSON with the text and focused icon from the SourceLauncherPreview row
        /// for key. An unknown key gives the type only.
        /// </summary>
        public static string SourceLauncherPreview(string key)
        {
            UIJsonData uiJsonObj = new UIJsonData(componentTypeList[ComponentType.SourceLauncherPreview], false);

            try
            {
                var tableKey = new Tuple<ComponentType, string>(ComponentType.SourceLauncherPreview, key);
                uiJsonObj.title = ResourceHelper.Text(resourceTable[tableKey].Item1);
                uiJsonObj.focused_icon = ResourcePath(resourceTable[tableKey].Item2);
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return uiJsonObj.ToJson();
        }

        /// <summary>
        /// Returns the row for (type, key) with Item1 localised and the other four slots passed
        /// through ResourcePath; null slots come out null. Nothing is caught here, so a key that is
        /// not in the table throws KeyNotFoundException to the caller.
        /// </summary>
        public static void GetResourceInfoWithFullPath(ComponentType type, string key, out Tuple<string, string, string, string, string> info)
        {
            var tableKey = new Tuple<ComponentType, string>(type, key);
            var tmp = resourceTable[tableKey];
            if (tmp != null)
            {
                info = new Tuple<string, string, string, string, string>(
                    ResourceHelper.Text(tmp.Item1),
                    ResourcePath(tmp.Item2),
                    ResourcePath(tmp.Item3),
                    ResourcePath(tmp.Item4),
                    ResourcePath(tmp.Item5));
            }
            else
            {
                info = null;
            }
        }

        public static string SharedBasePath()
        {
            return "";
        }
        /// <summary>
        /// Logs BASE_PATH, reading it from the package manager if that has not happened yet, and
        /// returns an empty string.
        /// </summary>
        public static string BasePath()
        {
            FSLogger.Debug($"{BASE_PATH}");
            return "";
        }

        /// <summary>
        /// Maps each CommonTextType to a fixed text id and localises it. A value outside the enum
        /// returns Wrong Type: followed by its number; for example, (CommonTextType)7 gives Wrong
        /// Type:7.
        /// </summary>
        public static string CommonText(CommonTextType type)
        {
            switch (type)
            {
                case CommonTextType.Information:
                    return ResourceHelper.Text("TV_SID_EDEN_INFORMATION");
                case CommonTextType.Ok:
                    return ResourceHelper.Text("COM_SID_OK");
                case CommonTextType.UpdateingTryAgain:
                    return ResourceHelper.Text("COM_TV_SID_SMART_HUB_UPDATED_TRY_AGAIN_LATER_KR_SMARTHUB");
                default:
                    return "Wrong Type:" + type.ToString();
            }
        }

        /// <summary>
        /// Turns an icon name into a file path. Null or empty input gives null. Names under
        /// PRINCIPLE_PATH lose the prefix and the .svg extension and go to the common resource
        /// lookup, so PRINCIPLE/FLUX/i_icon_device_m_tv.svg becomes i_icon_device_m_tv. Any
        /// exception gives an empty string, which NullCoalescingOperator does not treat as missing.
        /// </summary>
        private static string ResourcePath(string resourceName)
        {
            if (string.IsNullOrEmpty(resourceName))
            {
                FSLogger.Debug("resourceName is NULL");
                return null;
            }

            string result = "";
            string org = "";
            try
            {
                if (resourceName.StartsWith(PRINCIPLE_PATH))
                {
                    // Replace removes every .svg in the name, not only a trailing one.
                    org = resourceName.Replace(".svg", "").Substring(PRINCIPLE_PATH.Length);
                    result = ResourceUtility.GetCommonResourcePath(org);
                }
                else
                {
                    // Other names keep their folder prefix and extension, for example
                    // EDEN_HOME/eden_i_icon_usb.svg, and are resolved within PACKAGE_ID.
                    result = ResourceUtility.GetResourcePath(PACKAGE_ID, resourceName);
                }
            }
            catch (Exception e)
            {
                FSLogger.Error($"Exception: {e}");
                // A failed lookup is marked with an empty string, not null.
                result = "";
            }
            FSLogger.Debug(@"IN:[" + resourceName + @"|" + org + @"] OUT:[" + result + "]");
            return result;
        }

        /// <summary>
        /// Feature key read from the system configuration by IsNoHdmiIdent.
        /// </summary>
        private static readonly string FMS_NO_HDMI_IDENT = "com.quavilor/featureconf/hdmi_cable_ident_dont_support";
        /// <summary>
        /// Cached result; it stays null until a read succeeds.
        /// </summary>
        private static bool? noHdmiIdent = null;
        /// <summary>
        /// Reads the custom boolean once and caches it. A read that throws returns false without
        /// caching, so the next access tries again.
        /// </summary>
        private static bool IsNoHdmiIdent
        {
            get
            {
                if( !noHdmiIdent.HasValue )
                {
                    try {
                        noHdmiIdent = Tizen.TV.System.Config.system_info.GetCustomBoolean( FMS_NO_HDMI_IDENT );
                        FSLogger.Debug($"[{FMS_NO_HDMI_IDENT}|{noHdmiIdent}]");
                    } catch(Exception e) {
                        FSLogger.Error("Exception:[" + FMS_NO_HDMI_IDENT + "] - " + e.Message);
                        // Returns without storing a value, so noHdmiIdent stays null.
                        return false;
                    }
                }

                return noHdmiIdent.Value;
            }
        }

        /// <summary>
        /// Input from callers to the tile builders. Non-null title and icon fields take priority
        /// over table values. SourcePreview and SourceLauncherMovable copy the flags and
        /// power_state into the extension.
        /// </summary>
        public class SourceCommonData
        {
            public string source = null;
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public bool current_source = false;
            /// <summary>
            /// Starts as Unknown and is stored as its integer value.
            /// </summary>
            public int power_state = (int)SourcePowerState.Unknown;
            public bool from_hotplug = false;
            public bool icon_downscale = false;
            public bool icon_fit = false;
            public bool bottom_badge_icon = false;
        }

        /// <summary>
        /// Serialized as the extension member of UIJsonData; each field name becomes a JSON key.
        /// </summary>
        private class SourceCommonExtension
        {
            public bool icon_downscale = false;
            public bool current_source = false;
            public int power_state = (int)SourcePowerState.Unknown;
            /// <summary>
            /// Each new extension resolves these two icons when it is constructed, so every
            /// SourcePreview tile carries them, and an extended movable tile carries them until
            /// they are cleared.
            /// </summary>
            public string check_icon = ResourceSource.ResourcePath(ResourceSource.PRINCIPLE_PATH + "i_icon_info_check.svg");
            public string power_off_icon = ResourceSource.ResourcePath(ResourceSource.SOURCE_PATH + "icon_power_off.svg");
            public string bottom_badge_icon = null;
            public string text = null;
            public bool dim = false;
            public bool icon_fit = false;
        }

        /// <summary>
        /// Mutable JSON model for one tile. The builders set its fields, and ToJson serializes
        /// every public field under its field name, nulls included.
        /// </summary>
        private class UIJsonData
        {
            public string title = null;
            public string subtitle = null;
            public string focused_icon = null;
            public string unfocused_icon = null;
            public string focused_bg_icon = null;
            public string unfocused_bg_icon = null;
            public string type = null;
            public bool item_separator = false;
            public SourceCommonExtension extension = null;

            /// <summary>
            /// The extension is created only on request; otherwise it stays null and is written as
            /// null.
            /// </summary>
            public UIJsonData(string uiJsonType, bool withExtension = false)
            {
                type = uiJsonType;
                if (withExtension)
                {
                    extension = new SourceCommonExtension();
                }
            }
            
            public string ToJson()
            {
                return JsonConvert.SerializeObject(this);
            }
        }

        /// <summary>
        /// Values shown in the USB information popup; DeviceType starts as USB.
        /// </summary>
        public class UsbDetailInfo
        {
            public string DeviceType { get; set; } = "USB";
            public string Name { get; set; }
            public string PictureMode { get; set; }
            public string TotalSize { get; set; }
            public string UsedSize { get; set; }
        }

        public enum DetailInfoItem
        {
            Title,
            DeviceType,
            Name,
            PictureMode,
            Space,
            OK
        }

        /// <summary>
        /// Text ids for the labels of the USB information popup, one for each DetailInfoItem value.
        /// </summary>
        private static readonly Dictionary<DetailInfoItem, string> usbDetailInfoResourceTable = new Dictionary<DetailInfoItem, string> {
            {DetailInfoItem.Title, "SID_INFORMATION"},
            {DetailInfoItem.DeviceType, "SID_DEVICE_TYPE"},
            {DetailInfoItem.Name, "SID_NAME"},
            {DetailInfoItem.PictureMode, "SID_PICTURE_MODE"},
            {DetailInfoItem.Space, "TV_SID_USED_SPACE"},
            {DetailInfoItem.OK, "COM_SID_OK"}
        };

        /// <summary>
        /// Builds the USB information popup JSON: title, usb_icon from the SourcePreview USB row,
        /// ok, and four groups with a label each. The space group carries total_size and used_size
        /// instead of value. Nothing is caught, but every key it reads is fixed and present in the
        /// tables.
        /// </summary>
        public static string UsbDetailInfoResource(UsbDetailInfo detailInfo)
        {
            var tableKey = new Tuple<ComponentType, string>(ComponentType.SourcePreview, "USB");
            JObject detailInfoResource = new JObject();
            detailInfoResource.Add("title", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Title]));
            detailInfoResource.Add("usb_icon", ResourcePath(resourceTable[tableKey].Item2));
            detailInfoResource.Add("ok", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.OK]));
            JObject deviceType = new JObject();
            deviceType.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.DeviceType]));
            deviceType.Add("value", detailInfo.DeviceType);
            detailInfoResource.Add("device_type", deviceType);
            JObject name = new JObject();
            name.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Name]));
            name.Add("value", detailInfo.Name);
            detailInfoResource.Add("name", name);
            JObject pictureMode = new JObject();
            pictureMode.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.PictureMode]));
            pictureMode.Add("value", detailInfo.PictureMode);
            detailInfoResource.Add("picture_mode", pictureMode);
            JObject space = new JObject();
            space.Add("label", ResourceHelper.Text(usbDetailInfoResourceTable[DetailInfoItem.Space]));
            space.Add("total_size", detailInfo.TotalSize);
            space.Add("used_size", detailInfo.UsedSize); 
            detailInfoResource.Add("space", space);

            return detailInfoResource.ToString();
        }

        /// <summary>
        /// Localises text ids through the generated resource class for the current menu language,
        /// after first loading that language's resource assembly.
        /// </summary>
        public static class ResourceHelper
        {
            /// <summary>
            /// File name looked up in each language folder under BASE_PATH.
            /// </summary>
            private static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSource.resources.dll";

            /// <summary>
            /// Locales whose assembly has been loaded. A locale is added only after a successful
            /// load, so a failed load is retried on later calls.
            /// </summary>
            private static List<String> dllCultures = new List<String>();

            /// <summary>
            /// Returns null for a null id. Each call reads the menu language again, so a language
            /// change takes effect on the next call. A lookup that throws is logged and gives null.
            /// </summary>
            public static string Text(string propertyName)
            {
                if (propertyName == null)
                {
                    FSLogger.Info("No Property Name ==> return...");
                    return null;
                }

                string menuLanguage = MenuLanguageUtil.GetInstance().MenuLanguage();
                // The culture given to GetString comes from the same menu language that the loader
                // uses.
                CultureInfo culture = LanguageUtil.ConvertTizenLocaleToCultureInfo(menuLanguage);

                // Makes sure this language's assembly is loaded before GetString runs.
                LoadTextResourceByCultureInfo(menuLanguage);

                string resultString = null;
                try
                {
                    resultString = Tizen.Tv.App.CoBA.Text.Source.Resources.ResourceManager.GetString(propertyName, culture);
                    FSLogger.Debug($" {culture} - {propertyName} : {resultString}");
                }
                catch (Exception e)
                {
                    FSLogger.Exception(e);
                }

                return resultString;
            }

            /// <summary>
            /// Loads TextResourceSource.resources.dll from the BASE_PATH folder for the .NET locale
            /// into the default load context, once per locale. Errors are logged and not rethrown,
            /// so Text carries on with the lookup.
            /// </summary>
            private static void LoadTextResourceByCultureInfo(string menuLanguage)
            {
                try
                {
                    string dotNetCultureLocale = LanguageUtil.ConvertTizenLocaleToDotnetLocale(menuLanguage);
                    // Skips the load for a locale that is already loaded.
                    if (dllCultures.Contains(dotNetCultureLocale))
                    {
                        FSLogger.Debug("[" + dotNetCultureLocale + "] resource already loaded");
                        return;
                    }

                    string path = BASE_PATH + "/" + dotNetCultureLocale + "/";

                    FSLogger.Info("Load dll path : " + path);
                    Assembly assembly = AssemblyLoadContext.Default.LoadFromAssemblyPath(path + TEXT_RESOURCE_LOCAL_DLL);

                    if (assembly == null)
                    {
                        FSLogger.Error("Failed LoadFromAssemblyPath");
                        return;
                    }
                    FSLogger.Error(assembly.FullName);

                    dllCultures.Add(dotNetCultureLocale);
                }
                catch (Exception e)
                {
                    FSLogger.Error(e);
                }
            }
        }

        /// <summary>
        /// One device choice in the edit menu; JsonConvert writes its public fields enumType, name
        /// and iconPath.
        /// </summary>
        private class DeviceData
        {
            public string enumType;
            public string name;
            public string iconPath;

            public DeviceData(string enumType, string name, string iconPath)
            {
                this.enumType = enumType;
                this.name = name;
                this.iconPath = iconPath;
            }
        }

        /// <summary>
        /// Device types offered in the edit menu. None is not in the tables and is handled
        /// separately by GetEditMenuResource.
        /// </summary>
        public enum EditMenuItem
        {
            None = -1,
            CABLE_BOX,
            GAME_CONSOLE,
            PC,
            DISC_PLAYER,
            HOME_THEATER,
        }

        /// <summary>
        /// Text ids for the edit popup: fixed labels under literal keys, and device names under the
        /// EditMenuItem names.
        /// </summary>
        private static readonly Dictionary<string, string> editMenuResource = new Dictionary<string, string>
        {
            {"popupTitle", "TV_SID_EDIT_DEVICE_TYPE"},
            {"deviceIcon", "TV_SID_DEVICE_ICON"},
            {"editName", "COM_SID_EDIT_NAME"},
            {"ok", "COM_SID_OK"},
            {"mixItems", "COM_TV_SID_MIX_ITEMS"},
            {EditMenuItem.CABLE_BOX.ToString(), "TV_SID_SOURCE_CABLE_BOX"},
            {EditMenuItem.GAME_CONSOLE.ToString(), "TV_SID_GAME_CONSOLE"},
            {EditMenuItem.PC.ToString(), "COM_SID_PC"},
            {EditMenuItem.DISC_PLAYER.ToString(), "COM_TV_BLU_RAY_PLAYER"},
            {EditMenuItem.HOME_THEATER.ToString(), "TV_SID_HOME_THEATER_SYSTEM"}
        };

        /// <summary>
        /// Icon names per device type: Item1 under PRINCIPLE_PATH, Item2 and Item3 under
        /// EDEN_HOME_PATH.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string, string>> editMenuResourceTable = new Dictionary<string, Tuple<string, string, string>>
        {
            {EditMenuItem.CABLE_BOX.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_cablebox.svg",EDEN_HOME_PATH + "eden_i_icon_stbip.svg",EDEN_HOME_PATH + "eden_i_icon_stbip.svg")},
            {EditMenuItem.GAME_CONSOLE.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_gamepad.svg",EDEN_HOME_PATH + "eden_i_icon_gamepad.svg",EDEN_HOME_PATH + "eden_i_icon_gamepad.svg")},
            {EditMenuItem.PC.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_pc.svg",EDEN_HOME_PATH + "eden_i_icon_pc.svg",EDEN_HOME_PATH + "eden_i_icon_pc.svg")},
            {EditMenuItem.DISC_PLAYER.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_discplayer.svg",EDEN_HOME_PATH + "eden_i_icon_bluray.svg",EDEN_HOME_PATH + "eden_i_icon_bluray.svg")},
            {EditMenuItem.HOME_THEATER.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg",EDEN_HOME_PATH + "eden_i_icon_hometheater.svg",EDEN_HOME_PATH + "eden_i_icon_hometheater.svg")}
        };

        /// <summary>
        /// Builds the edit popup JSON from the payload, the fixed labels and the device choice
        /// list. The payload must hold sourceId, sourceNumber, mbrIndex, deviceType, sourceName,
        /// sourceTypeName and sourceIcon. A missing key is logged and the method returns an empty
        /// string.
        /// </summary>
        public static string EditMenu(Dictionary<string, string> payload)
        {
            try
            {
                JObject EditMenuData = new JObject();
                JObject EditSource = new JObject();
                EditSource.Add("sourceId", payload["sourceId"]);
                EditSource.Add("sourceNumber", payload["sourceNumber"]);
                EditSource.Add("mbrIndex", payload["mbrIndex"]);
                // A deviceType of none is sent as an empty string.
                EditSource.Add("deviceType", payload["deviceType"] == "none" ? "" : payload["deviceType"]);
                EditSource.Add("sourceName", payload["sourceName"]);
                JObject EditSourceDev = new JObject();
                EditSourceDev.Add("enumType", "");
                EditSourceDev.Add("name", payload["sourceTypeName"]);
                EditSourceDev.Add("iconPath", payload["sourceIcon"]);
                EditSource.Add("sourceData", EditSourceDev);
                EditMenuData.Add("editSourceInfo", EditSource);

                JObject FixedInfo = new JObject();
                FixedInfo.Add("popupTitle", ResourceHelper.Text(editMenuResource["popupTitle"]));
                FixedInfo.Add("deviceIcon", ResourceHelper.Text(editMenuResource["deviceIcon"]));
                FixedInfo.Add("editName", ResourceHelper.Text(editMenuResource["editName"]));
                FixedInfo.Add("ok", ResourceHelper.Text(editMenuResource["ok"]));
                FixedInfo.Add("mixItems", ResourceHelper.Text(editMenuResource["mixItems"]));
                EditMenuData.Add("fixedInfo", FixedInfo);

                List<DeviceData> deviceDataList = new List<DeviceData>
                {
                    new DeviceData(EditMenuItem.CABLE_BOX.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.CABLE_BOX.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.CABLE_BOX.ToString()].Item1)),
                    new DeviceData(EditMenuItem.GAME_CONSOLE.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.GAME_CONSOLE.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.GAME_CONSOLE.ToString()].Item1)),
                    new DeviceData(EditMenuItem.PC.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.PC.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.PC.ToString()].Item1)),
                    new DeviceData(EditMenuItem.DISC_PLAYER.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.DISC_PLAYER.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.DISC_PLAYER.ToString()].Item1)),
                    new DeviceData(EditMenuItem.HOME_THEATER.ToString(), ResourceHelper.Text(editMenuResource[EditMenuItem.HOME_THEATER.ToString()]), ResourcePath(editMenuResourceTable[EditMenuItem.HOME_THEATER.ToString()].Item1))
                };
                // The device list is serialized first and added as a string, so deviceDataList
                // holds JSON text inside the JSON, and the reader must parse it a second time.
                var resultString = JsonConvert.SerializeObject(deviceDataList);
                EditMenuData.Add("deviceDataList", resultString);

                return EditMenuData.ToString();
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return "";
        }

        /// <summary>
        /// Returns three resolved icon paths for a device type. None gives a null first slot, the
        /// common launcher icon second and null third. Other values give their
        /// editMenuResourceTable row. After an exception, info is null.
        /// </summary>
        public static void GetEditMenuResource(EditMenuItem itemType, out Tuple<string, string, string> info)
        {
            try
            {
                if (itemType == EditMenuItem.None)
                {
                    info = new Tuple<string, string, string>(null, ResourcePath(commonSourceLauncherIcons.Item1), ResourcePath(commonSourceLauncherIcons.Item2));
                }
                else
                {
                    info = new Tuple<string, string, string>(
                        ResourcePath(editMenuResourceTable[itemType.ToString()].Item1),
                        ResourcePath(editMenuResourceTable[itemType.ToString()].Item2),
                        ResourcePath(editMenuResourceTable[itemType.ToString()].Item3));
                }
                // Returning here skips the null assignment that follows the catch blocks.
                return;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Reached only after a caught exception. The out parameter has to be assigned on this
            // path as well.
            info = null;
        }

        /// <summary>
        /// Localised device name. None has no entry, so it throws KeyNotFoundException to the
        /// caller.
        /// </summary>
        public static string EditMenuItemTitle(EditMenuItem itemType)
        {
            return ResourceHelper.Text(editMenuResource[itemType.ToString()]);
        }
    }
}
