/*
 * Numbers the component events, voice control actions and notices used by component listeners.
 */
using System.Runtime.CompilerServices;
namespace Tizen.TV.Service.CoBA.Core
{
    public enum CompEventType
    {
        /// <summary>
        /// Begin, Focused and EventFocused all equal 1, so they cannot be told apart at runtime.
        /// </summary>
        Begin = 1,
        Focused = 1,
        EventFocused = Focused,
        Unfocused = 2,
        Selected = 3,
        Run = 4,
        MenuSet = 5,
        AddItem = 6,
        UpdateItem = 7,
        InsertItem = 8,
        Show = 9,
        Hide = 10,
        Max = 11,
    }

    public enum VCAction
    {
        None = 0,
        CompSelect = 1,
        CompSetFocus = 2,
        CompCustom = 3,
        FocusedCompShowMenu = 4,
        FocusedCompSelectMenu = 5,
        LayerSetFocus = 6,
        LayerSelect = 7,
        ToastException = 8,
    }

    public enum CompNotifyType
    {
        /// <summary>
        /// Notice values start at 11, above the event values, and Max and End both equal 14.
        /// </summary>
        Run = 11,
        Exit = 12,
        MenuSelected = 13,
        Max = 14,
        End = 14
    }
}
