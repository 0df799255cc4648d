using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using TVSystemInfo = Tizen.TV.System.Config.system_info;
using TVSystemInfoKey = Tizen.TV.System.Config.SystemInfoKeye;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>The log tag of the toolkit.</summary>
    internal static class LogUtility
    {
        public const string LogTag = "TV.FLUX.Component";
    }

    /// <summary>The log tag of the toolkit (as the text inputs name it).</summary>
    internal static class Globals
    {
        public const string LogTag = LogUtility.LogTag;
    }

    /// <summary>The log tag of the toolkit (as the tiles name it).</summary>
    internal static class ComponentConstants
    {
        public const string TAG = LogUtility.LogTag;
    }

    /// <summary>Helpers the controls share.</summary>
    public static class Utility
    {
        /// <summary>A colour from its 0xRRGGBB value and an alpha (0..1).</summary>
        /// <summary>
        /// The motion of lists that can go no further in the direction ("Left" or "Right"): they move a
        /// little that way and come back, in the animation given.
        /// </summary>
        public static void PlayBounceBackMotion(Animation animation, View list1, View list2, string direction)
        {
            if (animation == null)
            {
                return;
            }
            float offset = direction == "Left" ? -BounceBackOffset : BounceBackOffset;
            animation.Stop(Animation.EndActions.StopFinal);
            animation.Clear();
            foreach (var list in new[] { list1, list2 }.Where(l => l != null))
            {
                animation.AnimateTo(list, "PositionX", list.PositionX + offset, 0, BounceBackTime / 2);
                animation.AnimateTo(list, "PositionX", list.PositionX, BounceBackTime / 2, BounceBackTime);
            }
            animation.Play();
        }

        private const float BounceBackOffset = 20.0f;
        private const int BounceBackTime = 300;

        public static Color Hex2Color(uint hex, float alpha = 1.0f)
        {
            return new Color(((hex >> 16) & 0xff) / 255.0f, ((hex >> 8) & 0xff) / 255.0f, (hex & 0xff) / 255.0f, alpha);
        }

        /// <summary>Takes a view off its parent and disposes of it.</summary>
        internal static void Dispose(View parent, View item)
        {
            if (item == null)
            {
                return;
            }
            if (item.GetParent() == parent)
            {
                parent?.Remove(item);
            }
            item.Dispose();
        }
    }

    /// <summary>
    /// Takes the toolkit's objects apart: each helper stops what runs, takes a view off its parent,
    /// disposes of the object and clears the caller's reference.
    /// </summary>
    internal static class DestroyUtility
    {
        public static void DestroyView<T>(ref T view) where T : View
        {
            if (view == null)
            {
                return;
            }
            view.Unparent();
            view.Dispose();
            view = null;
        }

        public static void DestroyViewArray<T>(ref T[] views) where T : View
        {
            if (views == null)
            {
                return;
            }
            for (int i = 0; i < views.Length; i++)
            {
                DestroyView(ref views[i]);
            }
            views = null;
        }

        public static void DestroyViewList<T>(ref List<T> views) where T : View
        {
            if (views == null)
            {
                return;
            }
            foreach (var view in views.ToArray())
            {
                var item = view;
                DestroyView(ref item);
            }
            views.Clear();
            views = null;
        }

        public static void DestroyAnimation<T>(ref T animation) where T : Animation
        {
            if (animation == null)
            {
                return;
            }
            animation.Stop();
            animation.Clear();
            animation.Dispose();
            animation = null;
        }

        public static void DestroyAnimationArray<T>(ref T[] animations) where T : Animation
        {
            if (animations == null)
            {
                return;
            }
            for (int i = 0; i < animations.Length; i++)
            {
                DestroyAnimation(ref animations[i]);
            }
            animations = null;
        }

        public static void DestroyFluxAnimationPlayer<T>(ref T player) where T : FluxAnimationPlayer
        {
            if (player == null)
            {
                return;
            }
            player.Reset();
            player.Dispose();
            player = null;
        }

        /// <summary>Stops and disposes of a player the caller keeps no reference to clear.</summary>
        public static void DestroyAnimationPlayer(FluxAnimationPlayer player)
        {
            if (player == null)
            {
                return;
            }
            player.Reset();
            player.Dispose();
        }

        public static void DestroyAnimationPlayerArray(ref AnimationPlayer[] players)
        {
            if (players == null)
            {
                return;
            }
            foreach (var player in players)
            {
                player?.Dispose();
            }
            players = null;
        }

        public static void DestroyFrameAnimation(ref FrameAnimation animation)
        {
            if (animation == null)
            {
                return;
            }
            animation.Dispose();
            animation = null;
        }

        public static void DestroyTimer<T>(ref T timer) where T : Timer
        {
            if (timer == null)
            {
                return;
            }
            timer.Stop();
            timer.Dispose();
            timer = null;
        }

        public static void DestroyLayer(ref Layer layer)
        {
            if (layer == null)
            {
                return;
            }
            layer.Window?.RemoveLayer(layer);
            layer.Dispose();
            layer = null;
        }
    }

    /// <summary>
    /// The screen's area for the UI: the whole window (in units), the side margins the controls keep
    /// (in pixels, left and right), and the number of columns of the UI grid (8 units a column).
    /// </summary>
    internal class PolicyManager
    {
        internal enum MarginPosition
        {
            Left = 0,
            Right = 1,
        }

        private const int ColumnUnits = 8;
        private const int MarginUnits = 20;
        private static readonly PolicyManager instance = new PolicyManager();

        private PolicyManager()
        {
        }

        public static PolicyManager Instance => instance;

        public UnitSize UIAreaUnitSize => TVWindow.GetWindowUnitSize(Window.Instance);

        public Vector2 Margin
        {
            get
            {
                int margin = DisplayMetrics.Instance.UnitToPixel(MarginUnits);
                return new Vector2(margin, margin);
            }
        }

        public int ColumnCount => UIAreaUnitSize.Width / ColumnUnits;
    }

    /// <summary>
    /// The device's features that the toolkit follows: whether it runs the full motions (not on a lite
    /// TV), whether it has a screen reader (speech synthesis), how the screen stands, and the UI's
    /// direction. Initialize reads them from the device.
    /// </summary>
    internal static class FeatureManager
    {
        private const string SpeechSynthesisFeature = "http://tizen.org/feature/speech.synthesis";

        public static bool IsSupportFluxAnimation { get; private set; } = true;

        public static bool IsSupportScreenReader { get; private set; }

        public static UIDirection CurrentUIDirection => SystemProperty.Instance.UIDirection;

        public static void Initialize()
        {
            IsSupportFluxAnimation = TVSystemInfo.GetInt(TVSystemInfoKey.TizenLite) != 1;
            IsSupportScreenReader = Tizen.TV.UIFW.UIConfig.Feature.IsFeatureEnabled(SpeechSynthesisFeature);
        }

        public static bool IsPortrait()
        {
            var size = Window.Instance.WindowSize;
            return size.Height > size.Width;
        }
    }

    /// <summary>
    /// The toolkit's focus navigation: a view that manages its own focus (IFocusManageable) chooses the
    /// next view among its own; otherwise the focus goes to the nearest focusable view on that side.
    /// </summary>
    internal class AutoFocusAlgorithm : FocusManager.ICustomFocusAlgorithm
    {
        private static readonly AutoFocusAlgorithm instance = new AutoFocusAlgorithm();

        private AutoFocusAlgorithm()
        {
        }

        public static AutoFocusAlgorithm Instance => instance;

        public View GetNextFocusableView(View current, View proposed, View.FocusDirection direction)
        {
            if (current == null)
            {
                return proposed;
            }
            for (View parent = current.GetParent() as View; parent != null; parent = parent.GetParent() as View)
            {
                if (parent is IFocusManageable manageable)
                {
                    var next = manageable.GetNextFocusableFluxView(current, direction);
                    if (next != null && next != current)
                    {
                        return next;
                    }
                }
            }
            return proposed ?? FocusManager.FindNearestFocusableView(current, direction);
        }

        /// <summary>The nearest focusable view under the root on that side of the current one.</summary>
        public View FindNextFocusableView(View root, View current, View.FocusDirection direction)
        {
            return root == null ? null : FocusManager.FindNearestFocusableView(current, direction, root);
        }

        /// <summary>The nearest focusable view among the child's siblings (and what they hold) on that side of the origin.</summary>
        public View FindFocusableSiblingsFluxView(View child, View.FocusDirection direction, View origin)
        {
            var parent = child?.GetParent() as View;
            return parent == null ? null : FocusManager.FindNearestFocusableView(origin, direction, parent);
        }
    }

    /// <summary>The colour modes of a tooltip: the dark one (light text on a point plate) and the light one (dark text on a light plate).</summary>
    public enum ColorMode
    {
        DARK,
        LIGHT,
    }
}
