/*
 * Keeps a per-SourceType list of MBR activity entries in memory and mirrors it to a JSON file
 * under DB.PATH_DATA. The constructor starts a thread that does the setup, but only if the MBR
 * service is supported. That thread loads the file, rebuilding the cache if the file is unreadable
 * or empty. It then waits for the service-ready marker and rebuilds from live activity info; if
 * that wait fails, a later Build call does the refresh. The dictionary is guarded by autolock,
 * file access by the static filelock, and public Build calls by buildlock. Every change is written
 * through to the file by Save.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Mbr = Tizen.TV.System.Mbr;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Mbr;
using Newtonsoft.Json;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	internal class MbrCacheEntry
	{
		public int ActivityIndex;
		public string ActivityName;
		/// <summary>
		/// Copied from either the first or the second device's key map, depending on the activity
		/// mode (see m_Build).
		/// </summary>
		public bool[] SupportedKeyMap;
	}

	internal class MbrCache
	{
		/// <summary>
		/// Static, so every instance shares it when reading or writing the same cache file.
		/// </summary>
		private static readonly object filelock = new object();

		public MbrCache()
		{
			// Setup runs off the caller's thread because waiting for service readiness can block.
			// Until setup fills the cache, Get finds nothing.
			Thread thread = new Thread(delegate (object unused) {
				m_Init();
			});
			thread.Start();
		}

		private class MbrCacheFile
		{
			/// <summary>
			/// Wraps the dictionary so the JSON has a single top-level data member.
			/// </summary>
			public Dictionary<SourceType, List<MbrCacheEntry>> data = null;
		}

		private Dictionary<SourceType, List<MbrCacheEntry>> cache = new Dictionary<SourceType, List<MbrCacheEntry>>();

		private readonly object autolock = new object();
		private readonly object buildlock = new object();

		const string MBR_CACHE_FILE = ".mbrCache";
		const string MBR_SERVICE_READY_FILE = "/run/user/5001/mbr_service_ready";

		/// <summary>
		/// Returns the list stored in the cache itself, or null when the source has no entries.
		/// </summary>
		public List<MbrCacheEntry> Get(SourceType source)
		{
			List<MbrCacheEntry> entries = null;
			using (var log = new CheckTime("MbrCache.Get"))
			{
				try
				{
					lock (autolock) {
						if (cache.ContainsKey(source))
						{
							entries = cache[source];
						}
					}
				}
				catch (Exception ex)
				{
					FSLogger.Exception(ex);
				}
			}
			
			return entries;
		}

		/// <summary>
		/// Appends one entry for the source, creating its list on first use. Save then rewrites the
		/// whole file after autolock is released.
		/// </summary>
		public void Update(SourceType source, Mbr.ActivityInfoUnit infoUnit)
		{
			using (var log = new CheckTime("MbrCache.Update"))
			{
				try
				{
					lock (autolock)
					{
						MbrCacheEntry entry = new MbrCacheEntry();
						entry.ActivityIndex = (int) infoUnit.activityIndex;
						entry.ActivityName = infoUnit.activityName;
						entry.SupportedKeyMap = infoUnit.supportedKeyMapForFirst;
						if (infoUnit == null)
						{
							if (cache.ContainsKey(source))
							{
								cache[source].Remove(entry);
							}
							if (cache[source].Count == 0)
							{
								cache.Remove(source);
							}
						}
						else
						{
							if (!cache.ContainsKey(source))
							{
								cache.Add(source, new List<MbrCacheEntry>());
							}
							cache[source].Add(entry);
						}
					}
					Save();
				}
				catch (Exception ex)
				{
					FSLogger.Exception(ex);
				}
			}
			

		}

		private void m_Init()
		{
			FSThread.SetName("FSMbrCache");
			bool isSupportedMbrService = Mbr.Mbr.IsSupported();
			FSLogger.Debug($"Mbr.IsSupported {isSupportedMbrService}");
			// When MBR is unsupported, the cache stays empty and the file is neither read nor
			// written.
			if (!isSupportedMbrService)
			{
				return;
			}

			FSLogger.Debug("Init.Load");
			// Loading before the readiness wait lets Get serve the file's last contents in the
			// meantime.
			sm_Load();

			if (true == ServiceReadyChecker.WaitServiceReady(MBR_SERVICE_READY_FILE))
			{
				FSLogger.Debug("Init.Build");
				m_Build();
			}
			else
            {
				FSLogger.Debug("MBR Service isn't ready. Cache will be updated by MessageServiceReady event later.");
			}
			FSLogger.Debug("Init.Done");
		}

		public void Build()
		{
			lock (buildlock) { 
				m_Build();
			}
		}
		private void m_Build()
		{
			using (var log = new CheckTime("MbrCache.Build"))
			{
				try
				{
					// The cache is built aside and swapped in with one assignment under autolock,
					// so readers see either the old or the new complete cache. A null activity
					// info leaves this empty, and the saved file then holds an empty cache.
					Dictionary<SourceType, List<MbrCacheEntry>> newCache = new Dictionary<SourceType, List<MbrCacheEntry>>();

					ActivityInfo infoUnitList = GetMbrActivityInfo();
					if (infoUnitList != null)
					{
						//key: source, value: infoUnits
						foreach (var infoUnit in infoUnitList.activityInfoUnit)
						{
							if (infoUnit == null)
							{
								FSLogger.Debug("no activity info");
								continue;
							}

							MbrCacheEntry entry = new MbrCacheEntry();

							//ActivityMode(2) + VideoSource(-5) = External Input (MBR)
							SourceType cacheKey = SourceType.Undefined;
							if (infoUnit.videoSource == -5 && infoUnit.activityMode == (MbrActivityMode)2)
							{
								cacheKey = SourceType.External; // External Input (MBR)
							}
							else
							{
								// Any other combination casts the raw videoSource number directly
								// to SourceType.
								cacheKey = (SourceType) infoUnit.videoSource;
							}

							FSLogger.Info($"Add MBR Activity: {cacheKey}");
							FSLogger.Info($"  - {infoUnit.activityName} / {infoUnit.activityIndex} / {infoUnit.activityMode}");
							FSLogger.Info($"  - {infoUnit.firstDeviceType} / {infoUnit.firstBrand}, {infoUnit.secondDeviceType} / {infoUnit.secondBrand}");
							entry.ActivityIndex = (int) infoUnit.activityIndex;
							entry.ActivityName = infoUnit.activityName;
							// Modes 5, 7 and 4 take the second device's key map; every other mode
							// takes the first.
							if (infoUnit.activityMode == (MbrActivityMode)5 || infoUnit.activityMode == (MbrActivityMode)7 ||
								infoUnit.activityMode == (MbrActivityMode)4)
							{
								FSLogger.Info("Use supportedKeyMapForSecond");
								entry.SupportedKeyMap = infoUnit.supportedKeyMapForSecond;
							}
							else
							{
								FSLogger.Info("Use supportedKeyMapForFirst");
								entry.SupportedKeyMap = infoUnit.supportedKeyMapForFirst;
							}

							//Update cache
							if (!newCache.ContainsKey(cacheKey))
							{
								newCache.Add(cacheKey, new List<MbrCacheEntry>());
							}
							// Several activities can share one source key; they are kept in the
							// order reported.
							newCache[cacheKey].Add(entry);

							FSLogger.Error($"Add MBR Activity: {cacheKey}/{infoUnit.activityIndex} - " +
								$"{infoUnit.activityMode} - {entry.ActivityName} => {infoUnit.firstDeviceType}, {infoUnit.secondDeviceType}");

						}
					}

					lock (autolock)
					{
						cache = newCache;
					}
					Save();
				}
				catch (Exception ex)
				{
					FSLogger.Exception(ex);
				}
			}
		}

		private void sm_Load()
		{
			using (var timer = new CheckTime("MbrCache.Load"))
			{
				bool needToBuildCache = false;
				try
				{
					string jsonstr = null;
					lock (filelock)
					{
						using (FSStreamReader reader = new FSStreamReader(DB.PATH_DATA + MBR_CACHE_FILE))
						{
							jsonstr = reader.ReadToEnd();
						}
					}

					MbrCacheFile data = Newtonsoft.Json.JsonConvert.DeserializeObject<MbrCacheFile>(jsonstr);
					// Covers JSON that is literally null, or a wrapper without the data member.
					if (data == null || data.data == null)
					{
						FSLogger.Error($"Invalid cache data. => rebuild cache.");
						needToBuildCache = true;
					}
					else
					{
						foreach (KeyValuePair<SourceType, List<MbrCacheEntry>> kv in data.data)
						{
							FSLogger.Debug($"Loaded Entry : {kv.Key}");
						}
						lock (autolock)
						{
							cache = data.data;
						}
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error($"Can't read mbr cache file. Exception:{ex.Message}");
					needToBuildCache = true;
				}

				if (needToBuildCache)
				{
					// The rebuild runs outside the try; m_Build catches its own errors and saves,
					// which rewrites the unreadable file.
					m_Build();
				}
			}
		}

		public void Save()
		{
			using (var log = new CheckTime("MbrCache.Save"))
			{
				try
				{
					MbrCacheFile cacheFile = new MbrCacheFile();
					lock (autolock)
					{
						cacheFile.data = cache;
					}
					lock (filelock)
					{
						using (FSStreamWriter writer = new FSStreamWriter(DB.PATH_DATA + MBR_CACHE_FILE))
						{
							// The file is overwritten with the whole cache each time; failures are
							// only logged.
							writer.WriteLine(Newtonsoft.Json.JsonConvert.SerializeObject(cacheFile));
						}
					}
				}
				catch (Exception ex)
				{
					FSLogger.Error($"Can't Save mbr cache file. Exception:{ex.Message}");
				}
			}
		}

		private ActivityInfo GetMbrActivityInfo()
		{
			ActivityInfo infoUnit = null;
			try
			{
				// Waits at most 5000 ms. A false result means a timeout, and both a timeout and an
				// exception yield null, which m_Build treats as no activities.
				bool result = FSTimeoutCall.Run<object>(o =>
				{
					Mbr.Mbr.GetActivityInfo(out infoUnit);
				}, null, 5 * 1000);

				if (!result)
				{
					FSLogger.Error($"Timeout MBR GetActivityInfo");
					infoUnit = null;
				}
			}
			catch (Exception)
			{
				FSLogger.Debug("FAILED to get MBR Activity Info");
			}

			return infoUnit;
		}
	}
}
