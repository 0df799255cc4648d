// Stand-in for Tizen.NUI.Rectangle (x, y, width, height) and Extents (start, end, top, bottom).
namespace Tizen.NUI
{
    public class Rectangle
    {
        public Rectangle() { }
        public Rectangle(int x, int y, int width, int height) { X = x; Y = y; Width = width; Height = height; }

        public int X { get; set; }
        public int Y { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }

        public int Left() => X;
        public int Right() => X + Width;
        public int Top() => Y;
        public int Bottom() => Y + Height;

        public override string ToString() => "(" + X + ", " + Y + ", " + Width + ", " + Height + ")";
    }

    public class Extents
    {
        public Extents() { }
        public Extents(ushort start, ushort end, ushort top, ushort bottom) { Start = start; End = end; Top = top; Bottom = bottom; }

        public ushort Start { get; set; }
        public ushort End { get; set; }
        public ushort Top { get; set; }
        public ushort Bottom { get; set; }

        /// <summary>
        /// This does nothing here. In Tizen.NUI, Extents wraps a native object that Dispose frees.
        /// </summary>
        public void Dispose() { }
    }
}

namespace Tizen.NUI
{
    /// <summary>A rectangle in floats: X, Y, width (W) and height (H).</summary>
    public class Rect
    {
        public Rect() { }
        public Rect(float x, float y, float w, float h) { X = x; Y = y; W = w; H = h; }

        public float X { get; set; }
        public float Y { get; set; }
        public float W { get; set; }
        public float H { get; set; }
        public float Width { get => W; set => W = value; }
        public float Height { get => H; set => H = value; }
        public float Left() => X;
        public float Right() => X + W;
        public float Top() => Y;
        public float Bottom() => Y + H;

        public override string ToString() => "(" + X + ", " + Y + ", " + W + ", " + H + ")";
    }
}
