/*
 * Holds the apps package id, its install path and the file names of the resource libraries used by
 * the package.
 */
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
	public static class Globals
	{
		public static readonly string PACKAGE_ID = "com.quavilor.tv.coba.apps";
		private static string basePath = null;
		/// <summary>
		/// Resolved from the package manager on first read and kept afterwards. The SHARED_LIB_PATH
		/// initializer triggers this read during static initialization, which works because
		/// PACKAGE_ID and basePath are declared before it.
		/// </summary>
		public static string BASE_PATH
		{
			get
			{
				if (basePath == null)
				{
					basePath = PackageManagerAgent.GetInstance().Path(PACKAGE_ID);
					FSLogger.Debug("[" + PACKAGE_ID + "] Base Path : [" + basePath + "]");
				}

				return basePath;
			}
		}
		public static readonly string SHARED_LIB_PATH = BASE_PATH + "/shared/res/";
		public static readonly string RESOURCE_LOGIC_DLL = "ResourceApps.dll";
		public static readonly string TEXT_RESOURCE_DLL = "TextResourceApps.dll";
		public static readonly string TEXT_RESOURCE_LOCAL_DLL = "TextResourceApps.resources.dll";
	}
}
