// Stand-in for Tizen.Uix.Tts, the client of the TV's text-to-speech service. There is no speech engine
// here: Prepare makes the client Ready, Play speaks the queued texts at once (each is written to standard
// error as "tts: <text>") and the client is Ready again, Stop drops what is queued.
using System;
using System.Collections.Generic;

namespace Tizen.Uix.Tts
{
    public enum State
    {
        Created,
        Ready,
        Playing,
        Paused,
        Unavailable,
    }

    public enum Mode
    {
        Default,
        Notification,
        ScreenReader,
    }

    public class StateChangedEventArgs : EventArgs
    {
        public State Previous { get; internal set; }
        public State Current { get; internal set; }
    }

    public class UtteranceEventArgs : EventArgs
    {
        public int UtteranceId { get; internal set; }
    }

    public class ErrorOccurredEventArgs : EventArgs
    {
        public string ErrorMessage { get; internal set; }
    }

    public class TtsClient : IDisposable
    {
        private readonly List<string> queued = new List<string>();
        private int lastUtterance;

        public State CurrentState { get; private set; } = State.Created;
        public Mode CurrentMode { get; set; } = Mode.Default;

        public event EventHandler<StateChangedEventArgs> StateChanged;
        public event EventHandler<UtteranceEventArgs> UtteranceStarted;
        public event EventHandler<UtteranceEventArgs> UtteranceCompleted;
        /// <summary>The engine's errors: with no engine here there are none.</summary>
        public event EventHandler<ErrorOccurredEventArgs> ErrorOccurred;

        /// <summary>The longest text the engine takes.</summary>
        public uint MaxTextSize => 2000;

        public void Prepare() => SetState(State.Ready);

        public void Unprepare()
        {
            queued.Clear();
            SetState(State.Created);
        }

        /// <summary>Queues a text; answers the utterance id.</summary>
        public int AddText(string text, string language, int voiceType, int speed)
        {
            if (CurrentState == State.Created || CurrentState == State.Unavailable)
                throw new InvalidOperationException("the tts client is not prepared");
            queued.Add(text ?? "");
            return ++lastUtterance;
        }

        public void Play()
        {
            if (CurrentState != State.Ready && CurrentState != State.Paused)
                throw new InvalidOperationException("the tts client is not ready");
            SetState(State.Playing);
            int id = lastUtterance - queued.Count;
            foreach (var text in queued)
            {
                UtteranceStarted?.Invoke(this, new UtteranceEventArgs { UtteranceId = ++id });
                Console.Error.WriteLine("tts: " + text);
                UtteranceCompleted?.Invoke(this, new UtteranceEventArgs { UtteranceId = id });
            }
            queued.Clear();
            SetState(State.Ready);
        }

        public void Stop()
        {
            queued.Clear();
            if (CurrentState == State.Playing || CurrentState == State.Paused)
                SetState(State.Ready);
        }

        public void Dispose() => queued.Clear();

        private void SetState(State next)
        {
            if (next == CurrentState)
                return;
            var previous = CurrentState;
            CurrentState = next;
            StateChanged?.Invoke(this, new StateChangedEventArgs { Previous = previous, Current = next });
        }
    }
}
