/*
 * Hosts the TV launcher window and relays its lifecycle (create, resume, pause, terminate, locale,
 * low memory, app control) to every registered BPIMain app and to the resolved ViewController.
 * Showing and hiding run in two phases. Show and Hide notify the apps, then collect WaitRelease
 * objects from CoBAHandler apps, and only when all of them are released, through OnRelease, does
 * ShowLater or HideLater finish the transition and raise BpiEvent. The needResume flag lets a
 * resume already run from OnCreate or SetWindowVisible swallow the next framework OnResume. The
 * hideReason field picks the hide path in HideLater and the reason text in SetConfigStrForWall.
 * Key grabs are built from Vdb settings at creation and released at termination.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.Loader;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Security;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Multimedia;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.System.Framework.Lwipc;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.System;
using Tizen.TV.System.Manager;
using static Tizen.TV.Service.CoBA.BPI.BPIEvent;
using static Tizen.TV.Service.CoBA.BPI.BPIMain;
using TVKeyGrabModes = Tizen.TV.FLUX.TVKeyGrabModes;
using TVWindow = Tizen.TV.FLUX.TVWindow;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class NUIApp : FluxApplication, ReleaseListener, IChangeValue
    {
        /// <summary>
        /// Receivers of every lifecycle call, in registration order; an app registered after
        /// OnCreate has run never gets its OnCreate call.
        /// </summary>
        List<BPIMain> apps;

        public event BPIEventDelegate BpiEvent;
        /// <summary>
        /// Starts true because OnCreate hides the window; Show clears it and Hide or
        /// HideAfterDisappearFinished set it again.
        /// </summary>
        public bool Hidden { get; private set; } = true;
        internal bool IsColdBoot { get; private set; } = false;
        /// <summary>
        /// When set, _OnResume only forwards OnResume to the apps and returns before anything is
        /// shown.
        /// </summary>
        internal bool keepHideState = false;
        private WindowHider windowHider;

        /// <summary>
        /// Read by HideLater and SetConfigStrForWall and reset to None once a hide finishes, so
        /// each reason applies to a single hide.
        /// </summary>
        internal HideReason hideReason = HideReason.None;

        /// <summary>
        /// Set to false right after an immediate _OnResume so that the next framework OnResume is
        /// skipped once; OnResume then sets it back to true.
        /// </summary>
        private bool needResume = true;

        /// <summary>
        /// Id of the iconify auxiliary hint, captured in OnCreate so SetWindowVisible can switch
        /// its value between "enable" and "disable".
        /// </summary>
        private uint hintIdIconify;
        private CheckShowStatusHandler ShowStatusHandler;

        /// <summary>
        /// Pending WaitRelease objects that hold back ShowLater (this list) or HideLater
        /// (listWrHide) until each one calls OnRelease.
        /// </summary>
        private List<WaitRelease> listWrShow = new List<WaitRelease>();
        private List<WaitRelease> listWrHide = new List<WaitRelease>();

        /// <summary>
        /// Keys grabbed top-exclusively for the whole life of the window; RegisterKey grabs them
        /// and UnregisterKey releases them.
        /// </summary>
        private readonly List<KeyValuePair<string, TVKeyGrabModes>> commonKeys = new List<KeyValuePair<string, TVKeyGrabModes>>() {
            new KeyValuePair<string, TVKeyGrabModes>("Up", TVKeyGrabModes.TopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Left", TVKeyGrabModes.TopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Right", TVKeyGrabModes.TopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("Down", TVKeyGrabModes.TopExclusive),

            new KeyValuePair<string, TVKeyGrabModes>("Return", TVKeyGrabModes.TopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86VoiceControl", TVKeyGrabModes.TopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListHome", TVKeyGrabModes.TopExclusive),
            new KeyValuePair<string, TVKeyGrabModes>("XF86ListEnd", TVKeyGrabModes.TopExclusive),
        };

        /// <summary>
        /// Extra keys read from the Vdb "register_keylist" entry by GeneratorKeyList, all grabbed
        /// top-exclusively.
        /// </summary>
        private List<KeyValuePair<string, TVKeyGrabModes>> supportKeys = new List<KeyValuePair<string, TVKeyGrabModes>>();

        /// <summary>
        /// Grabbed from the start of a resume or StartShow until ShowLater ungrabs them, so the
        /// channel list key cannot act while the view is being brought up.
        /// </summary>
        private readonly List<KeyValuePair<string, TVKeyGrabModes>> blockDuringShowKeys = new List<KeyValuePair<string, TVKeyGrabModes>>() {
            new KeyValuePair<string, TVKeyGrabModes>("XF86ChannelList", TVKeyGrabModes.TopExclusive),
        };


        /// <summary>
        /// Polls every 500 ms until the context manager is ready, then moves XF86Exit from an
        /// exclusive grab to a shared one.
        /// </summary>
        private Timer CmTimer = null;


        /// <summary>
        /// Both stay null when Vdb has no "register_keylist" entry; sharedKeyList collects the keys
        /// that are grabbed in shared mode.
        /// </summary>
        public RegisterKeyList regKeyList = null;
        public List<string> sharedKeyList = null;


        public NUIApp() : base(NUIApplication.WindowMode.Transparent)
        {
            apps = new List<BPIMain>();
        }

        public static bool FileExist(string str)
        {
            return File.Exists(str);
        }

        public void RegisterApp(BPIMain app)
        {
            apps.Add(app);
        }

        /// <summary>
        /// Components and presets are initialized before base.OnCreate, then the window is hidden
        /// and hinted, the apps are created, keys are grabbed and Vdb listeners are registered. If
        /// the show-status handler already reports the view as shown, it resumes at once and marks
        /// the next framework OnResume to be skipped.
        /// </summary>
        protected override void OnCreate()
        {
            FSLogger.Error("NUIApp.OnCreate");
            FSLogger.CheckTime("NUIApp.OnCreate - START");
            using (var checkTime = new CheckTime("CT:NUI ComponentEntry.Initialize"))
            {
                ComponentEntry.Initialize();
                checkTime.Check();
                PresetManager.RegisterPreset("EdenSystemTile", typeof(SystemTilePreset));
            }
            base.OnCreate();

            using (new CheckTime("CT:NUI On Create"))
            {
                windowHider = new WindowHider(Window.Instance, this);

                Window.Instance.BackgroundColor = Tizen.NUI.Color.Transparent;
                Window.Instance.Hide();
                // Iconify is enabled by default; SetWindowVisible turns it off only while the
                // window must stay visible.
                Window.Instance.AddAuxiliaryHint("wm.policy.win.deiconify.update", "1");
                Window.Instance.AddAuxiliaryHint("wm.comp.win.effect.enable", "0");
                Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify", "enable");
                hintIdIconify = Window.Instance.GetAuxiliaryHintId("wm.policy.win.iconify");

                // The flag is on only while the apps run OnCreate and is switched off straight
                // after.
                GUIDef.ADDITEM_SKIP_ON = true;
                FSLogger.Debug($"ADDITEM_SKIP_ON = {GUIDef.ADDITEM_SKIP_ON}");
                apps.ForEach(s => s.OnCreate());
                GUIDef.ADDITEM_SKIP_ON = false;
                FSLogger.Debug($"ADDITEM_SKIP_ON = {GUIDef.ADDITEM_SKIP_ON}");

                // The hardware-composer hint is added only when Vdb holds an "aux_hint" value.
                string auxHint = (string)Singleton<Vdb>.GetInstance().DataCustomKey("aux_hint");
                FSLogger.Debug("AuxHint = " + auxHint);
                if (auxHint != null)
                {
                    Window.Instance.AddAuxiliaryHint("wm.hwc.window", auxHint);
                }

                if (GUIDef.THE_WALL_FLAG)
                {
                    FSLogger.Debug("virtualscreen.id = " + GUIDef.WINDOW_VIRTUAL_SCREEN);
                    Window.Instance.AddAuxiliaryHint("wm.virtualscreen.id", GUIDef.WINDOW_VIRTUAL_SCREEN);
                }

                GeneratorKeyList();
                RegisterKey();

                // Key events stay ignored until _OnResume calls ReceiveKeyEvent on a
                // window-control or cold-boot resume.
                TVWindow.IgnoreKeyEvent(Window.Instance);

                // OnChangeValue reacts to these three keys; OnTerminate unregisters the same
                // three.
                Singleton<Vdb>.GetInstance().RegisterListener("scale_ratio", this);
                Singleton<Vdb>.GetInstance().RegisterListener("scale_ratio_launcher", this);
                Singleton<Vdb>.GetInstance().RegisterListener("rotation", this);
            }
            FSLogger.CheckTime("NUIApp.OnCreate - END");

            if (GUIDef.FIRSTSCREEN_APP)
            {
                // If the first-screen marker file is absent at creation, the launch is treated as
                // a cold boot for both this class and the ViewController.
                if (!File.Exists("/tmp/firstscreen_ready"))
                {
                    FSLogger.Debug("File not created!");
                    IsColdBoot = true;
                    Singleton.Resolve<ViewController>()?.SetColdBoot(true);
                }
            }

            // With no handler set the comparison is false, so needResume stays true and the
            // framework's OnResume performs the resume.
            if (ShowStatusHandler?.Invoke() == true)
            {
                _OnResume();
                needResume = false;
            }
            else
            {
                needResume = true;
            }
        }

        /// <summary>
        /// Keys are released before the apps terminate, and ComponentEntry.CleanUp matches the
        /// Initialize in OnCreate; base.OnTerminate runs last.
        /// </summary>
        protected override void OnTerminate()
        {
            using (new CheckDeadlock("NUIApp.OnTerminate"))
            {
                FSLogger.Error("NUIApp.OnTerminate");
                UnregisterKey();

                apps.ForEach(s => s.OnTerminate());

                Singleton<Vdb>.GetInstance().UnregisterListener("scale_ratio", this);
                Singleton<Vdb>.GetInstance().UnregisterListener("scale_ratio_launcher", this);
                Singleton<Vdb>.GetInstance().UnregisterListener("rotation", this);

                ComponentEntry.CleanUp();

                base.OnTerminate();
            }
        }

        /// <summary>
        /// On a window-control or cold-boot resume, key events are enabled and the blocking keys
        /// grabbed before anything else. With keepHideState the apps only get OnResume. Otherwise
        /// that same condition runs the three stages (pre, mid, post), where the post stage shows
        /// the view and clears the cold-boot flag; without it the apps only get OnResume and
        /// nothing is shown here.
        /// </summary>
        void _OnResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - START");
            using (new CheckDeadlock("NUIApp.OnResume"))
            {
                FSLogger.Error("NUIApp.OnResume");
                base.OnResume();

                if (GUIDef.WINDOW_CONTROL_ENABLE || IsColdBoot)
                {
                    TVWindow.ReceiveKeyEvent(Window.Instance);
                    TVWindow.GrabKeyList(Window.Instance, blockDuringShowKeys.ToList());
                    Singleton.Resolve<ViewController>()?.SetResumeFlag(true);
                }

                if (keepHideState)
                {
                    FSLogger.Debug("needHideRootView true, Change status to Resume and Don't show view");
                    apps.ForEach(s => s.OnResume());
                    return;
                }
                else
                {
                    using (new CheckTime("NUIApp.OnResume"))
                    {
                        if (GUIDef.WINDOW_CONTROL_ENABLE || IsColdBoot)
                        {
                            OnPreResume();
                            OnMidResume();
                            OnPostResume();
                            // Cleared only on this staged path, so a cold boot that resumes while
                            // keepHideState is set still counts as a cold boot next time.
                            IsColdBoot = false;
                            Singleton.Resolve<ViewController>()?.SetColdBoot(false);
                        }
                        else
                        {
                            apps.ForEach(s => s.OnResume());
                        }
                    }
                }
            }
            FSLogger.CheckTime("NUIApp.OnResume - END 1");
        }

        /// <summary>
        /// For example, after OnCreate resumed directly, needResume is false, so the first call
        /// here only sets it back to true and the second call resumes normally.
        /// </summary>
        protected override void OnResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - START");
            
            if (!needResume)
            {
                needResume = true;
            }
            else
            {
                _OnResume();
            }
            FSLogger.CheckTime("NUIApp.OnResume - END 2");
        }

        /// <summary>
        /// First resume stage; it runs before the apps receive OnResume.
        /// </summary>
        void OnPreResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - PreResume");
            Singleton.Resolve<ViewController>()?.OnPreResume();
        }

        /// <summary>
        /// Apps resume before the ViewController's mid stage, the same order StartShow uses.
        /// </summary>
        void OnMidResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - MidResume");
            apps.ForEach(s => s.OnResume());
            Singleton.Resolve<ViewController>()?.OnMidResume();
        }

        /// <summary>
        /// Last resume stage: it starts the show, stores the window's resource id in config for the
        /// first-screen app and hands ChangeContentVisible to the ViewController.
        /// </summary>
        void OnPostResume()
        {
            FSLogger.CheckTime("NUIApp.OnResume - PostResume");
            using (new CheckDeadlock("NUIApp.OnPostResume"))
            {
                FSLogger.Debug("NUIApp.OnPostResume");
                Show();
                if (GUIDef.FIRSTSCREEN_APP)
                {
                    FSConfigAdapter.GetInstance().SetConfigInt(FSConfigAdapter.IntKey.System_App_Window_Id, Tizen.TV.FLUX.TVWindow.GetResourceID(Window.Instance));
                    FSLogger.Debug($"Window.Instance.GetResourceID() : {Tizen.TV.FLUX.TVWindow.GetResourceID(Window.Instance)}");
                }

                Singleton.Resolve<ViewController>()?.SetContentVisible(ChangeContentVisible);
            }
        }

        protected override void OnPause()
        {
            FSLogger.CheckTime("NUIApp.OnPause - START");
            _OnPause();

            FSLogger.CheckTime("NUIApp.OnPause - END");
        }

        /// <summary>
        /// With window control, the view is hidden with reason ByPause if visible, so HideLater
        /// takes its no-animation path without calling OnHideFinished. The blocking keys are
        /// ungrabbed and focus is cleared. The apps and base.OnPause run in every case.
        /// </summary>
        public void _OnPause()
        {
            using (new CheckDeadlock("NUIApp.OnPause"))
            {
                FSLogger.Error("NUIApp.OnPause");

                if (GUIDef.WINDOW_CONTROL_ENABLE)
                {
                    Singleton.Resolve<ViewController>()?.SetResumeFlag(false);

                    using (new CheckDeadlock("NUIApp.OnPause: UnGrabKeyList"))
                    {
                        TVWindow.UnGrabKeyList(Window.Instance, blockDuringShowKeys.ToList());
                    }

                    if (!Hidden)
                    {
                        hideReason = HideReason.ByPause;
                        Hide();
                    }

                    using (new CheckDeadlock("NUIApp.OnPause: ClearFocus"))
                    {
                        FocusManager.Instance.ClearFocus();
                    }
                }

                apps.ForEach(s => s.OnPause());
                base.OnPause();
                FSLogger.Error("NUIApp.OnPause - END");
            }
        }


        /// <summary>
        /// Hidden turns false at once, but the show only completes in ShowLater, either right here
        /// when no CoBAHandler returned a WaitRelease, or from OnRelease when the last one is
        /// released.
        /// </summary>
        public void Show()
        {
            Hidden = false;
            apps.ForEach(s => s.OnShow());

            foreach (BPIMain app in apps)
            {
                if (!(app is CoBAHandler a))
                {
                    continue;
                }

                WaitRelease wr = a.OnShowDelay();
                // A WaitRelease already in the list is not registered again, so the same object
                // returned by two apps is waited for once.
                if (wr != null && !listWrShow.Contains(wr))
                {
                    wr.SetListener(this, wr);
                    listWrShow.Add(wr);
                }
            }
            if (listWrShow.Count == 0)
            {
                ShowLater();
            }
        }

        /// <summary>
        /// Called back by a WaitRelease with itself as userdata. The object is removed from
        /// whichever pending list holds it, and emptying that list completes the matching show or
        /// hide; for example, two pending show waits need two releases before ShowLater runs.
        /// </summary>
        public void OnRelease(object userdata)
        {
            FSLogger.Debug($"OnRelease : {userdata}");
            if (!(userdata is WaitRelease wr))
            {
                FSLogger.Exception(new Exception("wr is null"));
                return;
            }

            if (listWrShow.Contains(wr))
            {
                FSLogger.Debug($"listWrShow.Contains. Count:{listWrShow.Count}");
                listWrShow.Remove(wr);
                if (listWrShow.Count == 0)
                {
                    ShowLater();
                }
            }
            else if (listWrHide.Contains(wr))
            {
                FSLogger.Debug($"listWrHide.Contains. Count:{listWrHide.Count}");
                listWrHide.Remove(wr);
                if (listWrHide.Count == 0)
                {
                    HideLater();
                }
            }
            else
            {
                FSLogger.Exception(new Exception("any list don't have wr object"));
            }
        }

        /// <summary>
        /// Callback for the wall's parallax appear animation; it publishes the "showfinished" state
        /// with reason "bydown".
        /// </summary>
        internal void OnParallaxMotionAppearFinished()
        {
            SetConfigStrForWall("showfinished", "bydown");
            FSLogger.Debug($"Hidden={Hidden}");
            if (Hidden) Hidden = false;
        }

        /// <summary>
        /// Finishes a show: on a wall that is not preview-only and was switched by the down key,
        /// the parallax appear motion starts first. The ViewController is told to show,
        /// BPIEvent.Show is raised, auto-hide starts if enabled and the keys blocked during show
        /// are released.
        /// </summary>
        internal void ShowLater()
        {
            if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW && Singleton.Resolve<ViewController>()?.CheckSwitchByDownKey() == true)
            {
                Singleton.Resolve<ViewController>()?.StartWithParallaxMotion(OnParallaxMotionAppearFinished);
            }
            Singleton.Resolve<ViewController>()?.OnShow();
            using (new CheckTime("BPIEvent.Show"))
            {
                BpiEvent?.Invoke(BPIEvent.Show);
            }
            windowHider.StartAutoHideIfEnabled();

            TVWindow.UnGrabKeyList(Window.Instance, blockDuringShowKeys.ToList());

            if (!GUIDef.WINDOW_CONTROL_ENABLE)
            {
                Singleton.Resolve<ViewController>()?.SubscribeViewKeyEvent();
            }
        }

        /// <summary>
        /// Auto-hide is off only while content is full; any other status, including no
        /// ViewController, turns it back on.
        /// </summary>
        private void ChangeContentVisible()
        {
            switch (Singleton.Resolve<ViewController>()?.curContentStatus)
            {
                case ContentView.ContentStatus.Full:
                    windowHider.SetAutoHideEnabled(false);
                    break;
                default:
                    windowHider.SetAutoHideEnabled(true);
                    break;
            }
        }

        /// <summary>
        /// Repeats Hide's first phase, but when no WaitRelease is pending it finishes inline with
        /// the wall "off" state and BPIEvent.Hide instead of calling HideLater, and it leaves
        /// needResume unchanged.
        /// </summary>
        public void HideAfterDisappearFinished()
        {
            if (!GUIDef.WINDOW_CONTROL_ENABLE)
            {
                Singleton.Resolve<ViewController>()?.UnSubscribeViewKeyEvent();
            }

            Hidden = true;
            using (new CheckDeadlock($"NUIApp.HideAfterDisappearFinished, call OnHide for apps"))
            {
                apps.ForEach(s => s.OnHide());
            }

            // Cleared before collecting, so only waits from this hide can hold back its
            // completion.
            listWrHide.Clear();
            foreach (BPIMain app in apps)
            {
                if (!(app is CoBAHandler a))
                {
                    continue;
                }

                WaitRelease wr = a.OnHideDelay();
                if (wr != null && !listWrHide.Contains(wr))
                {
                    wr.SetListener(this, wr);
                    listWrHide.Add(wr);
                    FSLogger.Debug($"listWrHide.Add(wr)={wr}, listWrHide.Count={listWrHide.Count}");
                }
            }
            FSLogger.Debug($"HideAfterDisappearFinished listWrHide.Count={listWrHide.Count}");
            // Wall state is written before hideReason is reset, so SetConfigStrForWall still maps
            // the current reason.
            if (listWrHide.Count == 0)
            {
                SetConfigStrForWall("off", "none");

                windowHider.StopAutoHide();
                using (new CheckDeadlock($"NUIApp.HideAfterDisappearFinished, invoke BPIEvent.Hide"))
                {
                    BpiEvent?.Invoke(BPIEvent.Hide);
                }
                hideReason = HideReason.None;
            }
        }

        /// <summary>
        /// First phase of hiding: apps get OnHide and CoBAHandler apps may return WaitRelease
        /// objects; HideLater runs now if none did, or later from OnRelease. needResume is set so
        /// the next framework OnResume shows the view again.
        /// </summary>
        public void Hide()
        {
            if (!GUIDef.WINDOW_CONTROL_ENABLE)
            {
                Singleton.Resolve<ViewController>()?.UnSubscribeViewKeyEvent();
            }

            Hidden = true;
            using (new CheckDeadlock($"NUIApp.Hide, call OnHide for apps"))
            {
                apps.ForEach(s => s.OnHide());
            }

            listWrHide.Clear();
            foreach (BPIMain app in apps)
            {
                if (!(app is CoBAHandler a))
                {
                    continue;
                }

                WaitRelease wr = a.OnHideDelay();
                if (wr != null && !listWrHide.Contains(wr))
                {
                    wr.SetListener(this, wr);
                    listWrHide.Add(wr);
                    FSLogger.Debug($"listWrHide.Add(wr)={wr}, listWrHide.Count={listWrHide.Count}");
                }
            }
            FSLogger.Debug($"Hide listWrHide.Count={listWrHide.Count}");
            if (listWrHide.Count == 0)
            {
                HideLater();
            }

            needResume = true;
        }

        /// <summary>
        /// Writes a JSON object with "state" and "reason" to the Wall_State config. A reason of
        /// "none" is replaced from hideReason: ByDown gives "bydown", BySelf gives "byself", and
        /// ByPause or None give "byotherapp", for example {"state":"off","reason":"byotherapp"}.
        /// </summary>
        public void SetConfigStrForWall(string state, string reason = "none")
        {
            if (reason == "none")
            {
                reason = hideReason == HideReason.ByDown ? "bydown" : (hideReason == HideReason.BySelf ? "byself" : "byotherapp");
            }

            var configStr = new JObject();
            configStr.Add("state", state);
            configStr.Add("reason", reason);
            FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.Wall_State, configStr.ToString());
            FSLogger.Debug($"[state:{state}][reason:{reason}] Request HIDE");
        }

        /// <summary>
        /// Publishes the "preoff" state, then lets the ViewController play the parallax disappear
        /// with the hider's callback.
        /// </summary>
        internal void HideWithAnimationForWall()
        {
            SetConfigStrForWall("preoff", "hideani");
            Singleton.Resolve<ViewController>()?.HideWithParallaxMotion(windowHider.OnParallaxMotionDisappearFinished);
        }

        /// <summary>
        /// On a wall with a hide reason set, only ByDown stops auto-hide and raises BPIEvent.Hide;
        /// BySelf and ByPause just publish the "off" state. Otherwise BySelf and ByDown hide with
        /// animation, while None and ByPause hide without animation, and only None calls
        /// OnHideFinished here. That second path always stops auto-hide and raises BPIEvent.Hide,
        /// and both paths reset hideReason to None.
        /// </summary>
        internal void HideLater()
        {
            FSLogger.Debug($"HideLater hideReason={hideReason}");
            if (GUIDef.THE_WALL_FLAG && hideReason != HideReason.None)
            {
                if (hideReason == HideReason.ByDown)
                {
                    SetConfigStrForWall("off", "none");

                    windowHider.StopAutoHide();
                    using (new CheckDeadlock($"NUIApp.HideLater, invoke BPIEvent.Hide"))
                    {
                        BpiEvent?.Invoke(BPIEvent.Hide);
                    }
                    hideReason = HideReason.None;
                }
                else
                {
                    // Covers BySelf and ByPause on a wall: only the "off" state is published.
                    SetConfigStrForWall("off", "none");
                    hideReason = HideReason.None;
                }
            }
            else
            {
                // Only BySelf and ByDown reach the animated hide; the hider's OnHideFinished is
                // its completion callback.
                if (hideReason != HideReason.None && hideReason != HideReason.ByPause)
                {
                    Singleton.Resolve<ViewController>()?.HideWithAnimation(windowHider.OnHideFinished);
                }
                else
                {
                    using (new CheckDeadlock($"NUIApp.Hide, HideNoAnimation"))
                    {
                        if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW)
                        {
                            SetConfigStrForWall("off", "none");
                        }
                        Singleton.Resolve<ViewController>()?.HideNoAnimation();

                        // With ByPause, OnHideFinished is not called here.
                        if (hideReason == HideReason.None)
                        {
                            windowHider.OnHideFinished();
                        }
                    }
                }
                windowHider.StopAutoHide();
                using (new CheckDeadlock($"NUIApp.Hide, invoke BPIEvent.Hide"))
                {
                    BpiEvent?.Invoke(BPIEvent.Hide);
                }
                hideReason = HideReason.None;
            }
        }

        /// <summary>
        /// The blocking keys are grabbed and the resume flag set before the status check, so an
        /// early return leaves them in place. A null handler does not stop the show, since null
        /// compared to false is false. It then runs the pre and mid resume steps, loads accelerator
        /// and content, shows, and focuses the launcher.
        /// </summary>
        public void StartShow()
        {
            FSLogger.Debug("StartShow");
            TVWindow.GrabKeyList(Window.Instance, blockDuringShowKeys.ToList());
            Singleton.Resolve<ViewController>()?.SetResumeFlag(true);

            if (ShowStatusHandler?.Invoke() == false)
            {
                FSLogger.Debug("ShowStatus Hide, return");
                return;
            }

            // A hide animation still running would otherwise finish after this show.
            Singleton.Resolve<ViewController>()?.CancelHideAnimation();

            Singleton.Resolve<ViewController>()?.OnPreResume();
            apps.ForEach(s => s.OnResume());
            Singleton.Resolve<ViewController>()?.OnMidResume();

            Singleton.Resolve<ViewController>()?.LoadAccelerator();
            Singleton.Resolve<ViewController>()?.LoadContent();

            Show();

            Singleton.Resolve<ViewController>()?.FocusToLauncher();
        }

        /// <summary>
        /// Hands the hide to the WindowHider with reason None after releasing the blocking keys and
        /// clearing the resume flag.
        /// </summary>
        public void StartHide()
        {
            TVWindow.UnGrabKeyList(Window.Instance, blockDuringShowKeys.ToList());
            Singleton.Resolve<ViewController>()?.SetResumeFlag(false);
            windowHider.Hide(HideReason.None);
        }

        /// <summary>
        /// Parses the Vdb "register_keylist" JSON into regKeyList and fills supportKeys. XF86Exit
        /// is special when not on a wall. If the context manager is ready, it is only grabbed as
        /// shared (with window control) and kept out of supportKeys. If it is not ready yet, it is
        /// grabbed exclusively now and the timer switches it to shared later. On a wall it is
        /// treated like any other key.
        /// </summary>
        private void GeneratorKeyList()
        {
            string jsonRegKeyList = (string)Singleton<Vdb>.GetInstance().DataCustomKey("register_keylist");
            FSLogger.Debug(jsonRegKeyList);
            if (jsonRegKeyList != null)
            {
                JObject json = JObject.Parse(jsonRegKeyList);
                regKeyList = json.ToObject<RegisterKeyList>();
                sharedKeyList = new List<string>();
                foreach (var key in regKeyList?.key_list)
                {
                    FSLogger.Debug("key=" + key);
                    if (key == "XF86Exit")
                    {
                        if (!GUIDef.THE_WALL_FLAG)
                        {
                            // A zero timeout checks the ready event without waiting for it.
                            if (Lwipc.WaitEvent("/tmp/context-mgr_ready", 0) != LwipcResult.SUCCESS)
                            {
                                FSLogger.Error("/tmp/context-mgr_ready is not ready -> grep exit key!");
                                // Context Manager is late ready state
                                CmTimer = new Timer(500);
                                // Returning true keeps the timer ticking every 500 ms; returning
                                // false after the switch stops it.
                                CmTimer.Tick += (object source, Timer.TickEventArgs e) =>
                                {
                                    if (Lwipc.WaitEvent("/tmp/context-mgr_ready", 0) != LwipcResult.SUCCESS)
                                    {
                                        return true;
                                    }
                                    FSLogger.Error("/tmp/context-mgr_ready is ready -> ungrep exit key!");
                                    TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.TopExclusive);
                                    if (GUIDef.WINDOW_CONTROL_ENABLE)
                                    {
                                        sharedKeyList.Add("XF86Exit");
                                        TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.FullSharedExclusive);
                                    }
                                    return false;
                                };
                                CmTimer.Start();
                            }
                            else
                            {
                                if (GUIDef.WINDOW_CONTROL_ENABLE)
                                {
                                    sharedKeyList.Add("XF86Exit");
                                    TVWindow.GrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.FullSharedExclusive);
                                }
                                continue;
                            }
                        }
                    }
                    // Reached by every key except XF86Exit when the context manager is already
                    // ready off-wall.
                    supportKeys.Add(new KeyValuePair<string, TVKeyGrabModes>(key, TVKeyGrabModes.TopExclusive));
                }
            }
        }

        /// <summary>
        /// Both lists are built by GeneratorKeyList, which must run first, as it does in OnCreate.
        /// </summary>
        private void RegisterKey()
        {
            TVWindow.GrabKeyList(Window.Instance, commonKeys.ToList());
            TVWindow.GrabKeyList(Window.Instance, supportKeys.ToList());
        }

        private void UnregisterKey()
        {
            TVWindow.UnGrabKeyList(Window.Instance, commonKeys.ToList());
            TVWindow.UnGrabKeyList(Window.Instance, supportKeys.ToList());
            // The shared XF86Exit grab is released only with window control, the only case in
            // which it is made.
            if (GUIDef.WINDOW_CONTROL_ENABLE)
            {
                TVWindow.UnGrabKey(Window.Instance, "XF86Exit", TVKeyGrabModes.FullSharedExclusive);
            }
        }

        protected override void OnLowMemory(Applications.LowMemoryEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLowMemory");
            apps.ForEach(s => s.OnLowMemory());
            Singleton.Resolve<ViewController>()?.SetLowMemory(true);
            base.OnLowMemory(e);
        }

        protected override void OnLocaleChanged(Applications.LocaleChangedEventArgs e)
        {
            FSLogger.Error("NUIApp.OnLocaleChanged");
            base.OnLocaleChanged(e);
            // A null locale is passed on to the apps as null.
            apps.ForEach(s => s.OnLocaleChanged(e.Locale?.ToString()));
            if (GUIDef.THE_WALL_FLAG && !GUIDef.STYLE_ONLY_PREVIEW)
            {
                // On a wall that is not preview-only, the wall state title is rebuilt through a
                // callback sent with FSEventManager.
                FSEventManager.Send(new FSEventManager.FunctionCallback<FSEventManager.Object>(o => { Singleton.Resolve<ViewController>()?.CreateWallStateTitle(); }));
            }
        }

        /// <summary>
        /// Copies the extra data into a string dictionary and applies the view-related keys.
        /// tnc_show "1" after a down-key switch clears hideReason; contentbrowser "1" or "0" moves
        /// focus to content or the launcher when it is elsewhere. The focus-request key sets the
        /// root view position, and entry_point decides the cold-boot flag. The caller id and the
        /// request then go to the ViewController and the apps before it waits for the TV viewer.
        /// </summary>
        protected override void OnAppControlReceived(Applications.AppControlReceivedEventArgs e)
        {
            FSLogger.Error("NUIApp.OnAppControlReceived");
            base.OnAppControlReceived(e);

            var ar = new AppControlEventArgs();

            var extra = e.ReceivedAppControl.ExtraData;
            ar.control = new Dictionary<string, string>();
            foreach (var key in extra.GetKeys())
            {
                extra.TryGet(key, out string value);
                FSLogger.Debug("=========> " + key + ", " + value);
                ar.control.Add(key, value);
            }

            string s1;

            FSLogger.Debug($"CheckSwitchByDownKey={Singleton.Resolve<ViewController>()?.CheckSwitchByDownKey()}");

            s1 = ar.control.GetOrDefault("tnc_show");
            if (s1 == "1" && Singleton.Resolve<ViewController>()?.CheckSwitchByDownKey() == true)
            {
                hideReason = HideReason.None;
            }

            s1 = ar.control.GetOrDefault("contentbrowser");
            if (s1 == "1")
            {
                if (Singleton.Resolve<ViewController>()?.GetFocusViewType().Type != FocusType.Content)
                {
                    Singleton.Resolve<ViewController>()?.FocusToContent(true);
                }
            }
            else if (s1 == "0")
            {
                if (Singleton.Resolve<ViewController>()?.GetFocusViewType().Type == FocusType.Content)
                {
                    Singleton.Resolve<ViewController>()?.FocusToLauncher();
                }
            }

            s1 = ar.control.GetOrDefault("__COBA_REQUEST_FOCUS_ON__");
            // Any focus request that does not name the category layer resets the position to
            // false; an absent key leaves it unchanged.
            if (s1?.Contains("d/dhcategory.layer") == true)
            {
                Singleton.Resolve<ViewController>()?.SetRootViewPosition(true);
            }
            else if (s1 != null)
            {
                Singleton.Resolve<ViewController>()?.SetRootViewPosition(false);
            }

            s1 = ar.control.GetOrDefault("entry_point");
            // Any other entry point, including a missing one, clears the cold-boot flag.
            if (s1 == "booting" || s1 == "cold_booting")
            {
                IsColdBoot = true;
                Singleton.Resolve<ViewController>()?.SetColdBoot(true);
            }
            else
            {
                IsColdBoot = false;
                Singleton.Resolve<ViewController>()?.SetColdBoot(false);
            }

            // The previous app id may come as a collection (its first item is used) or as a single
            // string; when neither yields a value, the caller's application id is used.
            if (e.ReceivedAppControl.ExtraData.IsCollection("__TVCONTEXT_PREV_APP__"))
            {
                if (e.ReceivedAppControl.ExtraData.TryGet("__TVCONTEXT_PREV_APP__", out IEnumerable<string> prevAppId))
                {
                    ar.CallerAppId = prevAppId.FirstOrDefault();
                }
                else
                {
                    ar.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                }
            }
            else
            {
                try
                {
                    ar.CallerAppId = e.ReceivedAppControl.ExtraData.Get<string>("__TVCONTEXT_PREV_APP__");
                }
                catch (KeyNotFoundException)
                {
                    ar.CallerAppId = e.ReceivedAppControl.CallerApplicationId;
                }
            }
            ar.receivedApp = e.ReceivedAppControl;

            Singleton.Resolve<ViewController>()?.OnAppControlReceived();

            apps.ForEach(s => s.OnAppControlReceived(ar));

            using (new CheckTime("CT:WaitForTvViewer"))
            {
                WaitForTvViewer();
            }
        }

        /// <summary>
        /// Blocks up to 10000 ms for the TV viewer's show event; a timeout is only logged and the
        /// caller carries on.
        /// </summary>
        private void WaitForTvViewer()
        {
            using (new CheckDeadlock("Wait for TvViewer ready"))
            {
                if ((Lwipc.WaitEvent("/tmp/cb_show", 10000) != LwipcResult.SUCCESS))
                {
                    FSLogger.Error("tv-viewer(/tmp/cb_show) file not created.");
                }
            }
        }

        /// <summary>
        /// Showing raises the window and enables auto-hide unless keepVisible. With keepVisible
        /// while power is active and ambient mode is the default, iconify is disabled and the view
        /// resumes at once, skipping the next framework OnResume. With a non-default ambient mode
        /// it returns after raising. Any other show re-enables iconify. Hiding on a wall hides the
        /// view without animation first, then hides the window, and calls Hide only if the view is
        /// still shown.
        /// </summary>
        public void SetWindowVisible(bool visible, bool keepVisible)
        {
            FSLogger.Info($"visible={visible}, keepVisible={keepVisible}");
            if (visible == true)
            {
                Window.Instance.Show();
                Window.Instance.Raise();
                windowHider.SetAutoHideEnabled(!keepVisible);

                FSPowerManager Power = new FSPowerManager();
                if (keepVisible == true && Power.PowerState() == FSPowerManager.State.Active)
                {
                    using (new CheckTime("Deviced.GetAmbientMode"))
                    {
                        var AmbientMode = Deviced.GetAmbientMode();
                        if (AmbientMode != default(Tizen.TV.System.Manager.AmbientMode))
                        {
                            return;
                        }
                    }

                    if (Window.Instance.GetAuxiliaryHintValue(hintIdIconify) == "enable")
                    {
                        FSLogger.Info("iconify -> disabled!!!");
                        Window.Instance.SetAuxiliaryHintValue(hintIdIconify, "disable");
                    }
                    _OnResume();
                    needResume = false;
                }
                else
                {
                    if (Window.Instance.GetAuxiliaryHintValue(hintIdIconify) == "disable")
                    {
                        FSLogger.Info("iconify -> enabled!!!");
                        Window.Instance.SetAuxiliaryHintValue(hintIdIconify, "enable");
                    }
                }
            }
            else
            {
                if (GUIDef.THE_WALL_FLAG)
                {
                    Singleton.Resolve<ViewController>()?.HideNoAnimation();
                }
                Window.Instance.Hide();
                if (Hidden == false)
                {
                    Hide();
                }
            }
        }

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

        internal void SetAutoHide(bool enable)
        {
            windowHider.SetAutoHideEnabled(enable);
        }

        /// <summary>
        /// The new value is read back from Vdb rather than taken from the argument; scale ratios
        /// must be stored as boxed floats and rotation as a boxed int for these casts to work. Each
        /// change reapplies the ratio to the view.
        /// </summary>
        public void OnChangeValue(string key, object value)
        {
            switch (key)
            {
                case "scale_ratio":
                    GUIDef.SCALE_RATIO_FOR_ACCELERATOR = (float)Singleton<Vdb>.GetInstance().DataCustomKey("scale_ratio");
                    Singleton.Resolve<ViewController>()?.ApplyRatioToView();
                    return;

                case "scale_ratio_launcher":
                    GUIDef.SCALE_RATIO_FOR_LAUNCHER = (float)Singleton<Vdb>.GetInstance().DataCustomKey("scale_ratio_launcher");
                    Singleton.Resolve<ViewController>()?.ApplyRatioToView();
                    return;

                case "rotation":
                    GUIDef.ROTATION = (int)Singleton<Vdb>.GetInstance().DataCustomKey("rotation");
                    Singleton.Resolve<ViewController>()?.ApplyRatioToView();
                    return;

                default:
                    return;
            }
        }

        public void OnChangeValue(Vdb.StringKey key, string value)
        {
        }

        public void OnChangeValue(Vdb.IntegerKey key, int value)
        {
        }

        /// <summary>
        /// None is declared last, so the default value of this enum is BySelf; hideReason is
        /// therefore set to None explicitly.
        /// </summary>
        internal enum HideReason
        {
            BySelf,
            ByDown,
            ByPause,
            None
        }
    }
}
