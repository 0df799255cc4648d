/*
 * Internal enumeration of two animator kinds, numbered zero and one.
 */
namespace Tizen.TV.NUI
{
    internal enum AnimatorType
    {
        NUIAnimator = 0,
        PhysicsAnimator = 1,
    }
}
