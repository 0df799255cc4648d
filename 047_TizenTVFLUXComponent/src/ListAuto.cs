/*
 * Shows a list whose scroll direction follows its unit size, then fits its clipping area to that
 * layout. On each layout pass it sets a linear layout manager on the inner "List" scrollable to
 * horizontal or vertical and runs the base layout. When the "MainRoot", "ClipRoot" and "List"
 * elements all exist, it then expands the clipping area from ExpandClippingWidthToUIArea and
 * ClippingOffset and lays out again in the same orientation.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Represents ListAuto component.
    /// </summary>
    internal class ListAuto : ListBase
    {
        /// <summary>
        /// Indicates whether to expand ClippingWidth to UI Area.
        /// </summary>
        public bool ExpandClippingWidthToUIArea
        {
            get;
            set;
        } = false;

        /// <summary>
        /// Offset value of clipping area of the control
        /// </summary>
        public Extents ClippingOffset
        {
            // Passed unchanged to ExpandClippingArea in UpdateLayout; a null value is allowed and
            // prints as empty in the log line.
            get;
            set;
        } = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preset">preset id</param>
        public ListAuto(string preset = "P_ListAuto_01") : base(preset)
        {
            Initialize();
        }

        /// <inheritdoc/>
        public override void UpdateLayout()
        {
            // A list taller than it is wide gets vertical; a tie, such as 4 by 4 units, stays
            // horizontal.
            int orientation = LinearLayoutManagerinternal.HORIZONTAL;
            if (UnitSizeHeight > UnitSizeWidth)
            {
                orientation = LinearLayoutManagerinternal.VERTICAL;
            }

            // The orientation is applied before base.UpdateLayout runs, and passed again to
            // UpdateLayout(orientation) after the clipping step.
            ResolveLayoutOrientation(orientation);

            base.UpdateLayout();

            Tizen.Log.Fatal("TV.FLUX.Component", $"[{Name}] ExpandClippingWidthToUIArea:{ExpandClippingWidthToUIArea} " +
                $"ClippingOffset: {ClippingOffset?.Start}, {ClippingOffset?.Top} {ClippingOffset?.End}* {ClippingOffset?.Bottom} " +
                $"UnitSizeWidth: {UnitSizeWidth}");

            // The clipping step and the second layout pass run only when all three elements are
            // found; otherwise only the base layout applies.
            var mainRoot = GetElement("MainRoot") as ComponentBase;
            if (mainRoot != null)
            {
                var clipRoot = GetElement("ClipRoot") as ComponentBase;
                if (clipRoot != null)
                {
                    var list = GetElement("List") as ScrollableBase;
                    if (list != null)
                    {
                        ExpandClippingArea(mainRoot, clipRoot, list, ExpandClippingWidthToUIArea, ClippingOffset);
                        UpdateLayout(orientation);
                    }
                }
            }
        }

        private void Initialize()
        {
            ClippingMode = ClippingModeType.Disabled;

            // If the list element is missing at construction, RemindEnabled is not set, and
            // nothing here sets it later.
            var list = GetElement("List") as ScrollableBase;
            if (list != null)
            {
                list.RemindEnabled = true;
            }
        }

        private void ResolveLayoutOrientation(int orientation)
        {
            var list = GetElement("List") as ScrollableBase;
            if (list != null)
            {
                // An existing LinearLayoutManager is kept and only reoriented; any other manager,
                // or none, is replaced by a new LinearLayoutManager built with the orientation.
                var layoutManager = list.GetLayoutManager() as LinearLayoutManager;
                if (layoutManager != null)
                {
                    layoutManager.SetOrientation(orientation);
                }
                else
                {
                    list.SetLayoutManager(new LinearLayoutManager(orientation));
                }

                UpdateOrientation(orientation);
            }
        }
    }
}
