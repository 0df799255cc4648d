using System;

namespace Tizen.TV.FLUX
{
    /// <summary>
    /// A size in the TV's layout units (DisplayMetrics.PPU pixels a unit). A view that holds one is told
    /// when its width or height is set, so that a change through the view's UnitSize takes effect.
    /// </summary>
    public class UnitSize
    {
        private int width;
        private int height;

        internal Action Changed;

        public UnitSize()
        {
        }

        public UnitSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>A size written as a pair, (width, height).</summary>
        public static implicit operator UnitSize((int width, int height) size) => new UnitSize(size.width, size.height);

        /// <summary>A size from fractional units (each cut to whole units).</summary>
        public UnitSize(float width, float height) : this((int)width, (int)height)
        {
        }

        public int Width
        {
            get => width;
            set
            {
                width = value;
                Changed?.Invoke();
            }
        }

        public int Height
        {
            get => height;
            set
            {
                height = value;
                Changed?.Invoke();
            }
        }

        public override string ToString() => "(" + width + ", " + height + ")";
    }

    /// <summary>
    /// A position in the TV's layout units. A view that holds one is told when X or Y is set.
    /// </summary>
    public class UnitPosition
    {
        private int x;
        private int y;

        internal Action Changed;

        public UnitPosition()
        {
        }

        public UnitPosition(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public int X
        {
            get => x;
            set
            {
                x = value;
                Changed?.Invoke();
            }
        }

        public int Y
        {
            get => y;
            set
            {
                y = value;
                Changed?.Invoke();
            }
        }

        public override string ToString() => "(" + x + ", " + y + ")";
    }
}
