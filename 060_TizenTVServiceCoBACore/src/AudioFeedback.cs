/*
 * Plays short UI sound cues through the Feedback library, but only while the power manager reports
 * the Active state. Navigation cues raised by component-observer callbacks are queued in a list
 * and signalled on a semaphore. A background thread started in the constructor takes each cue off
 * the queue and plays it, so the callback never waits on audio. BPI events set isShown and
 * isContentBrowser, which decide whether navigation and close sounds play. Start and Stop
 * subscribe and unsubscribe with the same mask, and Finish sets escape and wakes the thread so it
 * can exit.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System.Manager;

namespace Tizen.TV.Service.CoBA.Core
{
    internal sealed class AudioFeedback : Singleton<AudioFeedback>, IComponentListener, OnBPIListener
    {
        /// <summary>
        /// Each value is handed unchanged to Feedback.FeedbackPlay.
        /// </summary>
        public enum Pattern
        {
            MoveNavigation = 65,

            Select = 69,

            Home_Open = 90,

            Home_Close = 89,
        }

        public static AudioFeedback audioFeedback;
        /// <summary>
        /// True only when FeedbackInitialize returned 0; the finalizer unregisters and
        /// deinitializes only in that case.
        /// </summary>
        private bool isInitialized;

        private bool escape = false;
        /// <summary>
        /// True from SetCbPopupShow until HideCb; navigation sounds are queued only while it is
        /// set.
        /// </summary>
        private bool isShown = false;

        /// <summary>
        /// True from LaunchVCB until HideVCB; while set, popup and toast hide events play no
        /// Home_Close sound.
        /// </summary>
        bool isContentBrowser = false;

        /// <summary>
        /// Counts queued cues plus shutdown wake-ups, starting at 0; a Release beyond 100 pending
        /// counts throws SemaphoreFullException.
        /// </summary>
        private Semaphore semPlayMoveNavigation = new Semaphore(0, 100);
        private List<Pattern> listAudio = new List<Pattern>();
        private FSPowerManager powerManager = new FSPowerManager();

        private readonly uint mask =
            (uint)(Mask.EventType.Focused | Mask.EventType.Selected |
                   Mask.NotifyType.MenuSelected);

        private void m_Main()
        {
            FSThread.SetName("AudFeedback");

            while (!escape) {
                // Blocks until m_Play queues a cue, or until Finish or the finalizer releases for
                // shutdown; escape is rechecked so that a shutdown wake-up plays nothing.
                semPlayMoveNavigation.WaitOne();
                if (escape) {
                    FSLogger.Debug("AudioFeedbackThread Escape");
                    break;
                }

                bool hasCue;
                // Only the dequeue happens under the lock; Play runs outside it so m_Play callers
                // are not held up by playback.
                lock (listAudio) {
                    hasCue = listAudio.Count > 0;
                    if (hasCue) {
                        listAudio.RemoveAt(0);
                    }
                }
                if (hasCue) {
                    // The removed entry is not read: whatever pattern was queued, MoveNavigation
                    // is played.
                    Play(Pattern.MoveNavigation);
                }
            }

            FSLogger.Debug("AudioFeedbackThread Terminated");
        }

        private AudioFeedback()
        {
            if (Feedback.FeedbackInitialize() == 0) {
                isInitialized = true;

                BPIFactory.GetInstance().RegisterEvent(this);
            }

            Thread thAudioFeedback =
                new Thread(unused => m_Main());
            thAudioFeedback.Start();
        }

        ~AudioFeedback()
        {
            semPlayMoveNavigation.Release();
            escape = true;

            if (isInitialized) {
                BPIFactory.GetInstance().UnregisterEvent(this);
                Feedback.FeedbackDeinitialize();
            }
        }

        public void Start()
        {
            FSLogger.Debug("AudioFeedback - Run");
            Singleton<ComponentObserver>.GetInstance().SubscribeListener(this,
                                                                         mask);
        }

        public void Stop()
        {
            FSLogger.Debug("AudioFeedback - Run");
            Singleton<ComponentObserver>.GetInstance().UnsubscribeListener(
                this, mask);
        }

        private void m_Play(Pattern pattern)
        {
            using (new CheckTime(string.Format("Play:{0}", pattern))) {
                try {
                    lock (listAudio) {
                        listAudio.Add(pattern);
                        // Releasing inside the lock keeps the semaphore count in step with the
                        // list entries.
                        semPlayMoveNavigation.Release();
                    }
                } catch (Exception exception) {
                    FSLogger.Exception(exception);
                }
            }
        }

        /// <summary>
        /// Runs on the caller's thread: the worker calls it for queued cues, and OnBPIEvent calls
        /// it directly for Home_Close. Non-Active power states drop the sound, and any exception is
        /// logged rather than thrown.
        /// </summary>
        public void Play(Pattern pattern)
        {
            try {
                FSLogger.Debug(string.Format("pattern : {0}", pattern));
                FSPowerManager.State powerState = powerManager.PowerState();
                FSLogger.Debug(string.Format("powerState : {0}", powerState));

                if (powerState == FSPowerManager.State.Active) {
                    Feedback.FeedbackPlay(pattern);
                }
            } catch (Exception e) {
                FSLogger.Exception(e);
            }
        }

        public void OnBPIEvent(BPIEvent e)
        {
            FSLogger.Debug(string.Format("EVENT : {0}", e));

            switch (e) {
                case BPIEvent.SetCbPopupHide:
                case BPIEvent.HideCbToast:
                    if (!isContentBrowser) {
                        Play(Pattern.Home_Close);
                    }
                    break;

                case BPIEvent.SetCbPopupShow:
                    isShown = true;
                    break;

                case BPIEvent.HideCb:
                    isShown = false;
                    break;

                case BPIEvent.LaunchVCB:
                    isContentBrowser = true;
                    break;

                case BPIEvent.HideVCB:
                    isContentBrowser = false;
                    break;

                case BPIEvent.ChangeDefaultFont:
                case BPIEvent.AppIconPositionChange:
                case BPIEvent.ShowVCBTile:
                    break;
            }
        }

        public bool OnCompPreCondition(CompEventType eventType, object obj)
        {
            // Only CompEventType.Begin while the popup is shown queues a sound; the method returns
            // false for every event.
            if (eventType == CompEventType.Begin && isShown) {
                m_Play(Pattern.MoveNavigation);
            }

            return false;
        }

        public void OnCompPostCondition(CompEventType eventType, object obj)
        {
        }

        public void OnCompNotify(CompNotifyType notiType, object obj)
        {
        }

        public void Finish()
        {
            FSLogger.Debug(string.Format("Finish {0}", escape));

            // The escape check makes repeated calls release the semaphore only once.
            if (!escape) {
                escape = true;
                semPlayMoveNavigation.Release();
            }

            FSLogger.Debug("Finish");
        }
    }
}
