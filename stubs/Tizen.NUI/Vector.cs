// Stand-in for Tizen.NUI's vector value types (Vector2, Vector3, Vector4): plain values, nothing drawn.
using System;

namespace Tizen.NUI
{
    /// <summary>
    /// Vector2 and Vector4 are plain objects here, not Disposable as in Tizen.NUI, where the vector
    /// types wrap a native value.
    /// </summary>
    public class Vector2
    {
        public Vector2() { }
        public Vector2(float x, float y) { X = x; Y = y; }

        public float X { get; set; }
        public float Y { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }

        public float this[uint index] => index == 0 ? X : Y;

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.X + b.X, a.Y + b.Y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.X - b.X, a.Y - b.Y);

        public static Vector2 Zero => new Vector2(0, 0);
        public static Vector2 One => new Vector2(1, 1);

        public override string ToString() => "(" + X + ", " + Y + ")";
    }

    public class Vector3 : IDisposable
    {
        public Vector3() { }

        /// <summary>A value: nothing native to free.</summary>
        public void Dispose() { }
        public Vector3(float x, float y, float z) { X = x; Y = y; Z = z; }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float Width { get => X; set => X = value; }
        public float Height { get => Y; set => Y = value; }
        public float Depth { get => Z; set => Z = value; }

        public float this[uint index] => index == 0 ? X : index == 1 ? Y : Z;

        public static Vector3 Zero => new Vector3(0, 0, 0);
        public static Vector3 One => new Vector3(1, 1, 1);
        public static Vector3 XAxis => new Vector3(1, 0, 0);
        public static Vector3 YAxis => new Vector3(0, 1, 0);
        public static Vector3 ZAxis => new Vector3(0, 0, 1);

        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ")";
    }

    public class Vector4
    {
        public Vector4() { }
        public Vector4(float x, float y, float z, float w) { X = x; Y = y; Z = z; W = w; }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }
        public float W { get; set; }
        public float R { get => X; set => X = value; }
        public float G { get => Y; set => Y = value; }
        public float B { get => Z; set => Z = value; }
        public float A { get => W; set => W = value; }

        public float this[uint index] => index == 0 ? X : index == 1 ? Y : index == 2 ? Z : W;

        public static Vector4 Zero => new Vector4(0, 0, 0, 0);
        public static Vector4 One => new Vector4(1, 1, 1, 1);

        public override string ToString() => "(" + X + ", " + Y + ", " + Z + ", " + W + ")";
    }
}
