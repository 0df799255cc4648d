using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The align uses for LayoutItemParam
/// </summary>
public enum Aligns : int
{
    /// <summary>
    /// Zero means no alignment; 1 to 9 run row by row from top left.
    /// </summary>
    none = 0,
    TopLeft = 1,
    TopCenter = 2,
    TopRight = 3,
    CenterLeft = 4,
    Center = 5,
    CenterRight = 6,
    BottomLeft = 7,
    BottomCenter = 8,
    BottomRight = 9,
    // The callers' other names for the same alignments (End: the right side).
    TopEnd = TopRight,
    CenterEnd = CenterRight,
    Bottom = BottomCenter,
    // The home screen's names (024); centred on one axis is combined with the other as Center.
    Top = TopCenter,
    HCenter = TopCenter,
    CenterV = CenterLeft,
    CenterCenter = Center,
    CenterMiddle = Center,
    HorizonCenter = Center,
    VerticalCenter = Center,
    LEFT_BOTTOM = BottomLeft
}
}
