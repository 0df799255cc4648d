using System;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;
using Tizen.TV.Security;
using NativeDRMManager = Interop.DRMManagerAPI;

namespace Tizen.TV.Multimedia
{
	/// <summary>
	/// The ClearKey variant overrides only Type and InstallClearKey. Session handling comes from
	/// DRMManager.
	/// </summary>
	internal sealed class ClearKeyManager : DRMManager
	{
		/// <summary>
		/// Gets DRMType of the ClearKeyManager.
		/// </summary>
		public override DRMType Type => DRMType.ClearKey;

		/// <summary>
		/// ctor for drm management for ClearKey DRM
		/// </summary>
		/// <feature>http://tizen.org/feature/multimedia.drm.only_for_widevine_eme</feature>
		internal ClearKeyManager()
		{

		}

		/// <summary>
		/// Initialize the resource of DRMManager.
		/// </summary>
		/// <param name="appId">application id</param>
		/// <exception cref="ArgumentNullException">Thrown when the applicatin id is null.</exception>
		/// <exception cref="InvalidOperationException">Thrown when the method failed due to an internal error.</exception>
		public override void Init(string appId = null)
		{
			base.Init(appId);
		}

		/// <summary>
		/// Install ClearKey. After installing clearKey, Open() shall be called. App shall call Finalize() before Initialize().
		/// </summary>
		/// <exception cref="ArgumentNullException">Thrown when the clearKey object is null.</exception>
		public override void InstallClearKey(string clearKey)
		{
			if (clearKey == null)
				throw new ArgumentNullException("need to pass valid clearKey string");

			// The key is copied to an unmanaged ANSI string. param2 carries clearKey.Length, the
			// UTF-16 character count.
			var drmClearKey = new NativeDRMManager.SetDataParam
			{
				param1 = Marshal.StringToHGlobalAnsi(clearKey),
				param2 = new IntPtr(clearKey.Length)
			};
			IntPtr drmClearKeyPtr = Marshal.AllocHGlobal(
				Marshal.SizeOf(drmClearKey));
			Marshal.StructureToPtr(drmClearKey, drmClearKeyPtr, false);
			try
			{
				// This needs the session created by Init. On failure, ThrowIfFailed disposes this
				// manager and then throws InvalidOperationException.
				NativeDRMManager.SetData(DRMSession, "install_eme_key", drmClearKeyPtr).ThrowIfFailed(this, $"InstallEMEKey for {Type} is failed.");
			}
			catch (Exception e)
			{
				throw e;
			}
			finally
			{
				// The struct block is freed whether SetData succeeds or throws.
				Marshal.FreeHGlobal(drmClearKeyPtr);
			}
		}
	}
}
