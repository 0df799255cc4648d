/*
 * Resolves icon paths for each MbrActivityMode value. activityModeResourceTable holds three icon
 * names per mode name. GetActivityModeResource looks up the mode by its ToString name and passes
 * each name through ResourcePath, so the first slot becomes a common resource path, the second a
 * path inside this package, and the third null for every mode.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    public static partial class ResourceSource
    {
        public enum MbrActivityMode
        {
            STB,
            BD,
            HTSOut,
            HTSIn,
            STBHTS,
            BDHTS,
            OTT,
            OTTHTS
        }

        /// <summary>
        /// Keyed by enum name, with an entry for every MbrActivityMode value. STB and BD share the
        /// first icon, and the remaining six modes share one pair.
        /// </summary>
        private static readonly Dictionary<string, Tuple<string, string, string>> activityModeResourceTable = new Dictionary<string, Tuple<string, string, string>>
        {
            {MbrActivityMode.STB.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_stbitpu.svg", EDEN_HOME_PATH + "eden_i_icon_stbip.svg", null)},
            {MbrActivityMode.BD.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_stbitpu.svg", EDEN_HOME_PATH + "eden_i_icon_bluray.svg", null)},
            {MbrActivityMode.HTSOut.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", EDEN_HOME_PATH + "eden_i_icon_hometheater.svg", null)},
            {MbrActivityMode.HTSIn.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", EDEN_HOME_PATH + "eden_i_icon_hometheater.svg", null)},
            {MbrActivityMode.STBHTS.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", EDEN_HOME_PATH + "eden_i_icon_hometheater.svg", null)},
            {MbrActivityMode.BDHTS.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", EDEN_HOME_PATH + "eden_i_icon_hometheater.svg", null)},
            {MbrActivityMode.OTT.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", EDEN_HOME_PATH + "eden_i_icon_hometheater.svg", null)},
            {MbrActivityMode.OTTHTS.ToString(), new Tuple<string, string, string>(PRINCIPLE_PATH + "i_icon_device_m_tvhometheater.svg", EDEN_HOME_PATH + "eden_i_icon_hometheater.svg", null)}
        };

        /// <summary>
        /// Fills info with the resolved paths. The table is indexed once per slot, and any
        /// exception is logged and leaves info null.
        /// </summary>
        public static void GetActivityModeResource(MbrActivityMode modeType, out Tuple<string, string, string> info)
        {
            try
            {
                info = new Tuple<string, string, string>(
                    ResourcePath(activityModeResourceTable[modeType.ToString()].Item1),
                    ResourcePath(activityModeResourceTable[modeType.ToString()].Item2),
                    ResourcePath(activityModeResourceTable[modeType.ToString()].Item3));
                return;
            }
            catch (KeyNotFoundException e)
            {
                FSLogger.Info("KeyNotFoundException : " + e);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            // Reached only after a caught exception, for example a mode value outside the enum.
            info = null;
        }
    }
}
