/*
 * Hosts a set of registered BPIMain apps inside a TV NUI application and forwards each platform
 * lifecycle callback to them in registration order, while driving the ViewController resolved from
 * Singleton and raising BpiEvent. Show and Hide set Hidden, notify the apps, then run ShowLater or
 * HideLater for the ViewController and the event. Resume runs in pre, mid and post steps, and a
 * pause during the pre step stops a normal resume early. needResume lets OnCreate run the resume
 * itself when the show-status handler asks, so that the next platform OnResume only resets the
 * flag. An ambient screen state command received through ServiceManager grabs or releases two
 * keys.
 */
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;
using Tizen.TV.System.Framework.Lwipc;

namespace Tizen.Tv.App.CoBA.Aodview.NUI {
    class NUIApp : TVUIApplication, IHandleService {
        /// <summary>
        /// Command name registered in OnCreate and matched in OnCommand; the next string is passed
        /// with it as its description.
        /// </summary>
        private static readonly string APP_EVENT_AMBIENT_SCREEN_STATE = "app_event_ambient_screen_state";
        private static readonly string APP_EVENT_AMBIENT_SCREEN_STATE_DOXYGEN = "key: type, value: data";

        /// <summary>
        /// _OnPause sets ByPause before hiding; HideLater logs the reason and then resets it to
        /// None.
        /// </summary>
        internal enum HideReason
        {
            BySelf = 0,
            ByDown = 1,
            ByPause = 2,
            None = 3,
        }

        /// <summary>
        /// Registration order is the order in which every lifecycle call reaches the apps.
        /// </summary>
        private List<BPIMain> apps;
        /// <summary>
        /// Created in OnCreate, so StartHide relies on OnCreate having run.
        /// </summary>
        private WindowHider windowHider;
        /// <summary>
        /// Consulted once at the end of OnCreate; a null handler counts as false.
        /// </summary>
        private CheckShowStatusHandler ShowStatusHandler;
        public event BPIEventDelegate BpiEvent;

        /// <summary>
        /// Set from the entry_point extra in OnAppControlReceived and cleared after a full resume.
        /// </summary>
        internal bool IsColdBoot { get; private set; } = false;
        /// <summary>
        /// _OnPause sets this to true; a normal resume clears it before its pre step and stops if
        /// it is set again.
        /// </summary>
        private bool interruptResume = true;

        /// <summary>
        /// Starts true because the window is hidden in OnCreate until something shows it.
        /// </summary>
        public bool Hidden { get; private set; } = true;
        /// <summary>
        /// While true, _OnResume resumes the apps but does not show the view; the first visible
        /// SetWindowVisible call clears it.
        /// </summary>
        internal bool keepHideState = false;
        private bool skipOnPause = false;

        internal HideReason hideReason = HideReason.None;

        /// <summary>
        /// Handle from RegisterCommand, handed back to UnregisterCommand in OnTerminate.
        /// </summary>
        private object commandAmbientScreenState = null;

        public NUIApp() : base(NUIApplication.WindowMode.Opaque)
        {
            apps = new List<BPIMain>();
        }

        public static bool FileExist(string str)
        {
            return File.Exists(str);
        }

        /// <summary>
        /// Apps added after a callback has already been forwarded never receive that callback, so
        /// registration belongs before OnCreate.
        /// </summary>
        public void RegisterApp(BPIMain app)
        {
            apps.Add(app);
        }

        protected override void OnCreate()
        {
            FSLogger.Error("NUIApp.OnCreate");
            FSLogger.CheckTime("NUIApp.OnCreate - START");
            base.OnCreate();

            using (new CheckTime("CT:NUI On Create"))
            {
                windowHider = new WindowHider(Window.Instance, this);
                Window.Instance.BackgroundColor = Color.Black;
                // The window stays hidden here; SetWindowVisible shows it later.
                Window.Instance.Hide();

                Window.Instance.AddAuxiliaryHint("wm.portrait.app.type", "aod");
                Window.Instance.AddAuxiliaryHint("wm.portrait.app.metadata", "portrait");
                Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
                Window.Instance.AddAuxiliaryHint("wm.video.follow.visibility", "0");
                Window.Instance.SetPreferredOrientation(Window.WindowOrientation.PortraitInverse);

                // The flag is on only while the apps run OnCreate and is reset right after.
                GUIDef.ADDITEM_SKIP_ON = true;
                FSLogger.Info($"ADDITEM_SKIP_ON = {GUIDef.ADDITEM_SKIP_ON}");
                apps.ForEach(s => s.OnCreate());
                GUIDef.ADDITEM_SKIP_ON = false;
                FSLogger.Info($"ADDITEM_SKIP_ON = {GUIDef.ADDITEM_SKIP_ON}");

                /* ignore key event from tv */
                TVWindow.IgnoreKeyEvent(Window.Instance);

                SetGUIConfig();
            }
            FSLogger.CheckTime("NUIApp.OnCreate - END");

            // When the handler reports true, the resume runs now and needResume is cleared so the
            // following platform OnResume only resets it.
            if (ShowStatusHandler?.Invoke() ?? false)
            {
                _OnResume();
                needResume = false;
                skipOnPause = true;
            }
            else
            {
                needResume = true;
            }

            // Registered last, after the apps and window are set up, so OnCommand can act on the
            // window.
            commandAmbientScreenState = Singleton<ServiceManager>.GetInstance().RegisterCommand(APP_EVENT_AMBIENT_SCREEN_STATE, APP_EVENT_AMBIENT_SCREEN_STATE_DOXYGEN, this);
        }

        protected override void OnTerminate()
        {
            // The command is unregistered before the apps are torn down.
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandAmbientScreenState);
            /* exactly once per execution. no more resource needed resume/pause callbacks */
            using (new CheckDeadlock("NUIApp.OnTerminate"))
            {
                FSLogger.Error("NUIApp.OnTerminate");
                apps.ForEach(s => s.OnTerminate());
                base.OnTerminate();
            }
        }

        /// <summary>
        /// False means a resume has already been done for the coming OnResume; Hide sets it back to
        /// true.
        /// </summary>
        bool needResume = true;

        /// <summary>
        /// Does the actual resume: marks the ViewController resumed, then either resumes silently,
        /// runs all three steps for a cold boot, or runs them for a normal resume with an interrupt
        /// check after the pre step.
        /// </summary>
        void _OnResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - START");

            using (new CheckDeadlock("NUIApp.OnResume"))
            {
                FSLogger.Error("NUIApp.OnResume");
                FSLogger.CheckTime("NUIApp.OnResume");

                base.OnResume();

                Singleton.Resolve<ViewController>()?.SetResumeFlag(true);

                // This branch returns before IsColdBoot is cleared and before focus is restored.
                if (keepHideState)
                {
                    FSLogger.Info("needHideRootView true, Change status to Resume and Don't show view");
                    apps.ForEach(s => s.OnResume());
                    return;
                }
                else if (IsColdBoot)
                {
                    // Cold boot runs all three steps without checking for an interrupting pause.
                    FSLogger.CheckTime("NUIApp.OnResume - Coldboot");
                    OnPreResume();
                    OnMidResume();
                    OnPostResume();
                }
                else
                {
                    FSLogger.CheckTime("NUIApp.OnResume - Normal");
                    // Cleared just before the pre step so that only an _OnPause arriving during
                    // OnPreResume stops this resume.
                    interruptResume = false;
                    OnPreResume();
                    // An early return skips the apps' OnResume, Show, the cold-boot reset and
                    // ResumeFocus.
                    if (interruptResume)
                    {
                        FSLogger.Info("OnResume interrupted by OnPause");
                        return;
                    }

                    OnMidResume();

                    OnPostResume();
                }
                // Cleared only after the view has been shown, so the cold-boot state lasts for
                // exactly one full resume.
                IsColdBoot = false;
                Singleton.Resolve<ViewController>()?.SetColdBoot(false);
                Singleton.Resolve<ViewController>()?.ResumeFocus();
            }
            FSLogger.CheckTime("NUIApp.OnResume - END");
        }

        /// <summary>
        /// With needResume false (resume already run by OnCreate) this call only sets it back to
        /// true; otherwise it performs _OnResume.
        /// </summary>
        protected override void OnResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - START");
            if (!needResume)
            {
                needResume = true;
            }
            else
                _OnResume();
            FSLogger.CheckTime("NUIApp.OnResume - END");
        }

        void OnPreResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - PreResume");
            Singleton.Resolve<ViewController>()?.OnPreResume();
        }

        void OnMidResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - MidResume");
            // The apps resume before the ViewController's mid step.
            apps.ForEach(s => s.OnResume());
            Singleton.Resolve<ViewController>()?.OnMidResume();
        }

        void OnPostResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - PostResume");
            // Set views visible after resume all.
            using (new CheckDeadlock("NUIApp.OnPostResume"))
            {
                FSLogger.Info("NUIApp.OnPostResume");
                Show();
            }
        }

        protected override void OnPause()
        {
            FSLogger.CheckTime("NUIApp.OnPause - START");
            _OnPause();

            // Cleared after every pause.
            skipOnPause = false;
            FSLogger.CheckTime("NUIApp.OnPause - END");
        }

        /// <summary>
        /// Marks any resume in progress as interrupted, hides the view if it is shown, clears
        /// focus, then pauses the apps and the base class.
        /// </summary>
        public void _OnPause()
        {
            using (new CheckDeadlock("NUIApp.OnPause"))
            {
                FSLogger.Error("NUIApp.OnPause");

                interruptResume = true;

                Singleton.Resolve<ViewController>()?.SetResumeFlag(false);

                if (!Hidden)
                {
                    // HideLater logs this reason and resets it.
                    hideReason = HideReason.ByPause;
                    // Hide also sets needResume, so the next OnResume performs a full resume.
                    Hide();
                }

                using (new CheckDeadlock("NUIApp.OnPause: ClearFocus"))
                {
                    FocusManager.Instance.ClearFocus();
                }
                // Focus is cleared before the apps pause.
                apps.ForEach(s => s.OnPause());
                base.OnPause();
            }
        }

        /// <summary>
        /// Hidden is set false before the apps' OnShow so they already see the visible state.
        /// </summary>
        public void Show()
        {
            Hidden = false;
            apps.ForEach(s => s.OnShow());
            ShowLater();
        }

        internal void ShowLater()
        {
            // Show is raised before ViewController.OnShow and ShowFinished after it.
            using (new CheckTime("BPIEvent.Show"))
                BpiEvent?.Invoke(BPIEvent.Show);
            Singleton.Resolve<ViewController>()?.OnShow();
            using (new CheckTime("BPIEvent.ShowFinished"))
                BpiEvent?.Invoke(BPIEvent.ShowFinished);
        }

        /// <summary>
        /// Hidden is set true before the apps' OnHide, which is followed by HideLater.
        /// </summary>
        public void Hide()
        {
            Hidden = true;
            using (new CheckDeadlock("NUIApp.Hide, call OnHide for apps"))
                apps.ForEach(s => s.OnHide());
            HideLater();

            // Any later OnResume must now run _OnResume again.
            needResume = true;
        }

        internal void HideLater()
        {
            FSLogger.Info($"HideLater hideReason={hideReason}");
            // The view is hidden without animation before BpiEvent.Hide is raised, and the reason
            // is reset last.
            Singleton.Resolve<ViewController>()?.HideNoAnimation();

            using (new CheckDeadlock("NUIApp.Hide, invoke BPIEvent.Hide"))
                BpiEvent?.Invoke(BPIEvent.Hide);
            hideReason = HideReason.None;
        }

        /// <summary>
        /// Hides through the WindowHider; the false argument is the FromOnDown flag shown in the
        /// call.
        /// </summary>
        public void StartHide()
        {
            Singleton.Resolve<ViewController>()?.SetResumeFlag(false);
            windowHider.Hide(/*FromOnDown*/false);
        }

        protected override void OnLowMemory(Tizen.Applications.LowMemoryEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLowMemory");

            apps.ForEach(s => s.OnLowMemory());
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(LocaleChangedEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLocaleChanged");

            base.OnLocaleChanged(e);

            // A null locale is passed to the apps as a null string.
            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
        }

        /// <summary>
        /// Copies the extras into a string dictionary, sets cold boot from entry_point, chooses the
        /// caller id, notifies the ViewController and the apps, then blocks until the viewer
        /// signals readiness.
        /// </summary>
        protected override void OnAppControlReceived(AppControlReceivedEventArgs e)
        {
            if (e?.ReceivedAppControl == null)
            {
                FSLogger.Exception(new Exception("event ReceivedAppControl null"));
                return;
            }
            FSLogger.Error("NUIApp.OnAppControlReceived");

            base.OnAppControlReceived(e);
            var arg = new AppControlEventArgs();

            var data = e.ReceivedAppControl?.ExtraData;
            if (data == null)
            {
                FSLogger.Error("data is null");
                return;
            }
            arg.control = new Dictionary<string, string>();
            // A null key list is treated as empty; TryGet's result is not checked, so a key whose
            // value is not a string is stored with a null value.
            foreach (var k in data.GetKeys() ?? Array.Empty<string>())
            {
                data.TryGet(k, out string v);
                FSLogger.Info("=========> " + k + ", " + v);
                arg.control.Add(k, v);
            }

            var entry_point = arg.control.GetOrDefault("entry_point");
            // Only "booting" or "cold_booting" mark a cold boot; any other entry_point value
            // clears the flag both here and on the ViewController.
            if (entry_point == "booting" || entry_point == "cold_booting")
            {
                IsColdBoot = true;
                Singleton.Resolve<ViewController>()?.SetColdBoot(true);
            }
            else
            {
                IsColdBoot = false;
                Singleton.Resolve<ViewController>()?.SetColdBoot(false);
            }

            // The caller id is taken from the __TVCONTEXT_PREV_APP__ extra, either the first entry
            // of a collection or a plain string, and falls back to the platform caller id when the
            // collection read fails or the key is absent.
            if (e.ReceivedAppControl.ExtraData.IsCollection("__TVCONTEXT_PREV_APP__"))
            {
                if (e.ReceivedAppControl.ExtraData.TryGet("__TVCONTEXT_PREV_APP__", out IEnumerable<string> collection))
                    arg.CallerAppId = collection.FirstOrDefault();
                else
                    arg.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
            }
            else
            {
                try
                {
                    arg.CallerAppId = e.ReceivedAppControl.ExtraData.Get<string>("__TVCONTEXT_PREV_APP__");
                }
                catch (KeyNotFoundException)
                {
                    arg.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                }
            }
            arg.receivedApp = e.ReceivedAppControl;
            Singleton.Resolve<ViewController>()?.OnAppControlReceived();
            apps.ForEach(s => s.OnAppControlReceived(arg));

            using (new CheckTime("CT:WaitForTvViewer"))
                WaitForTvViewer();
        }

        void WaitForTvViewer()
        {
            using (new CheckDeadlock("Wait for TvViewer ready"))
            {
                // Waits with a 10000 timeout per call and loops until WaitEvent returns 0, logging
                // each time it does not, so it has no upper bound.
                while (Lwipc.WaitEvent("/tmp/cb_show", 10000) != 0)
                {
                    FSLogger.Info("Waiting for tv-viewer(/tmp/cb_show)...");
                }
            }
        }

        private List<WaitRelease> listWrShow = new List<WaitRelease>();

        /// <summary>
        /// Only the first call with visible true acts; later calls and calls with visible false
        /// change nothing.
        /// </summary>
        private bool firstVisible = false;
        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            FSLogger.Error($"visible={visible}, keepVisible={keepVisible}, firstVisible={firstVisible}");
            if (visible && !firstVisible)
            {
                firstVisible = true;
                keepHideState = false;

                if (keepVisible)
                {
                    /**
                     * prevent frame drop while launching aod app (480p -> 1080p immediately scaling)
                     *
                     * tviewmode
                     * - Show (and it is matched to native show)
                     * - Activate
                     * - RenderOnce
                     * full launcher
                     * - Activate (this is enough but we keed existing order(keepVisible)
                     * - RenderOnce
                     **/
                    Window.Instance.Show();
                    // After Show the window is activated and rendered once.
                    Window.Instance.Activate();
                    Window.Instance.RenderOnce();
                }
                else
                {
                    /**
                     *  tizen 5.0 - tizen4.0 difference
                     *  - Lowering window must be before Show() for tizen 5.0 (limited raster fps in Launcher is now dedicated to AVoD view)
                     *  - Lowering window must be after  Show() for tizen 4.0 (park AVoD behind Launcher if Lowering before Show() for tizen 4.0)
                     *
                     *  ACTION FOR TIZEN 5.0
                     *  1. lower launcher (location is: under tviewmode and over the other application(like HDMI) if any) if (Stage::Window::GetCurrent())
                     *  2. lower avod window
                     *  3. show avod window
                     *  4. request raising avod window at animation complete
                     **/
                    Window.Instance.Lower();
                    // Lower is called before Show, following the ordering described in the comment
                    // above.
                    Window.Instance.Show();
                }
            }
        }

        /// <summary>
        /// Raises the event directly, without changing Hidden or notifying the apps.
        /// </summary>
        public void TriggerBpiEvent(BPIEvent e)
        {
            BpiEvent?.Invoke(e);
        }

        public int WindowID()
        {
            return TVWindow.GetResourceID(Window.Instance);
        }

        public void SetCheckShowStatusHandler(CheckShowStatusHandler handler)
        {
            ShowStatusHandler = handler;
        }

        /// <summary>
        /// Publishes the GUI window size under two keys in the Vdb singleton.
        /// </summary>
        void SetGUIConfig()
        {
            Singleton<Vdb>.GetInstance().SetCustomKey("window_width", GUIDef.WINDOW_WIDTH);
            Singleton<Vdb>.GetInstance().SetCustomKey("window_height", GUIDef.WINDOW_HEIGHT);
        }

        /// <summary>
        /// Only the ambient screen state command is handled; any other command name is logged as
        /// unknown.
        /// </summary>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
            if (String.Compare(command, APP_EVENT_AMBIENT_SCREEN_STATE) == 0)
            {
                // The Dictionary indexer throws KeyNotFoundException if values has no "ambient"
                // key.
                FSLogger.Info(values["ambient"] ?? "");

                // "on" grabs the two keys in private mode, "off" releases the same two keys, and
                // any other value leaves the grabs unchanged.
                if (values["ambient"] == "on")
                {
                    FSLogger.Info("receive ambient on");
                    // add key grab opt mode (PrivateKey) in case of ambient on
                    TVWindow.GrabKey(Window.Instance, "XF86More", TVKeyGrabModes.Private);
                    TVWindow.GrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.Private);
                    FSLogger.Info("recover grab key for aod focused (ambient mode on)");
                }
                else if (values["ambient"] == "off")
                {
                    FSLogger.Info("receive ambient off");

                    // rollback key grant
                    TVWindow.UnGrabKey(Window.Instance, "XF86More", TVKeyGrabModes.Private);
                    TVWindow.UnGrabKey(Window.Instance, "XF86Color", TVKeyGrabModes.Private);
                    FSLogger.Info("ungrab key for aod focused (ambient mode off)");
                }
            }
            else
            {
                FSLogger.Error("Unknown Command:" + command);
            }
        }
    }
}
