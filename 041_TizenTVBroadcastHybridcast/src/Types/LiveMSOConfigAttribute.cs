/*
 * Carries a live TV service configuration nested under a "config" key. Unlike the channel type its
 * setters are public, so callers fill it and ToJson wraps it, while FromJson unwraps a reply of
 * the same shape.
 */
using System;
using Tizen.TV.Broadcast.Hybridcast.Utility;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Broadcast.Hybridcast.Types
{
    public class LiveMSOConfigAttribute
    {
        /// <summary>
        /// A fresh config carries Source.Undefined, AntennaMode.Undefined and ServiceMode.Unknown
        /// until the caller sets them; ToJson sends those values as integers.
        /// </summary>
        public LiveMSOConfigAttribute()
        {
            SourceType = Source.Undefined;
            AntennaMode = AntennaMode.Undefined;
            ServiceMode = ServiceMode.Unknown;
        }

        public string Headend { get; set; }

        public string DeviceType { get; set; }

        public string ZipCode { get; set; }

        public Source SourceType { get; set; }

        public AntennaMode AntennaMode { get; set; }

        public ServiceMode ServiceMode { get; set; }

        public string AdditionalInfoWithJsonFormat { get; set; }

        /// <summary>
        /// Reads every field from the nested "config" object; if that key is missing, jtoken is
        /// null and the first access throws, which is caught and yields false with out_config
        /// holding the constructor defaults. The enum casts are not range-checked.
        /// </summary>
        internal static bool FromJson(JObject in_json, out LiveMSOConfigAttribute out_config)
        {
            Logger.Debug(in_json.ToString());
            out_config = new LiveMSOConfigAttribute();
            try
            {
                JToken jtoken = in_json["config"];
                out_config.Headend = jtoken["strHeadend"].ToString();
                out_config.DeviceType = jtoken["strDeviceType"].ToString();
                out_config.ZipCode = jtoken["strZipCode"].ToString();
                out_config.SourceType = (Source)(int)jtoken["source"];
                out_config.AntennaMode = (AntennaMode)(int)jtoken["antennaMode"];
                out_config.ServiceMode = (ServiceMode)(int)jtoken["serviceMode"];
                out_config.AdditionalInfoWithJsonFormat = jtoken["str_additional_info_with_json_format"].ToString();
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
        /// Builds the nested object separately and assigns it to outJObject["config"], replacing
        /// any earlier config there while other keys on outJObject stay untouched. Always returns
        /// true.
        /// </summary>
        internal static bool ToJson(LiveMSOConfigAttribute in_config, ref JObject outJObject)
        {
            JObject tmpJson = new JObject();

            tmpJson["strHeadend"] = in_config.Headend;
            tmpJson["strDeviceType"] = in_config.DeviceType;
            tmpJson["strZipCode"] = in_config.ZipCode;
            tmpJson["source"] = (int)in_config.SourceType;
            tmpJson["antennaMode"] = (int)in_config.AntennaMode;
            tmpJson["serviceMode"] = (int)in_config.ServiceMode;
            tmpJson["str_additional_info_with_json_format"] = in_config.AdditionalInfoWithJsonFormat;

            outJObject["config"] = tmpJson;
            return true;
        }
    }
}
