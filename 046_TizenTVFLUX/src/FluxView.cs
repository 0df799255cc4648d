using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A view sized and placed in the TV's layout units. Setting the unit size or position (or one of
    /// their parts, also through the UnitSize and UnitPosition objects it hands out) sets the view's
    /// pixel size or position (DisplayMetrics), and a change of the unit size raises SizeChanged.
    /// </summary>
    public class FluxView : View
    {
        private readonly UnitSize unitSize = new UnitSize();
        private readonly UnitPosition unitPosition = new UnitPosition();

        public FluxView()
        {
            unitSize.Changed = OnUnitSizeChanged;
            unitPosition.Changed = OnUnitPositionChanged;
        }

        /// <summary>The arguments of SizeChanged.</summary>
        public class SizeChangedEventArgs : EventArgs
        {
        }

        /// <summary>Raised when the unit size changes.</summary>
        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public UnitSize UnitSize
        {
            get => unitSize;
            set
            {
                if (value == null)
                    return;
                SetUnitSize(value.Width, value.Height);
            }
        }

        public int UnitSizeWidth
        {
            get => unitSize.Width;
            set => SetUnitSize(value, unitSize.Height);
        }

        public int UnitSizeHeight
        {
            get => unitSize.Height;
            set => SetUnitSize(unitSize.Width, value);
        }

        public UnitPosition UnitPosition
        {
            get => unitPosition;
            set
            {
                if (value == null)
                    return;
                SetUnitPosition(value.X, value.Y);
            }
        }

        public int UnitPositionX
        {
            get => unitPosition.X;
            set => SetUnitPosition(value, unitPosition.Y);
        }

        public int UnitPositionY
        {
            get => unitPosition.Y;
            set => SetUnitPosition(unitPosition.X, value);
        }

        /// <summary>The smallest unit size a layout gives this view (null: no bound).</summary>
        public UnitSize MinimumUnitSize { get; set; }

        /// <summary>The largest unit size a layout gives this view (null: no bound).</summary>
        public UnitSize MaximumUnitSize { get; set; }

        /// <summary>How a layout sizes and places this view (the components' layout parameters).</summary>
        public object LayoutParam { get; set; }

        private void SetUnitSize(int width, int height)
        {
            var changed = unitSize.Changed;
            unitSize.Changed = null;
            unitSize.Width = width;
            unitSize.Height = height;
            unitSize.Changed = changed;
            OnUnitSizeChanged();
        }

        private void SetUnitPosition(int x, int y)
        {
            var changed = unitPosition.Changed;
            unitPosition.Changed = null;
            unitPosition.X = x;
            unitPosition.Y = y;
            unitPosition.Changed = changed;
            OnUnitPositionChanged();
        }

        private void OnUnitSizeChanged()
        {
            var metrics = DisplayMetrics.Instance;
            int width = metrics.UnitToPixel(unitSize.Width);
            int height = metrics.UnitToPixel(unitSize.Height);
            bool changed = width != (int)SizeWidth || height != (int)SizeHeight;
            Size2D = new Size2D(width, height);
            if (changed)
                SizeChanged?.Invoke(this, new SizeChangedEventArgs());
        }

        private void OnUnitPositionChanged()
        {
            var metrics = DisplayMetrics.Instance;
            Position2D = new Position2D(metrics.UnitToPixel(unitPosition.X), metrics.UnitToPixel(unitPosition.Y));
        }
    }
}
