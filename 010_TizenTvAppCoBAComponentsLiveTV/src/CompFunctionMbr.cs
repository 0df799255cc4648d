/*
 * Launches a LiveTV function by forwarding it to LaunchHelper as an MBR request, with the function
 * passed by its enum name.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Core.Manager;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{    
    public class CompFunctionMbr : CompFunctionBase
    {
        public const string CLASS_ID = "s/livetv.func.mbr";

        public CompFunctionMbr(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompFunctionMbr()
        {
            FSLogger.Debug("CompFunctionMbr Destructor " + this.ID);
        }

        protected override void LaunchFunction(ParamSource source, int hdmiPort, int mbrIndex, ParamFunction function)
        {
            FSLogger.Debug(string.Format("Launching function >>>>> {0}.{1}.{2}", source, hdmiPort, function));
            // The source, HDMI port and MBR index pass through unchanged. Recording, for example,
            // is sent as the string "Recording".
            LaunchHelper.LaunchMbrRequest(source, hdmiPort, mbrIndex, false, function.ToString());
        }

        /// <summary>
        /// Creates this component for the given instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFunctionMbr(parent, instanceId);
        }
    }
}
