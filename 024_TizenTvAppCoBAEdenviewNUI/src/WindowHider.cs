/*
 * Decides when the launcher window hides. A key handler on the window hides it for registered
 * Back, Exit or Home keys, or for a Down key when IsLastDownKeyOnLauncher reports true, and other
 * keys restart an auto-hide timer. Hide records the reason on NUIApp, starts the parent's hide
 * path and stops the timer. OnParallaxMotionDisappearFinished and OnHideFinished then either
 * lower, and on the wall hide, the window or clear the resume flag and hide the root view,
 * depending on GUIDef flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime;
using System.Runtime.CompilerServices;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	class WindowHider
	{
		private Window window;
		private NUIApp parent;
		private Timer timer = null;
		private bool autoHideEnabled = true;

		/// <summary>
		/// HideDelayTimerTick hides the parent and returns false, so the timer does not repeat.
		/// </summary>
		private Timer hideDelayTimer = null;

		/// <summary>
		/// Timeout of the current timer; starting at 0 forces the first start to record a value.
		/// </summary>
		private uint lastTimeout = 0;

		public
		WindowHider(Window window, NUIApp _parent)
		{
			this.window = window;
			this.parent = _parent;
			window.KeyEvent += new EventHandler<Window.KeyEventArgs>((source, e) => {
				// Only key-down events hide or move focus; Back, Exit and Home act only if they
				// appear in regKeyList and not in sharedKeyList.
				if (e != null && e.Key?.State == Key.StateType.Down)
				{
					FSLogger.Debug($"Key={e.Key.KeyPressedName} LastDownKey={Singleton.Resolve<ViewController>()?.IsLastDownKeyOnLauncher()}");
					if (e.Key.KeyPressedName == "XF86Back" ||
						e.Key.KeyPressedName == "XF86Exit" ||
						e.Key.KeyPressedName == "XF86Home")
					{
						if (parent.regKeyList != null)
						{
							foreach (string buttonKey in parent.regKeyList.key_list)
							{
								if (e.Key.KeyPressedName == buttonKey && (parent.sharedKeyList == null || !parent.sharedKeyList.Contains(buttonKey)))
								{
									// With focus on content, the key first moves focus to the
									// launcher instead of hiding.
									if (Singleton.Resolve<ViewController>()?.GetFocusViewType().Type == FocusType.Content)
									{
										Singleton.Resolve<ViewController>()?.FocusToLauncher();
									}
									else
									{
										// 모션이 안끝나서 에러남.
										if (Singleton.Resolve<ViewController>()?.IsMotionPlaying() == false)
										{
											Vdb vdb = Singleton<Vdb>.GetInstance();
											// The key name is stored under "app_exit" before
											// hiding.
											vdb.SetCustomKey("app_exit", e.Key.KeyPressedName);

											Hide(NUIApp.HideReason.BySelf);
										}
									}
								}
							}
						}
					}
					else if (e.Key.KeyPressedName == "Down" && Singleton.Resolve<ViewController>()?.IsLastDownKeyOnLauncher() == true)
					{
						// Down hides only when no motion is playing, moving mode is off and the
						// style is not preview-only; the last-down flag is reset either way.
						if (Singleton.Resolve<ViewController>().IsMotionPlaying() == false &&
							Singleton.Resolve<ViewController>().IsMovingMode() == false &&
							GUIDef.STYLE_ONLY_PREVIEW == false)
						{
							Hide(NUIApp.HideReason.ByDown);
						}
						Singleton.Resolve<ViewController>()?.ResetLastDownKeyOnLauncher();
					}
				}

				// Runs for key-up events too, so any key except the three hide keys restarts the
				// auto-hide countdown.
				if (e.Key.KeyPressedName != "XF86Back" &&
					e.Key.KeyPressedName != "XF86Exit" &&
					e.Key.KeyPressedName != "XF86Home")
				{
					StartAutoHideIfEnabled();
				}
			});
		}

		public void
		Hide(NUIApp.HideReason hideReason = NUIApp.HideReason.None)
		{
			// Guards against a second hide while the parent is already hidden.
			if (parent.Hidden)
			{
				FSLogger.Debug($"WindowHider.Hide ignore, already hiding");
				return;
			}

			FSLogger.Debug($"WindowHider.Hide");
			parent.hideReason = hideReason;

			// On the wall a Down key sets "preoff" to "none" and animates the hide only if the
			// wizard is agreed; otherwise no hide starts. The timer stops in every case.
			if (GUIDef.THE_WALL_FLAG && hideReason == NUIApp.HideReason.ByDown)
			{
				parent.SetConfigStrForWall("preoff", "none");
				if (Singleton.Resolve<ViewController>()?.CheckWizardAgree() ?? false)
				{
					parent.HideWithAnimationForWall();
				}
			}
			else
			{
				parent.Hide();
			}
			StopAutoHide();
		}

		private bool
		HideDelayTimerTick(object source, Timer.TickEventArgs e)
		{
			parent.Hide();

			return false;
		}

		public void
		OnParallaxMotionDisappearFinished()
		{
			FSLogger.Debug($"WindowHider.OnParallaxMotionDisappearFinished hideReason={parent.hideReason} WindowControlEnable={GUIDef.WINDOW_CONTROL_ENABLE}");
			parent.HideAfterDisappearFinished();
			// With window control enabled the window is lowered and, on the wall, hidden; without
			// it the resume flag is cleared and the root view hidden.
			if (GUIDef.WINDOW_CONTROL_ENABLE)
			{
				window.Lower();
				if (GUIDef.THE_WALL_FLAG)
				{
					window.Hide();
				}
			}
			else
			{
				Singleton.Resolve<ViewController>()?.SetResumeFlag(false);
				Singleton.Resolve<ViewController>()?.HideRootView();
			}
		}

		public void
		OnHideFinished()
		{
			// Same finish as after the parallax motion, without calling
			// HideAfterDisappearFinished, and it logs a timing mark.
			FSLogger.Debug($"WindowHider.OnHideFinished hideReason={parent.hideReason}");

			if (GUIDef.WINDOW_CONTROL_ENABLE)
			{
				window.Lower();
				if (GUIDef.THE_WALL_FLAG)
				{
					window.Hide();
				}
				FSLogger.CheckTime($"OnHideFinished - hideReason={parent.hideReason}");
			}
			else
			{
				Singleton.Resolve<ViewController>()?.SetResumeFlag(false);
				Singleton.Resolve<ViewController>()?.HideRootView();
			}
		}

		public void
		StartAutoHideIfEnabled()
		{
			FSLogger.Debug($"StartAutoHide enabled={autoHideEnabled}, IsColdBoot={parent.IsColdBoot}");
			if (autoHideEnabled)
			{
				using (new CheckTime("StartAutoHide"))
				{
					// 10 s on cold boot, 60 s otherwise; if the value changes, the old timer is
					// disposed and a new one is made with the new timeout.
					uint timeout = parent.IsColdBoot ? 10000u : 60000u;
					if (lastTimeout != timeout)
					{
						if (timer != null)
						{
							timer.Stop();
							timer.Dispose();
							timer = null;
						}
						lastTimeout = timeout;
					}

					if (timer == null)
					{
						timer = new Timer(timeout);
						timer.Tick += new EventHandlerWithReturnType<Object, Timer.TickEventArgs, bool>((source, e) =>
						{
							// Reports the timeout event before hiding; returning false stops the
							// timer after one tick.
							parent.TriggerBpiEvent(BPIEvent.BPI_EVT_AUTO_HIDE_TIMEOUT);	// 자동 Hide
							Hide(NUIApp.HideReason.BySelf);
							return false;
						});
					}

					timer.Start();
				}
			}
		}

		public void
		StopAutoHide()
		{
			FSLogger.Debug("StopAutoHide");
			if (timer != null)
			{
				timer.Stop();
				timer.Dispose();
				timer = null;
			}
		}

		public void
		SetAutoHideEnabled(bool autoHideEnabled)
		{
			// Enabling starts the countdown at once; disabling disposes the timer.
			this.autoHideEnabled = autoHideEnabled;
			if (autoHideEnabled)
			{
				StartAutoHideIfEnabled();
			}
			else
			{
				StopAutoHide();
			}
		}
	}

	/// <summary>
	/// Key names that the key handler treats as hide keys.
	/// </summary>
	public class RegisterKeyList
	{
		public List<string> key_list { get; set; }
	}
}
