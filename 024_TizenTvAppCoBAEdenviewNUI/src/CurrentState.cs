/*
 * Holds process-wide UI state as static members that views read and write directly: show state,
 * focus, long-press and movement flags, boot and resume flags, and the focus direction. Setting
 * CurrentShowState into or out of "full" is the only setter with wide side effects. It persists
 * the value, calls every ContentVisibilityChanged callback, and switches the window's opacity and
 * the app's UI type. PausedWithShow mirrors its value into a Vdb custom key. The two events are
 * raised only through their Invoke helpers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.Application;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class CurrentState
    {
        /// <summary>
        /// Callbacks get true when the show state becomes "full" and false when it leaves "full".
        /// They run under a lock on this list, which only excludes code that also locks it.
        /// </summary>
        internal static List<Action<bool>> ContentVisibilityChanged = new List<Action<bool>>();

        internal static event Action ShowFinished = null;
        internal static void ShowFinishedInvoke()
        {
            // Does nothing when no handler is subscribed.
            ShowFinished?.Invoke();
        }
        internal static event Action<Boolean> PopupVisibilityChanged = null;
        internal static void PopupVisibilityChangedInvoke(Boolean visible)
        {
            PopupVisibilityChanged?.Invoke(visible);
        }

        private static bool? shown = null;

        /// <summary>
        /// Whether contents is completely shown.
        /// If video mode, return false.
        /// </summary>
        public static bool Shown
        {
            get
            {
                // A value that was never set reads as false.
                if (shown == null)
                    shown = false;
                return shown.Value;
            }
            set
            {
                shown = value;
            }
        }

        private static string currShowState = null;
        public static string CurrentShowState
        {
            get
            {
                // Falls back to the persisted LastViewType when nothing is held. If the config
                // read fails, the result stays null or empty and the lookup is repeated on the
                // next read.
                if (string.IsNullOrEmpty(currShowState))
                {
                    if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.LastViewType, out string lastViewType))
                        currShowState = lastViewType;
                }
                return currShowState;
            }
            set
            {
                // When window control is disabled, every assignment is ignored, including the
                // persisted copy.
                if (!GUIDef.WINDOW_CONTROL_ENABLE)
                    return;

                // Compares against the field, not the getter, so a set before any read counts as a
                // change from null: assigning "full" then runs the enter branch.
                if (currShowState != value)
                {
                    FSConfigAdapter.GetInstance().SetConfigStr(FSConfigAdapter.StrKey.LastViewType, value);

                    // Leaving "full" is checked first. Going from "full" to any other value
                    // notifies false, makes the window transparent and non-opaque, and selects
                    // UIType.Multi. Going from any other value to "full" does the reverse and
                    // selects UIType.Single. A change between two non-"full" values only persists
                    // and logs.
                    if (currShowState == "full")
                    {
                        lock (ContentVisibilityChanged)
                        {
                            foreach (Action<bool> action in ContentVisibilityChanged)
                            {
                                action(false);
                            }
                        }
                        Window.Instance.SetOpaqueState(false);
                        Window.Instance.SetTransparency(true);
                        AppContextExtension.SetUIType(UIType.Multi);
                    } else if (value == "full")
                    {
                        lock (ContentVisibilityChanged)
                        {
                            foreach (Action<bool> action in ContentVisibilityChanged)
                            {
                                action(true);
                            }
                        }
                        Window.Instance.SetOpaqueState(true);
                        Window.Instance.SetTransparency(false);
                        AppContextExtension.SetUIType(UIType.Single);
                    }

                    FSLogger.Debug("EdenShowState changed : " + currShowState + " -> " + value);
                    currShowState = value;
                }
            }
        }

        /// <summary>
        /// Represents extra event from other app(popup puch, gaming sensor, etc)
        /// </summary>
        public static ExtraKey ByExtraKey { get; set; } = ExtraKey.None;

        private static Nullable<bool> longPressed = false;
        public static bool LongPressed
        {
            get
            {
                if (longPressed == null)
                    longPressed = false;
                return longPressed.Value;
            }
            set
            {
                longPressed = value;
            }
        }

        private static Nullable<bool> movingState = null;
        public static bool MovingState
        {
            get
            {
                if (movingState == null)
                    movingState = false;
                return movingState.Value;
            }
            set
            {
                movingState = value;
            }
        }

        private static bool pauseWithShow = false;
        public static bool PausedWithShow
        {
            get
            {
                return pauseWithShow;
            }
            set
            {
                if (pauseWithShow != value)
                {
                    pauseWithShow = value;
                    // Written only when the value actually changes, so repeated sets with the same
                    // value don't touch Vdb.
                    Singleton<Vdb>.GetInstance().SetCustomKey("need_return", value);
                }
            }
        }

        private static FocusState focusedState = null;
        public static FocusState FocusedState
        {
            get
            {
                if (focusedState == null)
                {
                    // Created lazily so FocusedViewType and IsFocused never see a null state; a
                    // later set to null is replaced again on the next read.
                    focusedState = new FocusState(FocusType.None);
                }
                return focusedState;
            }
            set
            {
                focusedState = value;
            }
        }

        public static FocusType FocusedViewType()
        {
            return FocusedState.Type;
        }

        public static bool IsFocused(FocusType type)
        {
            return FocusedState.Type == type;
        }

        public static FocusType ReturnFocusType()
        {
            // Menu variants collapse to their base type, e.g. AcceleratorMenu gives Accelerator.
            // Any type other than the four listed falls back to Launcher.
            switch(FocusedState.Type)
            {
                case FocusType.Launcher:
                case FocusType.LauncherMenu:
                    return FocusType.Launcher;
                case FocusType.Accelerator:
                case FocusType.AcceleratorMenu:
                    return FocusType.Accelerator;
                default:
                    return FocusType.Launcher;
            }
        }

        public static bool TtsEnabled { get; set; } = false;

        public static bool IsColdBoot { get; set; } = false;
        public static bool IsColdBooting { get; set; } = false;
        public static bool WaitingPause { get; set; } = false;

        public static bool LowMemory { get; set; } = false;

        public static bool IsResume { get; set; } = false;

        public static bool IsShowContent { get; set; } = false;
        
        public static FocusMoveDirection CurrentFocusDirection { get; set; } = FocusMoveDirection.None;
        public static void ReverseCurrentDireciton()
        {
            // Only Left and Right are swapped; any other direction, including None, is left
            // unchanged.
            if(CurrentFocusDirection == FocusMoveDirection.Left)
                CurrentFocusDirection = FocusMoveDirection.Right;
            else if(CurrentFocusDirection == FocusMoveDirection.Right)
                CurrentFocusDirection = FocusMoveDirection.Left;
        }
    }
}
