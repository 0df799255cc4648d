/*
 * Wraps either a plain Animation or a PhysicsAnimation behind one API. The choice is made once in
 * the constructor from GUIDef.TIZEN_LITE_FLAG. Every member branches on isLite and touches only
 * the object that was created, while the other field stays null. On the lite path, alpha-function
 * arguments are dropped, the DefaultAlphaFunction and Duration setters do nothing, and Stop always
 * ends with StopFinal. Callers add properties with AnimateTo, then call Play, and finish with
 * Stop, Clear or Dispose. Dispose nulls the wrapped animation, so the wrapper must not be used
 * after it.
 */
using System;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class FSPhysicsAnimation
    {
        private Animation normalAnimation = null;
        private PhysicsAnimation physicsAnimation = null;
        /// <summary>
        /// Fixed at construction; it decides which of the two animation fields is non-null for the
        /// life of the object.
        /// </summary>
        private readonly bool isLite = false;

        public FSPhysicsAnimation()
        {
            isLite = GUIDef.TIZEN_LITE_FLAG;
            if (isLite)
                normalAnimation = new Animation(GUIDef.TIZEN_LITE_ANIMATION_DURATION);
            else
                physicsAnimation = new PhysicsAnimation();
        }

        /// <summary>
        /// Handlers are forwarded to whichever animation exists, so subscribing here is the same as
        /// subscribing to that animation directly.
        /// </summary>
        public event EventHandler Finished
        {
            add {
                if (isLite)
                    normalAnimation.Finished += value;
                else
                    physicsAnimation.Finished += value;
            }
            remove {
                if (isLite)
                    normalAnimation.Finished -= value;
                else
                    physicsAnimation.Finished -= value;
            }
        }

        public PhysicsAnimation.BuiltinFunctions DefaultAlphaFunction
        {
            get {
                if (isLite)
                    return PhysicsAnimation.BuiltinFunctions.EaseOutBack;
                else
                    return physicsAnimation.DefaultAlphaFunction;
            }
            set {
                if (isLite)
                    return;
                else
                    physicsAnimation.DefaultAlphaFunction = value;
            }
        }

        public int Duration
        {
            get {
                // The lite duration is the TIZEN_LITE_ANIMATION_DURATION given at construction and
                // cannot be changed afterwards.
                if (isLite)
                    return normalAnimation.Duration;
                else
                    return physicsAnimation.Duration;
            }
            set {
                if (isLite)
                    return;
                else
                    physicsAnimation.Duration = value;
            }
        }

        public void AnimateTo(View target, string property, object destinationValue, PhysicsAnimation.BuiltinFunctions? builtinFunctions = null)
        {
            if (isLite)
                normalAnimation.AnimateTo(target, property, destinationValue);
            else
            {
                // The four Bezier built-ins run over 0..Duration; any other function gets its end
                // time pushed 1000 ms later. For example, with Duration 500 the end becomes 1500.
                if (IsBezierCurve(builtinFunctions))
                    physicsAnimation.AnimateTo(target, property, destinationValue, 0, physicsAnimation.Duration, builtinFunctions);
                else
                    physicsAnimation.AnimateTo(target, property, destinationValue, 0, physicsAnimation.Duration + 1000, builtinFunctions);
            }
        }

        public void AnimateTo(View target, string property, object destinationValue, int startTime, int endTime, PhysicsAnimation.BuiltinFunctions? builtinFunctions = null)
        {
            if (isLite)
                normalAnimation.AnimateTo(target, property, destinationValue, startTime, endTime);
            else
            {
                // Same rule with an explicit window: startTime 100 and endTime 400 become
                // 100..1400 for a non-Bezier function.
                if (IsBezierCurve(builtinFunctions))
                    physicsAnimation.AnimateTo(target, property, destinationValue, startTime, endTime, builtinFunctions);
                else
                    physicsAnimation.AnimateTo(target, property, destinationValue, startTime, endTime + 1000, builtinFunctions);
            }
        }

        public void Play()
        {
            if (isLite)
                normalAnimation.Play();
            else
                physicsAnimation.Play();
        }

        public void Stop(PhysicsAnimation.EndActions endActions = PhysicsAnimation.EndActions.StopFinal)
        {
            // The endActions argument only applies to the physics path.
            if (isLite)
                normalAnimation.Stop(Animation.EndActions.StopFinal);
            else
                physicsAnimation.Stop(endActions);
        }

        public void Clear()
        {
            if (isLite)
            {
                // The animation is stopped before its properties are cleared, so nothing keeps
                // playing after the animator list is emptied.
                normalAnimation.Stop();
                normalAnimation.Clear();
            }
            else
            {
                physicsAnimation.Stop(PhysicsAnimation.EndActions.StopFinal);
                physicsAnimation.Clear();
            }
        }

        public void Dispose()
        {
            if (isLite)
            {
                normalAnimation.Dispose();
                normalAnimation = null;
            }
            else
            {
                physicsAnimation.Dispose();
                physicsAnimation = null;
            }
        }

        private bool IsBezierCurve(PhysicsAnimation.BuiltinFunctions? function = null)
        {
            // With no argument, the physics animation's current DefaultAlphaFunction is used, so
            // this must only run on the non-lite path.
            if (!function.HasValue)
                function = physicsAnimation.DefaultAlphaFunction;

            switch (function) {
                case PhysicsAnimation.BuiltinFunctions.Default:
                case PhysicsAnimation.BuiltinFunctions.EaseIn:
                case PhysicsAnimation.BuiltinFunctions.EaseOut:
                case PhysicsAnimation.BuiltinFunctions.EaseInOut:
                    return true;
            }

            // Every function other than Default, EaseIn, EaseOut and EaseInOut is treated as
            // non-Bezier and receives the extra 1000 ms.
            return false;
        }
    }
}
