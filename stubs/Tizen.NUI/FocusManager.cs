// Stand-in for Tizen.NUI.FocusManager: one focused view at a time among the focusable, shown views on the
// window (shown: visible and not fully transparent, with every parent). Arrow keys that no view takes move the focus: to the neighbour the view names
// (Left/Right/Up/DownFocusableView), else to what PreFocusChange answers, else to the best placed focusable
// view on that side outside the focused view (a view moves the focus among its own children itself).
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class FocusManager : BaseHandle
    {
        private static FocusManager instance;
        private View current;

        public static FocusManager Instance => instance ??= new FocusManager();

        public class FocusChangedEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public View NextView { get; set; }
        }

        public class PreFocusChangeEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public View ProposedView { get; set; }
            public View.FocusDirection Direction { get; set; }
        }

        /// <summary>The focused view that Enter activated (no view here is activated that way).</summary>
        public class FocusedViewActivatedEventArgs : EventArgs
        {
            public View View { get; set; }
        }

        /// <summary>A move of the focus to another focus group (there are no focus groups here).</summary>
        public class FocusGroupChangedEventArgs : EventArgs
        {
            public View CurrentView { get; set; }
            public bool ForwardDirection { get; set; }
        }

        public event EventHandler<FocusedViewActivatedEventArgs> FocusedViewActivated;
        public event EventHandler<FocusGroupChangedEventArgs> FocusGroupChanged;

        /// <summary>Chooses the view the focus moves to when no view names its neighbour.</summary>
        public interface ICustomFocusAlgorithm
        {
            View GetNextFocusableView(View current, View proposed, View.FocusDirection direction);
        }

        private ICustomFocusAlgorithm customAlgorithm;

        /// <summary>Sets the algorithm that chooses the next view (null: the nearest view on that side).</summary>
        public void SetCustomAlgorithm(ICustomFocusAlgorithm algorithm) => customAlgorithm = algorithm;

        public event EventHandler<FocusChangedEventArgs> FocusChanged;
        public event EventHandlerWithReturnType<object, PreFocusChangeEventArgs, View> PreFocusChange;

        public View FocusIndicator { get; set; }

        public View GetCurrentFocusView()
        {
            if (current != null && current.Disposed)
                current = null;
            return current;
        }

        public bool SetCurrentFocusView(View view)
        {
            // A view on the window takes the focus even while it (or a parent) is hidden, as the
            // toolkit's focus manager lets a program put the focus before it shows the view.
            if (view == null || view.Disposed || !view.Focusable || !view.IsOnWindow)
                return false;
            if (view == current)
                return true;
            var old = current;
            current = view;
            old?.EmitFocusLost();
            if (current == view)
                view.EmitFocusGained();
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { CurrentView = old, NextView = view });
            return true;
        }

        public void ClearFocus()
        {
            var old = current;
            if (old == null)
                return;
            current = null;
            old.EmitFocusLost();
            FocusChanged?.Invoke(this, new FocusChangedEventArgs { CurrentView = old, NextView = null });
        }

        public bool MoveFocus(View.FocusDirection direction)
        {
            var from = GetCurrentFocusView();
            View next = from == null ? null : direction switch
            {
                View.FocusDirection.Left => from.LeftFocusableView,
                View.FocusDirection.Right => from.RightFocusableView,
                View.FocusDirection.Up => from.UpFocusableView,
                View.FocusDirection.Down => from.DownFocusableView,
                _ => null,
            };
            if (next == null && PreFocusChange != null)
                next = PreFocusChange(this, new PreFocusChangeEventArgs { CurrentView = from, ProposedView = null, Direction = direction });
            if (next == null && customAlgorithm != null)
                next = customAlgorithm.GetNextFocusableView(from, FindNearestFocusableView(from, direction), direction);
            else if (next == null && from != null)
                next = FindNearestFocusableView(from, direction);
            return next != null && SetCurrentFocusView(next);
        }

        internal void MoveFocusByKey(string keyName)
        {
            switch (keyName)
            {
                case "Left": MoveFocus(View.FocusDirection.Left); break;
                case "Right": MoveFocus(View.FocusDirection.Right); break;
                case "Up": MoveFocus(View.FocusDirection.Up); break;
                case "Down": MoveFocus(View.FocusDirection.Down); break;
            }
        }

        private static bool IsShown(View view)
        {
            for (var v = view; v != null; v = v.Parent)
                if (!v.Visibility || v.Opacity <= 0)
                    return false;
            return view.IsOnWindow;
        }

        /// <summary>
        /// The toolkit's search: among all the window's views or those under the root, the focusable, shown
        /// view on the given side (or over the view's edge on that side, within it: a header over a list's
        /// top row) that is best by its edges: one in line with the view (its beam) first,
        /// then the least weighted distance (13 x the distance along the move squared, plus the centres'
        /// offset across it squared).
        /// </summary>
        public static View FindNearestFocusableView(View from, View.FocusDirection direction, View root = null)
        {
            if (from == null)
                return null;
            var src = Rect(from, direction);
            View best = null;
            float[] bestRect = null;
            foreach (var view in root != null ? All(root.Children) : Window.Instance.layers.ToArray().SelectMany(layer => All(layer.children.ToArray())))
            {
                if (view == from || !view.Focusable || !IsShown(view) || IsInside(view, from))
                    continue;
                var r = Rect(view, direction);
                if (!(src[0] < r[0] || src[2] <= r[0]) || src[2] > r[2])
                    continue;
                if (best == null || BeamBeats(direction, src, r, bestRect) || !BeamBeats(direction, src, bestRect, r) && Weighted(src, r) < Weighted(src, bestRect))
                {
                    best = view;
                    bestRect = r;
                }
            }
            return best;
        }

        // A view's edges turned so that the move goes right: left, top, right, bottom.
        private static float[] Rect(View view, View.FocusDirection direction)
        {
            var p = view.ScreenPosition;
            float l = p.X, t = p.Y, r = p.X + view.SizeWidth, b = p.Y + view.SizeHeight;
            return direction switch
            {
                View.FocusDirection.Left => new[] { -r, t, -l, b },
                View.FocusDirection.Up => new[] { -b, l, -t, r },
                View.FocusDirection.Down => new[] { t, l, b, r },
                _ => new[] { l, t, r, b },
            };
        }

        private static bool InBeam(float[] src, float[] r) => r[3] >= src[1] && r[1] <= src[3];

        private static bool BeamBeats(View.FocusDirection direction, float[] src, float[] r1, float[] r2)
        {
            if (InBeam(src, r2) || !InBeam(src, r1))
                return false;
            if (src[2] > r2[0] || direction == View.FocusDirection.Left || direction == View.FocusDirection.Right)
                return true;
            return Math.Max(0, r1[0] - src[2]) < Math.Max(1, r2[2] - src[2]);
        }

        private static float Weighted(float[] src, float[] r)
        {
            float major = Math.Max(0, r[0] - src[2]), minor = (src[1] + src[3] - r[1] - r[3]) / 2;
            return 13 * major * major + minor * minor;
        }

        private static bool IsInside(View view, View container)
        {
            for (var v = view.Parent; v != null; v = v.Parent)
                if (v == container)
                    return true;
            return false;
        }

        private static IEnumerable<View> All(IEnumerable<View> views)
        {
            foreach (var v in views)
            {
                yield return v;
                foreach (var c in All(v.Children))
                    yield return c;
            }
        }
    }
}
