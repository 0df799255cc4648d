// Stand-in for Tizen.NUI.Touch and the gesture detectors. There is no pointer device here: detectors
// keep the views they are attached to, and no touch or gesture ever comes.
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class Touch : BaseHandle
    {
        /// <summary>
        /// Nothing ever adds to this list, so every Touch answers Finished and (0, 0) for any
        /// point, unlike Tizen.NUI, whose Touch carries the points of a real pointer event.
        /// </summary>
        private readonly List<(PointStateType state, Vector2 local)> points = new List<(PointStateType, Vector2)>();

        public PointStateType GetState(uint point) => point < points.Count ? points[(int)point].state : PointStateType.Finished;
        public Vector2 GetLocalPosition(uint point) => point < points.Count ? points[(int)point].local : new Vector2(0, 0);
    }

    public class Radian
    {
        public Radian(float value) { Value = value; }
        public Radian(Degree degree) : this(degree.Value * (float)Math.PI / 180.0f) { }

        public float Value { get; set; }
    }

    public class Gesture : BaseHandle
    {
        public enum StateType
        {
            Clear,
            Started,
            Continuing,
            Finished,
            Cancelled,
            Possible,
        }

        public StateType State { get; internal set; }
    }

    public class GestureDetector : BaseHandle
    {
        private readonly List<View> attached = new List<View>();

        public void Attach(View view)
        {
            if (view != null && !attached.Contains(view))
                attached.Add(view);
        }

        public void Detach(View view) => attached.Remove(view);
    }

    public class TapGesture : Gesture
    {
        public uint NumberOfTaps { get; internal set; }
    }

    public class TapGestureDetector : GestureDetector
    {
        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public TapGesture TapGesture { get; set; }
        }

        public event EventHandler<DetectedEventArgs> Detected;
    }

    public class PanGesture : Gesture
    {
        public Vector2 Velocity { get; internal set; } = new Vector2(0, 0);
        public Vector2 Displacement { get; internal set; } = new Vector2(0, 0);
        public Vector2 Position { get; internal set; } = new Vector2(0, 0);
        public Vector2 ScreenPosition { get; internal set; } = new Vector2(0, 0);
    }

    public class PanGestureDetector : GestureDetector
    {
        private readonly List<Radian> directions = new List<Radian>();

        public static Radian DirectionHorizontal => new Radian((float)(-Math.PI / 2));
        public static Radian DirectionVertical => new Radian(0);

        public void AddDirection(Radian direction) => directions.Add(direction);

        public class DetectedEventArgs : EventArgs
        {
            public View View { get; set; }
            public PanGesture PanGesture { get; set; }
        }

        public event EventHandler<DetectedEventArgs> Detected;
    }
}
