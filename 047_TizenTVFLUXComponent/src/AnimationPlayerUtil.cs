/*
 * Static helpers that send each player operation to whichever of a NUI Animation or a
 * PhysicsAnimation the AnimatorTypes value selects. Each method switches on that value and uses
 * null-conditional calls, so a missing animation or an unlisted type makes the call do nothing.
 * Curves are turned into alpha functions through the AnimationStyle tables for the chosen engine.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class AnimationPlayerUtil
    {
        public static void Play(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni)
        {
            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni?.Play();
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni?.Play();
                    break;
            }

        }
        public static void Pause(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni)
        {
            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni?.Pause();
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni?.Pause();
                    break;
            }

        }

        /// <summary>
        /// Both engines receive the end action cast by number to Animation.EndActions, relying on
        /// the matching numbering of AnimationPlayer.EndActions.
        /// </summary>
        public static void Stop(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni, AnimationPlayer.EndActions endAction)
        {
            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni?.Stop((Animation.EndActions)endAction);
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni?.Stop((Animation.EndActions)endAction);
                    break;
            }

        }

        public static void Clear(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni)
        {
            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni?.Clear();
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni?.Clear();
                    break;
            }

        }

        /// <summary>
        /// The curve is looked up in a different table for each engine. AnimationPlayer always
        /// replaces a null curve before calling, so a key is always given.
        /// </summary>
        public static void AnimateTo(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni, View target, string property, object destinationValue, AnimationCurves? curveType)
        {

            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni?.AnimateTo(target, property, destinationValue, AnimationStyle.NUIAlphaFunction[curveType]);
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni?.AnimateTo(target, property, destinationValue, AnimationStyle.PhysicsAlphaFunction[curveType]);
                    break;
            }
        }

        /// <summary>
        /// Same as the untimed overload, except that the change is limited to the startTime to
        /// endTime window.
        /// </summary>
        public static void AnimateTo(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni, View target, string property, object destinationValue, int startTime, int endTime, AnimationCurves? curveType)
        {
            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    NUIAni?.AnimateTo(target, property, destinationValue, startTime, endTime, AnimationStyle.NUIAlphaFunction[curveType]);
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    PhysicsAni?.AnimateTo(target, property, destinationValue, startTime, endTime, AnimationStyle.PhysicsAlphaFunction[curveType]);
                    break;
            }
        }

        /// <summary>
        /// The negative check runs before the switch, so a negative duration throws even when no
        /// animation exists.
        /// </summary>
        public static void SetDuration(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni, int duration)
        {

            if (duration < 0)
            {
                throw new ArgumentException("Duration must be non-negative");
            }

            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    if (NUIAni != null)
                    {
                        NUIAni.Duration = duration;
                    }
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    if (PhysicsAni != null)
                    {
                        PhysicsAni.Duration = duration;
                    }
                    break;
            }
        }

        public static AnimationPlayer.States GetState(AnimatorTypes animatorTypes, Animation NUIAni, PhysicsAnimation PhysicsAni)
        {
            // When there is no animation, or the type is not recognized, the state reads as
            // Stopped.
            AnimationPlayer.States value = AnimationPlayer.States.Stopped;

            switch (animatorTypes)
            {
                case AnimatorTypes.NUIAnimator:
                    if (NUIAni != null)
                    {
                        // Converted by number into AnimationPlayer.States, which lists Stopped,
                        // Playing and Paused as 0, 1 and 2.
                        value = (AnimationPlayer.States)NUIAni.State;
                    }
                    break;
                case AnimatorTypes.PhysicsAnimator:
                    if (PhysicsAni != null)
                    {
                        value = (AnimationPlayer.States)PhysicsAni.State;
                    }
                    break;
            }

            return value;
        }
    }
}
