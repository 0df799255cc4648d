/*
 * Resolves the package's root, resource, data and shared-trusted directory paths and holds them in
 * static fields for the whole process. Initialize must run first: it looks up the package root
 * through PackageManager, takes the data paths from the given DirectoryInfo or builds them under
 * the package's apps_rw folder, and creates the data directory if it is absent. Later calls return
 * at once, and reading PATH_DATA or PATH_SHARED_TRUSTED before Initialize throws.
 */
using System;
using System.IO;
using Newtonsoft.Json;
using Tizen.Applications;

namespace Tizen.TV.Service.CoBA.Common
{
	public sealed class DB
	{
		/// INITIALIZE 체크
		private static bool initialized = false;

		[Obsolete]
		public static String PACKAGE_NAME = "Please invoke the Initialize function";
		/// <summary>
		/// Stays null until Initialize runs; unlike PATH_DATA, reading it early does not throw.
		/// </summary>
		public static String PATH_ROOT = null;
		public static String PATH_RES = null;
		private static String _PATH_DATA = null;
		private static String _PATH_SHARED_TRUSTED = null;
		public static String PATH_DATA
		{
			get
			{
				if (_PATH_DATA == null)
				{
					throw new Exception("Please call DB.Initialize  function");
				}
				return _PATH_DATA;
			}
		}
		public static String PATH_SHARED_TRUSTED
		{
			get
			{
				if (_PATH_SHARED_TRUSTED == null)
				{
					throw new Exception("Please call DB.Initialize  function");
				}
				return _PATH_SHARED_TRUSTED;
			}
		}
		public static void Initialize(String packageName, Tizen.Applications.DirectoryInfo info = null)
		{
			if (initialized)
			{
				return;
			}
			// The flag is set before the package lookup, so if GetPackage throws, later calls
			// still return early and the paths stay unset.
			initialized = true;
			PACKAGE_NAME = packageName;
			FSLogger.Debug("!!");
			var package = PackageManager.GetPackage(PACKAGE_NAME);
			PATH_ROOT = package.RootPath + "/";
			PATH_RES = PATH_ROOT + "res/";
			if (info != null)
			{
				_PATH_DATA = info.Data;
				_PATH_SHARED_TRUSTED = info.SharedTrusted;
			}
			else
			{
				_PATH_DATA = "/home/owner/apps_rw/" + packageName + "/data/";
				_PATH_SHARED_TRUSTED = "/home/owner/apps_rw/" + packageName + "/shared/trusted/";
			}
			FSLogger.Debug("Initialize ROOT: " + PATH_ROOT);
			FSLogger.Debug("Initialize DATA: " + PATH_DATA);
			FSLogger.Debug("Initialize SHARED TRUSTED: " + PATH_SHARED_TRUSTED);
			// A failure to create the folder is only logged, so Initialize returns normally even
			// when the data folder is missing.
			try
			{
				global::System.IO.DirectoryInfo d = new global::System.IO.DirectoryInfo(PATH_DATA);
				if (!d.Exists)
				{
					d.Create();
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
		}
	}
}
