using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The type of a state change event
/// </summary>
public enum EventTypes : int
{
    /// <summary>
    /// Explicit values keep FocusChanged at 0 and ValueChanged at 1.
    /// </summary>
    FocusChanged = 0,
    ValueChanged = 1
}
}
