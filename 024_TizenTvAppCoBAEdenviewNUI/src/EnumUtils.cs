/*
 * Declares the shared enums and two listener interfaces for long-press phases and view events.
 * Each listener method returns a bool, and IViewListener also receives a ViewEventArgs payload
 * with the event.
 */
using System.Runtime.Serialization.Json;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    public enum ExtraKey
    {
        /// <summary>
        /// None is listed first, so it has value 0 and is the default of an unset ExtraKey.
        /// </summary>
        None,
        Source,
        Multiview
    }

    internal enum LongPressEventType
    {
        LongPressStart,
        LongPressEnd,
    }

    internal enum ViewEvent
    {
        Show,
        Hide,
        FocusToLauncher,
        FocusToAccelerator,
        FocusToContent,
        PopFocus,
        CheckFocusableAccelerator,
        UpdateMoveMode,

        FocusGainedLauncher,
        FocusGainedAccelerator,

        FocusGainedLauncherMenu,
        FocusGainedAcceleratorMenu,

        FocusGainedContent,
        FocusGainedPopup,

        ChangeOpacity,
        LauncherFocusChange,
    }

    public enum FocusMoveDirection
    {
        Left,
        Right,
        None
    }

    public enum MoveMode
    {
        Move,
        Finish,
        Cancel,
    }

    internal interface ILongPressListener
    {
        bool OnLongPressEvent(LongPressEventType e);
    }

    internal interface IViewListener
    {
        bool OnViewEvent(ViewEvent e, ViewEventArgs param);
    }
}
