/*
 * Shows a menu-button image over a parent view a second after Show, pops it in with an elastic
 * scale, keeps it up for five seconds, then shrinks and fades it out and releases everything. Show
 * arms delayShowTimer; its tick builds the image and animation and arms showingTimer; that tick
 * starts the hide animations and hooks OnScaleAnimationFinished, which calls Finalize. Hide calls
 * Finalize at once. Calling Show again at any point restarts the one-second delay, and each Show
 * after a Finalize rebuilds the timers and animations.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    /// <summary>
    /// Show FullViewButton.
    /// </summary>
    public class FullViewButton : Singleton<FullViewButton>
    {
        private ImageView buttonIndicator = null;
        private Timer delayShowTimer = null;
        private Timer showingTimer = null;
        /// <summary>
        /// Set on every Show but used only when the delay tick first creates the image, so a later
        /// Show with another parent does not move an existing image.
        /// </summary>
        private View parentView = null;
        /// <summary>
        /// Drives both the pop-in and the shrink-out; Finished is hooked only for the shrink-out,
        /// so only the end of a hide leads to Finalize.
        /// </summary>
        private Tv.App.CoBA.Aodview.NUI.AnimationExtension scaleAnimation = null;
        private Tv.App.CoBA.Aodview.NUI.AnimationExtension opacityAnimation = null;

        /// <summary>
        /// Timer intervals in milliseconds: 1000 before the button appears and 5000 while it stays
        /// up.
        /// </summary>
        const int DELAYSHOW_TIMEOUT = 1000;
        const int SHOWING_TIMEOUT = 5000;
        const int ANIMATION_TIME_SCALE = 500;
        const int ANIMATION_TIME_OPACITY = 200;

        internal void Show(View parentView)
        {
            FSLogger.Debug("FullViewButton Show");

            this.parentView = parentView;

            // Unhooking Finished keeps a shrink-out that is still running from calling Finalize
            // and disposing the button after this new Show.
            if (scaleAnimation != null)
            {
                scaleAnimation.Finished -= OnScaleAnimationFinished;
            }
            showingTimer?.Stop();

            if (delayShowTimer == null)
            {
                // Removing before adding keeps OnDelayShowTimer subscribed exactly once.
                delayShowTimer = new Timer(DELAYSHOW_TIMEOUT);
                delayShowTimer.Tick -= OnDelayShowTimer;
                delayShowTimer.Tick += OnDelayShowTimer;
            }
            else
            {
                // Stop then Start restarts the full second, so repeated Show calls within it keep
                // pushing the appearance back.
                delayShowTimer.Stop();
            }

            delayShowTimer.Start();
        }

        internal void Hide()
        {
            FSLogger.Debug("FullViewButton Hide");

            Finalize();
        }

        // delayShowTimer tick event
        private bool OnDelayShowTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug("OnDelayShowTimer");

            if (buttonIndicator == null)
            {
                buttonIndicator = new ImageView();
                buttonIndicator.Size2D = new Size2D(82, 86);
                buttonIndicator.SetImage(NUI.GUIDef.AOD_MENU_BUTTON);
                buttonIndicator.Position2D = new Position2D(902, 88);
                buttonIndicator.Scale = NUI.GUIDef.SCALE_0;
                parentView.Add(buttonIndicator);
            }

            if (scaleAnimation == null)
            {
                scaleAnimation = new NUI.AnimationExtension(ANIMATION_TIME_SCALE);
                scaleAnimation.EndAction = Animation.EndActions.StopFinal;
            }

            // A re-show can arrive while a shrink-out is animating; unhooking Finished, clearing
            // the scale animation, stopping the fade and forcing opacity back to 1 cancel that
            // hide.
            scaleAnimation.Finished -= OnScaleAnimationFinished;
            scaleAnimation.Clear();
            opacityAnimation?.Stop();
            buttonIndicator.Opacity = 1.0f;
            buttonIndicator.RaiseToTop();
            buttonIndicator.Show();
            scaleAnimation.AnimationToExtension(buttonIndicator, "Scale", NUI.GUIDef.SCALE_100, 0, ANIMATION_TIME_SCALE,
                                                NUI.GUIDef.ALPHAFUNCTION_ELASTIC);
            scaleAnimation.Play();

            if (showingTimer == null)
            {
                showingTimer = new Timer(SHOWING_TIMEOUT);
                showingTimer.Tick -= OnShowingTimer;
                showingTimer.Tick += OnShowingTimer;
            }
            else
            {
                showingTimer.Stop();
            }
            showingTimer.Start();

            FSLogger.Debug("showingTimer start");
            // Returning false makes the NUI timer stop after this tick, so it fires once per
            // Start.
            return false;
        }

        // showingTimer tick event
        private bool OnShowingTimer(object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug("OnShowingTimer");

            if (scaleAnimation == null)
            {
                scaleAnimation = new NUI.AnimationExtension(ANIMATION_TIME_SCALE);
                scaleAnimation.EndAction = Animation.EndActions.StopFinal;
            }

            if (opacityAnimation == null)
            {
                opacityAnimation = new NUI.AnimationExtension(ANIMATION_TIME_SCALE);
                opacityAnimation.EndAction = Animation.EndActions.StopFinal;
            }

            scaleAnimation.Clear();
            scaleAnimation.AnimationToExtension(buttonIndicator, "Scale", NUI.GUIDef.SCALE_0, 0, ANIMATION_TIME_SCALE,
                                                NUI.GUIDef.ALPHAFUNCTION_OUT);

            scaleAnimation.Finished -= OnScaleAnimationFinished;
            scaleAnimation.Finished += OnScaleAnimationFinished;

            opacityAnimation.Clear();
            // The fade is a separate animation on Opacity, played alongside the shrink.
            opacityAnimation.AnimationToExtension(buttonIndicator, "Opacity", 0.0f, 300, ANIMATION_TIME_SCALE,
                                                  NUI.GUIDef.ALPHAFUNCTION_BASIC);

            scaleAnimation.Stop();
            opacityAnimation.Stop();

            scaleAnimation.Play();
            opacityAnimation.Play();

            return false;
        }

        // Finish animation and hide
        private void OnScaleAnimationFinished(object sender, EventArgs e)
        {
            FSLogger.Debug("Finished !!!");

            // Reached only when the shrink-out completes, since only OnShowingTimer hooks this
            // handler.
            Finalize();
        }

        /// <summary>
        /// Each timer and animation is released only when its field is non-null and then set to
        /// null, so a second call, such as Hide after the automatic hide, finds none of them left
        /// to stop.
        /// </summary>
        private void Finalize()
        {
            FSLogger.Debug("Finalize");

            if (delayShowTimer != null)
            {
                delayShowTimer.Stop();
                delayShowTimer.Tick -= OnDelayShowTimer;
                delayShowTimer.Dispose();
                delayShowTimer = null;
            }

            if (showingTimer != null)
            {
                showingTimer.Stop();
                showingTimer.Tick -= OnShowingTimer;
                showingTimer.Dispose();
                showingTimer = null;
            }

            if (scaleAnimation != null)
            {
                // Unhooking first keeps this handler from running again for an animation that is
                // being torn down.
                scaleAnimation.Finished -= OnScaleAnimationFinished;
                scaleAnimation.Stop();
                scaleAnimation.Clear();
                scaleAnimation.Dispose();
                scaleAnimation = null;
            }

            if (opacityAnimation != null)
            {
                opacityAnimation.Stop();
                opacityAnimation.Clear();
                opacityAnimation.Dispose();
                opacityAnimation = null;
            }

            NUI.EraseUtil.DisposeAndErase(ref buttonIndicator);
            FSLogger.Debug("buttonIndicator hided");
        }
    }
}
