/*
 * Drives one view animation through either a NUI Animation or a PhysicsAnimation, picked once at
 * construction by AnimatorTypes. Initialize creates only the matching animation object. For motion
 * types found in AnimationStyle.TVMotionCurveTable, it also fills defaultParam with a property,
 * curve, destination and duration, and then queues those tracks without playing them. Every later
 * call (AnimateTo, Play, Stop, Pause, Clear, Duration, State) passes the selector and both
 * animation fields to AnimationPlayerUtil, which acts only on the one that matches. A caller
 * queues tracks, calls Play, and may Stop, Clear and re-queue, as EnlargeUpdate does.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class AnimationPlayer : NUIDisposable
    {
        /// <summary>
        /// Stop and the EndAction property cast these values by number to Animation.EndActions, so
        /// each member must keep the number of its NUI counterpart.
        /// </summary>
        public enum EndActions
        {
            Cancel = 0,
            Discard = 1,
            StopFinal = 2
        }

        /// <summary>
        /// AnimationPlayerUtil.GetState casts the underlying animation's state to this enum by
        /// number, so the numbers must line up with the NUI states.
        /// </summary>
        public enum States
        {
            Stopped = 0,
            Playing = 1,
            Paused = 2
        }

        /// <summary>
        /// Holds the last value given to Duration, whether or not an underlying animation exists to
        /// receive it.
        /// </summary>
        private int duration;
        /// <summary>
        /// Only the field that matches Animator is created in Initialize; the other stays null for
        /// the player's lifetime.
        /// </summary>
        private Animation NUIAni = null;
        private PhysicsAnimation PhysicsAni = null;

        /// <summary>
        /// Set once in Initialize and passed to every AnimationPlayerUtil call to choose which of
        /// the two animation fields is used.
        /// </summary>
        private AnimatorTypes Animator;

        /// <summary>
        /// Copy of the animatee's scale at construction; only PressFeedback reads it, so the press
        /// and release targets are relative to that starting scale.
        /// </summary>
        private Vector3 scaleRatio;

        /// <summary>
        /// Template track that Initialize fills per motion type and EnlargeUpdate edits and
        /// re-queues; released in Dispose.
        /// </summary>
        private AnimationParameter defaultParam = new AnimationParameter();

        /// <summary>
        /// Fallback curve for the per-target AnimateTo overloads when the caller and the parameter
        /// both give no curve.
        /// </summary>
        private AnimationCurves defaultAnimationCurve = AnimationCurves.Basic;

        //Set animatee
        public AnimationPlayer(View animatee, TVMotionTypes motionType, AnimatorTypes type = AnimatorTypes.NUIAnimator) {
            // With a null animatee Initialize never runs, so no animation object is created,
            // MotionType is not set and later calls find nothing to forward to.
            if (animatee == null)
            {
                return;
            }

            // The animatee must be in defaultParam before Initialize, because Initialize ends by
            // queuing defaultParam, and AnimateTo skips a parameter with no animatees.
            defaultParam.Animatees.Add(animatee);
            scaleRatio = new Vector3(animatee.Scale.X, animatee.Scale.Y, animatee.Scale.Z);

            Initialize(motionType, type);
        }

        /// <summary>
        /// Uses UserDefine with no animatee, so any defaults Initialize might set have no target
        /// until the caller queues tracks itself.
        /// </summary>
        public AnimationPlayer(AnimatorTypes type = AnimatorTypes.NUIAnimator) {
            Initialize(TVMotionTypes.UserDefine, type);
        }

        //Set duration
        public AnimationPlayer(int duration, AnimatorTypes type = AnimatorTypes.NUIAnimator) {
            // Assigned after Initialize so it overrides any duration the motion-type setup
            // applied; a negative value makes SetDuration throw ArgumentException.
            Initialize(TVMotionTypes.UserDefine, type);
            Duration = duration;
        }

        /// <summary>
        /// Handlers attach straight to the underlying animation chosen by Animator; if that
        /// animation is null, adding or removing a handler does nothing.
        /// </summary>
        public event EventHandler Finished {
            add {
                // register handler 
                switch (Animator)
                {
                    case AnimatorTypes.NUIAnimator:
                        if (NUIAni != null)
                        {
                            NUIAni.Finished += value;
                        }
                        break;
                    case AnimatorTypes.PhysicsAnimator:
                        if (PhysicsAni != null)
                        {
                            PhysicsAni.Finished += value;
                        }
                        break;
                }
            }
            remove {
                // remove handler
                switch (Animator)
                {
                    case AnimatorTypes.NUIAnimator:
                        if (NUIAni != null)
                        {
                            NUIAni.Finished -= value;
                        }
                        break;
                    case AnimatorTypes.PhysicsAnimator:
                        if (PhysicsAni != null)
                        {
                            PhysicsAni.Finished -= value;
                        }
                        break;
                }
            }

        }

        /// <summary>
        /// Read by Initialize and EnlargeUpdate; assigning it later does not rebuild defaultParam
        /// or the queued tracks.
        /// </summary>
        public TVMotionTypes MotionType
        {
            get;
            set;
        }

        public AnimationCurves DefaultAnimationCurve
        {
            get { return defaultAnimationCurve; }
            set
            {
                defaultAnimationCurve = value;
            }
        }

        /// <summary>
        /// Only the NUI animator supports looping; with the physics animator the getter reports
        /// false and the setter is ignored.
        /// </summary>
        public bool Looping 
        {
            get
            {
                if (Animator == AnimatorTypes.NUIAnimator)
                {
                    return NUIAni.Looping;
                }
                return false;
            }
            set
            {
                if (Animator == AnimatorTypes.NUIAnimator && NUIAni != null)
                {
                    NUIAni.Looping = value;
                }
            }
        }

        /// <summary>
        /// Backed only by the NUI animation; with the physics animator the getter reports Cancel
        /// and the setter is ignored. If NUIAni is null, the getter also reports Cancel.
        /// </summary>
        public AnimationPlayer.EndActions EndAction
        {
            get
            {
                if (Animator == AnimatorTypes.NUIAnimator)
                {
                    return (AnimationPlayer.EndActions)(NUIAni?.EndAction ?? Animation.EndActions.Cancel);
                }
                return AnimationPlayer.EndActions.Cancel;
            }
            set
            {
                if (Animator == AnimatorTypes.NUIAnimator && NUIAni != null)
                {
                    NUIAni.EndAction = (Animation.EndActions)value;
                }
            }
        }

        /// <summary>
        /// Stores a clone, so later changes to the caller's object do not reach the template.
        /// </summary>
        public AnimationParameter DefaultParam
        {
            get { return defaultParam; }
            set
            {
                defaultParam = value.Clone();
            }
        }

        /// <summary>
        /// The setter forwards to the live animation through SetDuration, so Initialize's
        /// assignments take effect immediately.
        /// </summary>
        public int Duration
        {
            get { return duration; }
            set {
                duration = value;
                AnimationPlayerUtil.SetDuration(Animator, NUIAni, PhysicsAni, duration);
            }
        }

        /// <summary>
        /// Read live from the underlying animation each time; reports Stopped when there is none.
        /// </summary>
        public States State
        {
            get {
                return AnimationPlayerUtil.GetState(Animator, NUIAni, PhysicsAni);
            }
        }

        /// <summary>
        /// Rebuilds the FocusIn or FocusOut scale target with or without the enlarge factor and
        /// re-queues it. It does not call Play, so the caller must start it again.
        /// </summary>
        public void EnlargeUpdate(bool bEnlarge)
        {
            // StopFinal stops a running animation at its final values, so the view does not snap
            // back before the new target is queued.
            if (State == States.Playing)
            {
                Stop(EndActions.StopFinal);
            }

            // Removes every queued track. Only defaultParam is re-queued below, so tracks that
            // Initialize added from temporary clones are not restored.
            Clear();

            switch (MotionType)
            {
                case TVMotionTypes.FocusIn:
                    if (bEnlarge==false)
                    { 
                        defaultParam.DestinationValue = new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, Constant.SCALE_ORIGINAL);
                    } 
                    else
                    { 
                        // With enlarge on, the X and Y scale become SCALE_FOCUS_IN ×
                        // SCALE_ENLARGE, while Z stays at SCALE_ORIGINAL, as it does in the plain
                        // focus target.
                        defaultParam.DestinationValue = new Vector3(Constant.SCALE_FOCUS_IN*Constant.SCALE_ENLARGE, Constant.SCALE_FOCUS_IN*Constant.SCALE_ENLARGE, Constant.SCALE_ORIGINAL);
                    }
                    break;
                case TVMotionTypes.FocusOut:
                    if (bEnlarge == false)
                    {
                        defaultParam.DestinationValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
                    }
                    else
                    { 
                        defaultParam.DestinationValue  = new Vector3(Constant.SCALE_ORIGINAL*Constant.SCALE_ENLARGE, Constant.SCALE_ORIGINAL*Constant.SCALE_ENLARGE, Constant.SCALE_ORIGINAL);
                    }
                    break;
                // For other motion types the destination is left as it is, and defaultParam is
                // re-queued unchanged.
                default:
                    break;
            }

            AnimateTo(defaultParam);
        }

        /// <summary>
        /// Queues one track per animatee on the current animation. The timed overload is used only
        /// when both StartTime and EndTime are set; otherwise the animation's whole duration is
        /// used.
        /// </summary>
        public void AnimateTo(AnimationParameter animationParam)
        {
            // Works on a clone so that filling in a missing curve below never alters the caller's
            // parameter.
            AnimationParameter param = animationParam.Clone();

            // An incomplete parameter is ignored without an error, so nothing is queued.
            if (param.Animatees == null || param.Animatees.Count==0 || param.Property == null || param.DestinationValue == null)
                return;

            // If defaultParam has no curve either, the per-target overload falls back to
            // defaultAnimationCurve, so a curve is always chosen before AnimationPlayerUtil looks
            // it up.
            if (param.CurveType == null)
            {
                param.CurveType = this.defaultParam.CurveType;  // Use the default parameter value
            }

            // If only one of the two times is set, the untimed path below is taken and the set
            // time is ignored.
            if ((param.StartTime != null) && (param.EndTime != null))
            {
                foreach (View animatee in param.Animatees)
                {
                    this.AnimateTo(animatee, param.Property, param.DestinationValue, (int)param.StartTime, (int)param.EndTime, param.CurveType);
                }
                return;
            }

            foreach (View animatee in param.Animatees)
            {
                this.AnimateTo(animatee, param.Property, param.DestinationValue, param.CurveType);
            }
        }

        /// <summary>
        /// Queues the change over the animation's full duration. A null curve is replaced with
        /// defaultAnimationCurve before the lookup in AnimationStyle.
        /// </summary>
        public void AnimateTo(View target, string property, object destinationValue, AnimationCurves? curveType = null)
        {
            if (curveType == null)
            {
                curveType = this.defaultAnimationCurve;
            }
            AnimationPlayerUtil.AnimateTo(Animator, NUIAni, PhysicsAni, target, property, destinationValue, curveType);
        }

        /// <summary>
        /// Queues the change only between startTime and endTime, in milliseconds, within the
        /// animation's duration.
        /// </summary>
        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, AnimationCurves? curveType = null)
        {
            if (curveType == null)
            {
                curveType = this.defaultAnimationCurve;
            }
            AnimationPlayerUtil.AnimateTo(Animator, NUIAni, PhysicsAni, target, property, destinationValue, startTime, endTime, curveType);
        }

        /// <summary>
        /// Construction only queues tracks, so nothing moves until this is called.
        /// </summary>
        public void Play()
        {
            AnimationPlayerUtil.Play(Animator, NUIAni, PhysicsAni);
        }

        /// <summary>
        /// With the default Cancel end action, properties do not jump to their final values, unlike
        /// the StopFinal stop that EnlargeUpdate uses.
        /// </summary>
        public void Stop(AnimationPlayer.EndActions endAction = EndActions.Cancel)
        {
            AnimationPlayerUtil.Stop(Animator, NUIAni, PhysicsAni, endAction);
        }

        public void Pause()
        {
            AnimationPlayerUtil.Pause(Animator, NUIAni, PhysicsAni);
        }

        /// <summary>
        /// Drops all queued tracks from the underlying animation; AnimateTo must run again before
        /// the next Play.
        /// </summary>
        public void Clear()
        {
            AnimationPlayerUtil.Clear(Animator, NUIAni, PhysicsAni);
        }

        /// <summary>
        /// Only an explicit dispose releases anything here: it cancels playback, clears tracks and
        /// disposes both animations and defaultParam. After that the fields are null, and forwarded
        /// calls find no animation.
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                Stop();
                Clear();
                NUIAni?.Dispose();
                PhysicsAni?.Dispose();
                NUIAni = null;
                PhysicsAni = null;
                defaultParam?.Dispose();
                defaultParam = null;
            }
        }
        /// <summary>
        /// Stops with the given end action and then drops all tracks, leaving the player empty but
        /// reusable.
        /// </summary>
        internal void Reset(EndActions endAction = EndActions.Cancel)
        {
            Stop(endAction);
            Clear();
        }

        /// <summary>
        /// Creates the animation first, because the Duration setter and AnimateTo calls below need
        /// it to exist.
        /// </summary>
        private  void Initialize(TVMotionTypes motionType, AnimatorTypes type)
        {
            this.MotionType = motionType;
            this.Animator = type;

            switch (Animator)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni = new Animation();
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni = new PhysicsAnimation();
                    break;
            }

            // Motion types missing from the curve table skip all setup, including cases such as
            // Appear_01 that never read the table, and skip the final AnimateTo.
            if (!AnimationStyle.TVMotionCurveTable.ContainsKey(MotionType))
            {
                return;
            }

            switch (this.MotionType)
            {
                case TVMotionTypes.FocusIn:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, Constant.SCALE_ORIGINAL);
                    this.Duration = Constant.DURATION_FOCUS_IN;
                    break;
                case TVMotionTypes.FocusOut:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
                    this.Duration = Constant.DURATION_FOCUS_OUT;
                    break;
                case TVMotionTypes.DimIn:
                    this.defaultParam.Property = "Opacity";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = Constant.OPACITY_DIM;
                    this.Duration = Constant.DURATION_DIM_IN;
                    break;
                case TVMotionTypes.DimOut:
                    this.defaultParam.Property = "Opacity";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = Constant.OPACITY_ORIGINAL;
                    this.Duration = Constant.DURATION_DIM_IN;
                    break;
                case TVMotionTypes.FadeIn_02:
                    this.defaultParam.Property = "Opacity";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = Constant.OPACITY_ORIGINAL;
                    this.Duration = Constant.DURATION_FADE_IN_02;
                    break;
                case TVMotionTypes.FadeOut_02:
                    this.defaultParam.Property = "Opacity";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = Constant.OPACITY_HIDE;
                    this.Duration = Constant.DURATION_FADE_OUT_02;
                    break;
                case TVMotionTypes.SelectIn:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_SELECT, Constant.SCALE_SELECT, Constant.SCALE_SELECT);
                    this.Duration = Constant.DURATION_SELECT_IN;
                    break;
                case TVMotionTypes.SelectOut:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
                    this.Duration = Constant.DURATION_SELECT_OUT;
                    break;
                // Builds two timed scale tracks: a press from 0 to DURATION_PRESS, then a release
                // from DURATION_PRESS to DURATION_PRESS + DURATION_RELEASE, which is also the
                // total duration. For a view at scale 2 on X, the press ends at 2 × SCALE_PRESS
                // and the release at 2 × SCALE_RELEASE.
                case TVMotionTypes.PressFeedback:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = new Vector3(this.scaleRatio.X * Constant.SCALE_PRESS, this.scaleRatio.Y * Constant.SCALE_PRESS, Constant.SCALE_ORIGINAL);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_PRESS;

                    this.Duration = Constant.DURATION_PRESS + Constant.DURATION_RELEASE;
                    // The release track is queued here from a disposable clone; the press track is
                    // queued by the AnimateTo at the end of this method.
                    AnimationParameter releaseParam = this.defaultParam.Clone();
                    releaseParam.DestinationValue = new Vector3(this.scaleRatio.X * Constant.SCALE_RELEASE, this.scaleRatio.Y * Constant.SCALE_RELEASE, Constant.SCALE_ORIGINAL);
                    releaseParam.StartTime = Constant.DURATION_PRESS;
                    releaseParam.EndTime = Constant.DURATION_PRESS + Constant.DURATION_RELEASE;
                    this.AnimateTo(releaseParam);
                    releaseParam.Dispose();
                    releaseParam = null;
                    break;
                // The curve is fixed here rather than read from the table, and StartTime and
                // EndTime make the final AnimateTo take the timed path.
                case TVMotionTypes.Appear_01:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationCurves.Elastic;
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_APPEAR_01;
                    this.Duration = Constant.DURATION_APPEAR_01;
                    break;
                case TVMotionTypes.Appear_02:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationCurves.Appear;
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_APPEAR_02;
                    this.Duration = Constant.DURATION_APPEAR_02;
                    break;
                // Runs two tracks from time 0: an Elastic scale over DURATION_APPEAR_SCALE, and a
                // Basic opacity track cloned from the scale settings over DURATION_APPEAR_OPACITY.
                case TVMotionTypes.Appear:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationCurves.Elastic;
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_APPEAR_SCALE;
                    this.Duration = Constant.DURATION_APPEAR_SCALE;

                    AnimationParameter opacityParam = this.defaultParam.Clone();
                    opacityParam.Property = "Opacity";
                    opacityParam.DestinationValue = Constant.OPACITY_ORIGINAL;
                    opacityParam.StartTime = 0;
                    opacityParam.EndTime = Constant.DURATION_APPEAR_OPACITY;
                    opacityParam.CurveType = AnimationCurves.Basic;
                    this.AnimateTo(opacityParam);
                    opacityParam.Dispose();
                    opacityParam = null;
                    break;
                // Pairs a scale track toward SCALE_APPEAR with an opacity fade to OPACITY_HIDE;
                // the opacity track is queued here and the scale track at the end.
                case TVMotionTypes.Disappear:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationCurves.Out;
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_APPEAR, Constant.SCALE_APPEAR, Constant.SCALE_APPEAR);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_APPEAR_SCALE;
                    this.Duration = Constant.DURATION_DISAPPEAR;

                    AnimationParameter actionParam = this.defaultParam.Clone();
                    actionParam.Property = "Opacity";
                    actionParam.CurveType = AnimationCurves.Basic;
                    actionParam.DestinationValue = Constant.OPACITY_HIDE;
                    actionParam.StartTime = 0;
                    actionParam.EndTime = Constant.DURATION_APPEAR_OPACITY;
                    this.AnimateTo(actionParam);
                    actionParam.Dispose();
                    actionParam = null;
                    break;
                case TVMotionTypes.Disappear_01:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationCurves.Out;
                    this.defaultParam.DestinationValue = new Vector3(Constant.SCALE_DISAPPEAR_01, Constant.SCALE_DISAPPEAR_01, Constant.SCALE_DISAPPEAR_01);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_DISAPPEAR_01;
                    this.Duration = Constant.DURATION_DISAPPEAR_01;
                    break;
                case TVMotionTypes.Disappear_02:
                    this.defaultParam.Property = "Scale";
                    this.defaultParam.CurveType = AnimationCurves.Out;
                    this.defaultParam.DestinationValue = new Vector3(0f, 0f, 0f);
                    this.defaultParam.StartTime = 0;
                    this.defaultParam.EndTime = Constant.DURATION_DISAPPEAR_02;
                    this.Duration = Constant.DURATION_DISAPPEAR_02;
                    break;
                case TVMotionTypes.Show:
                    this.defaultParam.Property = "Opacity";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = Constant.OPACITY_ORIGINAL;
                    this.Duration = Constant.DURATION_HIDE;
                    break;
                case TVMotionTypes.Hide:
                    this.defaultParam.Property = "Opacity";
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    this.defaultParam.DestinationValue = Constant.OPACITY_HIDE;
                    this.Duration = Constant.DURATION_HIDE;
                    break;
                // Sets only the curve, leaving property and destination untouched, so the final
                // AnimateTo queues nothing while either of them is null.
                case TVMotionTypes.Scroll:
                    this.defaultParam.CurveType = AnimationStyle.TVMotionCurveTable[MotionType];
                    break;
            }

            // Queues the default track that the case above configured; the caller still has to
            // call Play.
            this.AnimateTo(this.defaultParam);
        }
    }
}
