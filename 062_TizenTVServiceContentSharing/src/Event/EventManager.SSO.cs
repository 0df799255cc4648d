/*
 * Subscribes to SSO login-state changes when the EventManager's deferred setup runs, and forwards
 * each callback to Notify as the login-state event with result, state, account and icon as
 * parameters.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;
using static Tizen.TV.Service.Sso.Sso;

namespace Tizen.TV.Service.ContentSharing.Event {
    internal partial class EventManager : Singleton<EventManager> {
        /// <summary>
        /// Kept in a field so the delegate passed to SubscribeLoginState stays reachable for as
        /// long as the manager.
        /// </summary>
        SubscribeLoginStateCallback ssoLoginStateCallback;
        private void InitializeSSO()
        {
            ssoLoginStateCallback = new SubscribeLoginStateCallback(SsoLoginStateCallback);
            SsoReady = Tizen.TV.Service.Sso.Sso.SubscribeLoginState(ssoLoginStateCallback, IntPtr.Zero) == 0;

            if (!SsoReady) {
                FSLogger.Error("[CoSS] SubscribeLoginState failed!");
            }
        }

        private void SsoLoginStateCallback(IntPtr userData, int result, LoginState state, string account, string userIcon)
        {
            FSLogger.Error($"[CoSS] SSO Login State Chagned - [{result}|{state}|{account}|{userIcon}]");
            GetInstance().Notify(EVENT_SSO_LOGIN_STATE_CHANGED, result, state, account, userIcon);
        }
    }
}
