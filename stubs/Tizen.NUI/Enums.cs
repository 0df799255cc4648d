// Stand-in for the enumerations of Tizen.NUI that the parts name.
namespace Tizen.NUI
{
    public enum DisposeTypes
    {
        Explicit = 1,
        Implicit = 2,
    }

    public enum HorizontalAlignment
    {
        Begin,
        Center,
        End,
        Left = Begin,
        Right = End,
    }

    /// <summary>Which way a text runs.</summary>
    public enum TextDirection
    {
        LTR,
        RTL,
    }

    /// <summary>How a view sits in its cell across and along (table layouts).</summary>
    public enum HorizontalAlignmentType
    {
        Left,
        Center,
        Right,
    }

    public enum VerticalAlignmentType
    {
        Top,
        Center,
        Bottom,
    }

    /// <summary>How an image fills its view.</summary>
    public enum VisualFittingModeType
    {
        FitKeepAspectRatio,
        Fill,
        OverFitKeepAspectRatio,
        Center,
        FitHeight,
        FitWidth,
    }

    public enum VerticalAlignment
    {
        Top,
        Center,
        Bottom,
    }

    public enum ResizePolicyType
    {
        Fixed,
        UseNaturalSize,
        FillToParent,
        SizeRelativeToParent,
        SizeFixedOffsetFromParent,
        FitToChildren,
        DimensionDependency,
        UseAssignedSize,
    }

    public enum ClippingModeType
    {
        Disabled,
        ClipChildren,
        ClipToBoundingBox,
    }

    public enum AutoScrollStopMode
    {
        FinishLoop,
        Immediate,
    }

    public enum PointStateType
    {
        Started,
        Finished,
        Down = Started,
        Up = Finished,
        Motion,
        Leave,
        Stationary,
        Interrupted,
    }

    public enum ReleasePolicyType
    {
        Detached,
        Destroyed,
        Never,
    }

    public enum LineWrapMode
    {
        Word,
        Character,
    }

    public enum VerticalLineAlignment
    {
        Top,
        Center,
        Bottom,
    }
}
