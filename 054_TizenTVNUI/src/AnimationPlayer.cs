/*
 * Wraps one NUI Animation, or a PhysicsAnimation when the physics animator is chosen, behind a
 * single API. It maps curve names to alpha functions for whichever kind it holds. The motion
 * constructors copy the target views, set the motion's default curve and add the motion's property
 * animations straight away; Play then runs them, and Finished is raised from the inner animation's
 * event. When the magnifier factor changes, EnlargeUpdate clears and re-adds the motion, which
 * also drops any animations added by hand with AnimateTo.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Plays the controls' motions: an NUI animation or a physics animation (AnimatorType) whose
    /// curves are given by name (AnimationCurve). Made for a TV motion (TVMotionType), it holds that
    /// motion of its views: focus in and out (scale), dim in and out (opacity), select in and out,
    /// press feedback, appear, disappear, show and hide.
    /// </summary>
    internal class AnimationPlayer : IDisposable
    {
        /// <summary>
        /// These values equal the Animation enums' values, so the casts in Stop and State convert
        /// by number.
        /// </summary>
        public enum EndActions
        {
            Cancel = Animation.EndActions.Cancel,
            Discard = Animation.EndActions.Discard,
            StopFinal = Animation.EndActions.StopFinal,
        }

        public enum States
        {
            Stopped = Animation.States.Stopped,
            Playing = Animation.States.Playing,
            Paused = Animation.States.Paused,
        }

        /// <summary>
        /// The single animation all calls act on. It is created in the constructor and is owned and
        /// disposed by this player.
        /// </summary>
        private readonly Animation animation;
        private readonly AnimatorType animatorType;
        /// <summary>
        /// The player's own copy of the target list. The views are not owned here and are not
        /// disposed with the player.
        /// </summary>
        private readonly List<View> targets = new List<View>();
        private readonly TVMotionType? motionType;
        /// <summary>
        /// Multiplier applied to the focus scales. It starts at SCALE_ORIGINAL and changes only
        /// through EnlargeUpdate.
        /// </summary>
        private float enlargeFactor = Constants.SCALE_ORIGINAL;

        public AnimationPlayer(AnimatorType animatorType = AnimatorType.NUIAnimator) : this(0, animatorType)
        {
        }

        public AnimationPlayer(int duration, AnimatorType animatorType = AnimatorType.NUIAnimator)
        {
            this.animatorType = animatorType;
            // The kind is fixed here. DefaultAnimationCurve and AnimateTo test the runtime type of
            // animation, not animatorType, to choose the alpha mapping.
            animation = animatorType == AnimatorType.PhysicsAnimator ? new PhysicsAnimation(duration) : new Animation(duration);
            // Re-raises the inner event with this player as sender, so handlers never see the
            // inner animation.
            animation.Finished += (s, e) => Finished?.Invoke(this, e);
        }

        public AnimationPlayer(View target, TVMotionType motionType, AnimatorType animatorType = AnimatorType.NUIAnimator)
            : this(new List<View> { target }, motionType, animatorType)
        {
        }

        /// <summary>
        /// Built with a duration of 0; each part of the motion gets its span from explicit start
        /// and end times.
        /// </summary>
        public AnimationPlayer(List<View> targets, TVMotionType motionType, AnimatorType animatorType = AnimatorType.NUIAnimator)
            : this(0, animatorType)
        {
            // AddRange copies the views, so later changes to the caller's list do not alter the
            // motion; a null list throws.
            this.targets.AddRange(targets);
            this.motionType = motionType;
            // The curve is set before AddMotion so it is already in effect when the motion's
            // animations are added. A motion with no entry in the table keeps Linear.
            if (AnimationStyle.TVMotionCuveTable.TryGetValue(motionType, out AnimationCurve curve))
            {
                DefaultAnimationCurve = curve;
            }
            AddMotion();
        }

        public event EventHandler Finished;

        public int Duration
        {
            get => animation.Duration;
            set => animation.Duration = value;
        }

        public States State => (States)animation.State;

        /// <summary>The curve of the properties animated without a curve of their own.</summary>
        public AnimationCurve DefaultAnimationCurve
        {
            get => defaultCurve;
            // The curve is stored even when no mapping exists; in that case the animation keeps
            // its previous function.
            set
            {
                defaultCurve = value;
                if (animation is PhysicsAnimation physics)
                {
                    if (AnimationStyle.PhysicsAlphaFunction.TryGetValue(value, out var function))
                    {
                        physics.DefaultFunction = function;
                    }
                }
                else if (AnimationStyle.NUIAlphaFunction.TryGetValue(value, out var alpha))
                {
                    animation.DefaultAlphaFunction = alpha;
                }
            }
        }

        private AnimationCurve defaultCurve = AnimationCurve.Linear;

        /// <summary>Animates the view's property to the value from startTime to endTime (ms; the whole duration when endTime is below 0).</summary>
        public void AnimateTo(View target, string property, object destinationValue, int startTime = 0, int endTime = -1, AnimationCurve? curve = null)
        {
            // Example: with Duration 300 and startTime 100, endTime becomes 300. With Duration 0
            // and startTime 100, endTime becomes 100, a zero-length span.
            if (endTime < 0)
            {
                endTime = Math.Max(Duration, startTime);
            }
            AlphaFunction alpha = null;
            // A per-call curve applies only to a non-physics animation. For a physics animation,
            // or a curve with no mapping, alpha stays null and is passed on as null.
            if (curve != null && animation is not PhysicsAnimation)
            {
                AnimationStyle.NUIAlphaFunction.TryGetValue(curve, out alpha);
            }
            animation.AnimateTo(target, property, destinationValue, startTime, endTime, alpha);
        }

        /// <summary>Animates the view's property to the value over the whole duration, with the curve.</summary>
        public void AnimateTo(View target, string property, object destinationValue, AnimationCurve curve)
        {
            AnimateTo(target, property, destinationValue, 0, -1, curve);
        }

        public void Play() => animation.Play();

        public void Stop() => animation.Stop();

        public void Stop(EndActions action) => animation.Stop((Animation.EndActions)action);

        public void Stop(Animation.EndActions action) => animation.Stop(action);

        public void Clear() => animation.Clear();

        /// <summary>
        /// Follows the magnifier: with it on, the focus motions scale the views to the enlarged size
        /// (SCALE_ENLARGE) instead of the original one.
        /// </summary>
        public void EnlargeUpdate(bool enlarge)
        {
            float factor = enlarge ? Constants.SCALE_ENLARGE : Constants.SCALE_ORIGINAL;
            // The motion is rebuilt only when the factor actually changes, so repeated calls with
            // the same flag do nothing.
            if (factor == enlargeFactor)
            {
                return;
            }
            enlargeFactor = factor;
            if (motionType != null)
            {
                // Clear removes every animation, including any added by hand, before the motion is
                // re-added with the new factor.
                animation.Clear();
                AddMotion();
            }
        }

        private void AddMotion()
        {
            foreach (var view in targets)
            {
                if (view == null)
                {
                    continue;
                }
                // A null motionType matches no case, so nothing is added.
                switch (motionType)
                {
                    case TVMotionType.FocusIn:
                        // Only FocusIn and FocusOut multiply by enlargeFactor. For example, with
                        // the factor at SCALE_ENLARGE, FocusIn targets SCALE_FOCUS_IN times
                        // SCALE_ENLARGE on both x and y.
                        AddScale(view, Constants.SCALE_FOCUS_IN * enlargeFactor, 0, Constants.DURATION_FOCUS_IN);
                        break;
                    case TVMotionType.FocusOut:
                        AddScale(view, Constants.SCALE_ORIGINAL * enlargeFactor, 0, Constants.DURATION_FOCUS_OUT);
                        break;
                    case TVMotionType.SelectIn:
                        AddScale(view, Constants.SCALE_ORIGINAL, 0, Constants.DURATION_SELECT_IN);
                        break;
                    case TVMotionType.SelectOut:
                        AddScale(view, Constants.SCALE_FOCUS_IN, 0, Constants.DURATION_SELECT_OUT);
                        break;
                    case TVMotionType.DimIn:
                        AnimateTo(view, "Opacity", Constants.OPACITY_DIM, 0, Constants.DURATION_DIM_IN);
                        break;
                    case TVMotionType.DimOut:
                        AnimateTo(view, "Opacity", Constants.OPACITY_ORIGINAL, 0, Constants.DURATION_DIM_OUT);
                        break;
                    case TVMotionType.PressFeedback:
                        AddScale(view, Constants.SCALE_PRESS, 0, Constants.DURATION_PRESS);
                        // The release step starts at DURATION_PRESS, exactly when the press step
                        // ends, so the two scales run one after the other.
                        AddScale(view, Constants.SCALE_RELEASE, Constants.DURATION_PRESS, Constants.DURATION_PRESS + Constants.DURATION_RELEASE);
                        break;
                    case TVMotionType.Appear:
                        // Scale and opacity both start at 0 and run together, each ending at its
                        // own duration.
                        AddScale(view, Constants.SCALE_ORIGINAL, 0, Constants.DURATION_APPEAR_SCALE);
                        AnimateTo(view, "Opacity", Constants.OPACITY_ORIGINAL, 0, Constants.DURATION_APPEAR_OPACITY);
                        break;
                    case TVMotionType.Disappear:
                        AnimateTo(view, "Opacity", Constants.OPACITY_HIDE, 0, Constants.DURATION_DISAPPEAR);
                        break;
                    case TVMotionType.Show:
                        AnimateTo(view, "Opacity", Constants.OPACITY_ORIGINAL, 0, Constants.DURATION_20FRAME);
                        break;
                    case TVMotionType.Hide:
                        AnimateTo(view, "Opacity", Constants.OPACITY_HIDE, 0, Constants.DURATION_HIDE);
                        break;
                }
            }
        }

        /// <summary>
        /// Scales x and y by the same amount and keeps z at 1.
        /// </summary>
        private void AddScale(View view, float scale, int startTime, int endTime) =>
            AnimateTo(view, "Scale", new Vector3(scale, scale, 1.0f), startTime, endTime);

        /// <summary>
        /// Disposes only the inner animation; the target views stay with their owners.
        /// </summary>
        public void Dispose()
        {
            animation.Dispose();
        }
    }
}
