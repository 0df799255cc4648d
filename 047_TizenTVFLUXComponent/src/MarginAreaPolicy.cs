using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
///  Specifies the policy for adding active area of margins.
/// </summary>
public enum MarginAreaPolicy
{
    //
    // Summary:
    //     When navigating into margin area, focus will be reverted to the last view having
    //     focus
    Disable = 0,

    //
    // Summary:
    //     Navigating into margin area is allowed
    EnableAll = 1,

    //
    // Summary:
    //     Navigating inside right margin area is allowed
    EnableRight = 2,

    //
    // Summary:
    //     Navigating inside left margin area is allowed
    EnableLeft = 3
}
}
