// Stand-in for Tizen.NUI.Rotation, Degree and PositionAxis: a view's orientation as an angle about an
// axis (nothing is drawn; the view keeps it).
using System;

namespace Tizen.NUI
{
    public class Degree
    {
        public Degree(float value) { Value = value; }

        public float Value { get; set; }
    }

    public class Rotation
    {
        public Rotation() : this(new Radian(0), Vector3.ZAxis) { }

        public Rotation(Radian angle, Vector3 axis)
        {
            Angle = angle.Value;
            Axis = new Vector3(axis.X, axis.Y, axis.Z);
        }

        /// <summary>The angle in radians.</summary>
        public float Angle { get; }
        public Vector3 Axis { get; }

        public override string ToString() => Angle + " rad about " + Axis;
    }

    /// <summary>The unit axes.</summary>
    public static class PositionAxis
    {
        public static Vector3 X => Vector3.XAxis;
        public static Vector3 Y => Vector3.YAxis;
        public static Vector3 Z => Vector3.ZAxis;
    }
}
