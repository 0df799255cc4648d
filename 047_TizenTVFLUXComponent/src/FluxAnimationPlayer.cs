/*
 * MotionSpec.specTable ties each motion type to what it moves, to which value, over which time and
 * on which curve. A FluxAnimationPlayer looks up its own type once, at construction, and sets its
 * single Animation's duration to that entry's end time. The AnimateTo overloads fall back on this
 * spec's times and curve wherever the caller leaves them out. All queued motions share that one
 * Animation, so Play, Stop and Clear act on everything queued together. The Animation's Finished
 * is relayed as the player's Finished. After Dispose the animation is null, State reads Stopped
 * and Duration reads 0.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The toolkit's named motions: what each moves (a property to a value) over which time, on which
    /// curve (MotionSpec.specTable). Basic_01 and the Scroll motions give only a time and curve for the
    /// property their player is told; Undefined gives nothing.
    /// </summary>
    public enum MotionTypes
    {
        /// <summary>
        /// Has no specTable entry, so a player of this type holds a null spec. Its default times
        /// then come from the animation's duration and its curve from the caller.
        /// </summary>
        Undefined,
        Basic_01,
        FocusIn_01,
        FocusOut_01,
        Select_In,
        Select_Out,
        FadeIn_01,
        FadeIn_02,
        FadeIn_03,
        FadeOut_01,
        FadeOut_02,
        FadeOut_03,
        Appear_01,
        Appear_03,
        Disappear_01,
        Scroll_01,
        Scroll_04,
        Remind_S,
    }

    /// <summary>The motion curves, as alpha functions.</summary>
    public static class CurveValues
    {
        public static readonly AlphaFunction BasicCurve = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
        public static readonly AlphaFunction ElasticCurve = new AlphaFunction(Constant.CURVE_ELASTIC_V1, Constant.CURVE_ELASTIC_V2);
        public static readonly AlphaFunction OutCurve = new AlphaFunction(Constant.CURVE_OUT_V1, Constant.CURVE_OUT_V2);
        public static readonly AlphaFunction Linear = new AlphaFunction(AlphaFunction.BuiltinFunctions.Linear);
    }

    /// <summary>What a named motion moves, to which value, from when to when (milliseconds), on which curve.</summary>
    public class MotionSpec
    {
        /// <summary>
        /// One shared instance that several entries move Scale back to: FocusOut_01, Select_Out,
        /// Appear_01, Appear_03 and Remind_S.
        /// </summary>
        public static readonly Vector3 NomalScaleValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
        /// <summary>
        /// Scales x and y to the focus-in factor and keeps z at the original scale. These are the
        /// same values FocusIn_01 builds for itself.
        /// </summary>
        public static readonly Vector3 ImageTileFocusInScaleValue = new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, Constant.SCALE_ORIGINAL);

        public string Property { get; }
        public object DestinationValue { get; }
        /// <summary>
        /// Both times are in milliseconds from the start of the animation. Every table entry starts
        /// at 0, and a delay passed to AnimateTo shifts both times.
        /// </summary>
        public int StartTime { get; }
        public int EndTime { get; }
        public AlphaFunction Curve { get; }

        public MotionSpec(string property, object destinationValue, int startTime, int endTime, AlphaFunction curve)
        {
            Property = property;
            DestinationValue = destinationValue;
            StartTime = startTime;
            EndTime = endTime;
            Curve = curve;
        }

        /// <summary>
        /// Entries with a null Property (Basic_01, Scroll_01, Scroll_04) supply only a time and
        /// curve. FadeIn_01 matches FadeIn_02, and FadeOut_01 matches FadeOut_02. Scroll_01 runs
        /// for five times SCROLL_MAX_REPEAT_DURATION.
        /// </summary>
        public static readonly Dictionary<MotionTypes, MotionSpec> specTable = new Dictionary<MotionTypes, MotionSpec>
        {
            { MotionTypes.Basic_01, new MotionSpec(null, null, 0, Constant.DURATION_BASIC_01, CurveValues.BasicCurve) },
            { MotionTypes.FocusIn_01, new MotionSpec("Scale", new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, Constant.SCALE_ORIGINAL), 0, Constant.DURATION_FOCUS_IN, CurveValues.ElasticCurve) },
            { MotionTypes.FocusOut_01, new MotionSpec("Scale", NomalScaleValue, 0, Constant.DURATION_FOCUS_OUT, CurveValues.OutCurve) },
            { MotionTypes.Select_In, new MotionSpec("Scale", new Vector3(Constant.SCALE_SELECT, Constant.SCALE_SELECT, Constant.SCALE_SELECT), 0, Constant.DURATION_SELECT_IN, CurveValues.OutCurve) },
            { MotionTypes.Select_Out, new MotionSpec("Scale", NomalScaleValue, 0, Constant.DURATION_SELECT_OUT, CurveValues.ElasticCurve) },
            { MotionTypes.FadeIn_01, new MotionSpec("Opacity", Constant.OPACITY_ORIGINAL, 0, Constant.DURATION_FADE_IN_02, CurveValues.BasicCurve) },
            { MotionTypes.FadeIn_02, new MotionSpec("Opacity", Constant.OPACITY_ORIGINAL, 0, Constant.DURATION_FADE_IN_02, CurveValues.BasicCurve) },
            { MotionTypes.FadeIn_03, new MotionSpec("Opacity", Constant.OPACITY_ORIGINAL, 0, Constant.DURATION_APPEAR_OPACITY, CurveValues.BasicCurve) },
            { MotionTypes.FadeOut_01, new MotionSpec("Opacity", Constant.OPACITY_HIDE, 0, Constant.DURATION_FADE_OUT_02, CurveValues.BasicCurve) },
            { MotionTypes.FadeOut_02, new MotionSpec("Opacity", Constant.OPACITY_HIDE, 0, Constant.DURATION_FADE_OUT_02, CurveValues.BasicCurve) },
            { MotionTypes.FadeOut_03, new MotionSpec("Opacity", Constant.OPACITY_HIDE, 0, Constant.DURATION_DISAPPEAR, CurveValues.BasicCurve) },
            { MotionTypes.Appear_01, new MotionSpec("Scale", NomalScaleValue, 0, Constant.DURATION_APPEAR_01, CurveValues.ElasticCurve) },
            { MotionTypes.Appear_03, new MotionSpec("Scale", NomalScaleValue, 0, Constant.DURATION_APPEAR_02, CurveValues.BasicCurve) },
            { MotionTypes.Disappear_01, new MotionSpec("Scale", new Vector3(Constant.SCALE_DISAPPEAR_01, Constant.SCALE_DISAPPEAR_01, Constant.SCALE_DISAPPEAR_01), 0, Constant.DURATION_DISAPPEAR_01, CurveValues.OutCurve) },
            { MotionTypes.Scroll_01, new MotionSpec(null, null, 0, Constant.SCROLL_MAX_REPEAT_DURATION * 5, CurveValues.BasicCurve) },
            { MotionTypes.Scroll_04, new MotionSpec(null, null, 0, Constant.DURATION_BASIC_01, CurveValues.BasicCurve) },
            { MotionTypes.Remind_S, new MotionSpec("Scale", NomalScaleValue, 0, Constant.DURATION_RELEASE, CurveValues.ElasticCurve) },
        };
    }

    /// <summary>
    /// Plays a named motion (or the properties it is told) on views: AnimateTo queues a property's end
    /// value, Play runs them, Finished follows. Nothing is drawn here, so a play sets the end values and
    /// then raises Finished on the main loop.
    /// </summary>
    public class FluxAnimationPlayer : IDisposable
    {
        public enum EndActions
        {
            Cancel = 0,
            Discard = 1,
            StopFinal = 2,
        }

        public enum States
        {
            Stopped = 0,
            Playing = 1,
            Paused = 2,
        }

        /// <summary>
        /// The only Animation this player drives. Every member checks it for null, because Dispose
        /// sets it to null.
        /// </summary>
        private Animation animation = new Animation();
        /// <summary>
        /// Null when the motion type has no table entry. It is read-only after construction.
        /// </summary>
        private readonly MotionSpec spec;

        public FluxAnimationPlayer() : this(MotionTypes.Undefined)
        {
        }

        public FluxAnimationPlayer(MotionTypes motionType)
        {
            MotionType = motionType;
            // TryGetValue leaves spec null for a missing key, and the duration then stays at the
            // Animation's own default.
            MotionSpec.specTable.TryGetValue(motionType, out spec);
            if (spec != null)
            {
                animation.Duration = spec.EndTime;
            }
            // Dispose removes this handler before disposing the Animation.
            animation.Finished += OnFinished;
        }

        public MotionTypes MotionType { get; }

        public event EventHandler Finished;

        /// <summary>
        /// The cast maps Animation's state by its number, which relies on Stopped, Playing and
        /// Paused being 0, 1 and 2.
        /// </summary>
        public States State => animation == null ? States.Stopped : (States)animation.State;

        public int Duration
        {
            // Reads 0 after Dispose, and the setter is then ignored.
            get => animation?.Duration ?? 0;
            set
            {
                if (animation != null)
                {
                    animation.Duration = value;
                }
            }
        }

        /// <summary>Queues the player's own motion on the target.</summary>
        public void AnimateTo(View target)
        {
            // Queues nothing when the spec is missing or names no property, so a Basic_01 or
            // Scroll player adds no motion here.
            if (spec?.Property != null)
            {
                AnimateTo(target, spec.Property, spec.DestinationValue, spec.StartTime, spec.EndTime, spec.Curve);
            }
        }

        /// <summary>Queues a named motion on the target, started after the delay (milliseconds).</summary>
        public void AnimateTo(View target, MotionTypes motionType, int delay = 0)
        {
            if (MotionSpec.specTable.TryGetValue(motionType, out var motion) && motion.Property != null)
            {
                // The delay shifts both ends of the window. For example, FocusIn_01 with delay 100
                // runs from 100 to 100 + DURATION_FOCUS_IN. A type with no entry or no property
                // adds nothing.
                AnimateTo(target, motion.Property, motion.DestinationValue, delay + motion.StartTime, delay + motion.EndTime, motion.Curve);
            }
        }

        /// <summary>Queues the property's end value over the player's motion time.</summary>
        public void AnimateTo(View target, string property, object destinationValue, AlphaFunction curve = null)
        {
            // Without a spec, the motion runs from 0 to the animation's current duration, and the
            // curve is only the one the caller passes.
            AnimateTo(target, property, destinationValue, spec?.StartTime ?? 0, spec?.EndTime ?? animation.Duration, curve ?? spec?.Curve);
        }

        /// <summary>Queues the property's end value between the start and end times (milliseconds).</summary>
        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction curve = null)
        {
            if (animation == null || target == null)
            {
                return;
            }
            // The caller's curve wins, and the spec's curve fills in when it is null. A null
            // target or a disposed player queues nothing.
            animation.AnimateTo(target, property, destinationValue, startTime, endTime, curve ?? spec?.Curve);
        }

        public void AnimateBy(View target, string property, object relativeValue, AlphaFunction curve = null)
        {
            // Moves the property by relativeValue instead of to a fixed value, over the whole
            // animation, since no start or end time is given.
            animation?.AnimateBy(target, property, relativeValue, curve ?? spec?.Curve);
        }

        public void Play()
        {
            animation?.Play();
        }

        /// <summary>Plays the player's own motion on the target.</summary>
        public void Play(View target)
        {
            if (animation == null)
            {
                return;
            }
            // Stopping with StopFinal first leaves the previous run's properties at their end
            // values. Clearing then drops its queue, so repeated calls do not pile up motions on
            // the same Animation.
            Reset(EndActions.StopFinal);
            AnimateTo(target);
            animation.Play();
        }

        public void Pause()
        {
            animation?.Pause();
        }

        public void Stop(EndActions endAction = EndActions.Cancel)
        {
            // The cast relies on Cancel, Discard and StopFinal having the same numbers as
            // Animation.EndActions.
            animation?.Stop((Animation.EndActions)endAction);
        }

        public void Clear()
        {
            animation?.Clear();
        }

        /// <summary>Stops (with the end action) and forgets what was queued.</summary>
        public void Reset(EndActions endAction = EndActions.Cancel)
        {
            // Stop runs before Clear, so the end action applies to what was queued before it is
            // dropped.
            Stop(endAction);
            Clear();
        }

        public void Dispose()
        {
            if (animation == null)
            {
                return;
            }
            // The handler is removed first so the Animation being disposed can no longer raise the
            // player's Finished. Setting the field to null then turns the null-checked members
            // into no-ops.
            animation.Finished -= OnFinished;
            animation.Dispose();
            animation = null;
        }

        private void OnFinished(object sender, EventArgs e)
        {
            // Re-raises with the player, not the Animation, as sender.
            Finished?.Invoke(this, e);
        }
    }
}
