/*
 * Turns repeat-key start and end events into long-press start and end notifications for registered
 * listeners, using CurrentState.LongPressed to pair them. Only Left or Right repeats can start a
 * long press, and only while the launcher is focused and nothing is moving. Any other repeat event
 * ends a pending long press.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class LongPressEventHandler
    {
        private List<ILongPressListener> listListener = new List<ILongPressListener>();

        public LongPressEventHandler()
        {
            RepeatKeyManager.Instance.RepeatKeyEvent += OnRepeatKeyEvent;
        }
        ~LongPressEventHandler()
        {
            RepeatKeyManager.Instance.RepeatKeyEvent -= OnRepeatKeyEvent;
        }

        private void OnRepeatKeyEvent(object sender, RepeatKeyManager.RepeatKeyEventArgs repeatKeyEventArgs)
        {
            string currKeyName = RepeatKeyManager.Instance.KeyPressedName;

            // If the conditions stop holding mid-press, e.g. focus leaves the launcher, the next
            // repeat event takes the else branch and still sends LongPressEnd.
            if (!CurrentState.MovingState && CurrentState.IsFocused(FocusType.Launcher) && !string.IsNullOrEmpty(currKeyName) &&
                (currKeyName.Equals("Right") || currKeyName.Equals("Left")))
            {
                switch (repeatKeyEventArgs.EventType)
                {
                    case RepeatKeyManager.EventType.Start:
                        CurrentState.LongPressed = true;
                        SendLongPressEvent(LongPressEventType.LongPressStart);

                        break;
                    case RepeatKeyManager.EventType.End:
                        // End is sent only if a start was, so an unmatched End is dropped.
                        if (CurrentState.LongPressed)
                        {
                            CurrentState.LongPressed = false;
                            SendLongPressEvent(LongPressEventType.LongPressEnd);
                        }
                        break;
                }
            }
            else
            {
                if (CurrentState.LongPressed)
                {
                    CurrentState.LongPressed = false;
                    SendLongPressEvent(LongPressEventType.LongPressEnd);
                }
            }
        }

        internal void RegisterEvent(ILongPressListener listener)
        {
            FSLogger.Debug("register - " + listener);
            // Duplicates aren't rejected: a listener added twice is called twice, and each
            // UnregisterEvent call removes one occurrence.
            listListener.Add(listener);
        }

        internal void UnregisterEvent(ILongPressListener listener)
        {
            if (listListener.Contains(listener))
            {
                FSLogger.Debug("unregister - " + listener);
                listListener.Remove(listener);
            }
        }

        internal bool SendLongPressEvent(LongPressEventType e)
        {
            using (new CheckTime($"SendLongPressEvent: {e}"))
            {
                bool res = false;
                lock (listListener)
                {
                    foreach (ILongPressListener listener in listListener)
                    {
                        // Every listener is called. The result is the last listener's return
                        // value, or false when none are registered.
                        res = listener.OnLongPressEvent(e);
                    }
                }
                return res;
            }
        }
    }
}
