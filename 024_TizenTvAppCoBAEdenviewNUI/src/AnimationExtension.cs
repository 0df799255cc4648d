using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// If the lite flag is set, the duration will be changed to the specific value
    /// </summary>
    internal class AnimationExtension : Animation
    {
        /// <summary>
        /// On lite devices the passed duration is ignored and the fixed lite duration is used
        /// instead.
        /// </summary>
        public AnimationExtension(int duration = 16) : base()
        {
            if (GUIDef.TIZEN_LITE_FLAG)
            {
                Duration = GUIDef.TIZEN_LITE_ANIMATION_DURATION;
            }
            else
            {
                Duration = duration;
            }
        }

        /// <summary>
        /// AnimationTo start -> end value
        /// </summary>
        public void AnimationToExtension(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            if (GUIDef.TIZEN_LITE_FLAG)
            {
                // Passing startTime as the end makes the property jump to its final value at
                // startTime with no visible tween.
                AnimateTo(target, property, destinationValue, startTime, startTime, alphaFunction);
            }
            else
            {
                AnimateTo(target, property, destinationValue, startTime, endTime, alphaFunction);
            }
        }
    }
}
