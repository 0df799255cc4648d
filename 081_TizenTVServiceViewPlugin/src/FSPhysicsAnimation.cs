/*
 * Picks one animation backend per instance and forwards every call to it: a plain NUI animation on
 * Tizen Lite, otherwise a FLUX physics animation. The choice is read once in the constructor and
 * never changes, so only one of the two fields is ever set. Callers add AnimateTo entries, then
 * Play, and end them with Stop or Clear. Dispose must come last because every member dereferences
 * the chosen backend. On the Lite path, alpha functions, Duration assignments and the requested
 * end action are all ignored.
 */
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.ViewPlugin
{
    using NUIAnimation = Tizen.NUI.Animation;
    using TvAnimation = Tizen.TV.FLUX.PhysicsAnimation;

    internal class FSPhysicsAnimation
    {
        private NUIAnimation normalAnimation = null;
        private TvAnimation physicsAnimation = null;
        private readonly bool isLite = false;

        public FSPhysicsAnimation()
        {
            isLite = FSSystemProperty.IsTizenLite;
            if (isLite)
            {
                // The NUI constructor takes milliseconds, and the Duration setter does nothing on
                // Lite, so the value set here is the one Duration keeps reporting.
                normalAnimation = new NUIAnimation(16);
            }
            else
            {
                physicsAnimation = new TvAnimation();
            }
        }

        public event EventHandler Finished
        {
            add
            {

                if (isLite)
                {
                    normalAnimation.Finished += value;
                }
                else
                {
                    physicsAnimation.Finished += value;
                }
            }
            remove
            {
                if (isLite)
                {
                    normalAnimation.Finished -= value;
                }
                else
                {
                    physicsAnimation.Finished -= value;
                }
            }
        }

        public TvAnimation.BuiltinFunctions DefaultAlphaFunction
        {
            get
            {
                if (isLite)
                {
                    // Lite reports a constant, and the setter below discards assignments, so the
                    // value read never changes.
                    return TvAnimation.BuiltinFunctions.BezierCurveEaseInOut;
                }
                else
                {
                    return physicsAnimation.DefaultAlphaFunction;
                }
            }
            set
            {
                if (isLite)
                {
                    // do nothing for TizenLite
                }
                else
                {
                    physicsAnimation.DefaultAlphaFunction = value;
                }
            }
        }

        public int Duration
        {
            get
            {
                if (isLite)
                {
                    return normalAnimation.Duration;
                }
                else
                {
                    return physicsAnimation.Duration;
                }
            }
            set
            {
                if (isLite)
                {
                    // do nothing for TizenLite
                }
                else
                {
                    physicsAnimation.Duration = value;
                }
            }
        }

        public void AnimateTo(View target, string property, object destinationValue, TvAnimation.BuiltinFunctions? builtinFunctions = null)
        {
            // Enable bouncing only when use default alpha function or BezierCruve function.
            // Bouncing makes animation delayed.
            if (isLite)
            {
                // The NUI call gets a null alpha function, so builtinFunctions has no effect on
                // Lite and the entry runs over the animation's own duration.
                normalAnimation.AnimateTo(target, property, destinationValue, null);
            }
            else
            {
                // With a null argument, IsBezierCurve checks the physics default alpha function
                // instead. Non-Bezier curves get 1000 ms of extra end time to leave room for the
                // bounce: with Duration 500, the entry runs from 0 to 1500.
                if (IsBezierCurve(builtinFunctions))
                {
                    physicsAnimation.AnimateTo(target, property, destinationValue, 0, physicsAnimation.Duration, builtinFunctions);
                }
                else
                {
                    physicsAnimation.AnimateTo(target, property, destinationValue, 0, physicsAnimation.Duration + 1000, builtinFunctions);
                }
            }
        }

        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, TvAnimation.BuiltinFunctions? builtinFunctions = null)
        {
            // Enable bouncing only when use default alpha function or BezierCruve function.
            // Bouncing makes animation delayed.
            if (isLite)
            {
                // Lite keeps the caller's start and end times but again drops the alpha function.
                normalAnimation.AnimateTo(target, property, destinationValue, startTime, endTime, null);
            }
            else
            {
                if (IsBezierCurve(builtinFunctions))
                {
                    physicsAnimation.AnimateTo(target, property, destinationValue, startTime, endTime, builtinFunctions);
                }
                else
                {
                    // For example, startTime 200 and endTime 700 with a non-Bezier function become
                    // 200 to 1700.
                    physicsAnimation.AnimateTo(target, property, destinationValue, startTime, endTime + 1000, builtinFunctions);
                }
            }
        }

        public void Play()
        {
            if (isLite)
            {
                normalAnimation.Play();
            }
            else
            {
                physicsAnimation.Play();
            }
        }

        public void Stop(TvAnimation.EndActions endActions = TvAnimation.EndActions.StopAndResetBack)
        {
            if (isLite)
            {
                // Lite always stops at the final values, whatever endActions asks for.
                normalAnimation.Stop(NUIAnimation.EndActions.StopFinal);
            }
            else
            {
                physicsAnimation.Stop(endActions);
            }
        }

        public void Clear()
        {
            if (isLite)
            {
                // Stop runs before Clear on both paths; the physics path explicitly asks to reset
                // the animated properties back.
                normalAnimation.Stop();
                normalAnimation.Clear();
            }
            else
            {
                physicsAnimation.Stop(TvAnimation.EndActions.StopAndResetBack);
                physicsAnimation.Clear();
            }
        }

        public void Dispose()
        {
            if (isLite)
            {
                normalAnimation.Dispose();
                // Nulling the field leaves this instance without a backend, so no member may be
                // called after Dispose.
                normalAnimation = null;
            }
            else
            {
                physicsAnimation.Dispose();
                physicsAnimation = null;
            }
        }

        /// <summary>
        /// This is reached only from non-Lite branches, because a null argument reads
        /// physicsAnimation, which is never set on Lite.
        /// </summary>
        private bool IsBezierCurve(TvAnimation.BuiltinFunctions? function = null)
        {
            if (function == null)
            {
                function = physicsAnimation.DefaultAlphaFunction;
            }

            switch (function)
            {
                // The four Bezier variants keep the caller's timing; every other builtin function,
                // including a non-Bezier default, takes the extended end time.
                case TvAnimation.BuiltinFunctions.BezierCurve:
                case TvAnimation.BuiltinFunctions.BezierCurveEaseInOut:
                case TvAnimation.BuiltinFunctions.BezierCurveEaseIn:
                case TvAnimation.BuiltinFunctions.BezierCurveEaseOut:
                    return true;
                default:
                    return false;
            }
        }
    }
}
