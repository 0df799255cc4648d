using Tizen.NUI;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// The FLUX views' animation: an Animation whose properties may be the views' unit properties
    /// (UnitPositionX, UnitSizeWidth, ...), which set the pixel values in turn.
    /// </summary>
    public class FluxAnimation : Animation
    {
        public FluxAnimation() : base()
        {
        }

        public FluxAnimation(int durationMilliSeconds) : base(durationMilliSeconds)
        {
        }
    }
}
