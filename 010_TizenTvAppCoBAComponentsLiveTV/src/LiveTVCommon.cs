/*
 * Holds package-wide constants for the LiveTV component and maps sources and functions to the
 * label strings used in KPI reporting. The base path is fetched from PackageManagerAgent on first
 * use and cached, and the shared resource path is built from it during class initialization.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.System.Mbr;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
	public static class Globals
	{
		/// Package ID
		public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.livetv";

		/// APPLICATION
		private static string basePath = null;
		/// <summary>
		/// Resolved on first read and cached, though a null result is not kept, so a later read
		/// asks again. Static fields initialize in textual order, so PACKAGE_ID and basePath are
		/// set before SHARED_LIB_PATH calls this getter. Moving SHARED_LIB_PATH above them would
		/// query with a null ID or let basePath's initializer reset the cached path to null.
		/// </summary>
		public static string BASE_PATH
		{
			get
			{
				if (basePath == null)
				{
					basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
					FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
				}

				return basePath;
			}
		}

		/// SHARED RESOURCE
		public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
		public static readonly string RESOURCE_LOGIC_DLL = "ResourceLiveTV.dll";
		public static readonly string TEXT_RESOURCE_DLL = "TextResourceLiveTV.dll";
		public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceLiveTV.resources.dll";
	}

    public static class LiveTVKPI
    {
        /// <summary>
        /// RF and TVPlus have their own labels, the three external inputs share "stb", and RVU or
        /// any other value falls to "other".
        /// </summary>
        public static string ContentType(ParamSource source)
        {
            switch (source)
            {
                case ParamSource.RF: return "tuner";
                case ParamSource.TVPlus: return "tvplus";
                case ParamSource.AV:
                case ParamSource.COMP:
                case ParamSource.HDMI: return "stb";
                default: return "other";
            }
        }

        /// <summary>
        /// Both tuner sources report "tvplus", external inputs report their launcher text for the
        /// port and MBR index, and anything else reports "unknown".
        /// </summary>
        public static string ContentInfo(ParamSource source, int hdmiPort, int mbrIndex)
        {
            switch (source)
            {
                case ParamSource.RF:
                case ParamSource.TVPlus:
                    return "tvplus";
                case ParamSource.AV:
                case ParamSource.COMP:
                case ParamSource.HDMI:
                    return LiveTVUtil.GetLauncherText(source, hdmiPort, mbrIndex);
                default:
                    return "unknown";
            }
        }

        /// <summary>
        /// Unlisted functions fall back to the enum member's name through ToString.
        /// </summary>
        public static string FunctionName(ParamFunction func)
        {
            switch (func)
            {
                case ParamFunction.EPG: return "Guide";
                case ParamFunction.ChannelList: return "Channel List";
                case ParamFunction.SchedManager: return "Schedule Manager";
                case ParamFunction.Recording: return "Recorded";
                case ParamFunction.DataServiceList: return "Data Service List";
                case ParamFunction.MyTVPlus: return "My TVPlus";
                case ParamFunction.Home: return "Home";
                default: return func.ToString();
            }
        }
    }
}
