/*
 * Turns a LiveTV function into an HTTP remote-key request. The selected MVPD config value chooses
 * a base URL, the function appends a key name, and LaunchHelper sends the request for the given
 * HDMI port and MBR index.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{    
    public class CompFunctionHttp : CompFunctionBase
    {
        public const string CLASS_ID = "s/livetv.func.http";

        public CompFunctionHttp(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompFunctionHttp()
        {
            FSLogger.Debug("CompFunctionHttp Destructor " + this.ID);
        }

        protected override void LaunchFunction(ParamSource source, int hdmiPort, int mbrIndex, ParamFunction function)
        {
            FSLogger.Debug(string.Format("Launching function >>>>> {0}.{1}.{2}", source, hdmiPort, function));
            string url = null;
            // Only two MVPD values are recognized. Any other value logs an error and returns
            // before any request is made.
            FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.TVPLUS_SELECTED_MVPD, out string value);
            switch (value)
            {
                case "livetv_dish":
                    url = "http://localhost:4000/api/v1/dish/remotekeycommand/";
                    break;
                case "livetv_directv":
                    url = "http://localhost:4000/api/v1/directv/remotekeycommand/";
                    break;
                default:
                    FSLogger.Error("Unknown Selected MVPD (" + value + ") for HTTP function !!!! " + this.ID);
                    return;
            }

            // The key name is appended to the base URL, so Home gives a URL ending in Menu, EPG
            // one ending in Guide, and Recording one ending in DVR. Any other function is logged
            // and nothing is sent.
            switch (function)
            {
                case ParamFunction.Home:
                    url += "Menu";
                    break;
                case ParamFunction.EPG:
                    url += "Guide";
                    break;
                case ParamFunction.Recording:
                    url += "DVR";
                    break;
                default:
                    FSLogger.Error("Unknown HTTP function !!!! " + this.ID);
                    return;
            }

            LaunchHelper.LaunchHttpRequest(hdmiPort, mbrIndex, url);
        }

        /// <summary>
        /// Creates a component bound to this class ID and the given instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFunctionHttp(parent, instanceId);
        }
    }
}
