/*
 * Keeps a list of AppsData as JSON in a file. LoadCache reads it back, and SaveCache queues a
 * worker job on FSLazyThread that serializes the list and writes it, with the dirty flag keeping
 * at most one job pending.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Apps
{
	public class AppsCache
	{
		/// <summary>
		/// Set when a save job is queued and cleared once that job starts, so SaveCache calls made
		/// in between queue no second job.
		/// </summary>
		bool dirty = false;

		/// <summary>
		/// Returns an empty list, never null, when the file is missing, when reading or parsing
		/// throws, or when the JSON holds null.
		/// </summary>
		public List<AppsData> LoadCache(string path)
		{
			FSLogger.Debug("LoadCache : " + path);
			List<AppsData> appsCache = null;
			try {
				bool isExist = FSFile.Exists(path);
				FSLogger.Debug(String.Format("isExist:{0}", isExist));

				if (isExist) {
					using (FSStreamReader sr = new FSStreamReader(path)) {
						string json = sr.ReadToEnd();
						appsCache = JsonConvert.DeserializeObject<List<AppsData>>(json);
					}
				}
			} catch (Exception e) {
				FSLogger.Error("File is not found : " + e.Message);
			} finally {
				if (appsCache == null) {
					FSLogger.Debug("appsCache is null!!!!");
					appsCache = new List<AppsData>();
				}
			}
			return appsCache;
		}

		private void OnSaveOnWorkerThread(string path, List<AppsData> list)
		{
			try {
				dirty = false;
				FSLogger.Debug("OnSaveOnWorkerThread PATH:" + path + ", COUNT:" + list.Count);
				// An empty list writes nothing, so the existing file keeps its old content.
				if (list.Count == 0) {
					return;
				}

				using (var sw = new FSStreamWriter(path)) {
					var json = JsonConvert.SerializeObject(list);
					sw.WriteLine(json);
				}
			} catch (Exception e) {
				FSLogger.Exception(e);
			}
		}

		public void SaveCache(string path, List<AppsData> appsCache, bool update = true)
		{
			FSLogger.Debug("SaveCache");
			try {
				if (dirty == false) {
					dirty = true;
					FSLazyThread.RegisterJob((object o) => {
						OnSaveOnWorkerThread(path, appsCache);
						OnSaveOnWorkerThread(path, appsCache);
					});
				}
			} catch (Exception e) {
				FSLogger.Error(e);
			}
		}
	}
}
