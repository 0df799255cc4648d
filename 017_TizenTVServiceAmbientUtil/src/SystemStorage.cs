/*
 * Reports free and total bytes of the storage whose root is the owner content folder under
 * TZ_SYS_HOME. Both methods scan the platform storage list and return 0 when no storage matches.
 */
using System;
using System.IO;
using Tizen.System;

namespace Tizen.TV.Service.Ambient.Util
{
	public static class SystemStorage
	{
		/// <summary>
		/// 200 MiB (209,715,200 bytes) is held back from the reported free space.
		/// </summary>
		private static readonly ulong bufferSize = 200 * 1024 *1024;

		public static UInt64 GetSystemAvailableSize()
		{
			ulong totalAvailable = 0;

			string path = Path.GetFullPath(Tizen.System.PlatformConfig.GetEnv("TZ_SYS_HOME") + "/owner/content");
			foreach (Storage storage in Tizen.System.StorageManager.Storages)
			{
				DriveInfo info = new DriveInfo(storage.RootDirectory);
				// Paths are normalized, then compared as exact strings. If several storages match,
				// the last one's value is kept.
				if (Path.GetFullPath(storage.RootDirectory)!=path)
					continue;

				ulong remain = (ulong) info.AvailableFreeSpace;
				Log.Error(DEFINE.COMMON.LOG_TAG, "remain : " + remain);

				// total-avaialble-buffer(200MB)
				if (remain > bufferSize) {
					totalAvailable = remain - bufferSize;
				} else {
					Log.Error(DEFINE.COMMON.LOG_TAG, "avl < 0");
					totalAvailable = 0;
				}
			}
			Log.Error(DEFINE.COMMON.LOG_TAG, "avl " + totalAvailable);
			return totalAvailable;
		}

		public static UInt64 GetSystemTotalSize()
		{
			ulong totalSize = 0;

			string path = Path.GetFullPath(Tizen.System.PlatformConfig.GetEnv("TZ_SYS_HOME") + "/owner/content");
			foreach (Storage storage in Tizen.System.StorageManager.Storages)
			{
				DriveInfo info = new DriveInfo(storage.RootDirectory);
				if (Path.GetFullPath(storage.RootDirectory)!=path)
					continue;

				totalSize = (ulong) info.TotalSize;

				Log.Error(DEFINE.COMMON.LOG_TAG, "total : " + totalSize);
			}
			Log.Error(DEFINE.COMMON.LOG_TAG, "total = " + totalSize);
			return totalSize;
		}
	}
}
