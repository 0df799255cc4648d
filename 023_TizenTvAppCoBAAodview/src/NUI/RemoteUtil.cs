/*
 * Records which kind of remote sent the last input, judged by its name. Names starting with
 * "Smart" map to SmartIr and all others map to DumbIr, which is also the value before any input.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class RemoteUtil
    {
        public static RemoteType LastInputRemoteType
        {
            get;
            set;
        } = RemoteType.DumbIr;

        public static void SetLastInputRemoteType(string remoteName)
        {
            if (remoteName.StartsWith("Smart"))
            {
                LastInputRemoteType = RemoteType.SmartIr;
            }
            else
            {
                LastInputRemoteType = RemoteType.DumbIr;
            }

            FSLogger.Debug($"Remote type for {remoteName} is {LastInputRemoteType}");
        }
    }
}
