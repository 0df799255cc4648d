// Stand-in for the TV toolkit's vector primitives: a VectorPrimitiveView shows one Shape (a rectangle, a
// rounded rectangle, an ellipse, or a custom path of lines and arcs) with a Fill and an optional Stroke.
// Nothing is drawn: the view keeps its shape, and a custom shape keeps its path.
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;

namespace Tizen.NUI
{
    public class VectorPrimitiveView : View
    {
        public Shape Shape { get; private set; }

        public void SetShape(Shape shape) => Shape = shape;
    }

    public class SolidColor
    {
        public SolidColor(Color color) { Color = color; }

        public Color Color { get; }
    }

    public class Fill
    {
        public enum PathFillType
        {
            Winding,
            EvenOdd,
        }

        public Fill(SolidColor color, PathFillType fillType)
        {
            Color = color;
            FillType = fillType;
        }

        public SolidColor Color { get; }
        public PathFillType FillType { get; }
    }

    public class Stroke
    {
        public enum Cap
        {
            BUTT,
            ROUND,
            SQUARE,
        }

        public enum Join
        {
            MITER,
            ROUND,
            BEVEL,
        }

        public Stroke(SolidColor color, uint width, Cap cap, Join join, float[] dash)
        {
            Color = color;
            Width = width;
            CapStyle = cap;
            JoinStyle = join;
            Dash = dash;
        }

        public SolidColor Color { get; }
        public uint Width { get; }
        public Cap CapStyle { get; }
        public Join JoinStyle { get; }
        public float[] Dash { get; }
    }

    public abstract class Shape
    {
        protected Shape(Stroke stroke, Fill fill)
        {
            StrokeStyle = stroke;
            FillStyle = fill;
        }

        public Stroke StrokeStyle { get; set; }
        public Fill FillStyle { get; set; }
    }

    public class RectShape : Shape
    {
        public RectShape(Stroke stroke, Fill fill) : base(stroke, fill) { }
    }

    public class RoundRectShape : Shape
    {
        public RoundRectShape(float radiusX, float radiusY, Stroke stroke, Fill fill) : base(stroke, fill)
        {
            RadiusX = radiusX;
            RadiusY = radiusY;
        }

        public float RadiusX { get; }
        public float RadiusY { get; }
    }

    public class EllipseShape : Shape
    {
        public EllipseShape(Stroke stroke, Fill fill) : base(stroke, fill) { }
    }

    /// <summary>A path: lines and arcs (centre, radii, start and end angle in radians), then Close.</summary>
    public class CustomShape : Shape
    {
        private readonly List<string> path = new List<string>();

        public CustomShape(Stroke stroke, Fill fill) : base(stroke, fill) { }

        public IReadOnlyList<string> Path => path;

        public bool Closed { get; private set; }

        public void LineTo(Vector2 point) => path.Add("L " + point.X + " " + point.Y);

        public void ArcTo(Vector2 center, float radiusX, float radiusY, float startAngle, float endAngle, int direction = 0) =>
            path.Add("A " + center.X + " " + center.Y + " " + radiusX + " " + radiusY + " " + startAngle + " " + endAngle + " " + direction);

        public void Close() => Closed = true;
    }
}
