/*
 * Sets up a Widevine Modular session through the native DRM manager. After the base setup, Init
 * registers two callbacks, one for challenge data and one for session IDs. Each callback is handed
 * to SetData as a structure whose first field is a function pointer. Url and AppSession each store
 * the value and push it to the session as an ANSI string under their own keys. InstallLicense
 * returns at once without touching the session.
 */
using System;
using System.Runtime.InteropServices;

using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    internal sealed class WidevineModularManager : DRMManager
    {
        private string _url = null;
        private string _appSession = null;

        /// <summary>
        /// The delegates are held in fields so they stay reachable while native code may call
        /// through the function pointers made from them.
        /// </summary>
        ChallengeDataCallback _challengeDataCallback;
        SessionIDCallback _sessionIDCallback;
        Interop.DRMManagerAPI.SetDataParam _setChallengeDataCallbackParam;
        Interop.DRMManagerAPI.SetDataParam _setSessionIDCallbackParam;

        public override string Url
        {
            get
            {
                return _url;
            }
            set
            {
                // Null throws before the stored value or the session changes.
                _url = value ?? throw new ArgumentNullException(nameof(value));

                Interop.DRMManagerAPI.SetData(DRMSession, "set_playready_manifest",
                    Marshal.StringToHGlobalAnsi(_url));

                Log.Info(LogTag, "manifest url : " + _url);
            }
        }

        internal override string AppSession
        {
            get
            {
                return _appSession;
            }
            set
            {
                // Null throws before the stored value or the session changes; the value is passed
                // as an ANSI string under widevine_app_session.
                _appSession = value ?? throw new ArgumentNullException(nameof(value));

                Interop.DRMManagerAPI.SetData(DRMSession, "widevine_app_session",
                    Marshal.StringToHGlobalAnsi(_appSession));

                Log.Info(LogTag, "widevine app session : " + _appSession);
            }
        }

        public WidevineModularManager() : base()
        {
        }

        /// <summary>
        /// Native signature that receives a session ID, the key request text and the server URL,
        /// each text with its length.
        /// </summary>
        private delegate int ChallengeDataCallback(
            int sessionId, string keyRequest, int keyRequestLen, string serverUrl, int serverUrlLen, IntPtr userData = default);

        private delegate int SessionIDCallback(int sessionId, int mimeType, IntPtr userData = default);

        public override void Init(string appId = null)
        {
            base.Init(appId);

            SetChallengeDataCallback();
            SetSessionIDCallback();
        }

        public override void InstallLicense(string license)
        {
            return;
        }

        void SetChallengeDataCallback()
        {
            // Accepts every call and returns 0 without using its arguments.
            _challengeDataCallback = (sessionId, keyRequest, keyRequestLen, serverUrl, serverUrlLen, userData) =>
            {
                return 0;
            };

            _setChallengeDataCallbackParam = new Interop.DRMManagerAPI.SetDataParam
            {
                param1 = Marshal.GetFunctionPointerForDelegate(_challengeDataCallback),
            };

            // The structure is copied into unmanaged memory only for the SetData call and freed
            // right after, while the delegate stays alive in its field.
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(_setChallengeDataCallbackParam));
            Marshal.StructureToPtr(_setChallengeDataCallbackParam, unmanagedPointer, false);

            Interop.DRMManagerAPI.SetData(DRMSession, "widevine_challenge_callback", unmanagedPointer);
            Marshal.FreeHGlobal(unmanagedPointer);
        }

        void SetSessionIDCallback()
        {
            // Like the challenge callback, it ignores its arguments and returns 0.
            _sessionIDCallback = (sessionId, mimeType, userData) =>
            {
                return 0;
            };

            _setSessionIDCallbackParam = new Interop.DRMManagerAPI.SetDataParam
            {
                param1 = Marshal.GetFunctionPointerForDelegate(_sessionIDCallback),
            };

            IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(_setSessionIDCallbackParam));
            Marshal.StructureToPtr(_setSessionIDCallbackParam, unmanagedPointer, false);

            Interop.DRMManagerAPI.SetData(DRMSession, "widevine_get_session_id_callback", unmanagedPointer);
            Marshal.FreeHGlobal(unmanagedPointer);
        }
    }
}
