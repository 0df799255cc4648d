/*
 * Keeps an in-memory DataType value backed by a JSON file under DB.PATH_DATA. The constructor
 * loads the file, and each refresh rebuilds the value with the build delegate, writes it back and
 * passes it to the notify delegate. Refreshes run on a background thread. A request that arrives
 * while one is running sets a flag, so any number of such requests produce one more run. Data
 * returns the last value loaded or built.
 */
using System;
using System.Threading;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	//JsonFile을 읽어서 Cache에 저장하고, Cache값을 Json형식으로 Save할 수 있는 클래스
	internal class JsonFileCache<DataType> where DataType : new()
	{
		private string path = null;
		/// <summary>
		/// Stays default(DataType) until a load or build yields a non-null value. A null result
		/// keeps whatever was there before.
		/// </summary>
		private DataType data = default(DataType);

		public delegate DataType BuildFunc();
		private BuildFunc fn_Build = null;

		public delegate void NotifyFunc(DataType data);
		private NotifyFunc fn_Notify = null;

		public JsonFileCache(string fileName, BuildFunc build, NotifyFunc notify)
		{
			path = DB.PATH_DATA + fileName;
			fn_Build = build;
			fn_Notify = notify;
			// Loading happens here, so notify can fire before the constructor returns.
			Load();
		}

		private void Load()
		{
			using (var timer = new CheckTime($"Load [{path}]"))
			{
				try
				{
					string jsonstr = null;
					using (FSStreamReader reader = new FSStreamReader(path))
					{
						jsonstr = reader.ReadToEnd();
					}
					// A missing file or bad JSON lands in the catch, which keeps the current value
					// and sends no notification.
					DataType def = Newtonsoft.Json.JsonConvert.DeserializeObject<DataType>(jsonstr);
					if (def != null)
					{
						data = def;
						fn_Notify?.Invoke(data);
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error($"Can't load CacheFile. {ex.Message}");
					return;
				}
			}
		}

		private void Save()
		{
			using (var timer = new CheckTime($"Save [{path}]"))
			{
				try
				{
					using (FSStreamWriter writer = new FSStreamWriter(path))
					{
						string jsonstr = Newtonsoft.Json.JsonConvert.SerializeObject(Data());
						writer.WriteLine(jsonstr);
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error($"Can't save CacheFile. {ex.Message}");
					return;
				}
			}
		}

		private void Sync()
		{
			using (var timer = new CheckTime($"Sync [{path}]"))
			{
				try
				{
					if (fn_Build == null)
					{
						return;
					}
					// A null result means nothing is saved and nothing is notified.
					DataType def = fn_Build();
					if (def != null)
					{
						data = def;
						// Saving before notifying means the file already holds the new value when
						// listeners run.
						Save();
						fn_Notify?.Invoke(data);
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error($"Can't save CacheFile. {ex.Message}");
					return;
				}
			}
		}

		private object autoLock = new object();
		private Thread cacheUpdateThread = null;
		/// <summary>
		/// Set when a request comes in during a run, so the finishing thread starts one more run.
		/// </summary>
		private bool retryUpdateCache = false;

		private void UpdateCacheFunc()
		{
			//동기함수내에서 timeout이 발생하여 비동기로 처리
			FSThread.SetName("FSJsonCache");
			Sync();

			lock (autoLock)
			{
				// Both the reset and the flag check happen under the lock UpdateCacheAsync takes,
				// so no request is lost: it either sees a running thread and sets the flag, or
				// sees null and starts a thread. For example, three calls during one run set the
				// flag once, and one extra Sync follows.
				cacheUpdateThread = null;
				if (retryUpdateCache)
				{
					FSLogger.Info($"Restart UpdateCacheThread [{path}]");
					retryUpdateCache = false;
					cacheUpdateThread = new Thread(UpdateCacheFunc);
					cacheUpdateThread.IsBackground = true;
					cacheUpdateThread.Start();
				}
			}
		}

		public void UpdateCacheAsync()
		{
			lock (autoLock)
			{
				if (cacheUpdateThread == null)
				{
					FSLogger.Info($"Start UpdateCacheThread [{path}]");
					retryUpdateCache = false;
					cacheUpdateThread = new Thread(UpdateCacheFunc);
					cacheUpdateThread.IsBackground = true;
					cacheUpdateThread.Start();
				}
				else
				{
					FSLogger.Info($"UpdateCacheThread is currently running.");
					retryUpdateCache = true;
				}
			}
		}

		public DataType Data()
		{
			return data;
		}

	}
}
