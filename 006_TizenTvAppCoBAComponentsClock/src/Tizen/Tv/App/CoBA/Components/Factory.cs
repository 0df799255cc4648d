/*
 * Registers the three clock components with the version manager and then loads the resource
 * assemblies and prepares the clock resources, at most once per factory instance.
 */
using System;
using System.Runtime.Loader;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Tv.App.CoBA.Components.Clock;

namespace Tizen.Tv.App.CoBA.Components
{
	/// <summary>
	/// Clock Factory Class
	/// </summary>
	public sealed class Factory : IComponentFactory
	{
		/// <summary>
		/// Flag CheckDLLLoad
		/// </summary>
		private bool flagLoadResource = false;

		/// <summary>
		/// GetComponents
		/// </summary>
		/// <param name="cvm">reference ComponentVersionManager</param>
		/// <returns>process result</returns>
		public bool GetComponents(ref ComponentVersionManager cvm)
		{
			// A failed Add is only logged; the remaining components are still added, and
			// GetComponents returns true anyway.
			if (!cvm.Add(CompClock.CLASS_ID, new ComponentAgent(new DelegateFork(CompClock.Alloc), 2)))
			{
				FSLogger.Error("Add Clock.CompClock failed");
			}
			if (!cvm.Add(CompClockLayer.CLASS_ID, new ComponentAgent(new DelegateFork(CompClockLayer.Alloc), 2)))
			{
				FSLogger.Error("Add Clock.CompClockLayer failed");
			}
			if (!cvm.Add(CompClockPreview.CLASS_ID, new ComponentAgent(new DelegateFork(CompClockPreview.Alloc), 2)))
			{
				FSLogger.Error("Add Clock.CompClockPreview failed");
			}

			LoadResources();

			return true;
		}

		/// <summary>
		/// Load resources
		/// </summary>
		private void LoadResources()
		{
			// Guards against loading the assemblies again when GetComponents runs more than once
			// on the same instance.
			if (flagLoadResource)
			{
				FSLogger.Debug("Already loaded");
				return;
			}

			try
			{
				FSLogger.Debug("LoadResources");
				// Loading assemblies of dependency dynamically
				string path = Globals.SHARED_LIB_PATH;

				FSLogger.Debug("Load dll path : " + path);
				// The file name is appended without a separator, so SHARED_LIB_PATH must already
				// end with one.
				AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.RESOURCE_LOGIC_DLL);

				FSLogger.Debug("Load dll path : " + path);
				AssemblyLoadContext.Default.LoadFromAssemblyPath(path + Globals.TEXT_RESOURCE_DLL);

				// The flag is set only after both loads succeed, so a failed load is retried on
				// the next call. ResourceClock.Prepare runs only after both assemblies are in
				// place.
				flagLoadResource = true;
				FSLogger.Debug("resource load done");

				LoadResource();
			}
			catch (Exception e)
			{
				FSLogger.Error(e);
			}
		}

		/// <summary>
		/// Loading resource
		/// </summary>
		private void LoadResource()
		{
			try
			{
				// A failure here is logged but does not clear the flag, so Prepare is not retried.
				ResourceClock.Prepare();
			}
			catch (Exception e)
			{
				FSLogger.Error(e);
				return;
			}
		}
	}
}
