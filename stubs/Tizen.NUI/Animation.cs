// Stand-in for Tizen.NUI.Animation and AlphaFunction. Nothing is drawn, so there are no frames between:
// Play sets each animated property to its end value on the main loop and then raises Finished. Stop
// before that leaves the values where they were (StopFinal: sets the end values).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Tizen.Applications;

namespace Tizen.NUI
{
    public class AlphaFunction : BaseHandle
    {
        public enum BuiltinFunctions
        {
            Default,
            Linear,
            Reverse,
            EaseInSquare,
            EaseOutSquare,
            EaseIn,
            EaseOut,
            EaseInOut,
            EaseInSine,
            EaseOutSine,
            EaseInOutSine,
            Bounce,
            Sin,
            EaseOutBack,
            Count,
        }

        // Nothing is drawn between the start and the end of an animation, so the curve is not used.
        public AlphaFunction() { }
        public AlphaFunction(BuiltinFunctions function) { }
        public AlphaFunction(Vector2 controlPoint0, Vector2 controlPoint1) { }
    }

    public class Animation : BaseHandle
    {
        public enum EndActions
        {
            Cancel,
            Discard,
            StopFinal,
            /// <summary>Stops and puts the animated values back where they started, as Discard.</summary>
            StopAndResetBack = Discard,
        }

        public enum States
        {
            Stopped,
            Playing,
            Paused,
        }

        private class Step
        {
            public object Target;
            public PropertyInfo Property;
            public object Value;
            public bool Relative;
            public object Before;
        }

        private readonly List<Step> steps = new List<Step>();
        private int run;

        public Animation() : this(0) { }

        public Animation(int durationMilliSeconds)
        {
            Duration = durationMilliSeconds;
        }

        public int Duration { get; set; }
        public AlphaFunction DefaultAlphaFunction { get; set; }
        public EndActions EndAction { get; set; } = EndActions.Cancel;
        /// <summary>
        /// Looping and LoopCount are stored but ignored in this stub: Play always ends after one
        /// pass, where NUI repeats the animation.
        /// </summary>
        public bool Looping { get; set; }
        public int LoopCount { get; set; } = 1;
        public States State { get; private set; } = States.Stopped;
        /// <summary>
        /// Setting CurrentProgress has no effect in this stub, unlike NUI, where it moves the
        /// animation to that point.
        /// </summary>
        public float CurrentProgress { get; set; }

        public event EventHandler Finished;

        /// <summary>The progress (0 to 1) at which ProgressReached is raised; 0 raises none.</summary>
        public float ProgressNotification { get; set; }

        public event EventHandler ProgressReached;

        public void AnimateTo(object target, string property, object destinationValue, AlphaFunction alphaFunction = null) => Add(target, property, destinationValue, false);
        public void AnimateTo(object target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            Add(target, property, destinationValue, false);
            Duration = Math.Max(Duration, endTime);
        }

        public void AnimateBy(object target, string property, object relativeValue, AlphaFunction alphaFunction = null) => Add(target, property, relativeValue, true);
        public void AnimateBy(object target, string property, object relativeValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            Add(target, property, relativeValue, true);
            Duration = Math.Max(Duration, endTime);
        }

        private void Add(object target, string property, object value, bool relative)
        {
            if (target == null || property == null)
                throw new ArgumentNullException(target == null ? nameof(target) : nameof(property));
            var info = target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.CanWrite && p.CanRead && string.Equals(p.Name, property, StringComparison.OrdinalIgnoreCase));
            if (info == null)
                throw new ArgumentException("no animatable property '" + property + "' on " + target.GetType().Name);
            steps.Add(new Step { Target = target, Property = info, Value = value, Relative = relative });
        }

        public void Clear()
        {
            Stop();
            steps.Clear();
        }

        public void Play()
        {
            if (State == States.Playing)
                return;
            State = States.Playing;
            foreach (var s in steps)
                s.Before = s.Property.GetValue(s.Target);
            int mine = ++run;
            AppHost.Post(() =>
            {
                if (run != mine || State != States.Playing || disposed)
                    return;
                // Raised once, just before the end values are set, whatever the
                // ProgressNotification value is, whereas NUI raises it when playback reaches that
                // progress.
                if (ProgressNotification > 0)
                    ProgressReached?.Invoke(this, EventArgs.Empty);
                ApplyEnd();
                State = States.Stopped;
                if (EndAction == EndActions.Discard)
                    Restore();
                Finished?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Pause()
        {
            if (State == States.Playing)
                State = States.Paused;
        }

        public void Stop()
        {
            if (State == States.Stopped)
                return;
            run++;
            State = States.Stopped;
            if (EndAction == EndActions.StopFinal)
                ApplyEnd();
            else if (EndAction == EndActions.Discard)
                Restore();
        }

        public void Stop(EndActions action)
        {
            var keep = EndAction;
            EndAction = action;
            Stop();
            EndAction = keep;
        }

        private void ApplyEnd()
        {
            foreach (var s in steps)
            {
                if (s.Target is BaseHandle h && h.Disposed)
                    continue;
                object value = s.Relative ? AddValues(s.Property.GetValue(s.Target), s.Value) : s.Value;
                s.Property.SetValue(s.Target, Convert(value, s.Property.PropertyType));
            }
        }

        private void Restore()
        {
            foreach (var s in steps)
                if (s.Before != null && !(s.Target is BaseHandle h && h.Disposed))
                    s.Property.SetValue(s.Target, s.Before);
        }

        private static object AddValues(object current, object delta)
        {
            switch (current)
            {
                case float f: return f + global::System.Convert.ToSingle(delta);
                case int i: return i + global::System.Convert.ToInt32(delta);
                case Position p when delta is Position d: return new Position(p.X + d.X, p.Y + d.Y, p.Z + d.Z);
                case Size z when delta is Size d: return new Size(z.Width + d.Width, z.Height + d.Height, z.Depth + d.Depth);
                case Vector3 v when delta is Vector3 d: return new Vector3(v.X + d.X, v.Y + d.Y, v.Z + d.Z);
                case Vector2 v when delta is Vector2 d: return new Vector2(v.X + d.X, v.Y + d.Y);
                default: return delta;
            }
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            if (type.IsPrimitive)
                return global::System.Convert.ChangeType(value, type);
            var op = type.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == "op_Implicit" && m.ReturnType == type && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            return op != null ? op.Invoke(null, new[] { value }) : value;
        }

        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;
            run++;
            State = States.Stopped;
            base.Dispose(type);
        }
    }
}
