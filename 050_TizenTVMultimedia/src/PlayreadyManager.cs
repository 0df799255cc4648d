/*
 * Drives a PlayReady DRM session through the native DRM manager by passing named data items to
 * SetData. Init runs the base setup and then registers a challenge callback, which turns native
 * challenge data into a license request event. Properties collected by name are sent as one JSON
 * string when Open runs, before the base opens the session. Licenses and PSSH updates are handed
 * over as a pointer-and-length structure copied into unmanaged memory for the duration of each
 * call.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;

using Tizen.Multimedia;

namespace Tizen.TV.Multimedia
{
    internal sealed class PlayreadyManager : DRMManager
    {
        /// <summary>
        /// Pending properties keyed by name; they are read only when Open serializes them to JSON.
        /// </summary>
        Dictionary<string, object> _properties;

        /// <summary>
        /// The delegate is kept in a field so it stays reachable while native code holds the
        /// function pointer made from it. A local variable could be garbage collected while native
        /// code still calls through that pointer.
        /// </summary>
        ChallengeDataCallback _challengeDataCallback;
        Interop.DRMManagerAPI.SetDataParam _setChallengeDataCallbackParam;

        public override DRMType Type => DRMType.Playready;

        private string _url = null;
        public override string Url
        {
            get
            {
                return _url;
            }
            set
            {
                // Null is rejected before anything is stored or sent to the session.
                _url = value ?? throw new ArgumentNullException(nameof(value));

                // The URL goes to the session as an ANSI string under the set_playready_manifest
                // key, and a failing status throws.
                Interop.DRMManagerAPI.SetData(DRMSession, "set_playready_manifest",
                    Marshal.StringToHGlobalAnsi(_url)).
                        ThrowIfFailed(this, $"Url setting for {Type} is failed.");

                Log.Info(LogTag, "manifest url : " + _url);
            }
        }

        internal PlayreadyManager() : base()
        {
            _properties = new Dictionary<string, object>();
        }

        public override void Init(string appId = null)
        {
            base.Init(appId);

            SetChallengeDataCallback();
        }

        public override void Open()
        {
            string propertyJson = GetJsonFromProperties(_properties);

            // With an empty JSON string nothing is sent, and the session opens with no extra
            // settings.
            if (propertyJson.Length > 0)
            {
                Interop.DRMManagerAPI.SetData(DRMSession, "json_string",
                Marshal.StringToHGlobalAnsi(propertyJson)).ThrowIfFailed(this, $"{Type} open is failed.");
            }
            base.Open();
        }

        public override void AddProperty(string propertyName, object propertyValue)
        {
            // Dictionary.Add throws ArgumentException when the name already exists, so remove the
            // old entry first to replace a value.
            _properties.Add(propertyName, propertyValue);
        }

        public override bool RemoveProperty(string propertyName)
        {
            // Returns false when no property of that name exists.
            return _properties.Remove(propertyName);
        }

        public override void InstallLicense(string license)
        {
            if (license == null)
            {
                throw new ArgumentNullException("need to pass valid license string");
            }

            // param1 points to an ANSI copy of the license, and param2 carries its character count
            // as a pointer-sized value, so a 300-character license gives param2 = 300.
            Interop.DRMManagerAPI.SetDataParam setDataParam = new Interop.DRMManagerAPI.SetDataParam
            {
                param1 = Marshal.StringToHGlobalAnsi(license),
                param2 = new IntPtr(license.Length)
            };

            // The structure is copied into unmanaged memory so that SetData receives a single
            // pointer. The finally block frees this block whether the call succeeds or throws.
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(setDataParam));
            Marshal.StructureToPtr(setDataParam, unmanagedPointer, false);

            try
            {
                Interop.DRMManagerAPI.SetData(DRMSession, "install_license", unmanagedPointer).
                    ThrowIfFailed(this, $"InstallLicense for {Type} is failed.");
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                Marshal.FreeHGlobal(unmanagedPointer);
            }
        }

        internal override void UpdatePSSHDataCallback(int initType, IntPtr psshData, int length)
        {
            Interop.DRMManagerAPI.SetDataParam setDataParam = new Interop.DRMManagerAPI.SetDataParam
            {
                param1 = psshData,
                param2 = new IntPtr(length)
            };

            // The PSSH bytes are copied into managed memory so they can be logged as Base64 if the
            // native call fails.
            byte[] psshDataBytes = new byte[length];
            Marshal.Copy(psshData, psshDataBytes, 0, length);

            string psshDataToString = Convert.ToBase64String(psshDataBytes);

            IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(setDataParam));
            Marshal.StructureToPtr(setDataParam, unmanagedPointer, false);

            try
            {
                Interop.DRMManagerAPI.SetData(DRMSession, "update_pssh_data", unmanagedPointer).
                    ThrowIfFailed(this, $"UpdatePSSHDataCallback for {Type} is failed.");
            }
            catch (Exception e)
            {
                Log.Error(LogTag, "PSSH Data : " + Convert.ToBase64String(psshDataBytes));
                throw e;
            }
            finally
            {
                Marshal.FreeHGlobal(unmanagedPointer);
            }
        }

        /// <summary>
        /// Native signature for challenge delivery: the challenge text, its length and a user data
        /// pointer.
        /// </summary>
        private delegate int ChallengeDataCallback(string challengeData, int length, IntPtr userData = default);

        void SetChallengeDataCallback()
        {
            _challengeDataCallback = (challengeData, length, userData) =>
            {
                Log.Info(LogTag, $"challengeData length : {length}, challengeData : {challengeData}");
                // Only the first length bytes of the ASCII encoding are Base64 encoded. If length
                // is larger than the encoded byte count, Convert throws
                // ArgumentOutOfRangeException.
                string challengeDataToString = Convert.ToBase64String(Encoding.ASCII.GetBytes(challengeData), 0, length);

                // The encoded challenge is raised as a license request event tagged with this
                // manager's DRM type.
                OnLicenseRequsted(new DRMLicenseRequestEventArgs(Type, challengeDataToString));

                return 0;
            };

            _setChallengeDataCallbackParam = new Interop.DRMManagerAPI.SetDataParam
            {
                param1 = Marshal.GetFunctionPointerForDelegate(_challengeDataCallback),
            };

            // The parameter block is freed as soon as SetData returns, while the delegate it
            // points to stays alive through its field.
            IntPtr unmanagedPointer = Marshal.AllocHGlobal(Marshal.SizeOf(_setChallengeDataCallbackParam));
            Marshal.StructureToPtr(_setChallengeDataCallbackParam, unmanagedPointer, false);

            Interop.DRMManagerAPI.SetData(DRMSession, "challenge_data_callback", unmanagedPointer);
            Marshal.FreeHGlobal(unmanagedPointer);
        }
    }
}
