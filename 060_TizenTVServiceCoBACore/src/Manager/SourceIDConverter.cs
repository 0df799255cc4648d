/*
 * Maps a SourceType to a class ID string by appending a family suffix to the fixed prefix
 * "s/source.layer.".
 */
using System;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
    public static class SourceIDConverter
    {
        public static string SourceClassID(SourceType sourceType)
        {
            // Every returned ID starts with this prefix; the switch only appends to it.
            string classID = "s/source.layer.";
            // Numbered inputs collapse into one family and the numeral is lost. For example, HDMI4
            // gives "s/source.layer.hdmi" and COMP2 gives "s/source.layer.comp".
            switch (sourceType)
            {
                case SourceType.TV:
                    classID += "tv";
                    break;
                case SourceType.AV1:
                case SourceType.AV2:
                case SourceType.AV3:
                    classID += "av";
                    break;
                case SourceType.COMP1:
                case SourceType.COMP2:
                case SourceType.COMP3:
                    classID += "comp";
                    break;
                case SourceType.HDMI1:
                case SourceType.HDMI2:
                case SourceType.HDMI3:
                case SourceType.HDMI4:
                case SourceType.HDMI5:
                case SourceType.HDMI6:
                    classID += "hdmi";
                    break;
                case SourceType.USB:
                    classID += "usb";
                    break;
                case SourceType.PTP:
                    classID += "ptp";
                    break;
                case SourceType.DLNA:
                    classID += "dlna";
                    break;
                case SourceType.RVU:
                    classID += "rvu";
                    break;
                case SourceType.WIDI:
                    classID += "widi";
                    break;
                case SourceType.USBCAM:
                    classID += "usbcam";
                    break;
                // Any value without a case throws a plain Exception rather than returning a
                // prefix-only ID. This includes Undefined, the default of SourceInfo.SourceType.
                default:
                    throw new Exception("Invalid Source Type");
            }
            return classID;
        }
    }
}
