/*
 * Converts between HDMI source types and 1-based HDMI port numbers, mapping HDMI1 through HDMI6 to
 * 1 through 6 and back. For input outside that range, each direction writes a debug log and
 * returns a sentinel value instead of throwing.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class SourceTypeConverter
    {
        /// <summary>
        /// For example, HDMI3 gives 3, while any non-HDMI type, such as Undefined, gives 0. Because
        /// 0 is not a valid port, passing the result back to GetHdmiSourceType gives the original
        /// type for HDMI inputs and Undefined otherwise.
        /// </summary>
        public static int GetHdmiPortIndex(SourceType sourceType)
        {
            int port = 0;

            switch (sourceType)
            {
                case SourceType.HDMI1:
                    port = 1;
                    break;
                case SourceType.HDMI2:
                    port = 2;
                    break;
                case SourceType.HDMI3:
                    port = 3;
                    break;
                case SourceType.HDMI4:
                    port = 4;
                    break;
                case SourceType.HDMI5:
                    port = 5;
                    break;
                case SourceType.HDMI6:
                    port = 6;
                    break;
                default:
                    FSLogger.Debug(String.Format("Invalid HDMI Source Type {0}", sourceType));
                    break;
            }

            return port;
        }

        /// <summary>
        /// Port numbers start at 1, so 0, negative values and anything above 6 all give Undefined.
        /// </summary>
        public static SourceType GetHdmiSourceType(int portIndex)
        {
            SourceType src = SourceType.Undefined;

            switch (portIndex)
            {
                case 1:
                    src = SourceType.HDMI1;
                    break;
                case 2:
                    src = SourceType.HDMI2;
                    break;
                case 3:
                    src = SourceType.HDMI3;
                    break;
                case 4:
                    src = SourceType.HDMI4;
                    break;
                case 5:
                    src = SourceType.HDMI5;
                    break;
                case 6:
                    src = SourceType.HDMI6;
                    break;
                default:
                    FSLogger.Debug(String.Format("Invalid HDMI Port Index {0}", portIndex));
                    break;
            }

            return src;
        }
    }
}
