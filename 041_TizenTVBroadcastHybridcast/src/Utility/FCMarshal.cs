/*
 * Packs single values into, and reads them back from, the JObject used for message payloads, one
 * key per helper. The ...ToJson helpers call JObject.Add, so each may run once per object, and two
 * helpers sharing a key, such as BoolToJson and IntToJson on "ret", cannot fill the same object.
 * The JsonTo... readers differ on failure: some fall back to a default and log, others let the
 * exception reach the caller. Structured types are handed to the attribute classes' FromJson and
 * ToJson.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast.Thumbnail;
using Tizen.TV.Broadcast.Hybridcast.TVPlus;
using Tizen.TV.Broadcast.Hybridcast.Types;

namespace Tizen.TV.Broadcast.Hybridcast.Utility
{
    class FCMarshal
    {

        /// <summary>
        /// The 64-bit id is stored as a decimal string under TCServiceId; VCJsonToServiceId parses
        /// it back.
        /// </summary>
        internal static void VCServiceIdToJson(UInt64 serviceId, ref JObject outJObject)
        {
            outJObject.Add("TCServiceId", serviceId.ToString());
        }

        internal static void LogoSizeToJson(ChannelLogoSize logoSize, ref JObject outJObject)
        {
            outJObject.Add("logoSize", (int)logoSize);
        }

        /// <summary>
        /// A missing channelLogo key throws inside the try, so the caller gets an empty string and
        /// an error log instead.
        /// </summary>
        internal static void JsonToChannelLogo(JObject inJObject, out string channelLogo)
        {
            try
            {
                channelLogo = inJObject.GetValue("channelLogo").ToString();
            }
            catch (Exception e)
            {
                channelLogo = "";
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }


        /// <summary>
        /// Unparseable text gives 0, e.g. "abc" gives 0 while "18446744073709551615" gives
        /// UInt64.MaxValue; a missing TCServiceId key is not caught and throws to the caller.
        /// </summary>
        internal static void VCJsonToServiceId(JObject inJObject, out UInt64 serviceId)
        {
            string serviceIdString = inJObject.GetValue("TCServiceId").ToString();
            if (!UInt64.TryParse(serviceIdString, out serviceId))
            {
                serviceId = 0;
            }
        }

        internal static void activityIDToJson(LiveContentActivity in_activityID, ref JObject outJObject)
        {
            outJObject.Add("activityID", (int)in_activityID);
        }

        /// <summary>
        /// FromJson's bool result is not passed on; after a parse error the caller receives the
        /// partly filled channel and only the log records it.
        /// </summary>
        internal static void JsonToFCRemoteChannel(JObject inJObject, out LiveChannelAttribute out_channel)
        {
            LiveChannelAttribute.FromJson(inJObject, out out_channel);
        }

        internal static void FCRemoteChannelToJson(LiveChannelAttribute in_channel, ref JObject outJObject)
        {
            LiveChannelAttribute.ToJson(in_channel, ref outJObject);
        }

        /// <summary>
        /// Elements of channel_array are parsed in order; an entry whose FromJson fails is still
        /// added, while a missing array or a non-object element throws, is logged, and leaves only
        /// the entries added before it.
        /// </summary>
        internal static void JsonToChannelList(JObject inJObject, out List<LiveChannelAttribute> out_channel_array)
        {
            out_channel_array = new List<LiveChannelAttribute>();
            try
            {
                JArray array = (JArray)inJObject["channel_array"];
                foreach (JObject jobj in array)
                {
                    LiveChannelAttribute.FromJson(jobj, out LiveChannelAttribute out_channel);
                    out_channel_array.Add(out_channel);
                }
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }

        /// <summary>
        /// As with the channel helper, the success flag from FromJson is dropped.
        /// </summary>
        internal static void JsonToFCRemoteMSOConfig(JObject inJObject, out LiveMSOConfigAttribute out_config)
        {
            LiveMSOConfigAttribute.FromJson(inJObject, out out_config);
        }

        internal static void BoolToJson(bool ret, ref JObject outJObject)
        {
            outJObject.Add("ret", ret);
        }
        /// <summary>
        /// Unguarded explicit cast: a missing or non-boolean ret throws to the caller.
        /// </summary>
        internal static void JsonToBool(JObject inJObject, out bool ret)
        {
            ret = (bool)inJObject["ret"];
        }

        internal static void UrlToJson(string url, ref JObject outJObject)
        {
            outJObject.Add("url", url);
        }

        /// <summary>
        /// GetValue returns null for a missing url, so ToString throws to the caller.
        /// </summary>
        internal static void JsonToUrl(JObject inJObject, out string url)
        {
            url = inJObject.GetValue("url").ToString();
        }

        internal static void EDownloadLocationToJson(DownloadLocation in_downloadLocation, ref JObject outJObject)
        {
            outJObject.Add("location", (int)in_downloadLocation);

        }

        /// <summary>
        /// LocationUndef is kept when location is empty, missing or fails to parse; a parsed number
        /// is cast without checking that it names a DownloadLocation.
        /// </summary>
        internal static void JsonToEDownloadLocation(JObject inJObject, out DownloadLocation location)
        {
            location = DownloadLocation.LocationUndef;
            try
            {
                string loc = inJObject["location"].ToString();
                if (loc != "")
                {
                    location = (DownloadLocation)int.Parse(loc);
                }
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }

        internal static void IdToJson(int id, ref JObject outJObject)
        {
            outJObject.Add("id", id);
        }

        /// <summary>
        /// -1 means no id and is kept for an empty, missing or unparsable value, e.g. "12" gives 12
        /// while "" or "x" gives -1.
        /// </summary>
        internal static void JsonToId(JObject inJObject, out int id)
        {
            id = -1;
            try
            {
                string idLocal = inJObject["id"].ToString();
                if (idLocal != "")
                {
                    id = int.Parse(idLocal);
                }
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }

        internal static void FileToJson(string file, ref JObject outJObject)
        {
            outJObject.Add("file", file);
        }

        /// <summary>
        /// Yields "" and logs when the file key is absent.
        /// </summary>
        internal static void JsonToFile(JObject inJObject, out string file)
        {
            file = "";
            try
            {
                file = inJObject.GetValue("file").ToString();
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }

        internal static void IntToJson(int ret, ref JObject outJObject)
        {
            outJObject.Add("ret", ret);
        }

        /// <summary>
        /// Unguarded like JsonToBool; JsonToInt below is the variant that falls back to -1 instead
        /// of throwing.
        /// </summary>
        internal static void JsonToInteger(JObject inJObject, out int ret)
        {
            ret = (int)inJObject["ret"];
        }

        /// <summary>
        /// Accepts ret as a number or a string through ToString, e.g. 5 or "5" gives 5; an empty
        /// value leaves -1 silently, while a missing or non-numeric one leaves -1 and logs.
        /// </summary>
        internal static void JsonToInt(JObject inJObject, out int ret)
        {
            ret = -1;
            try
            {
                string intLocal = inJObject["ret"].ToString();
                if (intLocal != "")
                {
                    ret = int.Parse(intLocal);
                }
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }

        /// <summary>
        /// This key contains spaces, program source id, unlike LiveChannelAttribute's
        /// str_program_source_id.
        /// </summary>
        internal static void ProgramSourceIDToJson(string in_program_source_id, ref JObject outJObject)
        {
            outJObject.Add("program source id", in_program_source_id);
        }

        internal static void ProviderIdAndServiceIdToJson(string onProviderId, string onServiceId, ref JObject outJObject)
        {
            outJObject.Add("onTvProviderId", onProviderId);
            outJObject.Add("onTvServiceId", onServiceId);
        }

        internal static void JsonToGenreList(JObject inJObject, out List<GenreAttribute> out_genre_array)
        {
            out_genre_array = new List<GenreAttribute>();
            try
            {
                JArray array = (JArray)inJObject["array_genre"];
                foreach (JObject jobj in array)
                {
                    GenreAttribute.FromJson(jobj, out GenreAttribute out_genre);
                    out_genre_array.Add(out_genre);
                }
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }

        /// <summary>
        /// Written as a JSON number, whereas VCServiceIdToJson writes its UInt64 as a string.
        /// </summary>
        internal static void UtcCurrentTimeToJson(UInt64 UtcCurrentTime, ref JObject outJObject)
        {
            outJObject.Add("utc current time", UtcCurrentTime);
        }

        internal static void JsonToProgram(JObject inJObject, out LiveProgramAttribute out_config)
        {
            LiveProgramAttribute.FromJson(inJObject, out out_config);
        }

        /// <summary>
        /// Only the source is an enum here; the two modes arrive as raw ints and are stored as
        /// given under the in_ prefixed keys.
        /// </summary>
        internal static void TVSourceAndTVModeToJson(Source in_source, int in_antennaMode, int in_serviceMode, ref JObject outJObject)
        {
            outJObject.Add("in_source", (int)in_source);
            outJObject.Add("in_antennaMode", in_antennaMode);
            outJObject.Add("in_serviceMode", in_serviceMode);
        }

        /// <summary>
        /// Falls back to SlotUnknown for an empty, missing or unparsable activityID; the parsed
        /// number is cast without a range check.
        /// </summary>
        internal static void JsonToActivityID(JObject inJObject, out LiveContentActivity out_activityID)
        {
            out_activityID = LiveContentActivity.SlotUnknown;
            try
            {
                string activityID = inJObject["activityID"].ToString();
                if (activityID != "")
                {
                    out_activityID = (LiveContentActivity)(int.Parse(activityID));
                }
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
            }
        }
    }
}
