using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Broadcast.Hybridcast.Utility;

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    /// <summary>
    /// The class to specify the attribute of RF program.
    /// </summary>
    public class LiveProgramAttribute
    {
        /// <summary>
        /// Gets the activity id.
        /// </summary>
        public LiveContentActivity ActivityID { get; private set; }

        /// <summary>
        /// Gets the source id.
        /// </summary>
        public string ProgramSourceID { get; private set; }

        /// <summary>
        /// Gets the channel name.
        /// </summary>
        public string ChannelName { get; private set; }

        /// <summary>
        /// Gets the channel number.
        /// </summary>
        public string ChannelNumber { get; private set; }

        /// <summary>
        /// Gets the program id.(EIT_event_id)
        /// </summary>
        public string ProgramId { get; private set; }

        /// <summary>
        /// Gets the language.
        /// </summary>
        public string Language { get; private set; }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        public string StartTime { get; private set; }

        /// <summary>
        /// Gets the utc start time.
        /// </summary>
        public ulong UtcStartTime { get; private set; }

        /// <summary>
        /// Gets the duration.
        /// </summary>
        public int Duration { get; private set; }

        /// <summary>
        /// Gets the program title.
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// Gets the cert flag.(The rating of the contents)
        /// </summary>
        public string CertFlag { get; private set; }

        /// <summary>
        /// Gets the genre.
        /// </summary>
        public List<string> GenreArray { get; private set; }

        /// <summary>
        /// Gets the poster url.
        /// </summary>
        public string PosterUrl { get; private set; }

        /// <summary>
        /// Gets the poster type.
        /// </summary>
        public string PosterType { get; private set; }

        /// <summary>
        /// Gets the poster overlay.
        /// </summary>
        public string PosterOverlay { get; private set; }

        /// <summary>
        /// Gets the poster index.
        /// </summary>
        public string PosterIndex { get; private set; }

        /// <summary>
        /// Gets the short description.
        /// </summary>
        public string ShortDescription { get; private set; }

        /// <summary>
        /// Gets the description.
        /// </summary>
        public string Description { get; private set; }

        /// <summary>
        /// Gets the series.
        /// </summary>
        public string Series { get; private set; }

        /// <summary>
        /// Gets the end time of program.(Start_time + Duration)
        /// </summary>
        public ulong EndTime { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this program is RF program or not.
        /// </summary>
        public bool IsRF { get; private set; } = false;

        /// <summary>
        /// Creates a LiveProgramAttribute from its marshaled Json form.
        /// </summary>
        /// <param name="inJObject"> The Json value containing infomation</param>
        /// <param name="out_program"> The out LiveProgramAttribute </param>
        /// <returns>Success of creating progam</returns>
        internal static bool FromJson(JObject inJObject, out LiveProgramAttribute out_program)
        {
            // Logs the whole incoming object at debug level, so every field of the programme,
            // titles and descriptions included, reaches the log.
            Logger.Debug(inJObject.ToString());
            // The instance is created before the try block, so out_program is non-null even when
            // parsing fails and false is returned; callers must check the result, not the object.
            out_program = new LiveProgramAttribute();
            try
            {
                // Numeric fields arrive as text; an empty string leaves the property at its
                // default of zero instead of failing the parse. A missing key makes the indexer
                // return null, and ToString on that throws into the catch below.
                string tempStr = inJObject["utc start time"].ToString();
                if (tempStr != "")
                    out_program.UtcStartTime = ulong.Parse(tempStr);

                tempStr = inJObject["duration"].ToString();
                if (tempStr != "")
                    out_program.Duration = int.Parse(tempStr);

                // EndTime is read as given, not computed from UtcStartTime and Duration, and
                // ToJson never writes this key, so an object sent through ToJson and back here
                // fails on the missing key.
                tempStr = inJObject["EndTime"].ToString();
                if (tempStr != "")
                    out_program.EndTime = ulong.Parse(tempStr);

                // The list is replaced before the loop, so on a mid-way failure the partly filled
                // list stays on the returned object.
                out_program.GenreArray = new List<string>();
                // Each element must be a JValue; a nested object or array in "genre array" makes
                // the cast throw and the whole conversion returns false.
                foreach (JValue jObject in inJObject["genre array"])
                {
                    var tempGenre = jObject.ToString();
                    var errormsg = string.Format("tempGenre : {0} msg", tempGenre);
                    Logger.Error(errormsg);
                    out_program.GenreArray.Add(tempGenre);
                }

                // The explicit int conversion throws for a missing or non-numeric "activityID".
                // The cast to the enum accepts any integer, including values with no named member.
                out_program.ActivityID = (LiveContentActivity)((int)inJObject["activityID"]);
                out_program.ProgramSourceID = inJObject["program source id"].ToString();
                out_program.ChannelName = inJObject["channel name"].ToString();
                out_program.ChannelNumber = inJObject["channel number"].ToString();
                out_program.ProgramId = inJObject["program id"].ToString();
                out_program.Language = inJObject["lang"].ToString();
                out_program.StartTime = inJObject["start time"].ToString();
                out_program.Title = inJObject["title"].ToString();
                out_program.CertFlag = inJObject["cert flag"].ToString();
                out_program.PosterUrl = inJObject["poster url"].ToString();
                out_program.PosterType = inJObject["poster type"].ToString();
                out_program.PosterOverlay = inJObject["poster overlay"].ToString();
                out_program.PosterIndex = inJObject["poster index"].ToString();
                out_program.ShortDescription = inJObject["short desc"].ToString();
                out_program.Description = inJObject["desc"].ToString();
                out_program.Series = inJObject["series"].ToString();
                // The bool cast throws when "IsRF" is absent or null, so this key is required even
                // though the property defaults to false.
                out_program.IsRF = (bool)inJObject["IsRF"];
            }
            catch(Exception e)
            {
                // Every failure, from a missing key to a bad number, ends up here, and all
                // properties set before the failing field keep their parsed values.
                var errormsg = string.Format("Exception : {0}", e);
                Logger.Error(errormsg);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Mashals the LiveProgramAttribute to provoide C++ API
        /// </summary>
        /// <param name="in_remote_program"> The LiveProgramAttribute  to marshal</param>
        /// <param name="out_json_value"> The out JObject value containing marshaled program </param>
        /// <returns>Success of Marshaling program</returns>
        internal static bool ToJson(LiveProgramAttribute in_remote_program, ref JObject out_json_value)
        {
            // Writes into the caller's object, so keys already present are overwritten and
            // unrelated keys are kept. The keys must match the spelling FromJson reads, spaces
            // included.
            out_json_value["activityID"] = (int)in_remote_program.ActivityID;
            out_json_value["program source id"] = in_remote_program.ProgramSourceID;
            out_json_value["channel name"] = in_remote_program.ChannelName;
            out_json_value["channel number"] = in_remote_program.ChannelNumber;
            out_json_value["program id"] = in_remote_program.ProgramId;
            out_json_value["lang"] = in_remote_program.Language;
            out_json_value["start time"] = in_remote_program.StartTime;
            // UtcStartTime and Duration are written as JSON numbers; FromJson reads them back
            // through ToString, which gives the same digits.
            out_json_value["utc start time"] = in_remote_program.UtcStartTime;
            out_json_value["duration"] = in_remote_program.Duration;
            out_json_value["title"] = in_remote_program.Title;
            out_json_value["cert flag"] = in_remote_program.CertFlag;
            out_json_value["poster url"] = in_remote_program.PosterUrl;
            out_json_value["poster type"] = in_remote_program.PosterType;
            out_json_value["poster overlay"] = in_remote_program.PosterOverlay;
            out_json_value["poster index"] = in_remote_program.PosterIndex;
            out_json_value["short desc"] = in_remote_program.ShortDescription;
            out_json_value["desc"] = in_remote_program.Description;
            out_json_value["series"] = in_remote_program.Series;
            out_json_value["IsRF"] = in_remote_program.IsRF;
            JArray genreArray = new JArray();
            // GenreArray must be non-null here; an instance built by the parameterless constructor
            // without FromJson has no list, and this loop then throws.
            foreach (var obj in in_remote_program.GenreArray)
            {
                genreArray.Add(obj);
            }
            out_json_value["genre array"] = genreArray;

            // Always returns true; failures surface only as exceptions.
            return true;
        }
    }
}
