/*
 * Wraps the SSO service. One method turns its callback-based auth-code request into a result or an
 * exception. The other reports whether the login status equals the SSO login type.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Tizen.TV.Service.Sso;

namespace Tizen.TV.Service.CoBA.Common
{
    class SsoUtil
    {

        const int TIMEOUT = 30000;
        const int LOGIN_TYPE_SSO = 1;

        /// <summary>
        /// The method has no await and blocks its thread for up to 30 seconds on an event set by
        /// the SSO callback or by cancellation. No signal in time gives TimeoutException, and a
        /// non-zero result or an empty code gives a plain Exception.
        /// </summary>
        public static async Task<string> GetAuthCodeAsync(string clientID, CancellationToken ct)
        {
            string authCode = "";
            ManualResetEvent timeout = new ManualResetEvent(false);
            int res = -1;

            Tizen.TV.Service.Sso.Sso.RequestAuthcodeCallback cb = (userData, result, responseData) =>
            {
                if (FSSystemProperty.IsDevelopMode)
                {
                    FSLogger.Error("cb " + result.ToString() + " " + responseData);
                }
                res = result;
                authCode = responseData;
                timeout.Set();
            };

            ct.ThrowIfCancellationRequested();
            // Cancelling the token wakes the wait early. The ThrowIfCancellationRequested after
            // the wait then turns that wake-up into OperationCanceledException rather than a
            // result check.
            ct.Register(
                () =>
                {
                    timeout.Set();
                },
                false
            );

            Tizen.TV.Service.Sso.Sso.RequestAuthcode(clientID, "", cb, global::System.IntPtr.Zero);
            if (!timeout.WaitOne(TIMEOUT))
            {
                throw new TimeoutException("auth code timeout");
            }
            ct.ThrowIfCancellationRequested();

            if (res != 0 || authCode == "")
            {
                throw new Exception("failed to get auth code");
            }

            return authCode;
        }

        /// <summary>
        /// True only when GetLoginStatus returns exactly LOGIN_TYPE_SSO (1); any other value gives
        /// false.
        /// </summary>
        public static bool IsLogin()
        {
            using (new CheckTime("GetLoginStatus"))
            {
                int LogInSSO = Tizen.TV.Service.Sso.Sso.GetLoginStatus();
                FSLogger.Debug(String.Format("FlagSsoLogin: {0}", LogInSSO));
                if(LogInSSO != LOGIN_TYPE_SSO)
                {
                    return false;
                }

                return true;
            }

        }
    }
}
