/*
 * Runs opacity fades of a full-size overlay image that sits on top of the background view. It
 * raises FadeInFinished or FadeOutFinished once the final frame has been presented. Animation and
 * view work has to run in the synchronization context captured at construction, and calls from
 * other threads are posted there. A fade-out waits 500 ms first and is dropped if it is cancelled
 * meanwhile. Show and Hide stop any fade and set opacity at once.
 */
using System;

using Tizen.TV.Multimedia.MediaPlayer;
using Tizen.TV.Multimedia.Unipicture;
using Tizen.TV.Security;
using Tizen.TV.System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Timers;
using System.Threading;

namespace Tizen.TV.System.PAM
{
    /*
     * fade-in / fade-out start
     * OnAnimationFinished<- fade-in or fade-out
     * check opacity
     * show or hide(frame timing)
     */
    internal class GraphicsTransitionEngine : TransitionEngine
    {
        ImageView imageView;
        Animation fadeAni;
        Window window;
        Window.FrameCallbackType presentedCb;
        /// <summary>
        /// Captured from the constructing thread; DoGUIAction posts work back to it.
        /// </summary>
        SynchronizationContext guiCtx;
        string url=null;
        
        public event EventHandler FadeInFinished;
        public event EventHandler FadeOutFinished;
        /// <summary>
        /// Cancels a pending fade-out. Set through SetStopFlag, FadeIn and Destroy, and reset by
        /// whichever check consumes it.
        /// </summary>
        bool needStop=false;


        public GraphicsTransitionEngine()
        {
            guiCtx = SynchronizationContext.Current;
            fadeAni = new Animation();
            fadeAni.Finished += FadeFinished;
            presentedCb = PresentedCallback;
        }

        /// <summary>
        /// Runs when the fade animation ends and picks the frame id from the opacity reached. 1
        /// means shown and 0 means hidden; any other value is logged and forced to fully shown. The
        /// callback is registered before opacity is written, so the event follows the frame
        /// carrying that value.
        /// </summary>
        private void FadeFinished(object sender, EventArgs e)
        {
            Define.FrameId frameId;
            float opacity=imageView.Opacity;
            Log.Info(Define.LogTag, "opacity = " + opacity);
            
            if (opacity == 1)
            {
                frameId = Define.FrameId.ShowFinished;
            }
            else if (opacity == 0)
            {
                frameId = Define.FrameId.HideFinished;
            }
            else
            {
                Log.Error(Define.LogTag, "Animation is not completed!");
                frameId = Define.FrameId.ShowFinished;
                opacity = 1;
            }
            window.AddFramePresentedCallback(presentedCb, (int)frameId);
            imageView.Opacity = opacity;
        }

        private void PresentedCallback(int id)
        {
            Log.Info(Define.LogTag, "PresentedCallback id: " + (Define.FrameId)id);
            if (id == (int)Define.FrameId.ShowFinished) {
                FadeInFinished?.Invoke(this, new EventArgs());
            }
            else if (id == (int)Define.FrameId.HideFinished) {
                FadeOutFinished?.Invoke(this, new EventArgs());
            }
        }

        /// <summary>
        /// A fade-out that arrives here with needStop set is dropped and the flag consumed; a
        /// fade-in ignores the flag. Otherwise the overlay is raised, the previous animation's
        /// targets are cleared and stopped, and opacity is animated to the target. For example,
        /// FadeOut(400) goes from the current opacity to 0 over 400 ms.
        /// </summary>
        void FadeAnimation(int durationMillisec, float destOpacity)
        {
            Log.Info(Define.LogTag, "fade to " + destOpacity + " start!");
            if (needStop &&destOpacity == 0)
            {
                Log.Info(Define.LogTag, "need to stop!");
                // fade-out cancel
                needStop = false;
                return;
            }
            imageView.RaiseToTop();
            fadeAni.Clear();
            fadeAni.Stop();
            fadeAni.AnimateTo(imageView, "Opacity", destOpacity, null);
            fadeAni.Duration = durationMillisec;
            fadeAni.Play();
        }

        public void FadeIn(int durationMillisec)
        {
            Log.Info(Define.LogTag, "fade-in start " + durationMillisec);
            // A fade-out still waiting to start is cancelled, so it cannot undo this fade-in.
            needStop = true;

            if (guiCtx != SynchronizationContext.Current) {
                Log.Info(Define.LogTag, "current thread is not guiCtx");
                DoGUIAction(() => FadeAnimation(durationMillisec, 1));
            }
            else {            
                FadeAnimation(durationMillisec, 1);
            }
        }

        public void FadeOut(int durationMillisec)
        {
            // On the GUI thread the 500 ms wait runs on a pool thread, so GUI code can still set
            // the stop flag; the fade-out is then posted back to the GUI context.
            if (guiCtx != null && guiCtx == SynchronizationContext.Current) {
                // Clearing the flag first means only a stop set during the wait cancels this
                // fade-out.
                needStop = false;
                ThreadPool.QueueUserWorkItem(_ =>
                {
                    Thread.Sleep(500);
                    if (needStop)
                    {
                        Log.Info(Define.LogTag, "need to stop!");
                        needStop = false;
                        return;
                    }
                    Log.Info(Define.LogTag, "fade-out start " + durationMillisec);
                    DoGUIAction(() => FadeAnimation(durationMillisec, 0));
                });
                return;
            }
            // Off the GUI context the calling thread itself blocks for 500 ms before the fade is
            // posted.
            Log.Info(Define.LogTag, "sleep here");
            // need to stop가 잘 안켜짐
            //solution1:sleep and check
            needStop = false;
            Thread.Sleep(500);
            if (needStop)
            {
                Log.Info(Define.LogTag, "need to stop!");

                // fade-out cancel
                needStop = false;
                return;
            }
            Log.Info(Define.LogTag, "fade-out start " + durationMillisec);
            if (guiCtx != SynchronizationContext.Current) {
                //change context to proper one->if not
                Log.Info(Define.LogTag, "current thread is not guictx");

                DoGUIAction(() => FadeAnimation(durationMillisec, 0));
            }
            else {
                FadeAnimation(durationMillisec, 0);
            }
        }

        /// <summary>
        /// Assigns only a changed url, so repeating the same image keeps the loaded resource.
        /// </summary>
        public void SetImage(string url)
        {
            if (url != imageView.ResourceUrl)
            {
                imageView.ResourceUrl = url;
            }
        }

        public void SetWindow(Window window)
        {
            this.window = window;
        }
        /// <summary>
        /// Unlike the graphics image engine's view, this one is raised to the top of the shared
        /// parent, so it covers that view during fades.
        /// </summary>
        public void SetView(View view)
        {
            imageView = new ImageView()
            {
                Size2D = view.Size2D,
                ParentOrigin = NUI.ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                PivotPoint = PivotPoint.Center,
                ResourceUrl = "nothing",
                Opacity = 0, //init to hide
            };
            view.Add(imageView);
            imageView.RaiseToTop();
        }


        /// <summary>
        /// Clearing and stopping the running fade keeps it from overwriting the opacity set here;
        /// no finished event is raised.
        /// </summary>
        public void Show()
        {
            Log.Info(Define.LogTag, "show transitionEngine");

            fadeAni.Clear();
            fadeAni.Stop();
            imageView.Opacity = 1;
        }

        public void Hide()
        {
            Log.Info(Define.LogTag, "hide transitionEngine");

            fadeAni.Clear();
            fadeAni.Stop();
            imageView.Opacity = 0;
        }

        public void Destroy()
        {
            Log.Info(Define.LogTag, "destroy transitionEngine");
            // A fade-out still waiting to start must not touch the disposed view.
            needStop = true;
            imageView?.Dispose();
            fadeAni?.Dispose();
        }

        /// <summary>
        /// Posts asynchronously: the caller continues before the action runs on the GUI context.
        /// </summary>
        void DoGUIAction(Action act)
        {
            guiCtx.Post(new SendOrPostCallback(
                (obj) =>
                {
                    act.Invoke();
                }), null);
        }
        /// <summary>
        /// Lets callers cancel or re-arm a pending fade-out directly.
        /// </summary>
        public void SetStopFlag(bool value)
        {
            needStop = value;
        }

    }
}
