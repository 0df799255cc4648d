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

        private float notifiedWidth;
        private float notifiedHeight;

        public FluxView()
        {
            unitSize.Changed = OnUnitSizeChanged;
            unitPosition.Changed = OnUnitPositionChanged;
            Relayout += (sender, e) => NotifySizeChanged();
        }

        /// <summary>The arguments of SizeChanged.</summary>
        public class SizeChangedEventArgs : EventArgs
        {
        }

        /// <summary>Raised when the unit size changes.</summary>
        public event EventHandler<SizeChangedEventArgs> SizeChanged;

        public UnitSize UnitSize
        {
            get
            {
                SyncFromPixels();
                return unitSize;
            }
            set
            {
                if (value == null)
                    return;
                SetUnitSize(value.Width, value.Height);
            }
        }

        public int UnitSizeWidth
        {
            get => UnitSize.Width;
            set => SetUnitSize(value, UnitSize.Height);
        }

        public int UnitSizeHeight
        {
            get => UnitSize.Height;
            set => SetUnitSize(UnitSize.Width, value);
        }

        public UnitPosition UnitPosition
        {
            get
            {
                SyncFromPixels();
                return unitPosition;
            }
            set
            {
                if (value == null)
                    return;
                SetUnitPosition(value.X, value.Y);
            }
        }

        public int UnitPositionX
        {
            get => UnitPosition.X;
            set => SetUnitPosition(value, UnitPosition.Y);
        }

        public int UnitPositionY
        {
            get => UnitPosition.Y;
            set => SetUnitPosition(UnitPosition.X, value);
        }

        /// <summary>The smallest unit size a layout gives this view (null: no bound).</summary>
        public UnitSize MinimumUnitSize { get; set; }

        /// <summary>The largest unit size a layout gives this view (null: no bound).</summary>
        public UnitSize MaximumUnitSize { get; set; }

        /// <summary>How a layout sizes and places this view (the components' layout parameters).</summary>
        public object LayoutParam { get; set; }

        /// <summary>The unit size and position follow the pixel ones, also when these are set in pixels.</summary>
        private void SyncFromPixels()
        {
            var metrics = DisplayMetrics.Instance;
            var sizeChanged = unitSize.Changed;
            unitSize.Changed = null;
            unitSize.Width = metrics.PixelToUnit((int)Math.Round(SizeWidth));
            unitSize.Height = metrics.PixelToUnit((int)Math.Round(SizeHeight));
            unitSize.Changed = sizeChanged;
            var positionChanged = unitPosition.Changed;
            unitPosition.Changed = null;
            unitPosition.X = metrics.PixelToUnit((int)Math.Round(PositionX));
            unitPosition.Y = metrics.PixelToUnit((int)Math.Round(PositionY));
            unitPosition.Changed = positionChanged;
        }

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
            if (width != (int)SizeWidth || height != (int)SizeHeight)
                Size2D = new Size2D(width, height);
            NotifySizeChanged();
        }

        /// <summary>Raises SizeChanged once for each new size (set in units or in pixels).</summary>
        private void NotifySizeChanged()
        {
            if (SizeWidth == notifiedWidth && SizeHeight == notifiedHeight)
                return;
            notifiedWidth = SizeWidth;
            notifiedHeight = SizeHeight;
            SizeChanged?.Invoke(this, new SizeChangedEventArgs());
        }

        private void OnUnitPositionChanged()
        {
            var metrics = DisplayMetrics.Instance;
            Position2D = new Position2D(metrics.UnitToPixel(unitPosition.X), metrics.UnitToPixel(unitPosition.Y));
        }
    }
}
