/*
 * Turns raw key press and release notifications into long-press start and end events for
 * subscribers, through one shared instance. Presses are counted until the next release. The second
 * press raises LongPressStart once; the release raises LongPressEnd only if a start was raised,
 * then clears the count and the key name.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Repeat Key Event 처리
    /// </summary>
    public class RepeatKeyManager
    {
        /// <summary>
        /// Repeat Key Event 처리
        /// </summary>
        public class RepeatKeyEventArgs : EventArgs
        {
            public EventType EventType { get; set; }
        }

        /// <summary>
        /// Event Type
        /// </summary>
        public enum EventType
        {
            LongPressStart = 0,
            LongPressEnd = 1,
            /// <summary>
            /// Start and End are aliases with the same values as LongPressStart and LongPressEnd,
            /// so a handler that compares against either name matches.
            /// </summary>
            Start = LongPressStart,
            End = LongPressEnd,
        }

        /// <summary>
        /// Parameter로 들어온 값으로 Event 발생 시키기
        /// </summary>
        public event EventHandler<RepeatKeyEventArgs> RepeatKeyEvent
        {
            add
            {
                repeatKeyEventHandler += value;
            }
            remove
            {
                repeatKeyEventHandler -= value;
            }
        }

        public string KeyPressedName { get; private set; }

        public bool LongPressed { get; private set; } = false;

        private EventHandler<RepeatKeyEventArgs> repeatKeyEventHandler;

        /// <summary>
        /// Presses since the last release; only KeyReleased resets it.
        /// </summary>
        private int keyPressCount = 0;

        public static RepeatKeyManager Instance { get; } = new RepeatKeyManager();

        private RepeatKeyManager()
        {
        }

        /// <summary>
        /// Example: press, press, press, release raises LongPressStart on the second press, nothing
        /// on the third and LongPressEnd on release, while a single press and release raises
        /// nothing. The name is stored but not compared, so presses of different keys count
        /// together.
        /// </summary>
        internal void KeyPressed(string keyPressedName)
        {
            keyPressCount++;
            KeyPressedName = keyPressedName;
            if (keyPressCount == 2)
            {
                LongPressed = true;
                RepeatKeyEventArgs repeatKeyEventArgs = new RepeatKeyEventArgs()
                {
                    EventType = EventType.LongPressStart
                };

                repeatKeyEventHandler?.Invoke(this, repeatKeyEventArgs);

            }
        }

        internal void KeyReleased(string keyPressedName)
        {
            if (LongPressed)
            {
                LongPressed = false;
                RepeatKeyEventArgs repeatKeyEventArgs = new RepeatKeyEventArgs()
                {
                    EventType = EventType.LongPressEnd
                };

                repeatKeyEventHandler?.Invoke(this, repeatKeyEventArgs);
            }

            KeyPressedName = null;
            keyPressCount = 0;
        }
    }
}
