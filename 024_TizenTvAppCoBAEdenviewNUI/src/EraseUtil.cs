/*
 * Tears down NUI views, FLUX components and layouts, and animations. Each helper does nothing on a
 * null reference; otherwise it runs the teardown steps for that type and sets the caller's
 * variable to null, so calling it again on the same variable does nothing.
 */
using Tizen.TV.FLUX.Component;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    class EraseUtil
    {
        public static void DisposeAndErase(ref TextLabel label)
        {
            if (label != null)
            {
                label.StopAutoScroll();
                // Passing label itself would pick this same overload again and recurse, so it goes
                // through a local View instead. That only clears the local, which is why label is
                // set to null afterwards.
                View view = label;
                DisposeAndErase(ref view);
                label = null;
            }
        }
        /// <summary>
        /// Remove from parent application and Dispose
        /// </summary>
        /// <param name="view">that will be disposed</param>
        public static void DisposeAndErase<T>(ref T view) where T : View
        {
            if (view != null)
            {
                view.Hide();
                view.Unparent();
                view.Dispose();
                view = null;
            }
        }

        public static void DisposeAndEraseComponent<T>(ref T component) where T : Component
        {
            if (component != null)
            {
                component.Hide();
                component.Unparent();
                component.Dispose();
                component = null;
            }
        }

        public static void DisposeAndEraseLayout<T>(ref T layout) where T : Tizen.TV.FLUX.Component.Layout
        {
            if (layout != null)
            {
                layout.Hide();
                layout.Unparent();
                layout.Dispose();
                layout = null;
            }
        }

        /// <summary>
        /// Only disposes the view; unlike the View overload it does not hide or unparent it first.
        /// </summary>
        public static void DisposeAndErase<T>(ref ReversableView<T> view) where T : View
        {
            if (view != null)
            {
                view.Dispose();
                view = null;
            }
        }
        /// <summary>
        /// Stop and clear animation and dispose
        /// </summary>
        /// <typeparam name="T">Animation</typeparam>
        /// <param name="animation"></param>
        public static void DisposeAndEraseAni<T>(ref T animation) where T : Animation
        {
            if (animation != null)
            {
                animation.Stop();
                animation.Clear();
                animation.Dispose();
                animation = null;
            }
        }

        /// <summary>
        /// Clears and disposes the animation but does not call Stop first.
        /// </summary>
        public static void DisposeAndEraseAni(ref FSPhysicsAnimation animation)
        {
            if (animation != null)
            {
                animation.Clear();
                animation.Dispose();
                animation = null;
            }
        }

        /// <summary>
        /// Cancels and detaches the animation but does not dispose it.
        /// </summary>
        public static void DisposeAndEraseAni(ref FrameAnimation animation)
        {
            if (animation != null)
            {
                animation.Stop(Animation.EndActions.Cancel);
                animation.Detach();
                animation = null;
            }
        }

    }
}
