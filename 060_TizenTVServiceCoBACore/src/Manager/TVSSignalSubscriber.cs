/*
 * Forwards signals from the TV service to in-process listeners. The constructor creates a single
 * native subscriber, and its callback hands each signal to a parallel task. That task collects
 * live listeners from two weakly held registries: a global list that receives every signal type,
 * and a per-type map. A listener already collected from the global list is not added a second time
 * from the per-type list. Per-type registration asks the native layer to subscribe only when a
 * type gets its first entry.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Broadcast.TVService;
using Tizen.TV.Broadcast.TVService.API.Interface;
using Tizen.TV.Broadcast.TVService.Types;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.TV.Service.CoBA.Core.Manager
{
	public class TVSSignalSubscriber : Singleton<TVSSignalSubscriber>
	{
		ISignalSubscriber tvsSignalSubscriber = null;
		/// <summary>
		/// Weak references keep registration from holding a listener alive. Dead entries are pruned
		/// only when an unregister call finds its handler.
		/// </summary>
		List<WeakReference<ITvsSignalListener>> listTvsSignalNotify = new List<WeakReference<ITvsSignalListener>>();
		/// <summary>
		/// A key exists only while its list is non-empty after an Unsubscribe; the key's presence
		/// decides whether Subscribe calls the native layer.
		/// </summary>
		Dictionary<SignalType, List<WeakReference<ITvsSignalListener>>> tvsSignalNotifier = new Dictionary<SignalType, List<WeakReference<ITvsSignalListener>>>();

		TVSSignalSubscriber()
		{
			CreateSubscriber();
		}
		~TVSSignalSubscriber()
		{
			tvsSignalSubscriber = null;
		}

		private bool CreateSubscriber()
		{
			using (new CheckTime("CreateSignalSubscriber"))
			{
				tvsSignalSubscriber = TVServiceAPI.Instance().CreateSignalSubscriber(OnTvsSignalCallback);
			}
			return tvsSignalSubscriber != null;
		}

		public void RegisterTvsSignalHandler(ITvsSignalListener handler)
		{
			lock (listTvsSignalNotify)
			{
				listTvsSignalNotify.Add(new WeakReference<ITvsSignalListener>(handler));
				FSLogger.Debug(string.Format("RegisterTvsSignalHandler {0} Total : {1}", handler, listTvsSignalNotify.Count));
			}
		}

		public void UnregisterTvsSignalHandler(ITvsSignalListener handler)
		{
			lock (listTvsSignalNotify)
			{
				// If the handler is absent, nothing is removed, including collected entries.
				if (listTvsSignalNotify.Exists(item => item.Get() == handler))
				{
					listTvsSignalNotify.RemoveAll(item => item.Get() == handler);
					listTvsSignalNotify.RemoveAll(item => item.Get() == null);
					FSLogger.Debug(string.Format("UnregisterTvsSignalHandler {0} Total : {1}", handler, listTvsSignalNotify.Count));
				}
			}
		}

		public void Subscribe(SignalType signalType, ITvsSignalListener handler)
		{
			lock (tvsSignalNotifier)
			{
				if (!tvsSignalNotifier.ContainsKey(signalType))
				{
					tvsSignalNotifier.Add(signalType, new List<WeakReference<ITvsSignalListener>>());
					// Removing the key in Unsubscribe never unsubscribes natively, so re-adding a
					// type calls the native Subscribe again.
					tvsSignalSubscriber.Subscribe(signalType);
				}

				tvsSignalNotifier[signalType].Add(new WeakReference<ITvsSignalListener>(handler));
				FSLogger.Debug(string.Format("Subscribe [{0}] {1} Total : {2}", signalType, handler, tvsSignalNotifier[signalType].Count));
			}
		}


		public void Unsubscribe(SignalType signalType, ITvsSignalListener handler)
		{
			lock (tvsSignalNotifier)
			{
				if (tvsSignalNotifier.ContainsKey(signalType) && tvsSignalNotifier[signalType].Exists(item => item.Get() == handler) == true)
				{
					tvsSignalNotifier[signalType].RemoveAll(item => item.Get() == handler);
					tvsSignalNotifier[signalType].RemoveAll(item => item.Get() == null);
					FSLogger.Debug(string.Format("Unsubscribe [{0}] {1} Total : {2}", signalType, handler, tvsSignalNotifier[signalType].Count));

					// Dropping the empty key makes the next Subscribe for this type recreate the
					// list.
					if (tvsSignalNotifier[signalType].Count == 0)
					{
						tvsSignalNotifier.Remove(signalType);
					}
				}
			}
		}

		/// <summary>
		/// This subscribes natively without adding any per-type entry, so signals of this type
		/// reach only global-list listeners.
		/// </summary>
		public void Subscribe(SignalType signalType)
		{
			FSLogger.Debug(string.Format("Subscribe [{0}]", signalType));
			tvsSignalSubscriber.Subscribe(signalType);
		}

		private int OnTvsSignalCallback(SignalType type, Profile profile, ushort screenid, SignalData signaldata, object userdata)
		{
			FSLogger.Error(string.Format("[TVS Signal Received] {0}, {1}, {2}", type, profile, screenid));
			// Notify runs on a parallel task instead of the native callback thread.
			FSParallelThread.Task((o) => { Notify(type); return null; }, null, false, 5 * 1000);
			return 0;
		}

		private void Notify(SignalType type)
		{
			// Listeners are snapshotted under each lock and sent afterwards, so listener code
			// never runs while either lock is held.
			List<ITvsSignalListener> notifyList = new List<ITvsSignalListener>();

			lock (listTvsSignalNotify)
			{
				foreach (var item in listTvsSignalNotify)
				{
					ITvsSignalListener listener;
					item.TryGetTarget(out listener);
					if (listener != null)
					{
						FSLogger.Debug(string.Format("1 Add [{0}]:: {1}", type, listener));
						notifyList.Add(listener);
					}
				}
			}

			lock (tvsSignalNotifier)
			{
				List<WeakReference<ITvsSignalListener>> listeners;
				if (tvsSignalNotifier.TryGetValue(type, out listeners))
				{
					foreach (var item in listeners)
					{
						ITvsSignalListener listener;
						item.TryGetTarget(out listener);
						if (listener != null)
						{
							if (!notifyList.Contains(listener))
							{
								FSLogger.Debug(string.Format("2 Add [{0}]:: {1}", type, listener));
								notifyList.Add(listener);
							}
						}
					}
				}
			}

			foreach (var listener in notifyList)
			{
				// Each listener's OnTvsSignalReceived is posted as its own event through the event
				// manager rather than called here.
				FSEventManager.Send<FSEventManager.Object>((o) => { listener.OnTvsSignalReceived(type); });
			}
		}
	}
}
