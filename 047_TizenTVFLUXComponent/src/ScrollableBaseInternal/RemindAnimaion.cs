/*
 * Plays a reminder motion on a view after a delay. StartRemindTimer arms a one-shot 15-second
 * timer whose tick plays the animation once. Each finish replays it while the view is focused
 * until two plays have run, then starts a 5-second repeating timer whose ticks play it again. The
 * finish handler tops each of those plays up to two. Nothing starts unless RemindEnabled is set.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component.ScrollableBaseInternal
{
    internal class RemindAnimaion : IDisposable
    {
        internal bool RemindEnabled { get; set; } = false;

        private Timer remindTimer;
        private Timer loopRemindTimer;

        private FluxAnimationPlayer remindAni;
        private Component reminderView;
        private int remindCount = 0;
        private static readonly int REMIND_REPEAT_COUNT = 2;

        internal RemindAnimaion()
        {
        }

        /// <summary>
        /// Handlers are detached before each timer and the player are destroyed.
        /// </summary>
        public void Dispose()
        {
            if (loopRemindTimer != null)
            {
                loopRemindTimer.Tick -= OnLoopReminderTimer;
                DestroyUtility.DestroyTimer(ref loopRemindTimer);
            }

            if (remindTimer != null)
            {
                remindTimer.Tick -= OnRemindTimer;
                DestroyUtility.DestroyTimer(ref remindTimer);
            }

            if (remindAni != null)
            {
                remindAni.Finished -= OnRemindAniFinished;
                DestroyUtility.DestroyFluxAnimationPlayer(ref remindAni);
            }

            reminderView = null;
        }
        /// <summary>
        /// Restarts the sequence for a view. It resets the count and cancels any running play and
        /// loop timer before arming the first timer.
        /// </summary>
        internal void StartRemindTimer(Component reminderView)
        {
            if (RemindEnabled == false)
                return;

            remindCount = 0;
            if (remindAni != null)
            {
                remindAni.Stop(FluxAnimationPlayer.EndActions.Cancel);
            }

            if (loopRemindTimer != null)
            {
                loopRemindTimer.Stop();
            }

            if (remindTimer == null)
            {
                remindTimer = new Timer(15000);
                remindTimer.Tick += OnRemindTimer;
            }
            remindTimer.Start();
            this.reminderView = reminderView;
        }

        /// <summary>
        /// Discards the animation and stops both timers. The view reference is kept, so
        /// StartRemindTimer can begin again.
        /// </summary>
        internal void Stop()
        {
            remindAni?.Reset(FluxAnimationPlayer.EndActions.Discard);
            remindTimer?.Stop();
            loopRemindTimer?.Stop();
        }

        /// <summary>
        /// Does nothing without a view. The player is created on first use, and its finish handler
        /// is attached only then.
        /// </summary>
        private void PlayRemindAni()
        {
            if (reminderView != null)
            {
                if (remindAni == null)
                {
                    remindAni = new FluxAnimationPlayer(MotionTypes.Remind_S);
                    remindAni.Finished += OnRemindAniFinished;
                }
                remindAni.Play(reminderView);
                remindCount++;
            }
        }
        /// <summary>
        /// Returning false makes this timer fire once per Start.
        /// </summary>
        private bool OnRemindTimer(object obj, Timer.TickEventArgs e)
        {
            PlayRemindAni();
            return false;
        }

        /// <summary>
        /// Example: the count is 1 after the first play, so it plays again; at 2 the count resets
        /// and the loop timer starts.
        /// </summary>
        private void OnRemindAniFinished(object source, EventArgs e)
        {
            if (reminderView != null && reminderView.IsFocused)
            {
                // do play ani some count
                if (remindCount < REMIND_REPEAT_COUNT)
                {
                    PlayRemindAni();
                }
                else
                {
                    remindCount = 0;
                    if (loopRemindTimer == null)
                    {
                        loopRemindTimer = new Timer(5000);
                        loopRemindTimer.Tick += OnLoopReminderTimer;
                    }
                    loopRemindTimer.Start();
                }
            }
        }

        /// <summary>
        /// Returning true keeps the timer repeating every 5000 ms.
        /// </summary>
        private bool OnLoopReminderTimer(object obj, Timer.TickEventArgs e)
        {
            PlayRemindAni();
            return true;
        }
    }
}
