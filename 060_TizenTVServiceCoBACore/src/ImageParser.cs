/*
 * Pulls one image URL out of a JSON object string and returns it as a one-element array with true.
 * It returns null and false when the input is null, cannot be parsed, or has neither field.
 */
using System;
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core
{
    internal class ImageParser
    {
        public static bool GetImage(string str, out string[] lists)
        {
            if (str == null) {
                FSLogger.Debug("str is null");
                lists = null;
                return false;
            }

            try {
                FSLogger.Debug("GetImage str:" + str);
                JObject rss = JObject.Parse(str);
                // Order matters: when both keys are present, image wins over focused_icon.
                string[] targetLabel = {"image", "focused_icon"};

                foreach (string label in targetLabel) {
                    FSLogger.Debug("PARSING: " + label);
                    string img = rss.Value<string>(label);

                    if (img != null) {
                        lists = new string[] {img};

                        return true;
                    }
                }
            } catch (Exception e) {
                // The raw string that failed to parse is appended to a log file under DB.PATH_DATA
                // before the exception is logged.
                Stream stream = File.Open(DB.PATH_DATA + "log",
                                          FileMode.Append);
                using (BinaryWriter writer = new BinaryWriter(stream)) {
                    writer.Write(str + "\n");
                }

                FSLogger.Exception(e);
            }

            lists = null;

            return false;
        }
    }
}
