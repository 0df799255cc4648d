/*
 * A public front for one shared download engine: every FSDownloadManager instance forwards its
 * calls to a single FSDownloadManagerST held in a static field. The constructor creates that
 * engine when the reference count is zero and otherwise calls Start on it. The finalizer
 * decrements the count and, at zero, calls Finish and drops the engine. The static Initialize
 * overloads write paths and limits into FSDownloadManagerST's static settings under the same lock,
 * then call Init on the engine if one exists. FSUrl describes one request, and completion is
 * reported through FSListener.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Common
{
	/// <summary>
	/// FSDownloadManager.
	/// マルチだったシングルトン
	/// </summary>
	public sealed class FSDownloadManager
	{
		public delegate void FSProgressCallback(long totalSize, long currentSize);

		public static readonly global::System.Int32 UNLIMITED = 0;

		/// <summary>
		/// The constructors set only packageName, key, srcUrl and, optionally, maxSize and
		/// callback; magicKey, filename, fullfilename and filesize keep their defaults unless other
		/// code assigns them.
		/// </summary>
		public class FSUrl
		{
			public global::System.String packageName = null;
			public global::System.String key = null;
			public global::System.String magicKey = "";
			public global::System.String filename = "";
			public global::System.String fullfilename = "";
			public global::System.String srcUrl = null;
			public global::System.Int64 filesize = 0;
			public global::System.Boolean checksize = true;
			public FSDownloadManager.FSProgressCallback callback = null;
			public global::System.Int32 maxSize = 0;

			public FSUrl(global::System.String packageName, global::System.String key, String url)
			{
				this.packageName = packageName;
				this.key = key;
				this.srcUrl = url;
			}

			public FSUrl(global::System.String packageName, global::System.String key, String url, FSDownloadManager.FSProgressCallback callback)
			{
				this.packageName = packageName;
				this.key = key;
				this.srcUrl = url;
				if(callback != null) {
					this.callback = callback;
				}
			}
			public FSUrl(global::System.String packageName, global::System.String key, String url, global::System.Int32 maxSize, FSDownloadManager.FSProgressCallback callback = null)
			{
				this.packageName = packageName;
				this.key = key;
				this.srcUrl = url;
				this.maxSize = maxSize;
				if(callback != null) {
					this.callback = callback;
				}
			}
		}
		/// <summary>
		/// Guards singleton, referenceCount and the static settings written by Initialize, so
		/// creation, release and reconfiguration do not interleave.
		/// </summary>
		private static readonly Object singletonLock = new global::System.Object();
		private static FSDownloadManagerST singleton = null;
		private static int referenceCount = 0;

		/// <summary>
		/// The first instance creates the engine, and later ones restart the existing engine. For
		/// example, with a count of 2, a third instance calls Start and raises the count to 3.
		/// </summary>
		public FSDownloadManager()
		{
			lock(singletonLock) {
				if(referenceCount == 0) {
					singleton = new FSDownloadManagerST();
				} else {
					singleton.Start();
				}
				referenceCount++;
			}
		}

		/// <summary>
		/// This runs when the garbage collector finalizes an instance, so the count drops at
		/// collection time and not when the caller stops using the object. When the count reaches
		/// zero, the engine is finished and released, and the next constructor builds a fresh one.
		/// </summary>
		~FSDownloadManager()
		{
			lock(singletonLock) {
				referenceCount--;
				if(referenceCount == 0) {
					Finish();
					singleton = null;
				}
			}
		}
		/// <summary>
		/// Defaults to 50 downloads, 10 MB in total and 360 KB per file, with the update check
		/// switched on.
		/// </summary>
		public static void Initialize(
			String indexPath,
			String downloadPath,
			Int32 downloadableMax = 50,
			Int32 maxSize = 10 * 1024 * 1024 /* 10Mb */,
			Int32 maxFileSize = 360 * 1024 /* 360Kb */)
		{
			Initialize(indexPath, downloadPath, true, downloadableMax, maxSize, maxFileSize);
		}
		public static void Initialize(
			String indexPath,
			String downloadPath,
			Boolean updateCheck,
			Int32 downloadableMax = 50,
			Int32 maxSize = 10 * 1024 * 1024 /* 10Mb */,
			Int32 maxFileSize = 360 * 1024 /* 360Kb */)
		{
			lock(singletonLock) {
				FSLogger.Debug(string.Format("maxSize:{0}, maxFileSize : {1}", maxSize, maxFileSize));

				// A null or empty path leaves the current INDEX_PATH or IMAGE_PATH unchanged,
				// which the two-argument overload relies on.
				if(String.IsNullOrEmpty(indexPath) == false) {
					FSDownloadManagerST.INDEX_PATH = indexPath;
				}

				if(String.IsNullOrEmpty(downloadPath) == false) {
					FSDownloadManagerST.IMAGE_PATH = downloadPath;
				}

				FSDownloadManagerST.MAX_DOWNLOADABLE = downloadableMax;
				FSDownloadManagerST.MAX_SIZE = maxSize;
				FSDownloadManagerST.MAX_FILE_SIZE = maxFileSize;
				FSDownloadManagerST.UPDATE_CHECK = updateCheck;

				// A live engine picks up the new settings through Init; with no instance alive,
				// they are only stored in the static fields.
				singleton?.Init();
			}
		}

		/// <summary>
		/// 이미지 좀 예쁘게
		/// </summary>
		/// <summary>
		/// Sets only the cache cap and the largest file (poster) size; the paths stay as they are.
		/// </summary>
		public static void Initialize(Int32 maxCacheSize, Int32 ooobePosterSize)
		{
			Initialize(null, null, true, 50, maxCacheSize, ooobePosterSize);
		}

		public static void EnablePictureEnhance()
		{
			FSDownloadManagerST.USE_ENHANCE = true;
		}

		/// <summary>
		/// 이미지 예쁘게 하는 거 끄기
		/// </summary>
		public static void DisablePictureEnhance()
		{
			FSDownloadManagerST.USE_ENHANCE = false;
		}

		/// <summary>
		/// Calls the engine's static Finish directly, whatever the reference count is.
		/// </summary>
		public static void Finish()
		{
			FSDownloadManagerST.Finish();
		}

		/// <summary>
		/// Wraps the name in an FSWebFile with a null magic key.
		/// </summary>
		public global::System.String GetPath(global::System.String file, Boolean requestNotify)
		{
			return singleton.GetPath(new FSWebFile(file, null), requestNotify);
		}

		/// <summary>
		/// わざわざdelegate作るの面倒だし、WeakRefとかもわかんないから
		///　一時的にOld interfaceのまま置いておく.
		/// </summary>
		[Obsolete("use FSDownloadManager(url, FSListener) instead")]
		public Boolean RequestDownloadImage(FSDownloadManager.FSUrl url, IFSDownloadManagerListener listener, string autofilename = null)
		{
			// Wraps the old-style interface in an FSListener, which maps each result to a success
			// flag.
			FSListener fsListener = new FSListener(listener);
			return singleton.RequestDownloadImage(url, fsListener, autofilename);
		}

		public Boolean RequestDownloadImage(FSDownloadManager.FSUrl url, FSListener listener = null, string autofilename = null)
		{
			return singleton.RequestDownloadImage(url, listener, autofilename);
		}

		public Boolean Cancel(String magickey)
		{
			return singleton.Cancel(magickey);
		}

		internal static void SetEssentialStorageSpace(List<String> listFolders)
		{
			FSDownloadManagerST.SetEssentialStorageSpace(listFolders);
		}

		internal String GetPath(FSWebFile file, Boolean requestNotify)
		{
			return singleton.GetPath(file, requestNotify);
		}

		internal void RemoveImage(String srcUrl)
		{
			singleton.RemoveImage(srcUrl);
		}

		public void SubscribeHandler(IFSGlobalHandler handler)
		{
			singleton.SubscribeHandler(handler);
		}

		public void UnsubscribeHandler(IFSGlobalHandler handler)
		{
			singleton.UnsubscribeHandler(handler);
		}
	}
}
