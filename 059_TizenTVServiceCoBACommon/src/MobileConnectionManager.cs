/*
 * Routes register, unregister and send requests by connection type to one control object per type,
 * reached through a singleton. The controls for OCF and MSF are created once in the static
 * dictionary and shared by all callers. Any type without an entry makes the public methods return
 * false instead of throwing.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Common
{
    public class MobileConnectionManager : Singleton<MobileConnectionManager>
    {
        /// <summary>
        /// connection connectionType에 따라 instance를 가지고 있는다. Type을 인자로 instance를 찾을 수 있게 구현한다.
        private static readonly Dictionary<MobileConnectionType, MobileConnectionControlBase> dicConnectionControl = new Dictionary<MobileConnectionType, MobileConnectionControlBase>()
        {
            { MobileConnectionType.OCF, new OCFConnectionControl() },
            { MobileConnectionType.MSF, new MSFConnectionControl() }
        };
        private MobileConnectionManager()
        {
        }
        ~MobileConnectionManager()
        {
        }
        /// <summary>
        /// Returns false when the type has no control. Otherwise the result is the control's own
        /// registration result.
        /// </summary>
        public bool RegisterMobileConnectionHandler(IMobileConnectionListner handler, MobileConnectionType type, string channelName, string eventName = null)
        {
            FSLogger.Debug();
            MobileConnectionControlBase taget;
            if (GetConnectionControl(type, out taget))
            {
                return taget.RegisterConnectionHandler(handler, channelName, eventName);
            }

            return false;
        }

        public bool UnregisterMobileConnectionHandler(IMobileConnectionListner handler, MobileConnectionType type, string channelName, string eventName = null)
        {
            FSLogger.Debug();
            MobileConnectionControlBase taget;
            if (GetConnectionControl(type, out taget))
            {
                return taget.UnregisterConnectionHandler(handler, channelName, eventName);
            }

            return false;
        }

        /// <summary>
        /// Logs the failure and returns false when no control exists for the type, so the data is
        /// not sent.
        /// </summary>
        public bool Send(MobileConnectionType connectionType, string sendData, string channelName, string eventName = null)
        {
            FSLogger.Info($"connectionType[{connectionType}], channelName[{channelName}]");

            MobileConnectionControlBase target;
            if (GetConnectionControl(connectionType, out target))
            {
                return target.Send(sendData, channelName, eventName);
            }
            FSLogger.Error($"Failed to get control. {connectionType}. Can't send data");
            return false;
        }

        /// <summary>
        /// Sets control to null first so that every false path leaves the out value null.
        /// ContainsKey separates an unknown type from a failed lookup in the log. The catch keeps
        /// any unexpected lookup exception from reaching the caller.
        /// </summary>
        private bool GetConnectionControl(MobileConnectionType type, out MobileConnectionControlBase control)
        {
            control = null;
            try
            {
                // 잘못된 connectionType을 보냈을 때 Exception이 발생하면 안됨
                if (false == dicConnectionControl.ContainsKey(type))
                {
                    FSLogger.Error($"Invalid MobileConnectionType [{type}]");
                    return false;
                }

                if (false == dicConnectionControl.TryGetValue(type, out MobileConnectionControlBase tmpControl))
                {
                    FSLogger.Error($"Failed to TryGetValue");
                    return false;
                }

                control = tmpControl;
                return true;
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
            return false;
        }
    }
}
