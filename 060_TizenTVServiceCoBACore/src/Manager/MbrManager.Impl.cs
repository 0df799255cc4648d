/*
 * Keeps an MBR activity cache up to date and tells registered listeners when MBR activities
 * change. The constructor builds the cache and starts a thread. If MBR is supported, that thread
 * waits for the service's ready marker and then registers OnMbrStateChanged with the MBR API. Each
 * event arrives as JSON. Some event types rebuild the cache on a new thread, and activity changes
 * are then queued through FSEventManager to NotifyMbrStateChanged, which passes
 * MbrStateChangedEventArgs to the weakly held listeners. A change of the playing channel replays a
 * send-key request that was deferred until its source became current.
 */
namespace Tizen.TV.Service.CoBA.Core.Manager
{
	using global::System.Collections.Generic;
	using Tizen.TV.System.Mbr;
	using Tizen.TV.Service.CoBA.Common;
	using Newtonsoft.Json.Linq;
	using Mbr = Tizen.TV.System.Mbr;

	public sealed partial class MbrManager
	{
		/// <summary>
		/// Holds the delegate given to RegisterEventCallback so the finalizer can pass the same
		/// instance to UnregisterEventCallback. It stays null when MBR is unsupported, the wait
		/// times out or registration throws.
		/// </summary>
		private Mbr.MBREventCallBack cbMbrStateChanged = null;
		/// <summary>
		/// Listeners are held weakly, so registering does not keep them alive; the list itself is
		/// the lock for every read and change.
		/// </summary>
		private List<global::System.WeakReference<IMbrStateChangedListener>> listMbrStateChangedNotify = new List<global::System.WeakReference<IMbrStateChangedListener>>();

		/// <summary>
		/// Runs on its own thread because the readiness wait can block for a long time. An early
		/// return leaves the callback unregistered.
		/// </summary>
		private void OnCallback()
		{
			FSThread.SetName("FSMbrMgrCb");
			using (new CheckTime("Mbr.RegisterEventCallback"))
			{
				try
				{
					var isSupported = Mbr.Mbr.IsSupported();
					FSLogger.Debug(string.Format("Mbr.IsSupported {0}", isSupported));

					if (isSupported)
					{
						FSLogger.Debug("Waiting MBR service is ready.");
						if (!ServiceReadyChecker.WaitServiceReady("/run/user/5001/mbr_service_ready", 180000))
						{
							FSLogger.Error("Waiting MBR service - TIME OUT!!!!");
							return;
						}
						FSLogger.Info("MBR service is READY.");

						cbMbrStateChanged = new Mbr.MBREventCallBack(OnMbrStateChanged);
						Mbr.Mbr.RegisterEventCallback(cbMbrStateChanged, global::System.IntPtr.Zero, Mbr.ReceiveType.RECEIVE_TYPE_THREAD);
					}
				}
				catch (global::System.Exception)
				{
					FSLogger.Error("FAILED to register mbr callback.");
					// Cleared so the finalizer does not unregister a callback that was never
					// registered.
					cbMbrStateChanged = null;
				}
			}
		}

		private MbrManager()
		{
			using (new CheckTime("MbrManager:Initialize"))
			{
				try
				{
					// The cache exists before the thread starts, so an event arriving right after
					// registration can already call cache.Build.
					cache = new MbrCache();
					var thread = new global::System.Threading.Thread((unused) => OnCallback());
					thread.Start();
				}
				catch (global::System.Exception e)
				{
					FSLogger.Exception(e);
				}

				// This registration is what routes playing-channel changes to OnChange, which
				// releases deferred send-key jobs.
				FSConfigAdapter.GetInstance().RegisterConfigStrChanged(FSConfigAdapter.StrKey.DTV_PLAYING_CHANNEL, this);
			}
		}

		~MbrManager()
		{
			try
			{
				using (new CheckTime("Mbr.UnregisterEventCallback"))
				{
					if (cbMbrStateChanged != null)
					{
						Mbr.Mbr.UnregisterEventCallback(cbMbrStateChanged, global::System.IntPtr.Zero);
					}
				}

				FSConfigAdapter.GetInstance().UnregisterConfigStrChanged(FSConfigAdapter.StrKey.DTV_PLAYING_CHANNEL, this);
			}
			catch (global::System.Exception e)
			{
				FSLogger.Exception(e);
			}

			FSLogger.Debug("MbrManager has been destroyed.");
		}

		/// <summary>
		/// Runs on the FSEventManager queue, and param is the three-element array built in
		/// OnMbrStateChanged: modify type, new source string, old source string. A null source
		/// string becomes "-1", so a missing source gives SourceType -1 instead of throwing, while
		/// an unparseable one throws FormatException and lands in the catch.
		/// </summary>
		private void NotifyMbrStateChanged(FSEventManager.Object obj)
		{
			try
			{
				var statChangeObj = new MbrStateChangedEventArgs();
				var modifyType = (ActivityModifyType)((object[])obj.param)[0];
				var newSource = (string)((object[])obj.param)[1] ?? "-1";
				var oldSource = (string)((object[])obj.param)[2] ?? "-1";

				switch ((ActivityModifyType)((object[])obj.param)[0])
				{
					case ActivityModifyType.MBR_ACTIVITY_ADDED:
						statChangeObj.EventType = MbrStateEvent.ADD;
						statChangeObj.Source = (SourceType)int.Parse(newSource);
						break;
					case ActivityModifyType.MBR_ACTIVITY_DELETED:
						statChangeObj.EventType = MbrStateEvent.DELETE;
						statChangeObj.Source = (SourceType)int.Parse(newSource);
						break;
					case ActivityModifyType.MBR_ACTIVITY_MODIFIED:
						statChangeObj.EventType = MbrStateEvent.MODIFY;
						statChangeObj.Source = (SourceType)int.Parse(newSource);
						statChangeObj.OldSource = (SourceType)int.Parse(oldSource);
						break;
					// Optical events carry no source, so Source and OldSource keep their default
					// values.
					case ActivityModifyType.MBR_OPTICAL_ACTIVITY_ADDED:
						statChangeObj.EventType = MbrStateEvent.OPTICAL_ADD;
						break;
					case ActivityModifyType.MBR_OPTICAL_ACTIVITY_DELETED:
						statChangeObj.EventType = MbrStateEvent.OPTICAL_DELETE;
						break;
				}

				// Live listeners are copied out under the lock and called after it is released, so
				// a listener can register or unregister from inside its callback. Collected
				// targets are skipped.
				var targetList = new List<IMbrStateChangedListener>();
				lock (listMbrStateChangedNotify)
				{
					foreach (var item in listMbrStateChangedNotify)
					{
						item.TryGetTarget(out IMbrStateChangedListener listener);
						if (listener != null)
						{
							targetList.Add(listener);
						}
					}
				}

				using (new CheckTime(string.Format("Notifying MbrStateChanged Event [{0}, {1}, {2}]", statChangeObj.EventType, statChangeObj.Source, statChangeObj.OldSource)))
				{
					foreach (var listener in targetList)
					{
						listener.OnMbrStateChanged(statChangeObj);
					}
				}
			}
			catch (global::System.Exception e)
			{
				// FormatException and OverflowException are what int.Parse throws on a malformed
				// or out-of-range source string, so they are logged as bad event data rather than
				// as a general exception.
				if ((e is global::System.ArgumentNullException) || (e is global::System.FormatException) || (e is global::System.OverflowException))
				{
					FSLogger.Error("MBR Event Data Format Error !!!! " + e.Message);
				}
				else
				{
					FSLogger.Exception(e);
				}
			}
		}

		/// <summary>
		/// The MBR API calls this on its own thread with a JSON string, and null or empty data is
		/// ignored. A missing EventType makes ToString throw, which is logged as a format error,
		/// while a missing ModifyType falls back to -1.
		/// </summary>
		private void OnMbrStateChanged(global::System.IntPtr pThis, string eventData)
		{
			FSLogger.Info("Mbr event has been received from MBR API. !!!!");

			if (eventData != null && eventData != "")
			{
				FSLogger.Info("[EventData] " + eventData);
				try
				{
					var jsonEventData = JObject.Parse(eventData);

					var strEventMessage = jsonEventData["EventType"].ToString();
					var eventMessage = (MbrEventMessage)int.Parse(strEventMessage);
					FSLogger.Debug("    [MbrEventMessage] " + eventMessage);

					var strModifyType = jsonEventData["ModifyType"]?.ToString();
					var modifyType = (ActivityModifyType)int.Parse(strModifyType ?? "-1");
					FSLogger.Debug("    [ActivityModifyType] " + modifyType);

					// jsonEventData["SourceType"] => Could be null ?!??
					var source = jsonEventData["SourceType"]?.ToString();
					FSLogger.Debug("    [Source] " + source);

					// jsonEventData["OldSourceType"] => Could be null ?!??
					var oldSource = jsonEventData["OldSourceType"]?.ToString();
					FSLogger.Debug("    [oldSource (Modfied only)] " + oldSource);

					// Check EventType
					var doNotifyManual = false;
					// Only these five messages are acted on; any other message type is logged and
					// dropped.
					switch (eventMessage)
					{
						case MbrEventMessage.EVENT_MESSAGE_MBR_ACTIVITY_CHANGED:    // 0x1001
						case MbrEventMessage.EVENT_MESSAGE_CEC_SET_PP_ERROR:        // 0x1003
						case MbrEventMessage.EVENT_MESSAGE_MBR_ACTIVITY_INFO:       // 0x1004
						case MbrEventMessage.EVENT_MESSAGE_MBR_DB_BRAND:            // 0x1008
						case MbrEventMessage.EVENT_MESSAGE_ACTIVITY_SELECTION_FAIL: // 0x1009
							doNotifyManual = true;
							break;
					}

					if (doNotifyManual == true)
					{
						// A fresh thread lets the MBR callback return at once. The cache is
						// rebuilt before the notification is queued, so listeners that query
						// IsAvailable or activity names see the new state. The other four messages
						// only refresh the cache.
						var thread = new global::System.Threading.Thread(() =>
						{
							FSThread.SetName("FSMbrStChg");
							cache.Build();

							if (eventMessage == MbrEventMessage.EVENT_MESSAGE_MBR_ACTIVITY_CHANGED)
							{
								var p = new FSEventManager.Object(null, modifyType, source, oldSource);
								FSEventManager.Send(NotifyMbrStateChanged, p, FSEventManager.Priority.HIGH);
							}
						});
						thread.Start();
					}
				}
				catch (global::System.Exception e)
				{
					FSLogger.Error("MBR Event Data Format Error !!!! " + e.Message);
				}
			}
		}

		/// <summary>
		/// Replays the single pending send-key job once the playing channel changes and the current
		/// source matches the job's source; if it still does not match, the job waits for the next
		/// change. The Param casts unbox exactly the types that the send methods stored.
		/// </summary>
		void IConfigStrListener.OnChange(FSConfigAdapter.StrKey key, string changedValue)
		{
			FSLogger.Debug(string.Format("[Key changed] {0}", key));
			if (key == FSConfigAdapter.StrKey.DTV_PLAYING_CHANNEL && deferredJob != null)
			{
				if (CheckCurrentSource(deferredJob.SourceType))
				{
					FSLogger.Info("Send deferred send key action.");

					switch (deferredJob.Type)
					{
						case SendKeyType.StbFunction:
							SendSTBFunctionKey(deferredJob.SourceType, (Mbr.MbrKeyIndex)deferredJob.Param[0]);
							break;
						case SendKeyType.StbChannel:
							SendSTBChannelKey(deferredJob.SourceType, (int)deferredJob.Param[0], (int)deferredJob.Param[1]);
							break;
					}
					deferredJob = null;
				}
			}
		}
	}
}
