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
}
}
