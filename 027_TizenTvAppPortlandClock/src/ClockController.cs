/*
 * Owns the burn-protection clock view and a one-shot timer that closes the app. The constructor
 * starts a 300000 ms (five-minute) timer whose first tick exits the application.
 * StartClockController builds the view and fills and places the labels at once, so the first
 * display does not wait for the view's one-second tick. Terminate resets the screensaver timeout,
 * stops the exit timer, and deactivates the view.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Application.Window;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Applications;

namespace Tizen.Tv.App.PortlandClock
{
    class ClockController
    {
        private ClockBurnprotectionView clockView;
        private View viewParent;

        private Timer offTimer;
        private const int OFF_TIME = 300000;

        public ClockController(View parent)
        {
            viewParent = parent;

            clockView = new ClockBurnprotectionView(parent);

            StartOffTimer();
        }

        public void StartClockController()
        {
            clockView.CreateView();
            clockView.UpdateClockInfo();
            clockView.SetTextPosition();
        }

        private void StartOffTimer()
        {
            FSLogger.Debug();
            offTimer = new Timer(OFF_TIME);
            offTimer.Tick += onClockTimerTick;
            offTimer.Start();
        }

        private bool onClockTimerTick(object source, Timer.TickEventArgs e)
        {
            FSLogger.Debug();
            Application.Current.Exit();

            // Returning false stops the timer after this single tick.
            return false;
        }

        private void UpdateDoneCallback()
        {
            FSLogger.Debug("UpdateDoneCallback()");
        }

        private void HandleServerException(string message)
        {
            FSLogger.Error("server exception!!" + message);
        }

        public void Terminate()
        {
            FSLogger.Debug("ClockController Terminate");
            // The screensaver timeout is reset before teardown begins.
            Screensaver.ResetTimeout();

            if (offTimer != null)
            {
                offTimer.Stop();
                offTimer.Dispose();
                offTimer = null;
            }

            if (clockView != null)
            {
                clockView.Deactivate();
            }
        }

        /// <summary>
        /// Builds a new clock view under the same parent, fills it, and shows the window.
        /// </summary>
        public void Update()
        {
            clockView.CreateView();
            clockView.UpdateClockInfo();
            clockView.SetTextPosition();
            clockView.ShowClockView();
        }
    }
}
