/*
 * Internal motion kinds, numbered from zero upward in declaration order.
 */
namespace Tizen.TV.NUI
{
    internal enum TVMotionType
    {
        FocusIn = 0,
        FocusOut,
        SelectIn,
        SelectOut,
        DimIn,
        DimOut,
        PressFeedback,
        Appear,
        Disappear,
        Show,
        Hide,
        Scroll,
        UserDefine,
    }
}
