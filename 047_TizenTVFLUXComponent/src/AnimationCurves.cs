using System.ComponentModel;
using System.Runtime.InteropServices;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The animation curve for motion
/// </summary>
public enum AnimationCurves : int
{
    /// <summary>
    /// Values are implicit from 0 in declaration order, so inserting a member shifts every later
    /// value.
    /// </summary>
    Basic,
    Elastic,
        // All animators are elastic control
    Out,
        // from 0 to 0.9
    Linear,
        // Linear to 1.0
    Airy,
        // Bezier to {0.4, 0.0}, {0.2, 0.9}, {0.9, 1.0}
    SinInOut,
        // from 0 to 1.0 for breath in/out
    BreathIn,
        // from 0 to 1.0 to 0.0
    BreathOut,
        // from 1.0 to 0.0
    AppearP,
        // Portrait Size appear effect
    AppearS,
        // Small Size appear effect
    BounceS,
        // Small Size bounce effect
    BounceL,
        // Large Size bounce effect
    EaseInOUt,
    Appear
}
}
