// Stand-in for Tizen.NUI.Color: an RGBA value (each channel 0..1).
using System;

namespace Tizen.NUI
{
    public class Color : IEquatable<Color>
    {
        public Color() { }
        /// <summary>
        /// The channels are stored exactly as given. Tizen.NUI clamps each channel to 0..1 when a
        /// Color is built.
        /// </summary>
        public Color(float r, float g, float b, float a) { R = r; G = g; B = b; A = a; }
        public Color(Vector4 v) : this(v.X, v.Y, v.Z, v.W) { }
        public Color(Color c) : this(c.R, c.G, c.B, c.A) { }

        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public static readonly Color Transparent = new Color(0, 0, 0, 0);
        public static readonly Color Black = new Color(0, 0, 0, 1);
        public static readonly Color White = new Color(1, 1, 1, 1);
        public static readonly Color Red = new Color(1, 0, 0, 1);
        public static readonly Color Green = new Color(0, 1, 0, 1);
        public static readonly Color Blue = new Color(0, 0, 1, 1);
        public static readonly Color Yellow = new Color(1, 1, 0, 1);
        public static readonly Color Cyan = new Color(0, 1, 1, 1);

        public static implicit operator Vector4(Color c) => c == null ? null : new Vector4(c.R, c.G, c.B, c.A);
        public static implicit operator Color(Vector4 v) => v == null ? null : new Color(v.X, v.Y, v.Z, v.W);

        public bool Equals(Color other) => other is object && R == other.R && G == other.G && B == other.B && A == other.A;
        public override bool Equals(object obj) => Equals(obj as Color);
        public override int GetHashCode() => HashCode.Combine(R, G, B, A);
        public static bool operator ==(Color a, Color b) => a is null ? b is null : a.Equals(b);
        public static bool operator !=(Color a, Color b) => !(a == b);

        public override string ToString() => "(" + R + ", " + G + ", " + B + ", " + A + ")";
    }
}
