/*
 * Internal motion identifiers with fixed values 0 to 18: focus, select, dim, fade, appear and show
 * motions, mostly in in/out pairs, plus press feedback, scroll and a user-defined slot.
 */
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;


namespace Tizen.TV.FLUX.Component {
internal enum TVMotionTypes
{
    FocusIn = 0,
    FocusOut = 1,
    SelectIn = 2,
    SelectOut = 3,
    DimIn = 4,
    DimOut = 5,
    FadeIn_02 = 6,
    FadeOut_02 = 7,
    PressFeedback = 8,
    Appear = 9,
    Disappear = 10,
    Show = 11,
    Hide = 12,
    Scroll = 13,

    Appear_01 = 14,
    Disappear_01 = 15,
    Appear_02 = 16,
    Disappear_02 = 17,

    UserDefine = 18 // Do Not remove this
}
}
