using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Text;
using Tizen;
using Tizen.TV.Security;
using NativeDRMManager = Interop.DRMManagerAPI;

namespace Tizen.TV.Multimedia
{
    /// <summary>
    /// The DRMManager is used to manage the lifecycle of the DRM agent.
    /// </summary>
    /// <since_tizen> 4 </since_tizen>
    public class DRMManager : IDisposable
    {
        /// <summary>
        /// The DRMManager LogTag
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        internal static readonly string LogTag = "DMGR_CS";
        /// <summary>
        /// The privilege result is static, so all instances share it. It starts as NotDecidedYet
        /// and is passed by ref to DoAction, which can update it.
        /// </summary>
        private static ResultOfPrivilegeCheck lastResultOfPfmPrivCheck = ResultOfPrivilegeCheck.NotDecidedYet;
        private static readonly string drmPrivilege = "http://developer.quavilor.com/privilege/drmplay";

        private delegate void DRMOpenErrorCallback(DMGRRet error, string message, IntPtr userData = default(IntPtr));

        /// <summary>
        /// Event is raised when an error occurs while the DRM is opened.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        public event EventHandler<DRMOpenErrorEventArgs> DRMOpenErrorOccurred;

        /// <summary>
        /// The public LicenseRequested event forwards here. OnLicenseRequsted raises it.
        /// </summary>
        private event EventHandler<DRMLicenseRequestEventArgs> LicenseRequestedPriv;

        /// <summary>
        /// Event is raised when a license is requested.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        public event EventHandler<DRMLicenseRequestEventArgs> LicenseRequested
        {
            add
            {
                LicenseRequestedPriv += value;
            }
            remove
            {
                LicenseRequestedPriv -= value;
            }
        }

        private NativeDRMManager.SetDataParam _openParam;
        private IntPtr _drmSession = IntPtr.Zero;
        private string _appId = null;
		/// <summary>
		/// The delegate is kept in a field so it stays reachable while native code holds the
		/// function pointer made from it in Open. A collected delegate would leave that pointer
		/// dangling.
		/// </summary>
		private DRMOpenErrorCallback _drmOpenErrorCallback;
        private bool disposedValue = false;

        /// <summary>
        /// Internal ctor for the DRM Manager
        /// </summary>
        internal DRMManager()
        {
            // When there are subscribers, the error becomes a DRMOpenErrorOccurred event. When
            // there are none, it goes through ThrowIfFailed, which disposes this manager and
            // throws unless the error is DM_ERROR_NONE.
            _drmOpenErrorCallback = (error, message, userData) => {
                Tizen.Log.Error(LogTag, "drm open error callback is raised. "
                    + "error type : " + error.ToString() + ", error message : " + message);

                // The handler is copied to a local so that an unsubscribe between the null check
                // and the call cannot cause a NullReferenceException.
                var drmEvent = DRMOpenErrorOccurred;
                if (drmEvent != null)
                {
                    drmEvent(this, new DRMOpenErrorEventArgs(Type, message));
                }
                else
                {
                    error.ThrowIfFailed(this, message);
                }
            };
        }

        /// <summary>
        /// Creates an instance of a certain dysfunctional DRM Manager.
        /// </summary>
        /// <param name="type">DRM type</param>
		/// <since_tizen> 4 </since_tizen>
		/// <exception cref="PlatformNotSupportedException">Thrown when the emulator does not allow DRM.</exception>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_modular</feature>
        /// <privilege>http://developer.quavilor.com/privilege/drmplay</privilege>
        public static DRMManager CreateDRMManager(DRMType type)
        {
            // The privilege check runs first, so its outcome comes before anything else. After it,
            // this method always throws and never returns an instance.
            DRMPrivilegeCheck();
            throw new PlatformNotSupportedException("DRM is not supported on emulator, please refer to the API reference");
        }

        /// <summary>
        /// Get the DRM type.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        public virtual DRMType Type { get; }

        /// <summary>
        /// Gets and sets the Url property.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        public virtual string Url { get; set; }

        /// <summary>
        /// Gets the appId of this DRMManager.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
		/// <exception cref="ArgumentNullException">appId is null</exception>
        public string AppId
        {
            get
            {
                return _appId;
            }
            private set
            {
                // Null is rejected here. Init replaces a null appId with a default first, so
                // assigning through Init never throws.
                _appId = value ?? throw new ArgumentNullException(nameof(value));
                Log.Info(LogTag, "Application Id : " + _appId);
            }
        }

        /// <summary>
        /// Gets or sets the appSession of this DRMManager.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        internal virtual string AppSession { get; set; }

        /// <summary>
        /// Gets the internal _drmSession of this DRMManager.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        protected IntPtr DRMSession
        {
            get
            {
                return _drmSession;
            }
            private set
            {
                // A zero handle is treated as a failed session creation. ThrowIfFailed disposes
                // and throws, and _drmSession keeps its previous value.
                if (value.Equals(IntPtr.Zero))
                {
                    DMGRRet.DM_ERROR_INVALID_PARAM.ThrowIfFailed(this, $"To create drm session for {Type} is failed.");
                }
                _drmSession = value;
            }
        }

        /// <summary>
        /// Initialize the resource of DRMManager.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        /// <param name="appId">application id</param>
		/// <exception cref="InvalidOperationException">Thrown when the DRM session could not be created.</exception>
        public virtual void Init(string appId = null)
        {
            appId = appId ?? "csdrmmanager-application";
            AppId = appId;
            // Type is virtual, so the derived class decides which kind of session is created.
            DRMSession = NativeDRMManager.CreateDRMSession(Type, AppId);
        }

        /// <summary>
        /// Open DRM Manager.After opening DRM Manager, apps shall call InstallLicense(), InstallClearKey.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
		/// <exception cref="InvalidOperationException">Thrown when opening the DRM failed.</exception>
        public virtual void Open()
        {
			// The struct is copied into an unmanaged block, and that block is freed as soon as
			// SetData returns. Only the function pointer it carried can stay in use afterwards.
			_openParam = new NativeDRMManager.SetDataParam
			{
				param1 = Marshal.GetFunctionPointerForDelegate(_drmOpenErrorCallback)
			};

			IntPtr openParamPtr = Marshal.AllocHGlobal(
                Marshal.SizeOf(_openParam));
            Marshal.StructureToPtr(_openParam, openParamPtr, false);
            // The error callback is registered before Initialize, so errors raised during
            // initialization have a callback to reach.
            NativeDRMManager.SetData(_drmSession, "error_event_callback", openParamPtr);
            Marshal.FreeHGlobal(openParamPtr);

            NativeDRMManager.SetData(_drmSession, "Initialize", IntPtr.Zero).ThrowIfFailed(this, $"{Type} open is failed.");
        }

        /// <summary>
        /// Attach an additional information to DRMManager.
        /// </summary>
		/// <param name="propertyName">A Property type.</param>
		/// <param name="propertyValue">A property value.</param>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_playready</feature>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_vmx</feature>
		/// <since_tizen> 4 </since_tizen>
        public virtual void AddProperty(string propertyName, object propertyValue)
        {
            Log.Info(LogTag, "AddProperty is used only for Playready/Vermatrix case.");
        }

        /// <summary>
        /// Remove an additional information to DRMManager.
        /// </summary>
        /// <param name="propertyName">A Property type.</param>
		/// <since_tizen> 4 </since_tizen>
        /// <returns>ture if success, otherwise false if no property exits</returns>
		/// <exception cref="ArgumentException">Thrown when property name is temporary property."</exception>
		/// <exception cref="ArgumentException">Thrown when Remove property name is permanet propertye "</exception>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_playready</feature>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_vmx</feature>
        public virtual bool RemoveProperty(string propertyName)
        {
            Log.Info(LogTag, "RemoveProperty is used only for Playready/Vermatrix case.");
            return false;
        }

        /// <summary>
        /// InstallLicense.
        /// After installing license, Open() shall be called.
        /// </summary>
        /// <param name="license">The license path or string depends on DRM type.</param>
		/// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_playready</feature>
        /// <feature>http://tizen.org/feature/multimedia.drm.vu100_mode</feature>
        /// <feature>http://tizen.org/feature/multimedia.drm.vu200_mode</feature>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_vmx</feature>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_modular</feature>
        public virtual void InstallLicense(string license)
        {
            Log.Info(LogTag, "InstallLicense is used only for Playready/WidevineModular case.");
        }

        /// <summary>
        /// Install ClearKey. After installing clearKey, Open() shall be called.
        /// App shall call Finalize() before Initialize().
        /// </summary>
        /// <param name="clearkey">The clear key string.</param>
		/// <since_tizen> 4 </since_tizen>
        /// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_eme</feature>
        public virtual void InstallClearKey(string clearkey)
        {
            Log.Info(LogTag, "InstallClearKey is used only for EME case.");
        }

        /// <summary>
        /// Close DRM Manager.
        /// Apps shall call Finalize(),ReleaseDRMManager() during Deinitialize.
        /// </summary>
		/// <since_tizen> 4 </since_tizen>
        public void Close()
        {
            // Finalize runs before the session is released. If Finalize fails, ThrowIfFailed
            // disposes and throws, and the release is skipped.
            NativeDRMManager.SetData(_drmSession, "Finalize", IntPtr.Zero).ThrowIfFailed(this, $"{Type} close is failed.");
            NativeDRMManager.ReleaseDRMSession(_drmSession).ThrowIfFailed(this, $"{Type} close is failed.");
        }

		/// <since_tizen> 4 </since_tizen>
        internal virtual string GetUID()
        {
            Log.Info(LogTag, "GetUID is used only for Verimatrix case.");
            return string.Empty;
        }

		/// <since_tizen> 4 </since_tizen>
        internal virtual void SetWidevineAppSession()
        {
        }

		/// <since_tizen> 4 </since_tizen>
        internal virtual void SetWidevineDataType()
        {
        }

		/// <since_tizen> 4 </since_tizen>
        internal void OnLicenseRequsted(DRMLicenseRequestEventArgs e)
        {
            LicenseRequestedPriv?.Invoke(this, e);
        }

		/// <since_tizen> 4 </since_tizen>
        internal int GetDRMHandle()
        {
            IntPtr handle = IntPtr.Zero;
            NativeDRMManager.GetData(_drmSession, "drm_handle", out handle);
            // In a 64-bit process, ToInt32 throws OverflowException for a handle outside the int
            // range.
            return handle.ToInt32();
        }

		/// <since_tizen> 4 </since_tizen>
        internal bool WaitForGetrightsCompleteCallback(out int drmHandle, uint len, IntPtr psshdata)
        {
            // Only param2 is set, and it carries the session. The block is freed in finally after
            // the native call returns.
            var sessionParam = new NativeDRMManager.SetDataParam
            {
                param2 = _drmSession
            };

            IntPtr sessionParamPtr = Marshal.AllocHGlobal(
                Marshal.SizeOf(sessionParam));
            try
            {
                Marshal.StructureToPtr(sessionParam, sessionParamPtr, false);
                return NativeDRMManager.WaitForGetrightsCompleteCallback(out drmHandle, len, psshdata, sessionParamPtr);
            }
            finally
            {
                Marshal.FreeHGlobal(sessionParamPtr);
            }
        }

        internal virtual void UpdatePSSHDataCallback(int initType, IntPtr psshData, int length)
        {
            Log.Info(LogTag, "UpdatePSSHDataCallback is used only for Playready case.");
        }

		/// <since_tizen> 4 </since_tizen>
        internal string GetJsonFromProperties(Dictionary<string, object> properties)
        {
            // An empty dictionary gives an empty string, not "{}".
            if (properties.Count == 0)
            {
                return string.Empty;
            }

            var strBuilder = new StringBuilder();
            strBuilder.Append('{');

            // For example, {Mode: "Auto", Retry: 3, On: true} becomes
            // {"Mode":"auto","Retry":3,"On":true}. Keys keep their case and values are lowercased.
            foreach (var property in properties)
            {
                strBuilder.Append('\"');
                strBuilder.Append(property.Key);

                if (property.Value is string)
                {
                    strBuilder.Append("\":\"");
                }
                else
                {
                    strBuilder.Append("\":");
                }

                // Lowercasing turns bool's "True" or "False" into JSON true or false. A null value
                // throws NullReferenceException here.
                strBuilder.Append(property.Value.ToString().ToLower());

                if (property.Value is string)
                {
                    strBuilder.Append('\"');
                }

                strBuilder.Append(",");
            }

            // remove last comma
            strBuilder.Remove(strBuilder.Length - 1, 1);
            strBuilder.Append('}');

            string jsonStr = strBuilder.ToString();
            Log.Info(LogTag, "properties json string : " + jsonStr);
            return jsonStr;
        }

        internal static void DRMPrivilegeCheck()
        {
            lastResultOfPfmPrivCheck
                .DoAction(ref lastResultOfPfmPrivCheck, drmPrivilege);
        }

        /// <summary>
        /// Finalizer for the Dysfunctional DRMManager.
        /// </summary>
        ~DRMManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose method for the Dysfunctional DRMManager.
        /// </summary>
        public void Dispose()
		{
            Dispose(true);
            // This stops the finalizer from running after an explicit Dispose.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Both paths do the same work. disposedValue makes every call after the first, including
        /// the finalizer and ThrowIfFailed's Dispose, do nothing.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                NativeDRMManager.ReleaseDRMManager();
                Log.Info(LogTag, "DRMManager resource is released.");
                disposedValue = true;
            }
        }
    }

    /// <summary>
    /// Contains extension methods for DMGRRet and utils methods which is used in DRMManager
    /// </summary>
    internal static class DRMErrorCodeExtensions
    {
		/// <since_tizen> 4 </since_tizen>
        internal static void ThrowIfFailed(this DMGRRet err, DRMManager manager, string message)
        {
            // Any error other than DM_ERROR_NONE disposes the manager before throwing, so the
            // native manager is already released when the caller sees the exception.
            if (err != DMGRRet.DM_ERROR_NONE)
            {
                Tizen.Log.Error(DRMManager.LogTag, "Invalid Operation. Error code : " + err.ToString());
                manager.Dispose();
                throw new InvalidOperationException(message);
            }
        }
    }
}
