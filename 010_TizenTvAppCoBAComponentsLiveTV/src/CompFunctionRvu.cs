/*
 * Launches a LiveTV function through LaunchHelper.LaunchRvu by mapping it to a key name. The
 * source, HDMI port and MBR index are not used.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{    
    public class CompFunctionRvu : CompFunctionBase
    {
        public const string CLASS_ID = "s/livetv.func.rvu";

        public CompFunctionRvu(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompFunctionRvu()
        {
            FSLogger.Debug("CompFunctionRvu Destructor " + this.ID);
        }

        protected override void LaunchFunction(ParamSource source, int hdmiPort, int mbrIndex, ParamFunction function)
        {
            FSLogger.Debug(string.Format("Launching RVU function >>>>> {0}", function));

            string targetKey;
            // Home, EPG and Recording map to Menu, Guide and DVR. Every other function falls
            // through to an empty key name, which is still sent.
            switch (function)
            {
                case ParamFunction.Home:
                    targetKey = "Menu";
                    break;
                case ParamFunction.EPG:
                    targetKey = "Guide";
                    break;
                case ParamFunction.Recording:
                    targetKey = "DVR";
                    break;
                default:
                    targetKey = "";
                    break;
            }

            // The request is always sent, with "key" as the first argument and the mapped name as
            // the second.
            LaunchHelper.LaunchRvu("key", targetKey);
        }

        /// <summary>
        /// Creates this component for the given instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFunctionRvu(parent, instanceId);
        }
    }
}
