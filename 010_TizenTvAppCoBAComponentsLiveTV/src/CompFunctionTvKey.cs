/*
 * Launches a LiveTV function by asking the TVKeyManager singleton to open the matching TV key
 * application.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{    
    public class CompFunctionTvKey : CompFunctionBase
    {
        public const string CLASS_ID = "s/livetv.func.tv_key";

        public CompFunctionTvKey(Component parent, string instanceId)
            : base(parent, CLASS_ID, instanceId)
        {
        }

        ~CompFunctionTvKey()
        {
            FSLogger.Debug("CompFunctionTvKey Destructor " + this.ID);
        }

        protected override void LaunchFunction(ParamSource source, int hdmiPort, int mbrIndex, ParamFunction function)
        {
            // The switch reads Param.Function, the value parsed from the instance ID, rather than
            // the function argument, and the other arguments are ignored. Home, EPG and
            // ChannelList map to the Home, Guide and ChannelList TV key apps; anything else only
            // logs an error.
            switch (this.Param.Function)
            {
                case ParamFunction.Home:
                    Singleton<TVKeyManager>.GetInstance().LaunchTVKeyApplication(TVKeyManager.TVKeyApp.Home);
                    break;
                case ParamFunction.EPG:
                    Singleton<TVKeyManager>.GetInstance().LaunchTVKeyApplication(TVKeyManager.TVKeyApp.Guide);
                    break;
                case ParamFunction.ChannelList:
                    Singleton<TVKeyManager>.GetInstance().LaunchTVKeyApplication(TVKeyManager.TVKeyApp.ChannelList);
                    break;
                default:
                    FSLogger.Error("Unknown TVKey function name.");
                    break;
            }
        }

        /// <summary>
        /// Creates this component for the given instance ID.
        /// </summary>
        public static Component Alloc(Component parent, string instanceId)
        {
            return new CompFunctionTvKey(parent, instanceId);
        }
    }
}
