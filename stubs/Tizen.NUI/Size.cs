// Stand-in for Tizen.NUI.Size and Size2D: plain values.
using System;

namespace Tizen.NUI
{
    /// <summary>
    /// Size here is a plain value with no Dispose. Tizen.NUI's Size wraps a native value and is
    /// disposable.
    /// </summary>
    public class Size
    {
        public Size() { }
        public Size(float width, float height, float depth = 0) { Width = width; Height = height; Depth = depth; }
        public Size(Size2D size) : this(size.Width, size.Height) { }

        public float Width { get; set; }
        public float Height { get; set; }
        public float Depth { get; set; }

        public bool EqualTo(Size other) => other != null && Width == other.Width && Height == other.Height && Depth == other.Depth;
        public bool NotEqualTo(Size other) => !EqualTo(other);

        public static Size Zero => new Size(0, 0, 0);

        public static implicit operator Vector3(Size s) => s == null ? null : new Vector3(s.Width, s.Height, s.Depth);
        public static implicit operator Size(Vector3 v) => v == null ? null : new Size(v.X, v.Y, v.Z);
        public static implicit operator Size(Size2D s) => s == null ? null : new Size(s.Width, s.Height);

        public override string ToString() => Width + "x" + Height;
    }

    public class Size2D : IDisposable
    {
        public Size2D() { }

        /// <summary>A value: nothing native to free.</summary>
        public void Dispose() { }
        public Size2D(int width, int height) { Width = width; Height = height; }

        public int Width { get; set; }
        public int Height { get; set; }

        public bool EqualTo(Size2D other) => other != null && Width == other.Width && Height == other.Height;
        public bool NotEqualTo(Size2D other) => !EqualTo(other);

        public static implicit operator Vector2(Size2D s) => s == null ? null : new Vector2(s.Width, s.Height);
        public static implicit operator Size2D(Vector2 v) => v == null ? null : new Size2D((int)v.X, (int)v.Y);
        public static implicit operator Size2D(Size s) => s == null ? null : new Size2D((int)s.Width, (int)s.Height);

        public override string ToString() => Width + "x" + Height;
    }
}
