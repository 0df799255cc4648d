/*
 * Holds one genre entry and converts it to and from a flat JSON object whose five string keys are
 * str_id, str_name, str_genre_img_url, str_genre_img_type and str_genre_img_index; FromJson and
 * ToJson must keep the same key strings.
 */
using System;
using Tizen.TV.Broadcast.Hybridcast.Utility;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public class GenreAttribute
    {
        public string Id { get; private set; }

        public string Name { get; private set; }

        public string GenreImgUrl { get; private set; }

        public string GenreImgType { get; private set; }

        public string GenreImgIndex { get; private set; }

        /// <summary>
        /// Each key is read through ToString, so a missing key throws inside the try and the method
        /// returns false, yet out_genre is still set to the partly filled object. The Debug call
        /// runs before the try, so inJObject must not be null.
        /// </summary>
        internal static bool FromJson(JObject inJObject, out GenreAttribute out_genre)
        {
            Logger.Debug(inJObject.ToString());
            out_genre = new GenreAttribute();
            try
            {
                out_genre.Id = inJObject["str_id"].ToString();
                out_genre.Name = inJObject["str_name"].ToString();
                out_genre.GenreImgUrl = inJObject["str_genre_img_url"].ToString();
                out_genre.GenreImgType = inJObject["str_genre_img_type"].ToString();
                out_genre.GenreImgIndex = inJObject["str_genre_img_index"].ToString();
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
        /// Overwrites the five keys on the caller's object, which must be non-null, and always
        /// returns true.
        /// </summary>
        internal static bool ToJson(GenreAttribute in_genre, ref JObject out_json_value)
        {
            out_json_value["str_id"] = in_genre.Id;
            out_json_value["str_name"] = in_genre.Name;
            out_json_value["str_genre_img_url"] = in_genre.GenreImgUrl;
            out_json_value["str_genre_img_type"] = in_genre.GenreImgType;
            out_json_value["str_genre_img_index"] = in_genre.GenreImgIndex;
            return true;
        }
    }

}
