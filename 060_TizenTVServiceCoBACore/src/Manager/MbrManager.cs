/*
 * Public side of MbrManager: listener registration, lookups in the activity cache, and calls into
 * the MBR API for the last set-top box, activity info, key sending and power sync. Each direct MBR
 * call goes through FSTimeoutCall.Run with a limit of 5000. Timeouts and exceptions do not
 * propagate; they become Undefined, Invalid, null or a log line. Key sends first check that the
 * wanted source is current. If it is not, the request is stored in deferredJob, and OnChange
 * replays it when the playing channel changes.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
	using Tizen.TV.Service.CoBA.Common;
	using Mbr = Tizen.TV.System.Mbr;

	public sealed partial class MbrManager : Singleton<MbrManager>, IConfigStrListener
	{
		private MbrCache cache = null;
		/// <summary>
		/// Holds at most one pending key send. A newer deferred request replaces an older one, and
		/// a send that runs directly clears it.
		/// </summary>
		private DeferredSendKey deferredJob = null;

		/// <summary>
		/// Registering the same handler twice adds two weak entries, so it is notified twice per
		/// event.
		/// </summary>
		public void RegisterEventHandler(IMbrStateChangedListener handler)
		{
			lock (listMbrStateChangedNotify)
			{
				listMbrStateChangedNotify.Add(new global::System.WeakReference<IMbrStateChangedListener>(handler));
				FSLogger.Debug(string.Format("RegisterEventHandler {0} Total : {1}", handler, listMbrStateChangedNotify.Count));
			}
		}

		/// <summary>
		/// Removes every entry for this handler and also prunes entries whose target has been
		/// collected.
		/// </summary>
		public void UnregisterEventHandler(IMbrStateChangedListener handler)
		{
			lock (listMbrStateChangedNotify)
			{
				listMbrStateChangedNotify.RemoveAll(item => item.Get() == handler);
				listMbrStateChangedNotify.RemoveAll(item => item.Get() == null);
				FSLogger.Debug(string.Format("UnregisterEventHandler {0} Total : {1}", handler, listMbrStateChangedNotify.Count));
			}
		}

		/// <summary>
		/// A source counts as available when the cache returns any list for it, even one with no
		/// activities.
		/// </summary>
		public bool IsAvailable(SourceType source)
		{
			if (cache.Get(source) != null)
			{
				FSLogger.Debug("[IsAvailable] " + source + " is available !!!!");
				return true;
			}
			else
			{
				FSLogger.Debug("[IsAvailable] " + source + " is NOT available !!!!");
				return false;
			}
		}

		/// <summary>
		/// Maps the HDMI port number to its SourceType and checks that instead.
		/// </summary>
		public bool IsAvailable(int hdmiPort)
		{
			return IsAvailable(SourceTypeConverter.GetHdmiSourceType(hdmiPort));
		}

		public string GetActivityName(SourceType source)
		{
			return null;
		}

		/// <summary>
		/// Searches the source's cached activities in order and returns the name of the first one
		/// with a matching index. Returns null when the source is not cached or no activity has
		/// that index. GetSupportedKeyMap below uses the same lookup.
		/// </summary>
		public string GetActivityName(SourceType source, int mbrActivityIndex)
		{
			var list = cache.Get(source);
			if (list != null)
			{
				foreach (var item in list)
				{
					if (item.ActivityIndex == mbrActivityIndex)
					{
						return item.ActivityName;
					}
				}
			}
			return null;
		}

		public bool[] GetSupportedKeyMap(SourceType source, int mbrActivityIndex)
		{
			var list = cache.Get(source);
			if (list != null)
			{
				foreach (var item in list)
				{
					if (item.ActivityIndex == mbrActivityIndex)
					{
						return item.SupportedKeyMap;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the first cached optical activity's name, or null when the cache holds none.
		/// </summary>
		public string GetOpticalSourceName()
		{
			var list = cache.Get(SourceType.Optical);
			if (list != null && list.Count > 0)
			{
				FSLogger.Debug("Brand Name: " + list[0].ActivityName);
				return list[0].ActivityName;
			}
			else
			{
				FSLogger.Debug("There is no optical source");
				return null;
			}
		}

		/// <summary>
		/// Returns Undefined on timeout, on a null result or on any exception; otherwise returns
		/// the last STB's videoSource cast to SourceType.
		/// </summary>
		public SourceType GetLastConfiguredSTB()
		{
			Mbr.ActivityInfoUnit infoUnit = null;
			try
			{
				bool result = FSTimeoutCall.Run<object>(o =>
				{
					Mbr.Mbr.GetActivityInfoForLastStb(out infoUnit);
				}, null, 5000, nameof(GetLastConfiguredSTB));

				if (result == false)
				{
					FSLogger.Error("Timeout MBR GetActivityInfoForLastStb");

					return SourceType.Undefined;
				}

				if (infoUnit == null)
				{
					FSLogger.Debug("infoUnit is null");
					return SourceType.Undefined;
				}

			}
			catch (global::System.Exception)
			{
				FSLogger.Debug("FAILED to get MBR Activity Info => source : Last STB");
				return SourceType.Undefined;
			}

			return (SourceType)infoUnit.videoSource;
		}

		/// <summary>
		/// Both outputs are assigned on every path: Undefined and Invalid on timeout or exception,
		/// otherwise the values read inside the lambda.
		/// </summary>
		public void GetLastConfiguredSTBInfo(out SourceType sourceType, out SourceMbrActivityIndex activityIndex)
		{
			try
			{
				var type = SourceType.Undefined;
				var index = SourceMbrActivityIndex.Invalid;
				var result = FSTimeoutCall.Run<object>(o =>
				{
					Mbr.ActivityInfoUnit infoUnit;
					Mbr.Mbr.GetActivityInfoForLastStb(out infoUnit);
					type = (SourceType)infoUnit.videoSource;
					index = (SourceMbrActivityIndex)infoUnit.activityIndex;
				}, null, 5000, nameof(GetLastConfiguredSTBInfo));

				if (result == false)
				{
					FSLogger.Error("Timeout MBR GetActivityInfoForLastStb");

					sourceType = SourceType.Undefined;
					activityIndex = SourceMbrActivityIndex.Invalid;
				}
				else
				{
					sourceType = type;
					activityIndex = index;
				}
			}
			catch (global::System.Exception)
			{
				FSLogger.Debug("FAILED to get MBR Activity Info => source : Last STB");

				sourceType = SourceType.Undefined;
				activityIndex = SourceMbrActivityIndex.Invalid;
			}
		}

		/// <summary>
		/// Returns 0 when SourceManager does not accept the last STB as a valid HDMI source.
		/// </summary>
		public int GetLastConfiguredSTBPort()
		{
			var lastStb = GetLastConfiguredSTB();
			if (SourceManager.GetInstance().IsValidHdmiSource(lastStb))
			{
				return SourceTypeConverter.GetHdmiPortIndex(lastStb);
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// If the source is not current, keyIndex is stored in deferredJob at Param[0] for OnChange
		/// to send later. Otherwise the activity info chooses the target device: the first device
		/// in single-activity mode, the second in any other mode.
		/// </summary>
		public void SendSTBFunctionKey(SourceType source, Mbr.MbrKeyIndex keyIndex)
		{
			if (!CheckCurrentSource(source))
			{
				FSLogger.Error("Source is changing. Set deferred job to wait for source changed.");
				deferredJob = new DeferredSendKey();
				deferredJob.Type = SendKeyType.StbFunction;
				deferredJob.SourceType = source;
				deferredJob.Param[0] = keyIndex;
				return;
			}

			deferredJob = null;

			Mbr.ActivityInfoUnit infoUnit = GetMbrActivityInfoBySourceForStb(source);

			if (infoUnit == null)
			{
				FSLogger.Error("[STB send function key] FAILED to get MbrActivityInfo.");
				return;
			}

			var result = FSTimeoutCall.Run<object>(o =>
			{
				var deviceType = (infoUnit.activityMode == Mbr.MbrActivityMode.ACTIVITY_MODE_SINGLE) ? infoUnit.firstDeviceType : infoUnit.secondDeviceType;
				Mbr.Mbr.SendKeyIndex(keyIndex, deviceType, false);
			}, null, 5000, nameof(SendSTBFunctionKey));

			if (result == false)
			{
				FSLogger.Error("Timeout MBR SendKeyIndex");
				return;
			}
			FSLogger.Error("[STB send function key] Success (" + source + ", " + keyIndex + ")");
		}

		/// <summary>
		/// Defers the same way as SendSTBFunctionKey, with major and minor stored in Param[0] and
		/// Param[1]. The channel is sent to MBR together with the source number.
		/// </summary>
		public void SendSTBChannelKey(SourceType source, int channelMajor, int channelMinor = 0)
		{
			if (!CheckCurrentSource(source))
			{
				FSLogger.Error("Source is changing. set deferred job.");
				deferredJob = new DeferredSendKey();
				deferredJob.Type = SendKeyType.StbChannel;
				deferredJob.SourceType = source;
				deferredJob.Param[0] = channelMajor;
				deferredJob.Param[1] = channelMinor;
				return;
			}

			deferredJob = null;

			var result = FSTimeoutCall.Run<object>(o =>
			{
				Mbr.Mbr.SendChannelNumberWithSourceType(channelMajor, channelMinor, (int)source);
			}, null, 5000, nameof(SendSTBChannelKey));

			if (result == false)
			{
				FSLogger.Error("Timeout MBR SendChannelNumberWithSourceType");
				return;
			}
			FSLogger.Error("[STB send channel key] Success (" + source + ", " + channelMajor + "-" + channelMinor + ")");
		}

		/// <summary>
		/// This is a substring test: the source matches when the current source ID contains the
		/// name from source.ToString(). An empty ID or a failed lookup counts as not current, so
		/// both send methods defer.
		/// </summary>
		public bool CheckCurrentSource(SourceType source)
		{
			string currentSourceId;
			if (SourceManager.GetInstance().GetCurrentSourceID(out currentSourceId))
			{
				FSLogger.Error("Check Source " + source + ", GetCurrentSourceID " + currentSourceId);

				if (!string.IsNullOrEmpty(currentSourceId) && currentSourceId.Contains(source.ToString()))
				{
					return true;
				}
				else
				{
					FSLogger.Info("Need to change source.");
					return false;
				}
			}

			FSLogger.Error("Failed to GetCurrentSourceID");
			return false;
		}

		/// <summary>
		/// Returns null on timeout or exception, so callers must check the result, as
		/// SendSTBFunctionKey does.
		/// </summary>
		public static Mbr.ActivityInfoUnit GetMbrActivityInfoBySourceForStb(SourceType source)
		{
			Mbr.ActivityInfoUnit infoUnit = null;
			try
			{
				bool result = FSTimeoutCall.Run<object>(o =>
				{
					Mbr.Mbr.GetActivityInfoBySourceForStb((int)source, out infoUnit);
				}, null, 5000, nameof(GetMbrActivityInfoBySourceForStb));

				if (result == false)
				{
					FSLogger.Error(string.Format("Timeout MBR GetActivityInfoBySourceForStb => source: {0}", source));

					infoUnit = null;
				}
			}
			catch (global::System.Exception)
			{
				FSLogger.Debug("FAILED to get MBR Activity Info => source :" + source);
			}
			return infoUnit;
		}

		/// <summary>
		/// Unlike the STB lookup above, this calls GetActivityInfoBySource. It returns Invalid on
		/// timeout, on null info or on exception.
		/// </summary>
		public static SourceMbrActivityIndex GetActivityIndexBySource(SourceType source)
		{
			try
			{
				var activityInfoUnit = (Mbr.ActivityInfoUnit)null;

				var result = FSTimeoutCall.Run<object>(o =>
				{
					Mbr.Mbr.GetActivityInfoBySource((int)source, out activityInfoUnit);
				}, null, 5000, nameof(GetActivityIndexBySource));

				if (result == false)
				{
					FSLogger.Error(string.Format("Timeout MBR GetActivityInfoBySource => source: {0}", source));

					return SourceMbrActivityIndex.Invalid;
				}

				if (activityInfoUnit == null)
				{
					FSLogger.Error("activityInfoUnit is null");
					return SourceMbrActivityIndex.Invalid;
				}

				return (SourceMbrActivityIndex)activityInfoUnit.activityIndex;
			}
			catch (global::System.Exception e)
			{
				FSLogger.Error(string.Format("Exception: {0}", e));

				return SourceMbrActivityIndex.Invalid;
			}
		}

		/// <summary>
		/// Sends power sync for the given source number; failures and timeouts are only logged.
		/// </summary>
		public static void Powersync(int sourceType)
		{
			try
			{
				var result = FSTimeoutCall.Run<object>(o =>
				{
					Mbr.Mbr.Powersync(sourceType);
				}, null, 5000, nameof(Powersync));

				if (result == false)
				{
					FSLogger.Error(string.Format("Timeout MBR Powersync => source: {0}", sourceType));
				}
			}
			catch (global::System.Exception)
			{
				FSLogger.Error("FAILED to Powersync => source :" + sourceType);
			}
		}

		/// <summary>
		/// Param holds boxed arguments: an MbrKeyIndex at [0] for StbFunction, or the major and
		/// minor ints at [0] and [1] for StbChannel, matching the casts in OnChange.
		/// </summary>
		private class DeferredSendKey
		{
			public SourceType SourceType;
			public SendKeyType Type = SendKeyType.None;
			public object[] Param = new object[2];
		}

		/// <summary>
		/// None is the default Type, and OnChange's switch sends nothing for it.
		/// </summary>
		private enum SendKeyType
		{
			StbFunction,
			StbChannel,
			None,
		}
	}
}
