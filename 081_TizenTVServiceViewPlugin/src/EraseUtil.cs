/*
 * Helpers that tear down a view or a frame animation and clear the caller's reference.
 */
using Tizen.TV.NUI;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class EraseUtil
    {
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if ((View)view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                // Resetting through the ref parameter clears the caller's field, so a repeated
                // call on the same field does nothing.
                view = default;
            }
        }

        public static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            if (animation != null)
            {
                // The animation is stopped with Cancel before it is detached and the reference is
                // cleared.
                animation.Stop(Animation.EndActions.Cancel);
                animation.Detach();
                animation = null;
            }
        }
    }
}
