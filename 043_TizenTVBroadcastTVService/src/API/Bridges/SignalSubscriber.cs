using System;
using Tizen.TV.Broadcast.TVService.Core;
using Tizen.TV.Broadcast.TVService.Types;

namespace Tizen.TV.Broadcast.TVService.API.Bridges
{
    internal partial class SignalSubscriber
    {
        /// <summary>
        /// Called by the connection for each signal message: messageid is the signal type and data
        /// the message buffer, which holds the profile, the screen id and the signal's data in this
        /// order. The callback object is told of the signals subscribed for that profile and screen,
        /// with the user data given at Subscribe.
        /// </summary>
        private static unsafe void OnSignalCallback(int messageid, IntPtr data)
        {
            SignalType type = (SignalType)messageid;
            Profile profile = Profile.Main;
            ushort screenId = 0;
            SignalData signalData = new SignalData();

            MarshalHelperProxy helper = new MarshalHelperProxy();
            helper.PushOut(new ValueWrapper(&profile, profile.GetType()));
            helper.PushOut(new ValueWrapper(&screenId, screenId.GetType()));
            helper.PushOut(signalData);
            helper.Load(new MessageBuffer(data));
            helper.Destroy();

            object userData;
            lock (locker)
            {
                if (!UserDataMap.TryGetValue(new SignalKey(type, profile, screenId), out userData))
                {
                    Logger.Debug($"not subscribed: type={type}, profile={profile}, screen={screenId}");
                    return;
                }
            }

            Logger.Debug($"type={type}, profile={profile}, screen={screenId}");
            m_callbackobj?.Invoke(type, profile, screenId, signalData, userData);
        }
    }
}
