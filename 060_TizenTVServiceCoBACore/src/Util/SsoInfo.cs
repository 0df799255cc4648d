/*
 * Fetches the login uid from the SSO service and returns an empty string whenever the lookup
 * throws.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Core.Util
{
    public sealed class SsoInfo : Singleton<SsoInfo>
    {
        private string userLoginUid = "";


        public string SsoLoginUidInfo()
        {
            string userLoginUid = "";

            // An InvalidOperationException is logged only at debug level, while any other
            // exception is logged as an exception. Both give an empty uid, so callers cannot tell
            // a failure from an empty login.
            try
            {
                userLoginUid = Sso.Sso.GetLoginUid();
            }
            catch (InvalidOperationException e)
            {
                FSLogger.Debug("MESSAGE :" + e);
                userLoginUid = "";
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
                userLoginUid = "";
            }

            FSLogger.Debug("loginUid : " + userLoginUid);

            return userLoginUid;
        }
    }
}
