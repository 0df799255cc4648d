using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// An animation of the portrait screen, made with its duration in milliseconds.
    /// </summary>
    internal class AnimationExtension : Animation
    {
        public AnimationExtension(int duration = 16) : base(duration)
        {
        }

        /// <summary>
        /// Animates the property of the target to the value between the two times (milliseconds).
        /// </summary>
        public void AnimationToExtension(View target, string property, object destinationValue, int startTime, int endTime, AlphaFunction alphaFunction = null)
        {
            AnimateTo(target, property, destinationValue, startTime, endTime, alphaFunction);
        }
    }
}
