/*
 * Models a preview's JSON, including the extension block with the display window strings, and
 * offers the generic deserializer that CompDHCategoryLayerList uses for each child.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.DHCategory
{
    internal class DHPreviewData
    {
        /// <summary>
        /// Logs and rethrows any deserialization failure; on success it returns Newtonsoft's
        /// result, which can be null, so the caller checks for null.
        /// </summary>
        internal static T Deserializer<T>(string str) where T : class, new()
        {
            T model = new T();

            using (new CheckTime("Deserializer"))
            {
                try
                {
                    model = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(str);
                }
                catch (Exception e)
                {
                    FSLogger.Error($"Exception: {e}");
                    throw e;
                }

                return model;
            }
        }

        public class Extension
        {
            public string is_lock = null;
            public string display_from = null;
            public string display_until = null;
            public string is_progress = null;
        }

        public string age = null;
        public string title = null;
        public string focused_icon = null;
        public Extension extension = null;
    }
}
