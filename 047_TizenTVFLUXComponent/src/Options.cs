using System;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;

using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
/// <summary>
/// The style of ResizePolicyTypes by Enum
/// </summary>
public enum ResizePolicyTypes : int
{
    /// <summary>
    /// Values are implicit: None is 0 and Wrap is 5.
    /// </summary>
    None,
    Fixed,
    Reserved,
    Shared,
    MatchParent,
    Wrap,
    FillToParent = MatchParent,
    // The callers' other names for the same policies.
    UnitFill = MatchParent,
    ChildMatch = Wrap,
    SizeRelative = Shared,
    FitToUnitSize = Fixed,
    // The home screen's names (024): fitting the children, filling the parent, a share of it, a fixed
    // size, or no policy.
    FitToChildren = Wrap,
    FIT_TO_CHILDREN = Wrap,
    ResizeToChild = Wrap,
    UseNatural = Wrap,
    UseNaturalSize = Wrap,
    UseCurrentAndChildAndSiblings = Wrap,
    FILL_TO_PARENT = MatchParent,
    FIT_TO_PARENT = MatchParent,
    FlexibleFillToParentHeight = MatchParent,
    Ratio = Shared,
    FillRemainingToTotalWeightRatio = Shared,
    Explicit = Fixed,
    UseCurrent = Fixed,
    Free = None,
    Empty = None,
    // The view plug-ins' names (081).
    AlignToChildren = Wrap,
    SizeFixedToChildSum = Wrap,
    Fill = MatchParent
}

/// <summary>
/// A text box's overflow option by name (TextBox.OverflowOption): ellipsized (Clip) or scrolled while
/// focused (Auto).
/// </summary>
public enum TextBoxOverflowOption : int
{
    Clip = TextBox.OverFlowOption1,
    Auto = TextBox.OverFlowOption4
}

/// <summary>
/// The Type of Omission
/// </summary>
public enum OmissionRules : int
{
    Off,
    On
}


/// <summary>
/// The Type of PrintColomnMode
/// </summary>
public enum PrintColomnModes : int
{
    none,
    print
}

/// <summary>
/// The Type of RearrangeRule  
/// </summary>
public enum RearrangeRules : int
{
    /// <summary>
    /// The reverse of OmissionRules: On is 0 and Off is 1.
    /// </summary>
    On,
    Off,
    // The home screen's names (024): the layout may rearrange (reverse, float, run horizontally) or
    // keeps its order.
    Reverse = On,
    Horizontal = On,
    Floating = On,
    NONE = Off,
    AlwaysStay = Off
}


/// <summary>
/// The keys for voice navigation
/// </summary>
public enum VoiceNavigationKeys : int
{
    // Navigation keys
    Left,
    /// <summary>
    /// Numbering runs on from Left at 0 across the group comments, so Select is 8 and MoveToNth is
    /// 20.
    /// </summary>
    Right,
    Up,
    Down,
    Previous,
    Next,
    MoveToFirst,
    MoveToLast,

    // Selection keys
    Select,
    SelectNth,

    // Paging keys
    PageLeft,
    PageRight,
    PageUp,
    PageDown,
    PreviousPage,
    NextPage,

    // Repeated move keys
    MoveLeftByN,
    MoveRightByN,
    MoveUpByN,
    MoveDownByN,

    MoveToNth
}


    /// <summary>
    /// Specifies the policy for adding active area of background fous motion
    /// </summary>
    public enum BackgroundAreaPolicies: int
    {
        //
        // Summary:
        //     Disable Background Area
        Disable = 0,

        //
        // Summary:
        //      ALL Background Area
        EnableAll = 1,
        //
        // Summary:
        //     RIGHT Background Area
        Right = 2,

        //
        // Summary:
        //     LEFT Background Area
        Left = 3,
        //
        // Summary:
        //     TOP Background Area
        //
        Top = 4,
        //
        // Summary:
        //     Bottom Background Area
        //
        Bottom = 5,
    }

}
