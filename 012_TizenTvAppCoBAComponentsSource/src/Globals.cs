/*
 * Shared constants and lookup tables for the source components: class ID strings, a display-order
 * rank list, a map from source type to class ID, grouped ID lists, feature key strings and a
 * byte-size formatter. The install path is looked up through PackageManagerAgent and cached in
 * basePath. Because SHARED_LIB_PATH is built from BASE_PATH in a static initializer, that lookup
 * runs while the class's static fields are initialized, not on a later first read. The tables are
 * built from the CLASS_ID fields of the component classes, so they follow any change to those IDs.
 */
using System.Collections.Generic;
namespace Tizen.Tv.App.CoBA.Components.Source
{
    using Tizen.TV.Service.CoBA.BPI;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.Service.CoBA.Core;
    using Tizen.TV.Service.CoBA.Core.Manager;

    public static class Globals
    {
        public enum SourceLocation
        {
            Unknown = 0,
            SourceLayer,
            AppLayer,
            AppLayerForBDPlayer,
            AppLayerForLiveTV,
            AppLayerForSetupTV,
            AppLayerForUHDBD,
            AppLayerForBD,
            AppLayerForHTS,
            AppLayerForSTB,
            AppLayerForGameConsole
        }

        /// <summary>
        /// Bit flags, so TV and TVPlus can be combined: 3 (0b0011) means both, and None (0) means
        /// neither.
        /// </summary>
        [global::System.Flags]
        public enum TVType
        {
            None = 0b0000,
            TV = 0b0001,
            TVPlus = 0b0010
        }

        /// <summary>
        /// CompSourceComponent's cache combines this with the instance name "SetupTV" to form the
        /// ID of the setup-layer child.
        /// </summary>
        public static readonly string SETUP_LAYER_CLASS_ID = "s/setup.layer";

        public static readonly string EXCEPTION_NON_EXIST_SOURCE_ID = "NON_EXIST_SOURCE_ID";

        public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.source";

        /// <summary>
        /// Backing field for BASE_PATH, where null means not yet resolved. If Path returns null,
        /// the field stays null and the lookup is repeated on the next read.
        /// </summary>
        private static string basePath = null;

        public static string BASE_PATH
        {
            get
            {
                if (basePath == null)
                {
                    basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
                    FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
                }

                return basePath;
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so basePath is already null here and this read
        /// performs the package lookup. If this field were placed above basePath, that field's own
        /// null initializer would run afterwards and discard the cached path.
        /// </summary>
        public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";

        public static readonly string RESOURCE_LOGIC_DLL = "ResourceSource.dll";

        public static readonly string TEXT_RESOURCE_DLL = "TextResourceSource.dll";

        public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceSource.resources.dll";

        public static readonly string CLASS_ID_SOURCE = "s/source";

        public static readonly string CLASS_ID_SOURCE_LAYER = "s/source.layer";

        public static readonly string CLASS_ID_TV = "s/source.layer.tv";

        public static readonly string LIVETV_CLASSID = "s/livetv";

        /// <summary>
        /// IDs of the live TV component's "RF" and "TVPLUS" instances, built the same way as the
        /// ordering table entries.
        /// </summary>
        public static readonly string LIVETV_TV_ID = Component.ComponentID(LIVETV_CLASSID, "RF");

        public static readonly string LIVETV_TVPLUS_ID = Component.ComponentID(LIVETV_CLASSID, "TVPLUS");

        public static readonly string TV_TV = "TV";

        public static readonly string TV_TVPLUS = "TVPLUS";

        public static readonly string CLASS_ID_EXTERNAL_MLED_MULTIVIEW = "s/source.layer.mled.multiview";

        public static readonly string CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE = "s/source.layer.remotekeyguide";

        public static readonly string CLASS_ID_EXTERNAL_MULTISCREEN = "d/multiscreen";

        /// <summary>
        /// Rank table used by SourceData.SortSourceItemList. An entry's position is its sort key,
        /// so items whose class ID appears earlier are listed first. Each HDMI port's bare entry is
        /// followed by its /0 to /4 sub-entries, which keeps all HDMI1 entries ahead of HDMI2. A
        /// class ID missing from this list gets index -1 from IndexOf and so sorts ahead of every
        /// listed one.
        /// </summary>
        public static readonly List<string> orderingRefTable = new List<string>
        {
            Component.ComponentID(CompSourceTV.CLASS_ID, TV_TVPLUS),
            CompSourceTV.CLASS_ID,
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI1/0"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI1/1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI1/2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI1/3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI1/4"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI2/0"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI2/1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI2/2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI2/3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI2/4"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI3/0"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI3/1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI3/2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI3/3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI3/4"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI4"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI4/0"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI4/1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI4/2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI4/3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI4/4"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI5"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI5/0"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI5/1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI5/2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI5/3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI5/4"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI6"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI6/0"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI6/1"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI6/2"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI6/3"),
            Component.ComponentID(CompSourceHdmi.CLASS_ID, "HDMI6/4"),
            CLASS_ID_EXTERNAL_MLED_MULTIVIEW,
            CompSourceAV.CLASS_ID,
            CompSourceComponent.CLASS_ID,
            CompSourceRvu.CLASS_ID,
            CompSourceUsbCam.CLASS_ID,
            CompSourceUsb.CLASS_ID,
            CompSourceWIDI.CLASS_ID,
            CompSourceDlna.CLASS_ID,
            CompSourcePtp.CLASS_ID,
            "s/source.layer.remoteworkspace",
            CompSourceConnectionGuide.CLASS_ID,
            CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE,
            CompSourceUniversalRemote.CLASS_ID
        };

        /// <summary>
        /// Many-to-one map from source type to class ID. AV1 to AV3 share one ID, COMP1 to COMP3
        /// share another and HDMI1 to HDMI6 share a third, so a class ID cannot be mapped back to a
        /// single source type. An indexer lookup of a type without a key throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<SourceType, string> classIDRefTable = new Dictionary<SourceType, string>
        {
            { SourceType.TV, CompSourceTV.CLASS_ID },
            { SourceType.AV1, CompSourceAV.CLASS_ID },
            { SourceType.AV2, CompSourceAV.CLASS_ID },
            { SourceType.AV3, CompSourceAV.CLASS_ID },
            { SourceType.COMP1, CompSourceComponent.CLASS_ID },
            { SourceType.COMP2, CompSourceComponent.CLASS_ID },
            { SourceType.COMP3, CompSourceComponent.CLASS_ID },
            { SourceType.HDMI1, CompSourceHdmi.CLASS_ID },
            { SourceType.HDMI2, CompSourceHdmi.CLASS_ID },
            { SourceType.HDMI3, CompSourceHdmi.CLASS_ID },
            { SourceType.HDMI4, CompSourceHdmi.CLASS_ID },
            { SourceType.HDMI5, CompSourceHdmi.CLASS_ID },
            { SourceType.HDMI6, CompSourceHdmi.CLASS_ID },
            { SourceType.USBCAM, CompSourceUsbCam.CLASS_ID },
            { SourceType.USB, CompSourceUsb.CLASS_ID },
            { SourceType.PTP, CompSourcePtp.CLASS_ID },
            { SourceType.DLNA, CompSourceDlna.CLASS_ID },
            { SourceType.RVU, CompSourceRvu.CLASS_ID },
            { SourceType.WIDI, CompSourceWIDI.CLASS_ID }
        };

        /// <summary>
        /// Unit suffixes, indexed by how many times SizeToString divided by 1024. TB is the last
        /// entry, so larger sizes stay expressed in TB.
        /// </summary>
        private static readonly List<string> fileSizeUnit = new List<string> { "B", "KB", "MB", "GB", "TB" };

        /// <summary>
        /// Covers the tuner, the AV, component and HDMI inputs, and RVU. The USB, USB camera, PTP,
        /// DLNA and WIDI types are not included.
        /// </summary>
        public static readonly List<SourceType> liveTVSupportSourceTypes = new List<SourceType>
        {
            SourceType.TV,
            SourceType.AV1,
            SourceType.AV2,
            SourceType.AV3,
            SourceType.COMP1,
            SourceType.COMP2,
            SourceType.COMP3,
            SourceType.HDMI1,
            SourceType.HDMI2,
            SourceType.HDMI3,
            SourceType.HDMI4,
            SourceType.HDMI5,
            SourceType.HDMI6,
            SourceType.RVU
        };

        /// <summary>
        /// Divides by 1024 while the value exceeds 1024 and the unit is below TB, then prints two
        /// decimals followed by the suffix. For 1536, one division gives 1.5, which prints as
        /// "1.50KB". Exactly 1024 is not greater than 1024, so it prints as "1024.00B". Zero and
        /// negative sizes skip the loop and stay in bytes.
        /// </summary>
        public static string SizeToString(long size)
        {
            int unit = 0;
            double convertedSize = size;

            while (convertedSize > 1024.0)
            {
                if (unit == fileSizeUnit.Count - 1)
                {
                    break;
                }

                convertedSize /= 1024.0;
                unit++;
            }

            return convertedSize.ToString("f2") + fileSizeUnit[unit];
        }

        /// <summary>
        /// Eight class IDs kept as one group. Each of them also appears in orderingRefTable, and
        /// defaultSourceList holds four of them.
        /// </summary>
        public static readonly List<string> appClassIDRefTable = new List<string>
        {
            CompSourceDlna.CLASS_ID,
            CompSourcePtp.CLASS_ID,
            CompSourceUsb.CLASS_ID,
            CompSourceConnectionGuide.CLASS_ID,
            CompSourceUniversalRemote.CLASS_ID,
            "s/source.layer.remoteworkspace",
            CLASS_ID_EXTERNAL_MLED_MULTIVIEW,
            CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE
        };

        /// <summary>
        /// All four IDs are also in appClassIDRefTable. The order here is not the display order;
        /// orderingRefTable sets that, and it puts the remote key guide before the universal
        /// remote.
        /// </summary>
        public static readonly List<string> defaultSourceList = new List<string>
        {
            "s/source.layer.remoteworkspace",
            CompSourceConnectionGuide.CLASS_ID,
            CompSourceUniversalRemote.CLASS_ID,
            CLASS_ID_EXTERNAL_REMOTE_KEY_GUIDE
        };

        public static readonly string SUPPORT_FEATURE_NOAPP = "noapp";

        public static readonly string SUPPORT_FEATURE_TVPLUS = "tvplus";

        public static readonly string SUPPORT_FEATURE_MULTISCREEN_LAYER = "msLayer";
    }
}
