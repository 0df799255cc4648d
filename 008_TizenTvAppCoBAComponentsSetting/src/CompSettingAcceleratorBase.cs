/*
 * A shared base for Quick Settings accelerator components that reports fixed menu-app content info
 * and tracks an enabled flag. It pushes that flag to its elements and maps voice command sids onto
 * the current element's menu items. SetEnableStatus stores the flag and then runs
 * UpdateItemByEnable, either directly on the main thread or by queuing it through FSEventManager.
 * Under autoLock, UpdateItemByEnable hands the flag to each element and refreshes the elements and
 * the item. CheckMenuReturnType and IsStandByMode are helpers for subclasses, and the virtual
 * no-op methods are hooks for them.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using PowerState = Tizen.TV.Service.CoBA.Common.FSPowerManager.State;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
	public class CompSettingAcceleratorBase : Component
	{
		private const string menuAppId = "org.tizen.menu";
		private const string settings = "settings";
		private const string qsMenu = "Quick Settings";
		private const string functionType = "function";
		/// <summary>
		/// Holds the last value given to SetEnableStatus; UpdateItemByEnable reads it when it
		/// updates each element.
		/// </summary>
		protected bool settingEnable = true;
		/// <summary>
		/// Protected so subclasses can take the same lock that guards the element update loop and
		/// the UpdateElements and UpdateItem refresh.
		/// </summary>
		protected readonly object autoLock = new object();
		private FSPowerManager powerManager = new FSPowerManager();

		public CompSettingAcceleratorBase(Component parent, string classId, string instanceId)
			: base(parent, classId, instanceId)
		{
		}

		public override string ContentInfo()
		{
			return menuAppId;
		}

		public override string ContentType()
		{
			return settings;
		}

		public override string AcceleratorSectionInfo()
		{
			return qsMenu;
		}

		public override string AcceleratorType()
		{
			return functionType;
		}

		public virtual string VoiceSelectCommandSid()
		{
			return "";
		}

		public virtual void UpdateByOnShow()
		{
		}

		public virtual void UpdateEnable()
		{
		}

		/// <summary>
		/// Returns true only when the caller app is the menu app and the app-control JSON has a
		/// "type" equal to checkType. For example, {"type":"x"} with checkType "x" gives true,
		/// while another caller or empty data gives false.
		/// </summary>
		protected bool CheckMenuReturnType(string checkType)
		{
			var callerId = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.CallerAppId);
			FSLogger.Debug("CallerAppId: " + callerId + ", checkType: " + checkType);
			if (callerId != menuAppId)
			{
				return false;
			}

			var json = Singleton<Vdb>.GetInstance().Data(Vdb.StringKey.AppControlData);
			FSLogger.Debug("AppControlData: " + json);
			if (string.IsNullOrEmpty(json))
			{
				return false;
			}

			// A null result means the JSON parsed to nothing usable; malformed JSON or a
			// non-string value also gives false.
			Dictionary<string, string> data;
			try
			{
				data = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
			}
			catch (JsonException)
			{
				FSLogger.Info("DeserializeObject: failed " + json);
				return false;
			}
			if (data == null)
			{
				FSLogger.Info("DeserializeObject: failed " + json);
				return false;
			}

			if (data.ContainsKey("type") && data["type"] == checkType)
			{
				return true;
			}

			return false;
		}

		protected bool IsStandByMode()
		{
			FSLogger.Debug($"Power State: {powerManager?.PowerState()}");
			// If powerManager were null, the result would be null and would not equal Standby, so
			// this returns false.
			if (powerManager?.PowerState() == PowerState.Standby)
			{
				return true;
			}

			return false;
		}

		protected void SetEnableStatus(bool enable)
		{
			FSLogger.Debug($"ID: {ID} / enable: {enable}");
			settingEnable = enable;
			// Off the main thread, the update is queued at mid priority with this component as the
			// event object instead of running on the calling thread.
			if (Thread.CurrentThread.ManagedThreadId == BPIFactory.GetInstance().MainThreadID())
			{
				FSLogger.Debug("Update by Main Thread");
				UpdateItemByEnable(null);
			}
			else
			{
				FSLogger.Debug("Update by Worker Thread");
				FSEventManager.Send(UpdateItemByEnable, new FSEventManager.Object(this, null), FSEventManager.Priority.Mid);
			}
		}
		protected virtual void UpdateItemByEnable(FSEventManager.Object obj)
		{
			try
			{
				if (Elements == null || Elements.Length == 0)
				{
					FSLogger.Debug("Elements is empty");
					return;
				}

				lock (autoLock)
				{
					foreach (var element in Elements)
					{
						(element as SettingAcceleratorElementBase)?.UpdateEnable(settingEnable);
					}

					UpdateElements();
					UpdateItem();
				}
			}
			catch (Exception e)
			{
				// The exception is logged here rather than thrown out of the direct call or the
				// event callback.
				FSLogger.Exception(e); // Do Not remove
			}
		}

		public virtual List<string> VoiceMenuCommandSid(bool flagRegister)
		{
			// Returns null when there is no menu. Otherwise it returns a list, possibly empty,
			// that holds only the non-empty sids.
			if (CurrentElement == null || CurrentElement.Menu == null)
			{
				return null;
			}

			List<string> sidList = new List<string>();
			foreach (MenuItem menuItem in CurrentElement.Menu)
			{
				string sid = (menuItem as CompSettingMenuBase)?.VoiceMenuCommandSid();
				if (string.IsNullOrEmpty(sid))
				{
					continue;
				}

				sidList.Add(sid);
			}

			return sidList;
		}

		public override void OnVoiceCommand(string sid)
		{
			FSLogger.Debug("Handle command: " + sid);
			// Voice commands are ignored while a message box is visible or moving mode is on.
			if (BPIFactory.GetInstance().IsMessageBoxVisible())
			{
				FSLogger.Debug("Message Box status do not handle voice command");
				return;
			}
			if (BPIFactory.GetInstance().IsMovingMode())
			{
				FSLogger.Debug("Moving Mode status do not handle voice command");
				return;
			}
			if (CurrentElement == null || CurrentElement.Menu == null)
			{
				return;
			}
			foreach (MenuItem menuItem in CurrentElement.Menu)
			{
				string menuSid = (menuItem as CompSettingMenuBase)?.VoiceMenuCommandSid();
				if (string.IsNullOrEmpty(menuSid))
				{
					continue;
				}

				// Only the first menu item whose sid matches is selected, so later duplicates are
				// never reached. If nothing matches, nothing happens.
				if (sid == menuSid)
				{
					menuItem.OnSelected();
					return;
				}
			}
		}
	}
}
