/*
 * Chooses which animator drives a motion: NUI's own animator or a physics animator.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    internal enum AnimatorTypes
    {
        NUIAnimator,
        PhysicsAnimator
    }
}
