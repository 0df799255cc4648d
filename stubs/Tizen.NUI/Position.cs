// Stand-in for Tizen.NUI.Position, Position2D, ParentOrigin and PivotPoint: plain values.
using System;

namespace Tizen.NUI
{
    public class Position
    {
        public Position() { }
        public Position(float x, float y, float z = 0) { X = x; Y = y; Z = z; }
        public Position(Position2D p) : this(p.X, p.Y) { }

        public float X { get; set; }
        public float Y { get; set; }
        public float Z { get; set; }

        public bool EqualTo(Position other) => other != null && X == other.X && Y == other.Y && Z == other.Z;
        public bool NotEqualTo(Position other) => !EqualTo(other);

        public static Position Zero => new Position(0, 0, 0);

        // The origin and pivot points under their short names, as the toolkit's views read them from
        // their own ParentOrigin and PivotPoint properties (inside a view, "ParentOrigin.Center" names
        // the property, a Position).
        public Position TopLeft => Tizen.NUI.ParentOrigin.TopLeft;
        public Position TopCenter => Tizen.NUI.ParentOrigin.TopCenter;
        public Position TopRight => Tizen.NUI.ParentOrigin.TopRight;
        public Position CenterLeft => Tizen.NUI.ParentOrigin.CenterLeft;
        public Position Center => Tizen.NUI.ParentOrigin.Center;
        public Position CenterRight => Tizen.NUI.ParentOrigin.CenterRight;
        public Position BottomLeft => Tizen.NUI.ParentOrigin.BottomLeft;
        public Position BottomCenter => Tizen.NUI.ParentOrigin.BottomCenter;
        public Position BottomRight => Tizen.NUI.ParentOrigin.BottomRight;

        // The same points under the toolkit's static names ("Position.ParentOriginCenter").
        public static Position ParentOriginCenter => Tizen.NUI.ParentOrigin.Center;
        public static Position PivotPointCenter => Tizen.NUI.PivotPoint.Center;
        public static Position PivotPointCenterLeft => Tizen.NUI.PivotPoint.CenterLeft;
        public static Position ParentOriginBottomCenter => Tizen.NUI.ParentOrigin.BottomCenter;
        public static Position PivotPointBottomCenter => Tizen.NUI.PivotPoint.BottomCenter;
        public static Position ParentOriginTopLeft => Tizen.NUI.ParentOrigin.TopLeft;
        public static Position PivotPointTopLeft => Tizen.NUI.PivotPoint.TopLeft;
        public static Position ParentOriginCenterLeft => Tizen.NUI.ParentOrigin.CenterLeft;

        public static implicit operator Vector3(Position p) => p == null ? null : new Vector3(p.X, p.Y, p.Z);
        public static implicit operator Position(Vector3 v) => v == null ? null : new Position(v.X, v.Y, v.Z);
        public static implicit operator Position(Position2D p) => p == null ? null : new Position(p.X, p.Y);

        public override string ToString() => "(" + X + ", " + Y + ")";
    }

    public class Position2D
    {
        public Position2D() { }
        public Position2D(int x, int y) { X = x; Y = y; }

        public int X { get; set; }
        public int Y { get; set; }

        public static Position2D operator +(Position2D a, Position2D b) => new Position2D(a.X + b.X, a.Y + b.Y);
        public static Position2D operator -(Position2D a, Position2D b) => new Position2D(a.X - b.X, a.Y - b.Y);

        public static implicit operator Vector2(Position2D p) => p == null ? null : new Vector2(p.X, p.Y);
        public static implicit operator Position2D(Vector2 v) => v == null ? null : new Position2D((int)v.X, (int)v.Y);
        public static implicit operator Position2D(Position p) => p == null ? null : new Position2D((int)p.X, (int)p.Y);

        /// <summary>A plain value holds nothing to release.</summary>
        public void Dispose() { }

        public override string ToString() => "(" + X + ", " + Y + ")";
    }

    /// <summary>Where in its parent a view's position starts from (0..1 of the parent's size).</summary>
    public class ParentOrigin
    {
        protected ParentOrigin() { }

        public static float Top => 0.0f;
        public static float Bottom => 1.0f;
        public static float Left => 0.0f;
        public static float Right => 1.0f;
        public static float Middle => 0.5f;
        public static Position TopLeft => new Position(0.0f, 0.0f, 0.5f);
        public static Position TopCenter => new Position(0.5f, 0.0f, 0.5f);
        public static Position TopRight => new Position(1.0f, 0.0f, 0.5f);
        public static Position CenterLeft => new Position(0.0f, 0.5f, 0.5f);
        public static Position Center => new Position(0.5f, 0.5f, 0.5f);
        public static Position CenterRight => new Position(1.0f, 0.5f, 0.5f);
        public static Position BottomLeft => new Position(0.0f, 1.0f, 0.5f);
        public static Position BottomCenter => new Position(0.5f, 1.0f, 0.5f);
        public static Position BottomRight => new Position(1.0f, 1.0f, 0.5f);
    }

    /// <summary>The point of a view (0..1 of its own size) that its position places: the same points.</summary>
    public sealed class PivotPoint : ParentOrigin
    {
    }

    /// <summary>The pivot points under their older name (View.AnchorPoint is View.PivotPoint).</summary>
    public static class AnchorPoint
    {
        public static Position TopLeft => Tizen.NUI.PivotPoint.TopLeft;
        public static Position Center => Tizen.NUI.PivotPoint.Center;
    }
}
