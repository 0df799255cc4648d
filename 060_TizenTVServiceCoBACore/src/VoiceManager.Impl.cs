/*
 * Keeps the platform voice-control client fed with the app's current voice commands, and runs the
 * matching action when one is recognised. A background thread initialises and prepares the client,
 * retrying every five seconds until it succeeds or Finish is called. A request that restarts a
 * short timer is posted when the client reaches Ready, when the language changes, and when callers
 * change the record list. The timer callback turns each record's string ID into display text,
 * builds a de-duplicated foreground command list and hands it to the client on a lazy worker
 * thread. A recognised phrase is matched back to a record by that text, and the record's action
 * sends it to a focus, select, menu or toast helper.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.BPI.Library;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.VoiceControl;

namespace Tizen.TV.Service.CoBA.Core
{
	public sealed partial class VoiceManager : Singleton<VoiceManager>, Tizen.TV.Service.CoBA.BPI.Library.ITimer, Tizen.TV.Service.CoBA.BPI.OnBPIListener
	{
		/// <summary>
		/// One voice command. Sid is both the uniqueness key in listVCRecord and the resource ID
		/// looked up for the spoken text, Data carries the action's argument, and Text is filled in
		/// only when OnTimer builds the command list.
		/// </summary>
		private class VCRecord
		{
			public string Sid = null;
			public VCAction Action = VCAction.None;
			/// <summary>
			/// Data holds a WeakReference&lt;Component&gt; for the Comp* actions, a VoiceMenuType
			/// for FocusedCompSelectMenu, a boxed int for the Layer actions and a string ID for
			/// ToastException; the dispatcher casts it to match the action.
			/// </summary>
			public object Data = null;
			public string Text = null;

			public VCRecord(string sid, VCAction action, object data)
			{
				this.Sid = sid;
				this.Action = action;
				this.Data = data;
			}
		}

		/// <summary>
		/// Rebuilt on every OnTimer run; the queued lazy job reads this field when it runs, so it
		/// sends whichever list was built last.
		/// </summary>
		private Uix.VoiceControl.VoiceCommandList commandList = null;
		/// <summary>
		/// True only while the client state is Ready; the register and unregister calls use it to
		/// decide whether to request an immediate refresh.
		/// </summary>
		private bool flagVCServiceReady = false;

		/// <summary>
		/// VoiceControlClient 초기화
		/// </summary>
		private VoiceManager()
		{
			FSLogger.Debug("Creating VoiceManager");

			// The timer delays and merges command-list rebuilds; this object is its handler, so
			// OnTimer below runs when it fires.
			registerTimer = BPIFactory.GetInstance().GetLibrary().GetTimer(REGISTER_DELAY);
			registerTimer.SetHandler(this);

			BPIFactory.GetInstance().RegisterEvent(this);

			// Client initialisation runs on its own thread because each attempt first blocks on
			// the semaphore.
			new Thread(new ThreadStart(InitializeThread)).Start();
		}

		~VoiceManager()
		{
			registerTimer = null;
			BPIFactory.GetInstance().UnregisterEvent(this);
		}

		private void InitializeThread()
		{
			FSThread.SetName("VoiceManager");

			if (FSSystemProperty.IsTizenLite == true)
			{
				FSLogger.Info("TizenLite isn't support Voice Command.");
				return;
			}

			FSLogger.Debug("Starting VoiceManager Initialize Thread.");

			while (escape == false)
			{
				// sem starts at zero and only Finish releases it, so every attempt, the first
				// included, waits up to 5 s, and Finish cuts that wait short so the loop can exit.
				sem.WaitOne(5000);

				if (escape == true)
				{
					break;
				}

				try
				{
					FSLogger.Debug($"VoiceControlClient.Initialize (Current State = {Uix.VoiceControl.VoiceControlClient.State})");

					// 보이스 명령어 초기화를 호출하여 음성 초기화 준비
					Uix.VoiceControl.VoiceControlClient.Initialize();
					// Handlers are removed before being added, so a retry after a failure
					// leaves a single subscription each.
					Uix.VoiceControl.VoiceControlClient.StateChanged -= new EventHandler<StateChangedEventArgs>(CbVCStateChanged);
					Uix.VoiceControl.VoiceControlClient.ServiceStateChanged -= new EventHandler<ServiceStateChangedEventArgs>(CbVCServiceStateChanged);
					Uix.VoiceControl.VoiceControlClient.RecognitionResult -= new EventHandler<RecognitionResultEventArgs>(CbVCRecognitionResult);
					Uix.VoiceControl.VoiceControlClient.CurrentLanguageChanged -= new EventHandler<CurrentLanguageChangedEventArgs>(CbVCCurrentLanguageChanged);
					Uix.VoiceControl.VoiceControlClient.ErrorOccured -= new EventHandler<ErrorOccuredEventArgs>(CbVCErrorOccured);
					Uix.VoiceControl.VoiceControlClient.StateChanged += new EventHandler<StateChangedEventArgs>(CbVCStateChanged);
					Uix.VoiceControl.VoiceControlClient.ServiceStateChanged += new EventHandler<ServiceStateChangedEventArgs>(CbVCServiceStateChanged);
					Uix.VoiceControl.VoiceControlClient.RecognitionResult += new EventHandler<RecognitionResultEventArgs>(CbVCRecognitionResult);
					Uix.VoiceControl.VoiceControlClient.CurrentLanguageChanged += new EventHandler<CurrentLanguageChangedEventArgs>(CbVCCurrentLanguageChanged);
					Uix.VoiceControl.VoiceControlClient.ErrorOccured += new EventHandler<ErrorOccuredEventArgs>(CbVCErrorOccured);

					FSLogger.Debug($"VoiceControlClient.Prepare");
					Uix.VoiceControl.VoiceControlClient.Prepare();

					FSLogger.Debug($"Initialize done.");
				}
				catch (Exception)
				{
					FSLogger.Error("FAILED to Initialized VoiceClient. Retry after 5 sec.");
					// Goes back to the 5 s wait before the next try; only success or escape ends
					// the loop.
					continue;
				}
				break;
			}

			FSLogger.Debug("VoiceManager Initialize Thread Terminated");
		}

		private void CbVCServiceStateChanged(object sender, ServiceStateChangedEventArgs e)
		{
			FSLogger.Debug($"VC ServiceState Changed [{e.Current}]");
		}

		private void CbVCErrorOccured(object sender, ErrorOccuredEventArgs e)
		{
			FSLogger.Debug("VC Error Occured:" + e.ErrorValue.ToString());
		}

		private void CbVCStateChanged(object sender, StateChangedEventArgs ev)
		{
			FSLogger.Error($"VC State Changed  [Current {ev.Current}][Previous {ev.Previous}]");

			try
			{
				// Ready is the only state in which commands are set, so it triggers a delayed
				// registration; every other state clears the ready flag.
				switch (ev.Current)
				{
					case (Uix.VoiceControl.State.Ready):
						// 음성명령어를 등록한다.
						flagVCServiceReady = true;
						FSEventManager.Send(OnRegisterVCRecord, new FSEventManager.Object(null), FSEventManager.Priority.High);
						break;

					case (Uix.VoiceControl.State.Unavailable):
						flagVCServiceReady = false;
						break;

					case (Uix.VoiceControl.State.Initialized):
					default:
						flagVCServiceReady = false;
						break;
				}
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
		}

		private void CbVCCurrentLanguageChanged(object sender, CurrentLanguageChangedEventArgs e)
		{
			FSLogger.Debug("VC CurrentLanguage Changed [" + e.CurrentLanguage + "]");

			// A client-side language change re-resolves all texts, because the spoken phrases come
			// from localised resources.
			FSEventManager.Send(OnRegisterVCRecord, new FSEventManager.Object(null), FSEventManager.Priority.High);
		}

		void Tizen.TV.Service.CoBA.BPI.OnBPIListener.OnBPIEvent(BPIEvent e)
		{
			FSLogger.Debug($"BPIEvent {e}");
			switch (e)
			{
				case BPIEvent.LanguageChanged:
					FSLogger.Error($"Register VCRecords because of {e}");
					// Called directly rather than posted; it restarts the register timer so the
					// texts are rebuilt in the new language.
					OnRegisterVCRecord(null);
					break;

				case BPIEvent.LanguageChanging:
					FSLogger.Error($"Clear VCRecords because of {e}");

					// Stops any pending rebuild so a list built from old-language texts is not
					// sent during the switch, then drops the current foreground list.
					registerTimer?.Stop(true);
					ClearVoiceCommands();
					break;
			}
		}

		private void ClearVoiceCommands()
		{
			try
			{
				// The list is cleared only in Ready; in any other state the call returns and the
				// client keeps its list.
				if (Uix.VoiceControl.VoiceControlClient.State != Uix.VoiceControl.State.Ready)
				{
					FSLogger.Debug($"VoiceControlClient.State is NOT ready. {VoiceControlClient.State}");
					return;
				}

				FSLogger.Info("Unset Voice Command List.");
				Uix.VoiceControl.VoiceControlClient.UnsetCommandList(CommandType.Foreground);
			}
			catch (Exception e)
			{
				FSLogger.Exception(e);
			}
		}

		bool Tizen.TV.Service.CoBA.BPI.Library.ITimer.OnTimer()
		{
			using (new Common.CheckTime("RegisterVC"))
			{
				// Holds the same lock as the register and unregister calls, so the record list
				// cannot change while it is read and each record's Text is written.
				lock (autoLock)
				{
					try
					{
						if (Uix.VoiceControl.VoiceControlClient.State != Uix.VoiceControl.State.Ready)
						{
							FSLogger.Error($"VoiceControlClient.State is NOT ready. {VoiceControlClient.State}");
							return false;
						}

						commandList = new Uix.VoiceControl.VoiceCommandList();

						List<string> nameList = new List<string>();
						CultureInfo currentCulture = Singleton<Common.VoiceLocale>.GetInstance().CurrentCultureInfo();

						foreach (VCRecord line in listVCRecord)
						{
							// Texts are resolved again on every run so they follow the current
							// language; a missing or empty resource falls back to the raw sid.
							line.Text = ResourceHelper.Text(line.Sid);
							if (line.Text == null || line.Text == "")
							{
								line.Text = line.Sid;
							}

							// Duplicate texts are left out of the command list. Example: if
							// records A and then B both resolve to "Home", "Home" is registered
							// once, and because FindVCRecordText returns the first match, saying
							// it runs A's action.
							if (nameList.Contains(line.Text) == false)
							{
								nameList.Add(line.Text);
								FSLogger.Debug($"[Voice Command] {line.Action} ({line.Data}) => {line.Sid} ({line.Text})");

								Uix.VoiceControl.VoiceCommand cmd = new Uix.VoiceControl.VoiceCommand();
								cmd.Command = line.Text;
								cmd.Type = Uix.VoiceControl.CommandType.Foreground;
								commandList.Add(cmd);
							}
							else
							{
								FSLogger.Error($"[SKIP!!!!!!!!!] {line.Action} ({line.Data}) => The same command[{line.Sid} ({line.Text})] exists.");
							}
						}

						// The client calls run on the lazy worker thread outside this lock. The
						// Ready state is checked again there because it may have changed, and a
						// timeout is logged but not retried.
						FSLazyThread.RegisterJob((obj) =>
						{

							if (Uix.VoiceControl.VoiceControlClient.State != Uix.VoiceControl.State.Ready)
							{
								FSLogger.Error($"VoiceControlClient.State is NOT ready. {VoiceControlClient.State}");
								return;
							}
							try
							{
								Uix.VoiceControl.VoiceControlClient.SetInvocationName("DALDATRA");
								FSLogger.Debug($"VoiceControlClient SetInvocationName Done");

								Uix.VoiceControl.VoiceControlClient.SetCommandList(commandList, Uix.VoiceControl.CommandType.Foreground);
								FSLogger.Debug($"VoiceControlClient SetCommandList Done");
							}
							catch (global::System.TimeoutException e)
							{
								FSLogger.Error($"TimeoutException [{e.Message}] in {VoiceControlClient.State}");
							}
						}, null);
						FSLogger.Debug($"Voice Command has been registered: Count {listVCRecord.Count}");
					}
					catch (Exception ex)
					{
						FSLogger.Error($"SWC should fix this exception !!!!!!!!!!!!");
						FSLogger.Exception(ex);
					}
				}
				return false;
			}
		}

		private void CbVCRecognitionResult(object sender, RecognitionResultEventArgs e)
		{
			FSLogger.Error("VC RecognitionResult [" + e.Result.ResultMessage + "]");

			// A result is acted on only if its text matches a record's Text from the last build;
			// records added since then have no Text yet and are not found.
			if (e.Result.ResultMessage == null)
				return;

			VoiceManager.VCRecord line = FindVCRecordText(e.Result.ResultMessage);

			if (line == null)
			{
				FSLogger.Error("Can't find VoiceCommand " + e.Result.ResultMessage);
				return;
			}

			BPI.BPIBase bpi = BPIFactory.GetInstance();
			// Results are dropped while a message box is visible or moving mode is active.
			if (bpi.IsMessageBoxVisible() || bpi.IsMovingMode())
			{
				FSLogger.Debug($"IsMessageBoxVisible {bpi.IsMessageBoxVisible()}, IsMovingMode {bpi.IsMovingMode()}. Skip this result.");
				return;
			}

			// A cast of Data that does not match the action throws here and is only logged.
			try
			{
				switch (line.Action)
				{
					case VCAction.CompSelect:
						RunCompSelect(line.Data);
						break;
					case VCAction.CompSetFocus:
						RunCompSetFocus(line.Data);
						break;
					case VCAction.CompCustom:
						RunCompCustom(line.Data, line.Sid);
						break;
					case VCAction.FocusedCompShowMenu:
						RunFocusedCompShowMenu();
						break;
					case VCAction.FocusedCompSelectMenu:
						RunFocusedSelectMenu((BPI.MenuItem.VoiceMenuType)line.Data);
						break;
					case VCAction.LayerSetFocus:
						RunLayerSetFocus((int)line.Data);
						break;
					case VCAction.LayerSelect:
						RunLayerSelect((int)line.Data);
						break;
					case VCAction.ToastException:
						RunToastException((string)line.Data);
						break;
					default:
						FSLogger.Error("Unknown Voice Command.");
						break;
				}
			}
			catch (Exception ex)
			{
				FSLogger.Exception(ex);
			}
		}

		/// <summary>
		/// Comp* records keep only a weak reference, so a component that has been collected gives
		/// null here, and so does data of any other type.
		/// </summary>
		private Component GetCompReference(object data)
		{
			if (!(data is global::System.WeakReference<Component>))
			{
				return null;
			}

			Component comp;
			((global::System.WeakReference<Component>)data).TryGetTarget(out comp);

			return comp;
		}

		private void RunCompSelect(object data)
		{
			Component comp = GetCompReference(data);

			if (comp != null)
			{
				FSLogger.Debug($"{comp.ID} => Select");
				// The selection goes to the component's current element, and then focus moves to
				// its node.
				comp.OnSelected(comp.CurrentElement);
				BPIFactory.GetInstance().SetFocus(comp.Node);
			}
			else
			{
				FSLogger.Error("Can't get component reference.");
			}
		}

		private void RunCompSetFocus(object data)
		{
			Component comp = GetCompReference(data);
			if (comp != null)
			{
				FSLogger.Debug($"{comp.ID} => SetFocus");
				BPIFactory.GetInstance().SetFocus(comp.Node);
			}
			else
			{
				FSLogger.Error("Can't get component reference.");
			}
		}

		private void RunFocusedCompShowMenu()
		{
			Component comp = BPIFactory.GetInstance().FocusedEntity() as Component;

			if (comp == null)
			{
				FSLogger.Error($"Can't find BPI.FocusedEntity.");
				return;
			}

			// The menu opens only when the focused component's current element has at least one
			// menu item.
			if (comp.CurrentElement != null && comp.CurrentElement.Menu != null && comp.CurrentElement.Menu.Count > 0)
			{
				FSLogger.Debug($"{comp.ID} has menu. => ShowMenu");
				BPIFactory.GetInstance().ShowMenu();
			}
			else
			{
				FSLogger.Debug($"{comp.ID} doesn't have menu. => Nothing to do");
			}
		}

		private void RunFocusedSelectMenu(BPI.MenuItem.VoiceMenuType type)
		{
			Component comp = BPIFactory.GetInstance().FocusedEntity() as Component;

			if (comp == null)
			{
				FSLogger.Error($"Can't find BPI.FocusedEntity.");
				return;
			}

			if (comp.CurrentElement != null && comp.CurrentElement.Menu != null)
			{
				// Only the first item with the requested voice type is selected.
				foreach (BPI.MenuItem item in comp.CurrentElement.Menu)
				{
					if (item.VoiceType == type)
					{
						FSLogger.Debug($"{comp.ID} have voice menu type [{type}]. => SelectMenu");
						item.OnSelected();
						return;
					}
				}
			}

			FSLogger.Debug($"{comp.ID} doesn't have voice menu type [{type}]. => Nothing to do");
		}

		private void RunCompCustom(object data, string sid)
		{
			Component comp = GetCompReference(data);

			if (comp != null)
			{
				FSLogger.Debug($"{comp.ID} => RunCompCustom with {sid}");
				comp.OnVoiceCommand(sid);
			}
			else
			{
				FSLogger.Error("Can't get component reference.");
			}
		}

		/// <summary>
		/// Returns null when the component or either ancestor is missing; the layer actions count
		/// items two levels below the ancestor it returns.
		/// </summary>
		private Component GrandParent(Component comp)
		{
			if (comp == null || comp.Parent == null || comp.Parent.Parent == null)
			{
				return null;
			}

			return comp.Parent.Parent;
		}

		private void RunLayerSetFocus(int index)
		{
			Component comp = GrandParent(BPIFactory.GetInstance().FocusedEntity() as Component);

			if (comp == null)
			{
				FSLogger.Error($"Can't find grand parent compoent.");
				return;
			}

			// index is 1-based and counts visible items, child by child, across the visible
			// children. Example: with two visible children holding three visible items each, index
			// 4 focuses the first item of the second child, and LAST_INDEX is never reached, so
			// the fallback below focuses the sixth.
			int count = 0;
			Component lastItem = null;

			foreach (Component c in comp.ChildAll())
			{
				if (c.Visible == false)
					continue;

				foreach (Component item in c.ChildAll())
				{
					if (item.Visible == false)
						continue;

					count++;
					lastItem = item;

					if (count == index)
					{
						FSLogger.Debug($"Found {index}th component [{item.ID}] => SetFocus");
						BPIFactory.GetInstance().SetFocus(item.Node);
						return;
					}
				}
			}

			// LAST_INDEX stands for the last item: when the count never reaches it, the last
			// visible item seen gets focus.
			if (index == LAST_INDEX && lastItem != null)
			{
				FSLogger.Debug("Found last component [" + lastItem.ID + "] => SetFocus");
				BPIFactory.GetInstance().SetFocus(lastItem.Node);
			}
			else
				FSLogger.Debug($"Can't find {index}th component.");
		}

		private void RunLayerSelect(int index)
		{
			Component comp = GrandParent(BPIFactory.GetInstance().FocusedEntity() as Component);

			if (comp == null)
			{
				FSLogger.Error($"Can't find grand parent compoent.");
				return;
			}

			int count = 0;
			Component lastItem = null;
			BPIBase bpi = BPIFactory.GetInstance();

			foreach (Component c in comp.ChildAll())
			{
				if (c.Visible == false)
					continue;

				foreach (Component item in c.ChildAll())
				{
					if (item.Visible == false)
						continue;

					// Unlike RunLayerSetFocus, this counts only items that are on screen and has
					// no last-item fallback, so LAST_INDEX selects nothing unless that many items
					// are on screen.
					if (bpi.IsOnScreen(item.Node) == true)
					{
						FSLogger.Debug(item.CurrentElement.UIJson ?? "");
						count++;
						lastItem = item;

						if (count == index)
						{
							FSLogger.Debug($"Found {index}th OnScreen component [{item.ID}] => Select");
							item.OnSelected(item.CurrentElement);
							return;
						}
					}
				}
			}
			FSLogger.Debug($"Can't find {index}th component.");
		}

		private void RunToastException(string toastSid)
		{
			// The toast shows the resolved resource text for the stored string ID.
			string msg = ResourceHelper.Text(toastSid);

			BPIFactory.GetInstance().ShowToastPopup(new ToastPopup(msg));
		}

		/// <summary>
		/// Matches on the resolved Text, not the sid; the first record in list order wins.
		/// </summary>
		private VoiceManager.VCRecord FindVCRecordText(string text)
		{
			lock (autoLock)
			{
				VoiceManager.VCRecord ret = null;

				foreach (VoiceManager.VCRecord e in listVCRecord)
				{
					if (e.Text == text)
					{
						ret = e;
						break;
					}
				}

				return ret;
			}
		}

		/// <summary>
		/// The lock is re-entrant, so the unregister calls can use this while they already hold
		/// autoLock.
		/// </summary>
		private VoiceManager.VCRecord FindVCRecordSID(string sid)
		{
			lock (autoLock)
			{
				VoiceManager.VCRecord ret = null;

				foreach (VoiceManager.VCRecord e in listVCRecord)
				{
					if (e.Sid == sid)
					{
						ret = e;
						break;
					}
				}

				return ret;
			}
		}

		private void OnRegisterVCRecord(FSEventManager.Object obj)
		{
			if (FSSystemProperty.IsTizenLite == true)
			{
				FSLogger.Info("TizenLite isn't support Voice Command.");
				return;
			}

			FSLogger.Info($"VCRegister will be start after {REGISTER_DELAY}ms.");

			// Stopping before starting restarts the REGISTER_DELAY countdown, so requests that
			// arrive close together lead to one rebuild after the last of them.
			registerTimer.Stop(true);
			registerTimer.Start("OnRegisterVCRecord");
		}
	}
}
