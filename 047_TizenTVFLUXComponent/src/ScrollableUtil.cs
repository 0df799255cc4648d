/*
 * Static helpers for focus navigation in scrollable views. They map key direction names to
 * FocusDirection and walk parent chains to test ancestry and sum relative positions. They also
 * decide from a layout manager's scroll axes whether a direction scrolls or needs focus
 * resolution, and turn Left or Right keys into an index step of +1 or -1 that respects
 * right-to-left UI.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    internal class ScrollableUtil
    {
        /// <summary>
        /// Any name other than the four listed, including null, falls through to Down.
        /// </summary>
        internal static View.FocusDirection GetFocusDirection(string direction)
        {
            switch (direction)
            {
                case "Up":
                    return View.FocusDirection.Up;
                case "Down":
                    return View.FocusDirection.Down;
                case "Left":
                    return View.FocusDirection.Left;
                case "Right":
                    return View.FocusDirection.Right;
                default:
                    return View.FocusDirection.Down;
            }
        }

        /// <summary>
        /// The walk starts at the child's parent, so passing the same view as root and child
        /// returns false.
        /// </summary>
        internal static bool IsDescendant(View root, View child)
        {
            if (root == null || child == null)
            {
                return false;
            }

            Container target = child.GetParent();

            // Stops either on reaching root or when the parent chain runs out, and only the first
            // case returns true.
            while (target != null && target != root)
            {
                target = target.GetParent();
            }

            return target == root;
        }

        /// <summary>
        /// Sums the positions of the child and of every intermediate parent, excluding the
        /// ancestor's own. For example, a child at (10,5) inside a parent at (100,50) directly
        /// under the ancestor gives (110,55).
        /// </summary>
        internal static Vector2 GetRelatePosition(View ancestor, View child)
        {
            if (ancestor == null || child == null)
            {
                return Vector2.Zero;
            }

            var accumulatePosition = new Vector2(child.PositionX, child.PositionY);
            var target = child?.GetParent() as View;
            // A parent that is not a View ends the walk as null, which leads to the Zero result
            // below.
            for (; target != null && target != ancestor; target = target.GetParent() as View)
            {
                accumulatePosition += new Vector2(target.PositionX, target.PositionY);
            }

            if (target == ancestor)
            {
                return accumulatePosition;
            }

            // Not finding the ancestor yields (0,0), which a caller cannot tell apart from a real
            // zero offset.
            return Vector2.Zero;
        }

        internal static bool IsScrollable(ScrollableLayoutManager layout, View.FocusDirection direction)
        {
            // Each axis is paired with its own directions: horizontal scrolling only covers Left
            // and Right, and vertical scrolling only covers Up and Down.
            if (layout.CanScrollHorizontally() && (direction == View.FocusDirection.Left || direction == View.FocusDirection.Right))
            {
                return true;
            }
            else if (layout.CanScrollVertically() && (direction == View.FocusDirection.Up || direction == View.FocusDirection.Down))
            {
                return true;
            }

            return false;
        }

        internal static bool ShouldResolve(ScrollableLayoutManager layout, View.FocusDirection direction)
        {
            // A grid layout always resolves focus, a linear layout only along an axis it can
            // scroll, and any other layout manager never does.
            if (layout is GridLayoutManager)
            {
                return true;
            }

            if (layout is LinearLayoutManager llm)
            {
                return IsScrollable(llm, direction);
            }

            return false;
        }

        internal static int GetDiffByKeyName(string keyPressedName)
        {
            // Left steps back (-1) in left-to-right UI and forward (+1) in right-to-left UI. Right
            // is the mirror image, and any other key name gives 0.
            if (keyPressedName == "Left")
            {
                if (FeatureManager.CurrentUIDirection == UIDirection.RightToLeft)
                {
                    return 1;
                }
                else
                {
                    return -1;
                }
            }
            else if (keyPressedName == "Right")
            {
                if (FeatureManager.CurrentUIDirection == UIDirection.RightToLeft)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }

            return 0;
        }
    }
}
