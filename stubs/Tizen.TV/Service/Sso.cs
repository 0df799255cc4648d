// Stand-in for Tizen.TV.Service.Sso, the TV's account sign-in service. Sign-in is not rebuilt: the
// account is what the device's data says (<TvRoot>/device/sso/account: first line the login status,
// second line the account's guid, third its login id); without that file nobody is signed in, and an auth code request
// fails.
using System;
using System.IO;
using Tizen.Applications;

namespace Tizen.TV.Service.Sso
{
    public static class Sso
    {
        /// <summary>Called with the user data, the result (0 on success) and the response JSON.</summary>
        public delegate void RequestAuthcodeCallback(IntPtr userData, int result, string responseData);

        private static string[] Account()
        {
            string path = Path.Combine(AppHost.DeviceRoot, "sso", "account");
            return File.Exists(path) ? File.ReadAllLines(path) : new string[0];
        }

        /// <summary>The login status; 0 when nobody is signed in.</summary>
        public static int GetLoginStatus()
        {
            string[] account = Account();
            return account.Length > 0 && int.TryParse(account[0].Trim(), out int status) ? status : 0;
        }

        /// <summary>The signed-in account's login id (third line), or an empty string.</summary>
        public static string GetLoginUid()
        {
            string[] account = Account();
            return account.Length > 2 ? account[2].Trim() : "";
        }

        public struct LoginInfo
        {
            public string LoginId;
            public string Guid;
        }

        /// <summary>The signed-in account; 0 when someone is signed in, -1 (and an empty info) when nobody is.</summary>
        public static int GetLoginInfo(out LoginInfo info)
        {
            info = new LoginInfo { LoginId = GetLoginUid(), Guid = GetGuid() };
            return GetLoginStatus() != 0 ? 0 : -1;
        }

        /// <summary>The signed-in account's guid, or an empty string.</summary>
        public static string GetGuid()
        {
            string[] account = Account();
            return account.Length > 1 ? account[1].Trim() : "";
        }

        /// <summary>
        /// Asks the account server for an auth code. The server is not here, so the callback always gets a
        /// failure (result -1, no code), as the TV's service answers when it cannot issue one.
        /// </summary>
        public static int RequestAuthcode(string clientId, string codeVerifier, RequestAuthcodeCallback callback, IntPtr userData)
        {
            callback?.Invoke(userData, -1, null);
            return -1;
        }
    }
}
