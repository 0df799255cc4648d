/*
 * Holds the shared voice-command state and the public calls that edit it. Callers add or remove
 * records keyed by sid under autoLock. When the client is Ready and applyNow is true, each call
 * posts a high-priority request that restarts the register timer; with applyNow false the change
 * waits for the next rebuild. The register and unregister calls return at once on Tizen Lite, and
 * Finish stops the initialisation thread.
 */
using Tizen.TV.Service.CoBA.Common;
using System.Collections.Generic;

namespace Tizen.TV.Service.CoBA.Core
{
	public sealed partial class VoiceManager : Singleton<VoiceManager>, Tizen.TV.Service.CoBA.BPI.Library.ITimer
	{
		/// <summary>
		/// Delay in milliseconds between the last refresh request and the rebuild of the command
		/// list.
		/// </summary>
		private const int REGISTER_DELAY = 500;  // 0.5 Second
		/// <summary>
		/// Index that the layer actions treat as the last item; RunLayerSetFocus falls back to the
		/// last visible item for it.
		/// </summary>
		private const int LAST_INDEX = 9999;
		private Tizen.TV.Service.CoBA.BPI.Library.CSTimer registerTimer = null;

		/// <summary>
		/// Starts empty so that the initialisation thread's waits time out every 5 s; Finish
		/// releases it once to wake the thread.
		/// </summary>
		private global::System.Threading.Semaphore sem = new global::System.Threading.Semaphore(0, 50);
		/// <summary>
		/// Set once by Finish; the initialisation loop checks it before and after each wait.
		/// </summary>
		private bool escape = false;

		/// <summary>
		/// Default records for the focused component's menu, present from construction; sid stays
		/// unique across the list.
		/// </summary>
		private List<VCRecord> listVCRecord = new List<VCRecord>()
		{
			new VCRecord("UID_OPTIONS", VCAction.FocusedCompShowMenu, null),
			new VCRecord("UID_REMOVE", VCAction.FocusedCompSelectMenu, BPI.MenuItem.VoiceMenuType.Remove),
			new VCRecord("UID_ADD_TO_HOME", VCAction.FocusedCompSelectMenu, BPI.MenuItem.VoiceMenuType.AddHome),
		};

		/// <summary>
		/// Guards listVCRecord and the Text values written into its records.
		/// </summary>
		private readonly object autoLock = new object();

		#region [Public API(RegisterVoiceCommand)]

		/// <summary>
		/// 음성명령어를 등록한다.
		/// </summary>
		/// <param name="sid">명령어의 ID(TextIndex)</param>
		/// <param name="action">명령어의 실행기능</param>
		/// <param name="data">각 명령어의 실행기능에 추가로 필요한 설정값</param>
		/// <param name="applyNow">즉시 등록요청을 할지 여부(false 선택시 다음번 갱신때까지 대기한다)</param>
		public void RegisterVoiceCommand(string sid, VCAction action, object data, bool applyNow = true)
		{
			if (FSSystemProperty.IsTizenLite == true)
				return;

			if (sid == null)
			{
				FSLogger.Debug($"SID is null. Skip this request.");
				return;
			}

			FSLogger.Debug($"Register {sid}, action {action}, applyNow {applyNow}");

			lock (autoLock)
			{
				// A sid already in the list is not replaced, even when the action or data differs.
				if (listVCRecord.Find(x => x.Sid == sid) == null)
				{
					object dataObj = data;

					switch (action)
					{
						case VCAction.CompCustom:
						case VCAction.CompSelect:
						case VCAction.CompSetFocus:
							// Component targets are stored as weak references so a record does not
							// keep its component alive; data must then be a Component or the cast
							// throws.
							dataObj = new global::System.WeakReference<Component>((Component)data);
							break;
					}

					listVCRecord.Add(new VCRecord(sid, action, dataObj));
				}
				else
				{
					FSLogger.Error($"{sid} is already exist.");
				}

			}

			// No refresh is posted before the client is Ready; the Ready state change posts one
			// itself.
			if (flagVCServiceReady && applyNow)
			{
				FSEventManager.Send(OnRegisterVCRecord, new FSEventManager.Object(null), FSEventManager.Priority.High);
			}
		}

		/// <summary>
		/// 음성명령어를 목록으로 등록한다.
		/// </summary>
		/// <param name="list">Component 클래스의 리스트</param>
		/// <param name="action">명령어의 실행기능(List의 모든 Component에 대해 적용된다)</param>
		/// <param name="applyNow">즉시 등록요청을 할지 여부(false 선택시 다음번 갱신때까지 대기한다)</param>
		public void RegisterVoiceCommandList(List<Component> list, VCAction action, bool applyNow = true)
		{
			if (FSSystemProperty.IsTizenLite == true)
				return;

			if (list == null)
			{
				FSLogger.Error("List of components is null");
				return;
			}

			FSLogger.Debug($"Register VoiceCommand List: Count {list.Count}, applyNow {applyNow}");
			lock (autoLock)
			{
				for (int i = 0; i < list.Count; i++)
				{
					Component comp = list[i];
					string sid = comp.VoiceName();
					if (sid != null)
					{
						FSLogger.Debug($"Register '{sid}, action {action}'");

						if (listVCRecord.Find(x => x.Sid == sid) == null)
						{
							object dataObj = null;

							switch (action)
							{
								case VCAction.CompCustom:
								case VCAction.CompSelect:
								case VCAction.CompSetFocus:
									dataObj = new global::System.WeakReference<Component>(comp);
									break;

								default:
									FSLogger.Error($"Not supported voice action {action}");
									// Only the Comp* actions are accepted here; for any other
									// action this continue skips the component and adds no record.
									continue;
							}

							listVCRecord.Add(new VCRecord(sid, action, dataObj));
						}
						else
						{
							FSLogger.Error($"{sid} is already exist.");
						}
					}
					else
					{
						FSLogger.Debug($"VoiceName is null. '{comp.ID}'");
					}
				}
			}
			if (flagVCServiceReady && applyNow)
			{
				FSEventManager.Send(OnRegisterVCRecord, new FSEventManager.Object(null), FSEventManager.Priority.High);
			}
		}
		#endregion [end of Public API(RegisterVoiceCommand)]

		#region [Public API(UnregisterVoiceCommand)]
		/// <summary>
		/// 음성명령어를 해제한다.
		/// </summary>
		/// <param name="sid">명령어의 ID(TextIndex)</param>
		/// <param name="action">명령어의 실행기능</param>
		/// <param name="data">각 명령어의 실행기능에 추가로 필요한 설정값</param>
		/// <param name="applyNow">즉시 해제요청을 할지 여부(false 선택시 다음번 갱신때까지 대기한다)</param>
		public void UnregisterVoiceCommand(string sid, VCAction action, object data, bool applyNow = true)
		{
			if (FSSystemProperty.IsTizenLite == true)
				return;

			if (sid == null)
			{
				FSLogger.Debug($"SID is null. Skip this request.");
				return;
			}

			FSLogger.Debug($"Unregister {sid}, action {action}, applyNow {applyNow}");
			lock (autoLock)
			{
				// The record is found by sid alone; action and data are not compared.
				VoiceManager.VCRecord line = FindVCRecordSID(sid);

				if (line == null)
				{
					FSLogger.Error($"Can't find voice command '{sid}'");
				}
				else
				{
					listVCRecord.Remove(line);
				}
			}

			if (flagVCServiceReady && applyNow)
			{
				FSEventManager.Send(OnRegisterVCRecord, new FSEventManager.Object(null), FSEventManager.Priority.High);
			}
		}

		/// <summary>
		/// 음성명령어 목록을 해제한다.
		/// </summary>
		/// <param name="list">Component 클래스의 리스트(List의 모든 Component에 대해 적용된다)</param>
		/// <param name="action">명령어의 실행기능</param>
		/// <param name="applyNow">즉시 해제요청을 할지 여부(false 선택시 다음번 갱신때까지 대기한다)</param>
		public void UnregisterVoiceCommandList(List<Component> list, VCAction action, bool applyNow = true)
		{
			if (FSSystemProperty.IsTizenLite == true)
				return;

			FSLogger.Debug($"Unregister VoiceCommand List: Count {list.Count}, applyNow {applyNow}");
			lock (autoLock)
			{
				for (int i = 0; i < list.Count; i++)
				{
					Component comp = list[i];
					string sid = comp.VoiceName();

					// Components whose VoiceName is null have no record and are skipped.
					if (sid != null)
					{
						FSLogger.Debug($"Unregister '{sid}, action {VCAction.CompSelect}'");

						VoiceManager.VCRecord line = FindVCRecordSID(sid);

						if (line == null)
						{
							FSLogger.Debug($"Can't find voice command '{sid}'");
						}
						else
						{
							listVCRecord.Remove(line);
						}
					}
					else
					{
						FSLogger.Debug($"VoiceName is null. '{comp.ID}'");
					}
				}
			}

			if (flagVCServiceReady && applyNow)
			{
				FSEventManager.Send(OnRegisterVCRecord, new FSEventManager.Object(null), FSEventManager.Priority.High);
			}
		}

		public void Finish()
		{
			FSLogger.Debug($"Finish {escape}");
			// The guard makes repeated calls release the semaphore only once.
			if (escape == false)
			{
				escape = true;
				sem.Release();
			}
			FSLogger.Debug($"Finish");
		}
		#endregion [end of Public API(UnregisterVoiceCommand)]
	}
}
