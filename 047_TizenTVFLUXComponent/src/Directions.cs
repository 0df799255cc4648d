using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The Direction that controls focus.
/// </summary>
public enum Directions : int
{
    /// <summary>
    /// Explicit values keep Up, Down, Left and Right fixed at 0 to 3.
    /// </summary>
    Up = 0,
    Down = 1,
    Left = 2,
    Right = 3
}
}
