/*
 * Shows a still picture from a URL on a video scaler through Unipicture, rendering on a worker
 * thread. The caller sets the scaler, the window, whose geometry becomes the display area, and the
 * URL, then Show starts render_thread, which configures the player, parses, checks power state and
 * the stop flag, decodes and raises OnShowFinished. A resource-conflict callback sets needStop,
 * posts OnStateChanged to the context captured at construction and blocks for up to one second on
 * waitHandle. Hide and Destroy first wait for the worker, then release the picture handle, the
 * display and the player; needStop is guarded by lock(this).
 */
using System;
using System.Threading;
using Tizen.NUI;
using Tizen.TV.Multimedia;
using Tizen.TV.System.Manager;
using Tizen.TV.NUI;

namespace Tizen.TV.System.PAM
{


    /// <summary>
    /// Engines that show a prepared picture on a window; OnShowFinished and OnHideFinished mark the
    /// end of showing and hiding, and OnStateChanged reports a lost resource.
    /// </summary>
    interface ImageEngine : DisplayEngine
    {
        void Prepare(string url);
        void Show();
        void Hide();
        void Destroy();
        void SetWindow(Window window);
        event EventHandler OnShowFinished;
        event EventHandler OnHideFinished;

        event EventHandler OnStateChanged;
    }

    class VideoImageEngine : ImageEngine
    {
        /// <summary>
        /// Created once in the constructor, so every render registers the same delegate with
        /// AddEventCallback.
        /// </summary>
        private readonly UnipictureEventHandler resourceCb = null;
        private Unipicture picturePlayer;
        private Window window;
        private string url = null;
        private PAMResource scalerType = PAMResource.None;
        /// <summary>
        /// Display area in window coordinates, filled by SetWindow and handed to
        /// SetPictureDisplayArea on each render.
        /// </summary>
        private UnipictureZoomRect zoomRect;
        private SynchronizationContext guiCtx;
        public event EventHandler OnShowFinished;
        public event EventHandler OnHideFinished;

        public event EventHandler OnStateChanged;
        /// <summary>
        /// Set when the worker starts and cleared once the picture handle is destroyed; Hide and
        /// Destroy destroy the handle only while it is set, so it is not destroyed twice.
        /// </summary>
        private bool isHandleAlive = false;
        /// <summary>
        /// Raised by a forced conflict, cleared at the start of Show and whenever the worker acts
        /// on it; read and written under lock(this).
        /// </summary>
        private bool needStop = false;
        /// <summary>
        /// Non-null only while the conflict callback is waiting; public so another thread can call
        /// Set to end the wait early.
        /// </summary>
        public AutoResetEvent waitHandle = null;
        private Thread workerThread;

        public VideoImageEngine()
        {
            guiCtx = SynchronizationContext.Current;
            resourceCb = OnResourceConflict;
            waitHandle = null;
        }
        public void SetScalerType(PAMResource scalerType)
        {
            this.scalerType = scalerType;
        }
        /// <summary>
        /// Only ForcedDestroyByHigherPriority is acted on; any other result is just logged.
        /// needStop makes a running worker return before Decode or skip OnShowFinished, and
        /// OnStateChanged carries the scaler in a ResourceEventArgs. The calling thread then blocks
        /// for up to 1000 ms, and a Set or a timeout both lead to the same log and cleanup.
        /// </summary>
        private void OnResourceConflict(IntPtr pictureHandle, UnipictureEventType eventType, UnipictureEventResult resultCode)
        {
            Log.Error(Define.LogTag, "[" + scalerType.ToString() + "]" + resultCode.ToString());
            if (resultCode == UnipictureEventResult.ForcedDestroyByHigherPriority)
            {
                lock (this)
                {
                    needStop = true;
                }
                DoGUIAction(() =>
                {
                    var e = new ResourceEventArgs();
                    e.PAMResource = scalerType;
                    OnStateChanged?.Invoke(this, e);
                });
                // A new event is made for each conflict and disposed and cleared in the finally
                // block, whether the wait ended by Set or by timeout.
                waitHandle = new AutoResetEvent(false);
                try
                {
                    waitHandle.WaitOne(1000);
                    Log.Error(Define.LogTag, "[" + scalerType.ToString() + "]wake up!");
                }
                catch (ObjectDisposedException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
                catch (AbandonedMutexException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
                catch (InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
                finally
                {
                    waitHandle?.Dispose();
                    waitHandle = null;
                }
            }
        }

        /// <summary>
        /// Position and size are copied now and truncated to int, so later window moves need
        /// another SetWindow. Example: position (100.7, 50.0) and size 1920x1080 give X=100, Y=50,
        /// Width=1920, Height=1080.
        /// </summary>
        public void SetWindow(Window window)
        {
            if (window == null)
            {
                throw new ArgumentNullException("window is null");
            }
            Log.Info(Define.LogTag, "[" + scalerType.ToString() + "]set window " + TVWindow.GetResourceID(window));
            this.window = window;
            this.zoomRect.X = (int)window.WindowPosition.X;
            this.zoomRect.Y = (int)window.WindowPosition.Y;
            this.zoomRect.Width = (int)window.WindowSize.Width;
            this.zoomRect.Height = (int)window.WindowSize.Height;
        }

        /// <summary>
        /// The URL is logged before the null check, then stored for the next render, which reads it
        /// on the worker thread.
        /// </summary>
        public void Prepare(string url)
        {
            Log.Info(Define.LogTag, "[" + scalerType.ToString() + "]" + url);
            if (url == null)
            {
                throw new ArgumentNullException("url is null");
            }
            this.url = url;
        }


        /// <summary>
        /// needStop is cleared first so a conflict from an earlier run cannot cancel this one. A
        /// worker still recorded is joined so only one renders at a time, then a new thread starts
        /// and Show returns without waiting for it.
        /// </summary>
        public void Show()
        {
            lock (this)
            {
                needStop = false;
            }
            if (workerThread != null)
            {
                Log.Error(Define.LogTag, "workerThread is still alive");
                workerThread.Join();
                Log.Info(Define.LogTag, "join workerThread");
                workerThread = null;
            }
            lock (this)
            {
                Log.Info(Define.LogTag, "stopflag : " + needStop.ToString());
            }
            workerThread = new Thread(new ParameterizedThreadStart(render_thread));
            workerThread.Start();
        }

        /// <summary>
        /// Reuses a Unipicture left by an earlier run unless Hide or Destroy disposed it. The
        /// scaler, handle, conflict callback, display, geometry, area, alpha and display value are
        /// all set before Parse.
        /// </summary>
        private void render_thread(object obj)
        {
            Manager.PowerState state = Manager.PowerState.Active;
            Log.Info(Define.LogTag, "render_thread start!");
            try
            {
                picturePlayer = picturePlayer ?? new Unipicture();
                isHandleAlive = true;
                picturePlayer.SetAvocFlag(UnipictureAvocFlag.BlockAllRequest);

                // Graphics and None map to no Unipicture scaler: the case is logged and rendering
                // goes on without a SetScalerType call.
                if (scalerType == PAMResource.MainScaler)
                {
                    picturePlayer.SetScalerType(UnipictureScalerType.MAIN);
                }
                else if (scalerType == PAMResource.SubScaler1)
                {
                    picturePlayer.SetScalerType(UnipictureScalerType.SUB_1);
                }
                else if (scalerType == PAMResource.SubScaler2)
                {
                    picturePlayer.SetScalerType(UnipictureScalerType.SUB_2);
                }
                else if (scalerType == PAMResource.SubScaler3)
                {
                    picturePlayer.SetScalerType(UnipictureScalerType.SUB_3);
                }
                else
                {
                    Log.Error(Define.LogTag, "unsupported scalertype " + scalerType);
                }

                picturePlayer.CreateHandleFromUrl(url);
                picturePlayer.AddEventCallback(UnipictureEventType.ResourceConflict, resourceCb);
                picturePlayer.InitDisplayForNUI(TVWindow.GetWindowHandle(window));
                picturePlayer.SetGeometrySize(UnipictureGeometryMode.Window);
                picturePlayer.SetPictureDisplayArea(zoomRect);
                picturePlayer.SetAlpha(255);
                picturePlayer.SetDisplayValue(1);
                picturePlayer.Parse();

                // Checked after Parse and before Decode: if the set is off or a conflict arrived,
                // the handle is destroyed, the stop is consumed by clearing needStop, and
                // OnShowFinished is never raised.
                lock (this)
                {
                    state = Deviced.DevicePowerGetState();
                    Log.Error(Define.LogTag, "current power state : " + state);
                    if (state == Manager.PowerState.Off || needStop == true)
                    {
                        Log.Error(Define.LogTag, "need to stop!");
                        picturePlayer.DestroyPicturHandle();
                        isHandleAlive = false;
                        needStop = false;
                        return;
                    }
                }

                // The handle is destroyed right after Decode, so Hide and Destroy later find
                // isHandleAlive false and only tear down the display.
                picturePlayer.Decode();
                picturePlayer.DestroyPicturHandle();
                isHandleAlive = false;
                Log.Info(Define.LogTag, "[" + scalerType.ToString() + "]display done");

                // Catches a conflict that arrived during Decode; OnShowFinished is then
                // suppressed.
                lock (this)
                {
                    if (needStop == true)
                    {
                        Log.Error(Define.LogTag, "need to stop!");
                        needStop = false;
                        return;
                    }
                }
                // Raised on the worker thread itself, unlike OnStateChanged, which is posted to
                // the GUI context.
                OnShowFinished?.Invoke(this, new EventArgs());

            }
            catch (InvalidOperationException e)
            {
                // Any Unipicture call may throw here; a stop or power-off ends the run quietly,
                // any other failure tears everything down.
                Log.Error(Define.LogTag, e.Message);

                lock (this)
                {
                    state = Deviced.DevicePowerGetState();
                    Log.Error(Define.LogTag, "current power state : " + state);
                    if (state == Manager.PowerState.Off || needStop == true)
                    {
                        Log.Error(Define.LogTag, "need to stop!");
                        picturePlayer.DestroyPicturHandle();
                        isHandleAlive = false;
                        needStop = false;
                        return;
                    }
                }
                // Called from the worker itself: JoinWorker sees the current thread and skips the
                // join, and the player is disposed, so the next Show creates a new one.
                Destroy();
                return;
            }
            finally
            {
                // Clears the field when the worker ends, so a later Show, Hide or Destroy finds no
                // thread to join.
                workerThread = null;
            }
        }

        /// <summary>
        /// Waits for the render thread to finish, unless called from it. The picture handle is
        /// released before the display, and the player is disposed after the display is torn down.
        /// </summary>
        public void Hide()
        {
            JoinWorker();
            if (isHandleAlive)
            {
                try
                {
                    picturePlayer?.DestroyPicturHandle();
                    isHandleAlive = false;
                }
                catch (InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
            }
            try
            {
                picturePlayer?.DestroyDisplay();
                // OnHideFinished is raised only if DestroyDisplay succeeded; on failure Destroy
                // cleans up and the exception is rethrown to the caller.
                OnHideFinished?.Invoke(this, new EventArgs());
            }
            catch (InvalidOperationException e)
            {
                Log.Error(Define.LogTag, e.Message);
                Destroy();
                throw;
            }
            // The player is disposed after the display is gone, so the next Show builds a fresh
            // Unipicture.
            picturePlayer?.Dispose();
            picturePlayer = null;
        }

        /// <summary>
        /// The field is copied to a local because the worker's finally may set it to null
        /// meanwhile; joining is skipped on the worker itself to avoid waiting on its own thread.
        /// </summary>
        private void JoinWorker()
        {
            Thread worker = workerThread;
            if (worker != null && worker != Thread.CurrentThread)
            {
                worker.Join();
            }
        }

        /// <summary>
        /// Requires construction on a thread with a SynchronizationContext; the action runs later,
        /// and the caller does not wait.
        /// </summary>
        private void DoGUIAction(Action act)
        {
            guiCtx.Post(obj =>
            {
                act();
            }, null);
        }

        /// <summary>
        /// Waits for the render thread to finish, unless called from it, then releases the handle,
        /// the display and the conflict wait event.
        /// </summary>
        public void Destroy()
        {
            if (workerThread != null)
            {
                JoinWorker();
                workerThread = null;
            }
            if (isHandleAlive)
            {
                try
                {
                    picturePlayer?.DestroyPicturHandle();
                    isHandleAlive = false;
                }
                catch (InvalidOperationException e)
                {
                    Log.Error(Define.LogTag, e.Message);
                }
            }
            try
            {

                Log.Info(Define.LogTag, "destroy" + picturePlayer?.ToString());
                // A display failure is only logged here, unlike Hide, which rethrows it.
                picturePlayer?.DestroyDisplay();

            }
            catch (InvalidOperationException e)
            {
                Log.Error(Define.LogTag, e.ToString());
            }
            finally
            {
                picturePlayer?.Dispose();
                picturePlayer = null;
                // The wait event is released here as well as in the conflict callback's finally
                // block.
                waitHandle?.Dispose();
                waitHandle = null;
            }

        }

    }
}
