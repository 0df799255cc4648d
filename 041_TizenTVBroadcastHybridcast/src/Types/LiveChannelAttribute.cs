/*
 * Describes one broadcast channel and maps it to and from the flat JSON object used for channel
 * messages. FromJson fills the read-only properties from keys such as str_major, embed,
 * activityID, genre id and gere name, and ToJson writes the same keys back, so the two key lists
 * must change together.
 */
using System;
using Tizen.TV.Broadcast.Hybridcast.Utility;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public class LiveChannelAttribute
    {
        /// <summary>
        /// -1 marks Major, Minor and Embed as not supplied; FromJson keeps it when the incoming
        /// string is empty.
        /// </summary>
        public LiveChannelAttribute()
        {
            Major = -1;
            Minor = -1;
            Embed = -1;
        }

        /// <summary>
        /// Private setters leave the constructor and FromJson as the only places that fill these
        /// properties.
        /// </summary>
        public LiveContentActivity ActivityID { get; private set; }

        public string ProgramSourceID { get; private set; }

        public string ChannelName { get; private set; }

        public string ChannelNumber { get; private set; }

        public string Alias { get; private set; }

        public int Major { get; private set; }

        public int Minor { get; private set; }

        public string Onid { get; private set; }

        public string Tsid { get; private set; }

        public string Sid { get; private set; }

        public string Frequency { get; private set; }

        public string Ptc { get; private set; }

        public string IconUrl { get; private set; }

        public string UrlIndex { get; private set; }

        public string DtvSystem { get; private set; }

        public int Embed { get; private set; }

        public string DigitalFlag { get; private set; }

        public string QamFlag { get; private set; }

        public string GenreId { get; private set; }

        public string GenreName { get; private set; }

        /// <summary>
        /// Parses the three numeric fields first, then the activity ID, then the strings; the first
        /// missing key or bad number throws inside the try, so later properties stay null and false
        /// is returned while out_remote_channel still holds the partial object. inJObject must be
        /// non-null because it is logged before the try.
        /// </summary>
        internal static bool FromJson(JObject inJObject, out LiveChannelAttribute out_remote_channel)
        {
            Logger.Debug(inJObject.ToString());
            out_remote_channel = new LiveChannelAttribute();
            try
            {
                // Values are read through ToString, so "str_major":"7" and "str_major":7 both give
                // 7, "" keeps -1, and "seven" throws FormatException and ends parsing.
                string jstr_major = inJObject["str_major"].ToString();
                if (jstr_major != "")
                {
                    out_remote_channel.Major = int.Parse(jstr_major);
                }

                string jstr_minor = inJObject["str_minor"].ToString();
                if (jstr_minor != "")
                {
                    out_remote_channel.Minor = int.Parse(jstr_minor);
                }

                string jstr_embed = inJObject["embed"].ToString();
                if (jstr_embed != "")
                {
                    out_remote_channel.Embed = int.Parse(jstr_embed);
                }

                // Explicit int conversion of the token, then an unchecked enum cast: a number
                // outside LiveContentActivity is stored as is, and a missing key throws.
                out_remote_channel.ActivityID = (LiveContentActivity)(int)inJObject["activityID"];
                out_remote_channel.ProgramSourceID = inJObject["str_program_source_id"].ToString();
                out_remote_channel.ChannelName = inJObject["str_channel_name"].ToString();
                out_remote_channel.ChannelNumber = inJObject["str_channel_number"].ToString();
                out_remote_channel.Alias = inJObject["str_alias"].ToString();
                out_remote_channel.Onid = inJObject["str_onid"].ToString();
                out_remote_channel.Tsid = inJObject["str_tsid"].ToString();
                out_remote_channel.Sid = inJObject["str_sid"].ToString();
                out_remote_channel.Frequency = inJObject["str_frequency"].ToString();
                out_remote_channel.Ptc = inJObject["str_ptc"].ToString();
                out_remote_channel.IconUrl = inJObject["str_icon_url"].ToString();
                out_remote_channel.UrlIndex = inJObject["str_url_index"].ToString();
                out_remote_channel.DtvSystem = inJObject["str_dtv"].ToString();
                out_remote_channel.DigitalFlag = inJObject["str_digital_flag"].ToString();
                out_remote_channel.QamFlag = inJObject["str_qam_flag"].ToString();
                // The keys with spaces, genre id and gere name, must match ToJson exactly for a
                // round trip.
                out_remote_channel.GenreId = inJObject["genre id"].ToString();
                out_remote_channel.GenreName = inJObject["gere name"].ToString();
            }
            catch (Exception e)
            {
                string msg = string.Format("Exception : {0}", e);
                Logger.Error(msg);
                return false;
            }

            return true;
        }


        /// <summary>
        /// Writes Major, Minor, Embed and ActivityID as JSON numbers rather than strings; FromJson
        /// reads them back through ToString, so a Major of -1 round-trips as -1. Existing keys on
        /// out_json_value are overwritten and the result is always true.
        /// </summary>
        internal static bool ToJson(LiveChannelAttribute in_remote_channel, ref JObject out_json_value)
        {
            out_json_value["activityID"] = (int)in_remote_channel.ActivityID;
            out_json_value["str_program_source_id"] = in_remote_channel.ProgramSourceID;
            out_json_value["str_channel_name"] = in_remote_channel.ChannelName;
            out_json_value["str_channel_number"] = in_remote_channel.ChannelNumber;
            out_json_value["str_alias"] = in_remote_channel.Alias;
            out_json_value["str_major"] = in_remote_channel.Major;
            out_json_value["str_minor"] = in_remote_channel.Minor;
            out_json_value["str_onid"] = in_remote_channel.Onid;
            out_json_value["str_tsid"] = in_remote_channel.Tsid;
            out_json_value["str_sid"] = in_remote_channel.Sid;
            out_json_value["str_frequency"] = in_remote_channel.Frequency;
            out_json_value["str_ptc"] = in_remote_channel.Ptc;
            out_json_value["str_icon_url"] = in_remote_channel.IconUrl;
            out_json_value["str_url_index"] = in_remote_channel.UrlIndex;
            out_json_value["str_dtv"] = in_remote_channel.DtvSystem;
            out_json_value["embed"] = in_remote_channel.Embed;
            out_json_value["str_digital_flag"] = in_remote_channel.DigitalFlag;
            out_json_value["str_qam_flag"] = in_remote_channel.QamFlag;
            out_json_value["genre id"] = in_remote_channel.GenreId;
            out_json_value["gere name"] = in_remote_channel.GenreName;
            return true;
        }
    }
}
