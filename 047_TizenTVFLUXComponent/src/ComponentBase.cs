using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The space kept inside a layout's edges, in units. Start and End are Left and Right in a left to
    /// right layout.
    /// </summary>
    public class Padding
    {
        public int Left { get; set; }
        public int Right { get; set; }
        public int Top { get; set; }
        public int Bottom { get; set; }

        public int Start
        {
            get => Left;
            set => Left = value;
        }

        public int End
        {
            get => Right;
            set => Right = value;
        }

        /// <summary>Sets all four sides.</summary>
        public int All
        {
            set
            {
                Left = value;
                Right = value;
                Top = value;
                Bottom = value;
            }
        }
    }

    /// <summary>How much a layout favours an element when space runs short.</summary>
    public enum GravityPriorityValue
    {
        None,
        SubHigh,
    }

    /// <summary>
    /// How a layout sizes and places an element (and, for a layout, how it arranges its own elements):
    /// the resize policy on each axis, the alignment, the gap between items, the padding, and the
    /// weight by which Shared elements share the space left.
    /// </summary>
    public class LayoutItemParam : FluxLayoutParam
    {
        /// <summary>By default an element keeps the size it is given, and takes its parent's when it has none.</summary>
        public ResizePolicyTypes WidthResizePolicy { get; set; } = ResizePolicyTypes.Reserved;
        public ResizePolicyTypes HeightResizePolicy { get; set; } = ResizePolicyTypes.Reserved;
        public int Weight { get; set; }
        public GravityPriorityValue Priority { get; set; }
        public OmissionRules Omission { get; set; } = OmissionRules.Off;
        public bool EnableGetHeightByWidth { get; set; }
        public bool ExpandWidthToUIArea { get; set; }
    }

    /// <summary>How a layout arranges what it holds: the arrangement, the alignment, the gap between items, the padding.</summary>
    public class FluxLayoutParam
    {
        /// <summary>The arrangement.</summary>
        public LayoutTypes type { get; set; } = LayoutTypes.Frame;
        public Aligns Align { get; set; } = Aligns.TopLeft;
        public int ItemGap { get; set; }
        public Padding Padding { get; set; } = new Padding();
        public RearrangeRules Rearrange { get; set; } = RearrangeRules.On;
        /// <summary>Whether the arrangement is mirrored in a right to left UI.</summary>
        public bool EnableRTL { get; set; } = true;
        /// <summary>The space kept outside the arrangement on its sides.</summary>
        public LayoutMargin Margin { get; } = new LayoutMargin();
    }

    public class LayoutMargin
    {
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
    }

    /// <summary>
    /// An element of a component's tree: a view sized in units, with the parameters a layout sizes and
    /// places it by. UpdateLayout sizes and places its elements (a plain element keeps its elements'
    /// positions and only sizes those that take its size) and then lays each of them out in turn.
    /// </summary>
    public class ComponentBase : FluxView, ILayoutable
    {
        private bool inLayout;

        /// <summary>The space kept around the element, in units.</summary>
        public Tizen.NUI.Extents UnitMargin { get; set; }

        public ComponentBase()
        {
            base.LayoutParam = new LayoutItemParam();
        }

        public new LayoutItemParam LayoutParam
        {
            get => base.LayoutParam as LayoutItemParam;
            set => base.LayoutParam = value ?? new LayoutItemParam();
        }

        /// <summary>Sizes and places the elements, then lays each one out.</summary>
        public virtual void UpdateLayout()
        {
            if (inLayout)
            {
                return;
            }
            inLayout = true;
            try
            {
                LayoutChildren();
            }
            finally
            {
                inLayout = false;
            }
        }

        /// <summary>The children in the order they were added: a layout arranges them so, whichever is raised above the others.</summary>
        private readonly List<View> addedOrder = new List<View>();

        public override void Add(View child)
        {
            base.Add(child);
            if (child != null && child.GetParent() == this)
            {
                addedOrder.Remove(child);
                addedOrder.Add(child);
            }
        }

        public override void Remove(View child)
        {
            base.Remove(child);
            addedOrder.Remove(child);
        }

        /// <summary>The elements this one sizes: its shown children that are elements, in the order they were added.</summary>
        internal IEnumerable<ComponentBase> LayoutChildren(bool visibleOnly) =>
            Children.OfType<ComponentBase>().Where(child => !visibleOnly || child.Visibility)
                .OrderBy(child => addedOrder.IndexOf(child) < 0 ? int.MaxValue : addedOrder.IndexOf(child)).ToArray();

        internal virtual void LayoutChildren()
        {
            foreach (var child in LayoutChildren(true))
            {
                FitToParent(child, UnitSizeWidth, UnitSizeHeight, true, true);
                child.UpdateLayout();
            }
        }

        /// <summary>
        /// Gives an element the parent's inner size on each axis its policy asks for it: MatchParent
        /// (and NUI's FillToParent) always, Reserved when the element has no size of its own yet.
        /// </summary>
        internal static void FitToParent(ComponentBase child, int innerWidth, int innerHeight, bool width, bool height)
        {
            var param = child.LayoutParam;
            if (width && TakesParentSize(param.WidthResizePolicy, child.WidthResizePolicy, child.UnitSizeWidth))
            {
                child.UnitSizeWidth = Clamp(innerWidth, child.MinimumUnitSize?.Width ?? 0, child.MaximumUnitSize?.Width ?? 0);
            }
            if (height && TakesParentSize(param.HeightResizePolicy, child.HeightResizePolicy, child.UnitSizeHeight))
            {
                child.UnitSizeHeight = Clamp(innerHeight, child.MinimumUnitSize?.Height ?? 0, child.MaximumUnitSize?.Height ?? 0);
            }
        }

        private static bool TakesParentSize(ResizePolicyTypes policy, ResizePolicyType nuiPolicy, int own)
        {
            return policy == ResizePolicyTypes.MatchParent ||
                (policy == ResizePolicyTypes.Reserved && own == 0) ||
                (policy != ResizePolicyTypes.Wrap && policy != ResizePolicyTypes.Shared && nuiPolicy == ResizePolicyType.FillToParent);
        }

        /// <summary>A value within its bounds; a bound of 0 is no bound.</summary>
        internal static int Clamp(int value, int min, int max)
        {
            if (max > 0 && value > max)
            {
                value = max;
            }
            if (min > 0 && value < min)
            {
                value = min;
            }
            return value;
        }
    }

    /// <summary>
    /// An element that arranges its elements: in a row (FlexH, Linear), in a column (FlexV), or over
    /// each other by their alignment (Frame). Along the row or column, Fixed and Reserved elements keep
    /// their size (a layout with none yet takes the whole inner size), MatchParent ones take the whole
    /// inner size, Wrap ones their own content's size, and Shared ones share what is left by their
    /// weight (equally when no weight is set; in a frame, the whole inner size). A Wrap layout takes the
    /// size of what it holds, within its minimum and maximum.
    /// </summary>
    public class Layout : Component
    {
        public Layout()
        {
        }

        public Layout(LayoutTypes type)
        {
            LayoutParam.type = type;
        }

        /// <summary>How the layout arranges its elements.</summary>
        public LayoutTypes Type
        {
            get => LayoutParam.type;
            set => LayoutParam.type = value;
        }

        /// <summary>Puts an element first among the layout's elements.</summary>
        public void AddToFirst(View child)
        {
            if (child == null)
            {
                return;
            }
            Add(child);
            child.LowerToBottom();
        }

        internal override void LayoutChildren()
        {
            var param = LayoutParam;
            var children = LayoutChildren(true).ToList();
            var padding = param.Padding ?? new Padding();
            bool horizontal = param.type == LayoutTypes.FlexH || param.type == LayoutTypes.Linear;
            bool stacked = param.type == LayoutTypes.FlexH || param.type == LayoutTypes.FlexV || param.type == LayoutTypes.Linear;

            // Wrap children first take their own content's size.
            foreach (var child in children)
            {
                if (child.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Wrap || child.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Wrap)
                {
                    child.UpdateLayout();
                }
            }

            if (param.WidthResizePolicy == ResizePolicyTypes.Wrap || param.HeightResizePolicy == ResizePolicyTypes.Wrap)
            {
                WrapToChildren(children, padding, horizontal, stacked);
            }

            int innerWidth = Math.Max(0, UnitSizeWidth - padding.Left - padding.Right);
            int innerHeight = Math.Max(0, UnitSizeHeight - padding.Top - padding.Bottom);

            if (!stacked)
            {
                foreach (var child in children)
                {
                    FitToParent(child, innerWidth, innerHeight, true, true);
                    if (child.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Shared)
                    {
                        child.UnitSizeWidth = Clamp(innerWidth, child.MinimumUnitSize?.Width ?? 0, child.MaximumUnitSize?.Width ?? 0);
                    }
                    if (child.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Shared)
                    {
                        child.UnitSizeHeight = Clamp(innerHeight, child.MinimumUnitSize?.Height ?? 0, child.MaximumUnitSize?.Height ?? 0);
                    }
                    child.UpdateLayout();
                    Place(child, padding, innerWidth, innerHeight, AlignX(child.LayoutParam.Align == Aligns.none ? param.Align : child.LayoutParam.Align), AlignY(child.LayoutParam.Align == Aligns.none ? param.Align : child.LayoutParam.Align));
                }
                return;
            }

            int main = horizontal ? innerWidth : innerHeight;
            int cross = horizontal ? innerHeight : innerWidth;
            int gaps = Math.Max(0, children.Count - 1) * param.ItemGap;

            // Cross axis, then the main axis of the elements that do not share.
            foreach (var child in children)
            {
                FitToParent(child, innerWidth, innerHeight, !horizontal, horizontal);
                var policy = MainPolicy(child, horizontal);
                if (policy == ResizePolicyTypes.MatchParent || (child is Layout && policy == ResizePolicyTypes.Reserved && MainSize(child, horizontal) == 0))
                {
                    SetMain(child, horizontal, main);
                }
            }

            var shared = children.Where(c => MainPolicy(c, horizontal) == ResizePolicyTypes.Shared).ToList();
            if (shared.Count > 0)
            {
                int used = children.Except(shared).Sum(c => MainSize(c, horizontal)) + gaps;
                int left = Math.Max(0, main - used);
                int weights = shared.Sum(c => Math.Max(0, c.LayoutParam.Weight));
                int given = 0;
                for (int i = 0; i < shared.Count; i++)
                {
                    int size = i == shared.Count - 1 ? left - given : (weights > 0 ? left * Math.Max(0, shared[i].LayoutParam.Weight) / weights : left / shared.Count);
                    SetMain(shared[i], horizontal, size);
                    given += size;
                }
            }

            foreach (var child in children)
            {
                child.UpdateLayout();
            }

            // Place along the main axis from the alignment's start, across by the alignment.
            int total = children.Sum(c => MainSize(c, horizontal)) + gaps;
            int alignMain = horizontal ? AlignX(param.Align) : AlignY(param.Align);
            int offset = alignMain == 0 ? 0 : alignMain == 1 ? (main - total) / 2 : main - total;
            bool mirror = horizontal && param.EnableRTL && SystemProperty.Instance.UIDirection == UIDirection.RTL;
            foreach (var child in children)
            {
                int crossAlign = horizontal ? AlignY(param.Align) : AlignX(param.Align);
                int crossSize = horizontal ? child.UnitSizeHeight : child.UnitSizeWidth;
                int crossPos = crossAlign == 0 ? 0 : crossAlign == 1 ? (cross - crossSize) / 2 : cross - crossSize;
                if (horizontal)
                {
                    int x = mirror ? innerWidth - offset - child.UnitSizeWidth : offset;
                    SetPosition(child, padding.Left + x, padding.Top + crossPos);
                }
                else
                {
                    SetPosition(child, padding.Left + crossPos, padding.Top + offset);
                }
                offset += MainSize(child, horizontal) + param.ItemGap;
            }
        }

        private void WrapToChildren(List<ComponentBase> children, Padding padding, bool horizontal, bool stacked)
        {
            var param = LayoutParam;
            var counted = children.Where(c => !(c.LayoutParam.WidthResizePolicy == ResizePolicyTypes.Reserved && c.UnitSizeWidth == 0 &&
                                                c.LayoutParam.HeightResizePolicy == ResizePolicyTypes.Reserved && c.UnitSizeHeight == 0)).ToList();
            int gaps = Math.Max(0, counted.Count - 1) * param.ItemGap;
            int width, height;
            if (stacked && horizontal)
            {
                width = counted.Sum(c => c.UnitSizeWidth) + gaps;
                height = counted.Count == 0 ? 0 : counted.Max(c => c.UnitSizeHeight);
            }
            else if (stacked)
            {
                width = counted.Count == 0 ? 0 : counted.Max(c => c.UnitSizeWidth);
                height = counted.Sum(c => c.UnitSizeHeight) + gaps;
            }
            else
            {
                width = counted.Count == 0 ? 0 : counted.Max(c => c.UnitSizeWidth);
                height = counted.Count == 0 ? 0 : counted.Max(c => c.UnitSizeHeight);
            }
            if (param.WidthResizePolicy == ResizePolicyTypes.Wrap)
            {
                UnitSizeWidth = Clamp(width + padding.Left + padding.Right, MinimumUnitSize?.Width ?? 0, MaximumUnitSize?.Width ?? 0);
            }
            if (param.HeightResizePolicy == ResizePolicyTypes.Wrap)
            {
                UnitSizeHeight = Clamp(height + padding.Top + padding.Bottom, MinimumUnitSize?.Height ?? 0, MaximumUnitSize?.Height ?? 0);
            }
        }

        private static ResizePolicyTypes MainPolicy(ComponentBase child, bool horizontal) =>
            horizontal ? child.LayoutParam.WidthResizePolicy : child.LayoutParam.HeightResizePolicy;

        private static int MainSize(ComponentBase child, bool horizontal) => horizontal ? child.UnitSizeWidth : child.UnitSizeHeight;

        private static void SetMain(ComponentBase child, bool horizontal, int size)
        {
            if (horizontal)
            {
                child.UnitSizeWidth = Clamp(size, child.MinimumUnitSize?.Width ?? 0, child.MaximumUnitSize?.Width ?? 0);
            }
            else
            {
                child.UnitSizeHeight = Clamp(size, child.MinimumUnitSize?.Height ?? 0, child.MaximumUnitSize?.Height ?? 0);
            }
        }

        private static void Place(ComponentBase child, Padding padding, int innerWidth, int innerHeight, int alignX, int alignY)
        {
            int x = alignX == 0 ? 0 : alignX == 1 ? (innerWidth - child.UnitSizeWidth) / 2 : innerWidth - child.UnitSizeWidth;
            int y = alignY == 0 ? 0 : alignY == 1 ? (innerHeight - child.UnitSizeHeight) / 2 : innerHeight - child.UnitSizeHeight;
            SetPosition(child, padding.Left + x, padding.Top + y);
        }

        /// <summary>The element is placed by its top left corner from the layout's top left corner.</summary>
        private static void SetPosition(ComponentBase child, int x, int y)
        {
            child.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            child.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            child.PositionUsesPivotPoint = true;
            child.UnitPosition = new UnitPosition(x, y);
        }

        /// <summary>0 left, 1 centre, 2 right (the alignments run row by row from the top left).</summary>
        private static int AlignX(Aligns align) => align == Aligns.none ? 0 : ((int)align - 1) % 3;

        /// <summary>0 top, 1 centre, 2 bottom.</summary>
        private static int AlignY(Aligns align) => align == Aligns.none ? 0 : ((int)align - 1) / 3;
    }
}
