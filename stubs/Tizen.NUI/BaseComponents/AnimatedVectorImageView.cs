// Stand-in for Tizen.NUI.BaseComponents.AnimatedVectorImageView: a vector (Lottie) animation file shown
// frame by frame. Nothing is loaded or drawn: the view keeps its file and frame range, Play goes to the
// last frame of the range (the first, played in reverse) on the main loop and raises Finished, as the
// toolkit's animations here do.
using System;
using Tizen.Applications;

namespace Tizen.NUI.BaseComponents
{
    public class AnimatedVectorImageView : ImageView
    {
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
        }

        public enum RepeatModes
        {
            Restart,
            Reverse,
        }

        public enum AnimationStates
        {
            Stopped,
            Playing,
            Paused,
        }

        private int run;
        private int minFrame;
        private int maxFrame = -1;

        public AnimatedVectorImageView() { }

        /// <summary>The animation file (Lottie JSON): its frame count comes from its in and out points.</summary>
        public string ResourceURL
        {
            get => ResourceUrl;
            set
            {
                ResourceUrl = value;
                TotalFrame = ReadFrameCount(value);
            }
        }

        /// <summary>The frames of the file.</summary>
        public int TotalFrame { get; private set; }

        private static int ReadFrameCount(string path)
        {
            try
            {
                if (string.IsNullOrEmpty(path) || !System.IO.File.Exists(path))
                    return 0;
                using var doc = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(path));
                var root = doc.RootElement;
                if (root.TryGetProperty("ip", out var ip) && root.TryGetProperty("op", out var op))
                    return Math.Max(0, (int)(op.GetDouble() - ip.GetDouble()));
            }
            catch (System.Text.Json.JsonException)
            {
            }
            catch (System.IO.IOException)
            {
            }
            return 0;
        }
        public int CurrentFrame { get; set; }
        public int RepeatCount { get; set; }
        public RepeatModes RepeatMode { get; set; }
        public AnimationStates AnimationState { get; private set; } = AnimationStates.Stopped;

        public event EventHandler Finished;

        public void SetMinAndMaxFrame(int minFrame, int maxFrame)
        {
            this.minFrame = minFrame;
            this.maxFrame = maxFrame;
        }

        public new void Play()
        {
            AnimationState = AnimationStates.Playing;
            int mine = ++run;
            AppHost.Post(() =>
            {
                if (run != mine || Disposed)
                    return;
                CurrentFrame = RepeatMode == RepeatModes.Reverse ? minFrame : (maxFrame >= 0 ? maxFrame : Math.Max(0, TotalFrame - 1));
                AnimationState = AnimationStates.Stopped;
                Finished?.Invoke(this, EventArgs.Empty);
            });
        }

        public new void Pause()
        {
            if (AnimationState == AnimationStates.Playing)
                AnimationState = AnimationStates.Paused;
        }

        public void Stop(EndActions endAction)
        {
            run++;
            if (AnimationState != AnimationStates.Stopped && endAction == EndActions.StopFinal)
                CurrentFrame = maxFrame >= 0 ? maxFrame : Math.Max(0, TotalFrame - 1);
            else if (endAction == EndActions.Discard)
                CurrentFrame = minFrame;
            AnimationState = AnimationStates.Stopped;
        }
    }
}
