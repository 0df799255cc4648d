using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The enum value for the layout type
/// </summary>
public enum LayoutTypes : int
{
    /// <summary>
    /// Values are implicit from 0, so reordering changes the stored integers.
    /// </summary>
    FlexV,
    FlexH,
    Linear,
    Frame,
    // The callers' other names for the same types: stacked top to bottom (FlexV), left to right (FlexH,
    // Linear), or each element at its own place (Frame).
    FlexVertical = FlexV,
    Vertical = FlexV,
    VerticalLinear = FlexV,
    FlexHorizontal = FlexH,
    Horizontal = Linear,
    HorizontalLinear = Linear,
    Absolute = Frame,
    RelativeFixed = Frame,
    RelativeLayout = Frame,
    LayerPartialFull = Frame,
    // The home screen's names (024).
    VerticalBoxLayout = FlexV,
    LinearLayout = FlexV,
    LinearVertical = FlexV,
    LinearV = FlexV,
    LayoutFlex = FlexV,
    HorizontalBoxLayout = FlexH,
    LayoutHBox = FlexH,
    Horizon = FlexH,
    HorizontalFlow = FlexH,
    Fixed = Frame,
    ABSOLUTE = Frame,
    Collection = Frame,
    Grid = Frame,
    Normal = Frame,
    // The view plug-ins' names (081).
    LinearHorizontal = Linear,
    ORDER_LAYOUT_VERTICAL = FlexV,
    ORDER_LAYOUT_HORIZONTAL = FlexH,
    AbsoluteLayout = Frame,
}
}
