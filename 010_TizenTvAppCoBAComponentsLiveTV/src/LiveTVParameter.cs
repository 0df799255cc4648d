/*
 * Holds parsed Live TV launch parameters and converts between their string form and typed fields.
 * ParseParameter takes an already split value array: the first element yields source, HDMI port
 * and MBR activity index, and every element is then scanned for key:value extra data. The
 * SourceType property maps the parsed source to a system source type used by the binding logic.
 * MakeExtraDataString rebuilds part of the extra data as a dotted string, and separate helpers
 * parse function and default channel type names case-insensitively.
 */
using System;
using System.Globalization;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    public class LiveTVParameter
    {
        /// <summary>
        /// Splits the key from the value inside one extra data item, e.g. "num:3" gives "3".
        /// </summary>
        public const string ExtraDataSeparator = ":";

        public ParamSource Source = ParamSource.Unknown;
        public int HdmiPort = 0;
        /// <summary>
        /// A value of -1 here and in Num means no value was given, and MakeExtraDataString leaves
        /// Num out when it is -1.
        /// </summary>
        public int MbrIndex = -1;
        public string MVPDName = null;
        public string SectionID = null;
        public ParamFunction Function = ParamFunction.Unknown;
        public ParamDefChType DefaultChType = ParamDefChType.Unknown;
        public string ChannelNumber = null;
        public string ServiceID = null;
        public string TileID = null;
        public string Action = null;
        public string Type = null;
        public int Num = -1;

        public SourceType SourceType
        {
            get
            {
                switch (Source)
                {
                    case ParamSource.RF:
                        return SourceType.TV;
                    case ParamSource.AV:
                        return SourceType.AV1;
                    case ParamSource.COMP:
                        return SourceType.COMP1;
                    case ParamSource.HDMI:
                        // HDMI is mapped through the port number, so HdmiPort must already be set
                        // before this property is read.
                        return SourceTypeConverter.GetHdmiSourceType(HdmiPort);
                    case ParamSource.RVU:
                        return SourceType.RVU;
                    default:
                        return SourceType.Undefined;
                }
            }
        }

        public ActionType GetExtraActionType()
        {
            // Only "multiview" is recognized, with exact case, and null or any other action yields
            // Unknown.
            switch (this.Action)
            {
                case "multiview":
                    return ActionType.MultiviewRequest;
                default:
                    break;
            }
            return ActionType.Unknown;
        }

        public static void ParseParameter(string[] values, ref LiveTVParameter param)
        {
            // values needs at least one element, and values[0] is also scanned again as extra
            // data.
            ResolveSourceValue(values[0], ref param);
            ResolveExtraData(values, ref param);
        }

        public static void ResolveSourceValue(string value, ref LiveTVParameter param)
        {
            FSLogger.Info("value : " + value);

            param.Source = ParseSource(value);
            // The port is the single character right after the four-letter prefix, e.g. "HDMI2"
            // gives 2, and a non-digit there makes int.Parse throw.
            param.HdmiPort = param.Source == ParamSource.HDMI
                ? int.Parse(value.Substring(4, 1), NumberStyles.Any, CultureInfo.InvariantCulture)
                : 0;
            // This relies on Source having been set two lines above, since only some sources can
            // carry an index.
            param.MbrIndex = ParseMbrActivityIndex(value, param);
        }

        public static void ResolveExtraData(string[] values, ref LiveTVParameter param)
        {
            foreach (var item in values)
            {
                FSLogger.Debug("item:" + item);
                // Matching is by substring anywhere in the item, and the checks run in this order
                // with the first match winning, so an item containing both "type" and "num" sets
                // only Type.
                if (item.Contains("type"))
				{
                    // If the item has no ":", IndexOf returns -1, the substring starts at 0 and
                    // the whole item is stored.
                    param.Type = item.Substring(item.IndexOf(ExtraDataSeparator) + 1);
				}
                else if (item.Contains("num"))
				{
                    // A non-numeric value makes int.Parse throw FormatException.
                    param.Num = int.Parse((item.Substring(item.IndexOf(ExtraDataSeparator) + 1)));
				}
                else if (item.Contains("action"))
				{
                    param.Action = item.Substring(item.IndexOf(ExtraDataSeparator) + 1);
				}
                else if (item.Contains("section@"))
                {
                    // Section and tile items are stored whole, prefix included, unlike the
                    // key:value items above.
                    param.SectionID = item;
				}
                else if (item.Contains("tile@"))
                {
                    param.TileID = item;
				}
            }
        }

        public static string MakeExtraDataString(LiveTVParameter param)
        {
            // Keys are appended in the fixed order action, type, num, each with a leading dot,
            // e.g. ".action:multiview.num:2". The result is "" when none is set, and section and
            // tile IDs are never included.
            var tmp = "";

            if (!string.IsNullOrEmpty(param.Action))
            {
                tmp += ".action:" + param.Action;
            }

            if (!string.IsNullOrEmpty(param.Type))
            {
                tmp += ".type:" + param.Type;
            }

            if (param.Num != -1)
            {
                tmp += ".num:" + param.Num;
            }

            return tmp;
        }

        private static ParamSource ParseSource(string value)
        {
            // Prefix checks run before exact names. "AV" alone is under three characters and falls
            // through to Unknown, while "AV1" gives AV. COMP and HDMI need at least five
            // characters, e.g. "HDMI1".
            if (value.Length >= 3)
            {
                if (value.Substring(0, 2).ToUpperInvariant() == "AV")
                    return ParamSource.AV;
            }

            if (value.Length >= 5)
            {
                if (value.Substring(0, 4).ToUpperInvariant() == "COMP")
                    return ParamSource.COMP;

                if (value.Substring(0, 4).ToUpperInvariant() == "HDMI")
                    return ParamSource.HDMI;
            }

            // The remaining sources must match a whole name, ignoring case.
            switch (value.ToUpperInvariant())
            {
                case "RF":
                    return ParamSource.RF;
                case "TVPLUS":
                    return ParamSource.TVPlus;
                case "RVU":
                    return ParamSource.RVU;
            }

            return ParamSource.Unknown;
        }

        private static int ParseMbrActivityIndex(string value, LiveTVParameter param)
        {
            // The index is whatever follows the last "/", e.g. "HDMI2/3" gives 3. Sources other
            // than AV, composite and HDMI always get -1.
            if (CanHaveMbrActivityIndex(param) && value.Contains("/"))
            {
                return int.Parse(value.Substring(value.LastIndexOf("/", StringComparison.InvariantCulture) + 1),
                    NumberStyles.Number, CultureInfo.InvariantCulture);
            }

            return -1;
        }

        private static bool CanHaveMbrActivityIndex(LiveTVParameter param)
        {
            switch (param.Source)
            {
                case ParamSource.AV:
                case ParamSource.COMP:
                case ParamSource.HDMI:
                    return true;
            }

            return false;
        }

        public static ParamFunction ResolveFunctionValue(string value)
        {
            // Names are compared ignoring case, and any unmatched name yields Unknown.
            switch (value.ToUpperInvariant())
            {
                case "EPG":
                    return ParamFunction.EPG;
                case "CHANNELLIST":
                    return ParamFunction.ChannelList;
                case "SCHEDMANAGER":
                    return ParamFunction.SchedManager;
                case "RECORDING":
                    return ParamFunction.Recording;
                case "HOME":
                    return ParamFunction.Home;
                case "MYTVPLUS":
                    return ParamFunction.MyTVPlus;
                case "DATASERVICELIST":
                    return ParamFunction.DataServiceList;
                case "TVPLUSSTORE":
                    return ParamFunction.TVPlusStore;
                case "POWER":
                    return ParamFunction.Power;
                case "STOP":
                    return ParamFunction.Stop;
                case "RECORD":
                    return ParamFunction.Record;
                case "INFO":
                    return ParamFunction.Info;
                case "PREVIOUSCHANNEL":
                    return ParamFunction.PreviousChannel;
                case "TELETEXT":
                    return ParamFunction.Teletext;
                case "OPTION":
                    return ParamFunction.Option;
                case "ANTENNATYPE":
                    return ParamFunction.AntennaType;
            }

            return ParamFunction.Unknown;
        }

        public static ParamDefChType ResolveDefChTypeValue(string value)
        {
            // Names are compared ignoring case, and any other value, including an empty string,
            // yields Unknown.
            switch (value.ToUpperInvariant())
            {
                case "MOSTWATCHED":
                    return ParamDefChType.MostWatched;
                case "RECENT":
                    return ParamDefChType.Recent;
                case "DEFAULT":
                    return ParamDefChType.Default;
            }

            return ParamDefChType.Unknown;
        }
    }
}
