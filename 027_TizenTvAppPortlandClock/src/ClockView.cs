/*
 * Singleton that places a black full-screen 1080x1920 background under RootView's view. It also
 * gives a named, empty child view to a ClockController, which starts drawing right away. Any
 * exception during construction is only logged, so backgroundView or clockControl may be left
 * unset. Hide, Show and Destroy each log their own exceptions instead of throwing.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI.Component;
using Tizen.Tv.App.PortlandClock.Util;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.PortlandClock
{
    public class ClockView : global::Tizen.TV.Service.CoBA.Common.Singleton<ClockView>
    {
        private View backgroundView = null;
        private ClockController clockControl;

        public ClockView()
        {
            FSLogger.Debug("ClockView construct");

            try
            {
                backgroundView = new View();

                backgroundView.Name = "PortlandClock BackgroundView";
                backgroundView.Size2D = new Size2D(1080, 1920);
                backgroundView.Position2D = new Position2D(0, 0);
                backgroundView.BackgroundColor = Color.Black;
                // This requires RootView's view to exist; if RootView failed to build it, the
                // exception is caught below and the clock is never created.
                Singleton<RootView>.GetInstance().View().Add(backgroundView);

                View customerView = new View();

                customerView.Name = "PortlandClock ClockView";
                backgroundView.Add(customerView);
                // Creating the controller also starts its five-minute exit timer.
                clockControl = new ClockController(customerView);
                clockControl.StartClockController();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// Rebuilds the clock through the controller, then makes the background visible again.
        /// </summary>
        public void Update()
        {
            clockControl.Update();
            Show();
        }

        public void Hide()
        {
            try
            {
                backgroundView.Hide();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        public void Show()
        {
            try
            {
                backgroundView.Show();
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        /// <summary>
        /// The controller's teardown (its timers, the clock view, the screensaver timeout) runs first;
        /// disposing the background also removes it from RootView; the field is set to null through
        /// the ref parameter.
        /// </summary>
        public void Destroy()
        {
            try
            {
                clockControl.Terminate();
                UIMacro.DisposeView(ref backgroundView);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }
    }
}
