/*
 * Static lookup tables for LiveTV launches: AppName maps each ParamFunction to the app identifier
 * launched for it, and LiveTVFunctions holds class ID constants and the
 * remote-key-to-function-name table.
 */
using System.Collections.Generic;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public static class AppName
    {
        public const string EPG = "http://quavilor.com/tv/appcontrol/operation/epg";
        public const string CHANNEL_LIST = "http://quavilor.com/tv/appcontrol/operation/channel-list";
        public const string ANTENNA_TYPE = "com.quavilor.tv.antenna-selection";

        /// <summary>
        /// Recording and SchedManager share one target app, so both launch the schedule manager.
        /// </summary>
        public static Dictionary<ParamFunction, string> FunctionList = new Dictionary<ParamFunction, string>
        {
            { ParamFunction.EPG, EPG },
            { ParamFunction.ChannelList, CHANNEL_LIST },
            { ParamFunction.SchedManager, "org.tizen.schedule-manager" },
            { ParamFunction.Recording, "org.tizen.schedule-manager" },
            { ParamFunction.AntennaType, ANTENNA_TYPE }
        };
    }

    public static class LiveTVFunctions
    {
        /// <summary>
        /// The same class ID literal that ExceptionCase.CheckSelectedAction compares against.
        /// </summary>
        public const string ID_LIVETV_FUNC_TV_APP = "s/livetv.func.tv_app";
        public const string ID_LIVETV_FUNC_WEB_APP = "s/livetv.func.web_app";

        /// <summary>
        /// Maps ten remote key indices to function names; the key index and its name need not
        /// match.
        /// </summary>
        public static Dictionary<MbrKeyIndex, string> MbrFunctionKeyList = new Dictionary<MbrKeyIndex, string>
        {
            { MbrKeyIndex.NETFLIX, "Home" },
            { MbrKeyIndex.VIDEO, "EPG" },
            { MbrKeyIndex.MEDIA, "Recording" },
            { MbrKeyIndex.POWER, "Power" },
            { MbrKeyIndex.STOP, "Stop" },
            { MbrKeyIndex.RECORD, "Record" },
            { MbrKeyIndex.INFO, "Info" },
            { MbrKeyIndex.PREVIOUS_CHANNEL, "PreviousChannel" },
            { MbrKeyIndex.TELETEXT, "Teletext" },
            { MbrKeyIndex.OPTION, "Option" }
        };
    }
}
