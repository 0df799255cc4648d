/*
 * Provides a TV application base class that ties the NUI lifecycle to a seal websocket connection,
 * Settings menu-item disabling and focus restoration. OnCreate can start the seal initialization
 * on a background task and can subscribe to window focus changes. Resume and focus-in disable the
 * menu items passed to SetConfig, and pause re-enables them. Focus-out saves the focused view in
 * SAFFocusMgr, and focus-in restores it; each also calls an overridable hook. ThreadMgr wraps
 * thread and task creation and can run continuations on the UI task scheduler. SetConfig must run
 * before OnCreate for WINDOW_EVT to change whether focus events are subscribed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Tizen.NUI;
using Tizen.Uix.Tts;
using Tizen.TV.Service.Seal;
using LitJson;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Log = Tizen.Log;
using Tizen.TV.Service.Settings;

namespace Tizen.TV.Service.SAF
{
    public class SAFUIApplication : TVUIApplication
    {
        /// <summary>
        /// Stays null until SetConfig receives a string[] for DISABLE_MENU; while null, disableMenu
        /// does nothing.
        /// </summary>
        private string[] menuItems = null;
        /// <summary>
        /// Read in both OnCreate and OnTerminate, so changing it between them leaves the
        /// FocusChanged subscribe and unsubscribe unbalanced.
        /// </summary>
        private bool isHdlWindowEvt = true;
        private bool bInitSeal;

        /// <summary>
        /// Starts true, so the first focus-out proceeds, but a focus-in that arrives before any
        /// focus-out returns early without restoring focus.
        /// </summary>
        private bool isWinFocusGained = true;

        public delegate void SealEventHandler(object sender, bool isReady);
        /// <summary>
        /// Raised only from SetSealInitCallback and always with true, so handlers added after that
        /// call are not notified.
        /// </summary>
        private SealEventHandler sealReadyCallbacks;
        public event SealEventHandler SealReadyEvent
        {
            add { this.sealReadyCallbacks += value; }
            remove { this.sealReadyCallbacks -= value; }
        }

        private string PKGName;
        public SAFUIApplication(string appName, bool initSeal = true, WindowMode windowMode = WindowMode.Opaque)
           : base(windowMode)
        {
            SAFLogger.Log("SAFUIApplication init, appName = " + appName);
            SAFLogger.Log("SAF Version is:Y19-20181227.1");
            this.bInitSeal = initSeal;
            this.PKGName = appName;
        }

        protected override void OnPreCreate()
        {
            base.OnPreCreate();
        }

        /// <summary>
        /// Values of the wrong runtime type are ignored without error; for example, a
        /// List&lt;string&gt; for DISABLE_MENU leaves menuItems unchanged.
        /// </summary>
        public void SetConfig(AppConfigType type, Object value)
        {
            SAFLogger.Log("type = " + type + ", value = " + value);
            switch (type)
            {
                case AppConfigType.DISABLE_MENU:
                    SAFLogger.Log("typeof(value) = " + value?.GetType());
                    if (value is string[])
                    {
                        this.menuItems = value as string[];
                    }
                    break;
                case AppConfigType.WINDOW_EVT:
                    if (value is bool)
                    {
                        this.isHdlWindowEvt = (bool)value;
                    }
                    break;
            }
        }

        protected override void OnCreate()
        {
            SAFLogger.Log("onCreate");
            base.OnCreate();

            // Requested here on the UI thread before SAFInitSeal asks for the same scheduler from
            // a thread-pool task; the returned scheduler is not kept.
            UITaskSchedulerService scheduler = UITaskSchedulerService.Instance;
            scheduler.GetUITaskScheduler();

            if (this.bInitSeal)
            {
                this.SAFInitSeal();
            }
            if (isHdlWindowEvt)
            {
                Tizen.NUI.Window.Instance.FocusChanged += OnWinFocusChanged;
            }

            AudioFeedback audioFeedback = AudioFeedback.Instance;
            audioFeedback.StateAudioFeedbackEnable = true;

            Tizen.NUI.Window.Instance.AddAuxiliaryHint("wm.policy.win.iconify.buffer.flush", "0");
        }

        private void OnWinFocusChanged(object sender, Tizen.NUI.Window.FocusChangedEventArgs e)
        {
            SAFLogger.Log("OnWinFocusChanged, e.FocusGained = " + e.FocusGained.ToString());
            if (e.FocusGained)
            {
                SAFLogger.Log("Window focus in");
                SAFWinFocusIn();
            }
            else
            {
                SAFLogger.Log("Window focus out");
                SAFWinFocusOut();
            }
        }

        /// <summary>
        /// Runs the focus-in steps only after a recorded focus-out, so duplicate focus-in events
        /// have no effect.
        /// </summary>
        private void SAFWinFocusIn()
        {
            SAFLogger.Log("Window focus in");
            if (isWinFocusGained)
            {
                SAFLogger.Log("Window is already focusIn, nothing");
                return;
            }

            this.disableMenu();

            // If the window regains focus with nothing focused, the view saved at the last
            // focus-out gets focus again.
            Tizen.NUI.BaseComponents.View lastFocuedView = SAFFocusMgr.GetInstance().GetFocus();
            if (lastFocuedView == null)
            {
                SAFLogger.Log("lastFocuedView = " + SAFFocusMgr.GetInstance().DeactiveFocusedView);
                SAFFocusMgr.GetInstance().SetFocus(SAFFocusMgr.GetInstance().DeactiveFocusedView);
            }
            else
            {
                SAFLogger.Log("exist focused view when window focus in");
            }
            OnWindowFocusIn();
            // The flag is set after OnWindowFocusIn runs, so the subclass hook still sees the
            // window as unfocused.
            isWinFocusGained = true;
        }

        private void SAFWinFocusOut()
        {
            SAFLogger.Log("Window focus out");
            if (!isWinFocusGained)
            {
                SAFLogger.Log("Window is already focusOut, nothing");
                return;
            }
            // The focused view is saved before ClearFocus; with the steps reversed, the saved
            // value would be whatever GetFocus returns after clearing. OnWindowFocusOut also runs
            // while the focus is still in place.
            SAFFocusMgr.GetInstance().DeactiveFocusedView = SAFFocusMgr.GetInstance().GetFocus();
            OnWindowFocusOut();
            SAFFocusMgr.GetInstance().ClearFocus();
            isWinFocusGained = false;
        }

        protected override void OnResume()
        {
            base.OnResume();
            this.disableMenu();
        }

        /// <summary>
        /// Removes every Settings item disabled under this package name, not only the ones in
        /// menuItems.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            this.enableMenu();
        }

        protected override void OnTerminate()
        {
            SAFLogger.Log("OnTerminate");
            base.OnTerminate();
            if (isHdlWindowEvt)
            {
                Tizen.NUI.Window.Instance.FocusChanged -= OnWinFocusChanged;
            }
            SAFLogger.D("will destroy seal's websocket connection");

            // The name check ignores case, so a package named "MyContent.App" skips
            // WebsocketConnection.Destroy.
            if (!this.PKGName.ToLower().Contains("mycontent"))
            {
                Log.Debug("sealayer", "seal Test : OnTerminate IN");
                WebsocketConnection.Destroy();
                Log.Debug("sealayer", "seal Test : OnTerminate OUT");
            }
            else
            {
                Log.Debug("sealayer", "seal Test : Mycontent Terminate!!!");
            }
        }

        private void disableMenu()
        {
            SAFLogger.Log("");
            if (this.menuItems != null && this.PKGName != null)
            {
                SAFLogger.Log("will disable menu items[count: " + this.menuItems.Length + "] = " + this.menuItems.ToString());
                // The list and its length are passed separately; for example, { "a", "b" } is sent
                // with a count of 2 and keyed by PKGName.
                Settings.Settings.DisableItemsByList(this.menuItems, this.menuItems.Length, this.PKGName);
            }
        }

        private void enableMenu()
        {
            SAFLogger.Log("");
            if (this.PKGName != null)
            {
                Settings.Settings.RemoveDisabledItemsByAppname(PKGName);
            }
        }

        public virtual void OnWindowFocusIn()
        {
            SAFLogger.Log("safBase windowFocusIn");
        }

        public virtual void OnWindowFocusOut()
        {
            SAFLogger.Log("safBase windowFocusOut");
        }

        private void SAFInitSeal()
        {
            SAFLogger.Log("InitSeal task start");
            // The thread-pool task lets OnCreate return without waiting for the websocket setup.
            // The callback is registered before init is called.
            Task.Run(() =>
                {
                    WebsocketConnection.SetScheduler(UITaskSchedulerService.Instance.GetUITaskScheduler(), UITaskSchedulerService.Instance.GetUIThread());
                    WebsocketConnection.SetCallback("SetSealInitCallback", SetSealInitCallback);
                    WebsocketConnection.init();
                }
            );
        }

        /// <summary>
        /// Handler named "SetSealInitCallback" on the websocket side; it ignores its payload and
        /// returns an empty string.
        /// </summary>
        private string SetSealInitCallback(JsonData InValue)
        {
            SAFLogger.Log("SetSealInitCallback IN");
            this.sealReadyCallbacks?.Invoke(this, true);
            return "";
        }
    }

    /// <summary>
    /// Starts work off the calling thread; only some overloads route continuations to the UI task
    /// scheduler.
    /// </summary>
    public static class ThreadMgr
    {
        /// <summary>
        /// The thread is started before it is returned, so the caller gets a running or finished
        /// thread.
        /// </summary>
        public static global::System.Threading.Thread ThreadStart(global::System.Threading.ThreadStart tm)
        {
            global::System.Threading.Thread t = new global::System.Threading.Thread(tm);
            t.Start();

            return t;
        }

        public static global::System.Threading.Thread ThreadStart(global::System.Threading.ParameterizedThreadStart tm, object o)
        {
            global::System.Threading.Thread t = new global::System.Threading.Thread(tm);
            t.Start(o);

            return t;
        }

        /// <summary>
        /// Returns no task, so the caller observes the result only through continuationAction.
        /// ContinueWith is given no options, so the continuation also runs when action throws.
        /// </summary>
        public static void StartNewTask(Action action, Action<Task> continuationAction, bool processInUITaskScheduler = false)
        {
            Task task = Task.Factory.StartNew(action);

            if (processInUITaskScheduler)
            {
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }
            else
            {
                task.ContinueWith(continuationAction);
            }
        }

        public static Task StartNewTask(Action action)
        {
            Task task = Task.Factory.StartNew(action);

            return task;
        }

        /// <summary>
        /// Unlike the Action overload, a non-null continuation always goes to the UI scheduler. The
        /// returned task is the original task, not the continuation.
        /// </summary>
        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function, Action<Task<TResult>> continuationAction)
        {
            Task<TResult> task;

            task = Task.Factory.StartNew(function);

            if (continuationAction != null)
            {
                task.ContinueWith(continuationAction, UITaskSchedulerService.Instance.GetUITaskScheduler());
            }

            return task;
        }

        /// <summary>
        /// No continuation is attached; the caller awaits or inspects the returned task.
        /// </summary>
        public static Task<TResult> StartNewTask<TResult>(Func<TResult> function)
        {
            Task<TResult> task;

            task = Task.Factory.StartNew(function);

            return task;
        }
    }

}
