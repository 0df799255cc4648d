/*
 * Extends the NUI Animation so that when the system reports no animation support, animations take
 * effect at once. The duration is fixed at 16 and each property animation is given equal start and
 * end times, so the target property jumps to its destination value.
 */
using Tizen.NUI.BaseComponents;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// AnimationExtension.
    /// </summary>
    internal class AnimationExtension : Animation
    {
        public AnimationExtension(int duration = 16)
        {
            // Without animation support, the requested duration is ignored. For example, new
            // AnimationExtension(500) still gets a Duration of 16.
            if(FSSystemProperty.IsAnimationSupport == false)
            {
                Duration = 16;
            }
            else
            {
                Duration = duration;
            }
        }

        public void AnimationToExtension(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            if(FSSystemProperty.IsAnimationSupport == false)
            {
                // Passing startTime as both start and end makes this a zero-length change at
                // startTime instead of a transition up to endTime.
                AnimateTo(target, property, destinationValue, startTime, startTime, alphaFunction);
            }
            else
            {
                AnimateTo(target, property, destinationValue, startTime, endTime, alphaFunction);
            }
        }
    }
}
