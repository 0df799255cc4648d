using System;
using System.IO;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.TV.Security.Privilege;
using Tizen.TV.System.RscMgr;

namespace Tizen.TV.System.PAM
{
    /// <summary>
    /// The class for <see cref="PlaneAbstractionManager"/>.
    /// </summary>
    /// <remarks>
    /// The <see cref="PlaneAbstractionManager "/> class provides managing method for
    /// HWcursor, MainScaler, SubScaler, Graphics.
    /// </remarks>
    public class PlaneAbstractionManager : global::System.IDisposable
    {
        private readonly string clientSession = "";
        private readonly string smackLabel;
        private readonly string uid;
        private readonly bool cynaraInitialized = false;
        /// <summary>
        /// Only the attribute constructor sets this; after the window constructor it stays false
        /// and Show never fades between images.
        /// </summary>
        private bool useTransition = false;
        /// <summary>
        /// Never set to true in this class, so OnStateChanged acts only while an image engine is
        /// current.
        /// </summary>
        private bool needDisplay = false;
        private bool disposedValue = false;
        private EngineController engineController;
        private TransitionEngine transitionEngine;
        private VideoClipEngine videoClipEngine;
        /// <summary>
        /// Last URL passed to Show; null means hidden. A pending FadeInFinished checks for null and
        /// does nothing.
        /// </summary>
        private string url;

        /// <summary>
        /// A plain delegate field, not an event, so any holder can replace or invoke it. It is also
        /// raised at once when Show gets the current URL again.
        /// </summary>
        public EventHandler ShowFinished;
        public EventHandler HideFinished;

        /// <summary>
        /// Set the property representing a Mute of PAM
        /// </summary>
        /// <exception cref="InvalidOperationException">the audio output policy is not correct</exception>
        /// <exception cref="Exception">mmplayer fail to set muted </exception>
        public bool Muted
        {
            set => engineController.Muted = value;
        }

        /// <summary>
        /// Get the list of valid <see cref="PAMResource"/> list.
        /// </summary>
        /// <remarks>
        /// The function to get a PriorityList of PAMResource by descending order of it's scaling fidelity.
        /// </remarks>
        /// <returns> List of valid <see cref="PAMResource"/>, in descending order of resource fidelity</returns>
        /// <exception cref="Exception">RscManager fail to get a list of resources</exception>
        public static List<PAMResource> GetPriorityList()
        {
            // Returns the shared list cached by ResourceChecker. It is the same instance on every
            // call and is emptied when a ResourceChecker is disposed.
            return ResourceChecker.GetResourceList();
        }

        /// <summary>
        /// Initiate a new instance of PlaneAbstractionManager class.
        /// </summary>
        /// <param name="window">Canvas for rendering.</param>
        /// <exception cref="ArgumentNullException">window is null.</exception>
        /// <exception cref="ResourcesException">resource initialization is failed.</exception>
        /// <exception cref="MethodAccessException">does not have privilege.</exception>
        /// <example>
        /// This example shows images from a playlist.
        /// <code>
        /// using Tizen.TV.NUI;
        /// using Tizen.TV.System.PAM;
        /// 
        /// public partial class App : global::Tizen.TV.Applications.StaticManagedApplication
        /// {
        ///     public PlaneAbstractionManager PAM;
        ///     string[] list = {
        ///         String.Format("file://{0}/res/test_playlist.json", FrameWork.GetResourcePath(0)),            
        ///         String.Format("file://{0}/res/test_playlist2.json", FrameWork.GetResourcePath(0)),            
        ///         String.Format("file://{0}/res/test_playlist3.json", FrameWork.GetResourcePath(0))            
        ///     };
        ///     
        ///     private void AppInit(object sender, EventArgs e)
        ///     {
        ///         PAM = new PlaneAbstractionManager(Framework.Window.Instance);
        ///         PAM.ShowFinished  += AppShowFinished;
        ///         PAM.HideFinished  += AppHideFinished;
        ///         PAM.Show(list[0]);
        ///     }
        ///     
        ///     void AppShowFinished(object sender, EventArgs e)
        ///     {
        ///         Log.Info("TEST", "Finished!");
        ///         NUIApplication.GetDefaultWindow().KeyEvent += KeyEventCallback;
        ///     }
        ///     
        ///     void AppHideFinished(object sender, EventArgs e)
        ///     {
        ///         Log.Info("TEST", "Finished!");
        ///     }
        /// }
        /// </code>
        /// </example>
        public PlaneAbstractionManager(Window window)
        {
            Log.Info(Define.LogTag, "start");
            if (window == null)
            {
                throw new ArgumentNullException("window is null");
            }
            // The privilege is checked before any engine or plane is created, so a refused caller
            // never takes display resources.
            var privilege = "http://tizen.org/privilege/internal/default/platform";
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            cynaraInitialized = true;
            // The caller's SMACK label, read from procfs, identifies this process to Cynara
            // together with the uid.
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            // Any result other than 2 is refused. Cynara is finished before throwing so the
            // session opened above is closed.
            if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) != 2)
            {
                Cynara.CynaraFinish();
                cynaraInitialized = false;
                throw new MethodAccessException(privilege);
            }
            Log.Info(Define.LogTag, "priv check done");

            // The window is wrapped in an attribute. Its flags do not reach useTransition.
            engineController = new EngineController(new PAMAttribute(null, true, window, false));
            engineController.OnStateChanged += OnStateChanged;
            transitionEngine = engineController.GetTransitionEngine(); 
            needDisplay = false;
            Log.Info(Define.LogTag, "Create PAManager");
        }

        /// <summary>
        /// Initiate a new instance of PlaneAbstractionManager class
        /// </summary>
        /// <param name="attribute">the attribute that need to initialize PAM</param>
        /// <exception cref="ArgumentNullException"> attribute is null</exception>
        /// <exception cref="Exception"> mmplayer exception</exception>
        /// <exception cref="ResourceException"> resource initialize fail </exception>
        /// <exception cref="InvalidOperationException"> failed to initialize BaseEngine </exception>
        public PlaneAbstractionManager(PAMAttribute attribute)
        {
            // Same privilege check as the window constructor; here the attribute also decides
            // useTransition.
            var privilege = "http://tizen.org/privilege/internal/default/platform";
            if (Cynara.CynaraInitialize(false) != 0)
            {
                throw new Exception("Cynara Initialization Fail");
            }
            cynaraInitialized = true;
            smackLabel = File.ReadAllText("/proc/self/attr/current");
            uid = Cynara.GetUid();
            if (Cynara.CynaraCheck(smackLabel, clientSession, uid, privilege) != 2)
            {
                Cynara.CynaraFinish();
                cynaraInitialized = false;
                throw new MethodAccessException(privilege);
            }
            Log.Info(Define.LogTag, "priv check done");

            useTransition = attribute.UseTransition;
            engineController = new EngineController(attribute);
            engineController.OnStateChanged += OnStateChanged;
            transitionEngine = engineController.GetTransitionEngine();
            needDisplay = false;
            Log.Info(Define.LogTag, "Create PAManager");
        }

        /// <summary>
        /// Displays the image from the URL.
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <exception cref="InvalidOperationException">can not get instance or fail to prepare and show it.</exception>
        /// <exception cref="UnauthorizedAccessException">illegal access to resources, so previous resources are released.</exception>
        /// <exception cref="ArgumentNullException">A null argument, is known by exception messages.</exception>
        /// <example>
        /// This example shows images from a playlist.
        /// <code>
        /// using Tizen.TV.NUI;
        /// using Tizen.TV.System.PAM;
        /// 
        /// public partial class App : global::Tizen.TV.Applications.StaticManagedApplication
        /// {
        ///     public PlaneAbstractionManager PAM;
        ///     string[] list = {
        ///         String.Format("file://{0}/res/test_playlist.json", FrameWork.GetResourcePath(0)),            
        ///         String.Format("file://{0}/res/test_playlist2.json", FrameWork.GetResourcePath(0)),            
        ///         String.Format("file://{0}/res/test_playlist3.json", FrameWork.GetResourcePath(0))            
        ///     };
        ///     
        ///     private void AppInit(object sender, EventArgs e)
        ///     {
        ///         PAM = new PlaneAbstractionManager(Framework.Window.Instance);
        ///         PAM.ShowFinished  += AppShowFinished;
        ///         PAM.HideFinished  += AppHideFinished;
        ///         PAM.Show(list[0]);
        ///     }
        ///     
        ///     void AppShowFinished(object sender, EventArgs e)
        ///     {
        ///         Log.Info("TEST", "Finished!");
        ///         NUIApplication.GetDefaultWindow().KeyEvent += KeyEventCallback;
        ///     }
        ///     
        ///     void AppHideFinished(object sender, EventArgs e)
        ///     {
        ///         Log.Info("TEST", "Finished!");
        ///     }
        /// }
        /// </code>
        /// </example>
        public void Show(string url)
        {
            Log.Info(Define.LogTag, "[start]");
            if (url is null)
            {
                throw new ArgumentNullException("url is null");
            }
            else if ((url == this.url))
            {
                Log.Error(Define.LogTag, "skip same url : "+url);
                ShowFinished?.Invoke(this, new EventArgs());
                return;
            }

            // The transition layer gets the new image first. It covers the screen while planes are
            // switched and is faded out in OnShowFinished once the new plane reports it has shown.
            transitionEngine.SetImage(url);

            //If this is a following show event, use transition-fade-in effect.
            if (useTransition && engineController.GetCurrentImageEngine() != null)
            {
                transitionEngine.FadeInFinished += FadeInFinished;
                transitionEngine.FadeIn(1000);
            }
            else
            {
                var engine = engineController.GetProperImageEngine();
                if (engine == null)
                {
                    Log.Error(Define.LogTag, "fail to find proper engine! force use grpahics engine");
                    // Graphics is the fallback when no free scaler suits, so a picture is always
                    // attempted.
                    engine = engineController.Graphics;
                }

                try
                {
                    engine.Prepare(url);
                    // Subscribe only after Prepare succeeds, so a Prepare failure leaves no
                    // handler attached to this engine.
                    engine.OnShowFinished += OnShowFinished;
                    engine.Show();
                }
                catch (InvalidOperationException ex)
                {
                    Log.Error(Define.LogTag, ex.Message);
                    // If the chosen engine cannot prepare or show, the image is put on the
                    // transition layer at once with FadeIn(0), and FadeInFinished then tries the
                    // proper engine again.
                    transitionEngine.FadeInFinished += FadeInFinished;
                    transitionEngine.FadeIn(0);
                }
            }
            // FadeInFinished reads this field, so it must hold the new URL by the time a pending
            // fade completes.
            this.url = url;
            Log.Info(Define.LogTag, "[finish]");
        }

        /// <summary>
        /// Displays the image and audio from the URL.
        /// </summary>
        /// <param name="imageUrl">The image URL.</param>
        /// <param name="clipUrl">The clip URL.</param>
        /// <exception cref="ArgumentNullException"> url is null </exception>
        /// <exception cref="InvalidOperationException"> failed to prepare mmplayer</exception>
        /// <exception cref="UnauthorizedAccessException"> does not have permission to access the media. </exception>
        public void Show(string imageUrl, string clipUrl)
        {
            if (imageUrl is null || clipUrl is null)
            {
                throw new ArgumentNullException("url is null, [image]" + imageUrl + "[clip]" + clipUrl);
            }

            // Stop any clip still playing before asking the controller for a clip engine.
            videoClipEngine?.Stop();
            videoClipEngine = engineController.GetProperClipEngine();

            // Without a clip engine only the still image is shown.
            if(videoClipEngine is null)
            {
                Show(imageUrl);
                this.url = imageUrl;
            }
            else
            {
                videoClipEngine.Prepare(clipUrl);

                // The image covers the screen at once on the transition layer. ClipPlay starts the
                // clip when that fade reports done.
                transitionEngine.SetImage(imageUrl);
                transitionEngine.FadeIn(0);
                transitionEngine.FadeInFinished += ClipPlay;
            }
        }

        /// <summary>
        /// One-shot handler. It removes itself first, hides and clears the current image engine so
        /// Hide and OnStateChanged see no image plane, then starts the clip and drops the cover.
        /// </summary>
        private void ClipPlay(object sender, EventArgs e)
        {
            Log.Info(Define.LogTag, "clip play start");
            transitionEngine.FadeInFinished -= ClipPlay;
            var ie = engineController.GetCurrentImageEngine();
            ie?.Hide();
            engineController.SetCurrentImageEngine(null);

            videoClipEngine.Play();

            transitionEngine.Hide();

            videoClipEngine.PlayFinished += ClipPlayFinished;
        }

        /// <summary>
        /// When the clip ends, the image still held by the transition layer fades back in over the
        /// clip.
        /// </summary>
        private void ClipPlayFinished(object sender, EventArgs e)
        {
            videoClipEngine.PlayFinished -= ClipPlayFinished;

            transitionEngine.FadeIn(1000);

            Log.Info(Define.LogTag, "fadein start!");
        }

        /// <summary>
        /// ShowFinished is raised for every sender. Only an ImageEngine becomes current and has the
        /// covering transition layer faded out.
        /// </summary>
        private void OnShowFinished(object sender, EventArgs e)
        {
            var engine = sender as ImageEngine;
            ShowFinished?.Invoke(this, e);

            if (engine != null)
            {
                Log.Info(Define.LogTag, engine+" show finished");
                engine.OnShowFinished -= OnShowFinished;
                engineController.SetCurrentImageEngine(engine);
                transitionEngine.FadeOut(500);
            }
        }

        /// <summary>
        /// Hides the image.
        /// </summary>
        /// <exception cref="UnauthorizedAccessException"> illegal access to resources, so previous resources are released.</exception>
        /// <exception cref="InvalidOperationException"> fail to access state.</exception>
        /// <example>
        /// This example shows images from a playlist one after another.
        /// <code>
        /// using Tizen.TV.NUI;
        /// using Tizen.TV.System.PAM;
        /// 
        /// public partial class App : global::Tizen.TV.Applications.StaticManagedApplication
        /// {
        ///     public PlaneAbstractionManager PAM;
        ///     string[] list = {
        ///         String.Format("file://{0}/res/test_playlist.json", FrameWork.GetResourcePath(0)),            
        ///         String.Format("file://{0}/res/test_playlist2.json", FrameWork.GetResourcePath(0)),            
        ///         String.Format("file://{0}/res/test_playlist3.json", FrameWork.GetResourcePath(0))            
        ///     };
        ///     
        ///     private int i = 0;
        ///     private void AppInit(object sender, EventArgs e)
        ///     {
        ///         PAM = new PlaneAbstractionManager(Framework.Window.Instance);
        ///         PAM.ShowFinished  += AppShowFinished;
        ///         PAM.HideFinished  += AppHideFinished;
        ///         PAM.Show(list[0]);
        ///     }
        /// 
        ///     void AppShowFinished(object sender, EventArgs e)
        ///     {
        ///         PAM.Hide();
        ///     }
        ///     
        ///     void AppHideFinished(object sender, EventArgs e)
        ///     {
        ///         if( ++i == 3 )
        ///         {
        ///             i = 0;
        ///         }
        ///         PAM.Show(list[i]);
        ///     }
        /// }
        /// </code>       
        /// </example>
        public void Hide()
        {
            // HideFinished comes only from the engine's own completion, so with no current engine
            // it is not raised.
            var engine = engineController.GetCurrentImageEngine();
            Log.Info(Define.LogTag, "Hide : " + engine?.ToString().Substring("Tizen.TV.System.PAM.".Length));
            // The transition layer is hidden first so no cover stays up over the plane being
            // hidden.
            transitionEngine?.Hide();
            if (engine != null)
            {
                engine.OnHideFinished += OnHideFinished;
                engine.Hide();
            }
            engineController.SetCurrentImageEngine(null);
            if (transitionEngine != null) transitionEngine.FadeInFinished -= ClipPlay;
            videoClipEngine?.Stop();
            videoClipEngine = null;
            // Clearing the URL marks the hidden state. A later Show of the same URL is then not
            // skipped.
            url = null;
        }

        /// <summary>
        /// One-shot: the handler detaches before forwarding, so a later hide of the same engine
        /// reports once.
        /// </summary>
        private void OnHideFinished(object sender, EventArgs e)
        {
            var engine = sender as ImageEngine;
            if (engine != null)
            {
                Log.Info(Define.LogTag, engine + " hide finished");
                engine.OnHideFinished -= OnHideFinished;
            }
            HideFinished?.Invoke(this, e);
        }

        /// <summary>
        /// Get current <see cref="DisplayState"/>
        /// </summary>
        /// <returns> Current <see cref="DisplayState" /></returns>
        public DisplayState GetCurrentState()
        {
            return engineController.GetCurrentState();
        }

        /// <summary>
        /// Dispose the resources by user.
        /// </summary>
        /// <param name="disposing">Bool value for dispose the managed resources</param>
        private protected virtual void Dispose(bool disposing)
        {
            Log.Info(Define.LogTag, "dispose :" + disposing.ToString());
            if (!disposedValue)
            {
                // CynaraFinish runs at most once, guarded by disposedValue. It also runs from the
                // finalizer.
                if (cynaraInitialized)
                {
                    Cynara.CynaraFinish();
                }
                engineController?.Dispose();
                engineController = null;
                disposedValue = true;
            }
        }

        ~PlaneAbstractionManager()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose the resources by user
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Keeps the finalizer from running Dispose a second time.
            global::System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// One-shot handler, detached first because each fade path subscribes anew.
        /// </summary>
        private void FadeInFinished(object sender, EventArgs e)
        {
            transitionEngine.FadeInFinished -= FadeInFinished;
            // Hide ran while the fade was in progress, so no plane is brought back.
            if (url is null)
            {
                Log.Error(Define.LogTag, "HideState!(url is null)");
                return;
            }

            var properEngine = engineController.GetProperImageEngine();
            var currentEngine = engineController.GetCurrentImageEngine();
           
            if (properEngine == null)
            {
                Log.Error(Define.LogTag, "fail to find proper engine, force use graphics engine");
                properEngine = engineController.Graphics;
            }

            Log.Info(Define.LogTag, "proper="+properEngine.ToString().Substring("Tizen.TV.System.PAM.".Length)
                +" current="+currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));

            if (currentEngine != null)
            {
                Log.Info(Define.LogTag, "wait end!");
                //because can not control nuiengine, cover with transition
                if (currentEngine.Equals(engineController.MainScaler))
                {
                    engineController.MainScaler.waitHandle?.Set();
                }
                if (currentEngine.Equals(engineController.SubScaler))
                {
                    engineController.SubScaler.waitHandle?.Set();
                }
                // When the proper engine is the current one it is re-prepared in place, not
                // hidden.
                if (!currentEngine.Equals(properEngine))
                {
                    currentEngine.Hide();
                }
            }

            // The new engine becomes current before it reports shown. If Prepare or Show fails,
            // the transition layer stays faded in, because only OnShowFinished fades it out.
            try
            {
                properEngine.Prepare(url);
                properEngine.OnShowFinished += OnShowFinished;
                properEngine.Show();
                engineController.SetCurrentImageEngine(properEngine);
            }
            catch (InvalidOperationException ex)
            {
                Log.Error(Define.LogTag, ex.Message);
            }
        }

        /// <summary>
        /// Runs when the controller reports a resource change. It switches planes only if an image
        /// is shown and a different engine is now proper.
        /// </summary>
        private void OnStateChanged(object sender, EventArgs e)
        {
            var properEngine = engineController.GetProperImageEngine();
            var currentEngine = engineController.GetCurrentImageEngine();
            
            if (currentEngine == null && !needDisplay)
            {
                Log.Info(Define.LogTag, "state changed but do not need to display!");
                return;
            }

            if (properEngine == currentEngine)
            {
                Log.Error(Define.LogTag, "do not need to change engine : " + currentEngine?.ToString().Substring("Tizen.TV.System.PAM.".Length));
                return;
            }

            Log.Info(Define.LogTag, "set stop flag");
            // Raises the transition engine's stop flag before the covering fade starts.
            transitionEngine.SetStopFlag(true);
            Log.Info(Define.LogTag, "fadein first, and change engine");
            // The screen is covered first; FadeInFinished then moves the image to the proper
            // engine.
            transitionEngine.FadeIn(500);
            transitionEngine.FadeInFinished += FadeInFinished;
        }
    }
}
