/*
 * Watches a stream of key names for fixed key sequences and fires an action when one is completed
 * before its timer expires. Each sequence keeps its own position counter and one-shot timer. The
 * first matching key creates and starts the timer and sets the counter to 1, and each further
 * match advances it. A wrong key, the timer's tick or completion resets the counter to 0 and
 * disposes the timer. CheckMagicKey forwards keys to the exception sequence when develop mode is
 * on, and Destroy stops both timers.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class MagicKeyChecker
    {
        /// <summary>
        /// Null whenever no exception sequence is in progress; the timer is created on the first
        /// matching key and disposed on every reset.
        /// </summary>
        private Timer exceptionMagicKeyTimer = null;
        private int exceptionMagicKeyCount = 0;

        private Timer testerIDMagicKeyTimer = null;
        private int testerIDMagicKeyCount = 0;

        /// <summary>
        /// Expected keys in order. exceptionMagicKeyCount indexes the next one and returns to 0 as
        /// soon as it reaches the list's 7 entries, so indexing stays in range.
        /// </summary>
        private readonly List<string> ExceptionMagicKeyValue = new List<string>
        { "Up", "Down", "Up", "Up", "Down", "Down", "Left" };
        private readonly List<string> TesterIDMagicKeyValue = new List<string>
        { "Left", "Left", "Left", "Left", "Left", "Right", "Right", "Right", "Right", "Left",
          "Left", "Left", "Left", "Right", "Right", "Right", "Left", "Left", "Left", "Right",
          "Right", "Left", "Left", "Right", "Left", "Up" };

        internal void Destroy()
        {
            StopExceptionMagicKey();
            StopTesterIDMagicKey();
        }

        internal void CheckMagicKey(string key)
        {
            FSLogger.Debug($"{key}");
            if(FSSystemProperty.IsDevelopMode == true)
            {
                ExceptionMagicKey(key);
            }
        }

        private void ExceptionMagicKey(string key)
        {
            // Trace: Up starts the timer with count 1, Down, Up, Up, Down and Down raise it to 6,
            // and Left makes it 7, firing TriggerException, all within 3 seconds of the first Up.
            // A wrong key resets to 0 and is not itself tested as a new first key, so Up, Up needs
            // a fresh Up to begin again.
            if(key == ExceptionMagicKeyValue[exceptionMagicKeyCount])
            {
                if(exceptionMagicKeyCount == 0)
                {
                    StartExceptionMagicKey();
                }
                else
                {
                    exceptionMagicKeyCount ++;
                    if(exceptionMagicKeyCount == ExceptionMagicKeyValue.Count)
                    {
                        TriggerException();
                    }
                }
            }
            else
            {
                StopExceptionMagicKey();
            }
        }

        private void StartExceptionMagicKey()
        {
            FSLogger.Debug("Start ExceptionMagicKey");
            if(exceptionMagicKeyTimer == null)
            {
                // The 3000 ms window counts from the first key and is not restarted by later keys.
                // The tick handler is attached only when a new timer is built.
                exceptionMagicKeyTimer = new Timer(3000);
                exceptionMagicKeyTimer.Tick += (source, e) =>
                {
                    StopExceptionMagicKey();
                    // Returning false ends the timer after this single tick.
                    return false;
                };
            }
            exceptionMagicKeyCount = 1;
            exceptionMagicKeyTimer.Start();
        }

        /// <summary>
        /// A no-op when no timer exists, such as a wrong first key or a Destroy call with nothing
        /// in progress.
        /// </summary>
        private void StopExceptionMagicKey()
        {
            if(exceptionMagicKeyTimer != null)
            {
                FSLogger.Debug("Stop ExceptionMagicKey Timer");
                exceptionMagicKeyTimer.Stop();
                exceptionMagicKeyTimer.Dispose();
                exceptionMagicKeyTimer = null;
                exceptionMagicKeyCount = 0;
            }
        }

        /// <summary>
        /// Resets first so the next key begins a fresh sequence, then passes a newly built
        /// exception to FSLogger.Exception; nothing is thrown here.
        /// </summary>
        private void TriggerException()
        {
            StopExceptionMagicKey();
            FSLogger.Exception(new global::System.Exception("Forced TriggerException !!!"));
        }

        /// <summary>
        /// Matches the 26-key list the same way ExceptionMagicKey matches its list, and on
        /// completion shows ToastInputTextPopupView.
        /// </summary>
        private void TesterIDMagicKey(string key)
        {
            if(key == TesterIDMagicKeyValue[testerIDMagicKeyCount])
            {
                if(testerIDMagicKeyCount == 0)
                {
                    StartTesterIDMagicKey();
                }
                else
                {
                    testerIDMagicKeyCount ++;
                    if(testerIDMagicKeyCount == TesterIDMagicKeyValue.Count)
                    {
                        TriggerTesterID();
                    }
                }
            }
            else
            {
                StopTesterIDMagicKey();
            }
        }

        private void StartTesterIDMagicKey()
        {
            FSLogger.Debug("Start TesterIDMagicKey");
            if(testerIDMagicKeyTimer == null)
            {
                // Gives a 15 second window from the first key to enter the longer sequence.
                testerIDMagicKeyTimer = new Timer(15000);
                testerIDMagicKeyTimer.Tick += (source, e) =>
                {
                    StopTesterIDMagicKey();
                    return false;
                };
            }
            testerIDMagicKeyCount = 1;
            testerIDMagicKeyTimer.Start();
        }

        private void StopTesterIDMagicKey()
        {
            if(testerIDMagicKeyTimer != null)
            {
                FSLogger.Debug("Stop TesterIDMagicKey Timer");
                testerIDMagicKeyTimer.Stop();
                testerIDMagicKeyTimer.Dispose();
                testerIDMagicKeyTimer = null;
                testerIDMagicKeyCount = 0;
            }
        }

        private void TriggerTesterID()
        {
            // Resets before showing the popup, so a repeated sequence must start again from its
            // first Left.
            StopTesterIDMagicKey();
            ToastInputTextPopupView.Instance.Show();
        }
    }
}
