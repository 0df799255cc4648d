/*
 * Tracks, through counters shared by the whole process, whether blocking of the Launcher kind or
 * the Accelerator kind is in force. A FocusBlocker raises one or both counters when it is
 * constructed and lowers the same counters in Dispose, so wrapping one in a using block blocks for
 * that scope. IsActive reports a kind as blocked while its counter is above zero. FocusHolder
 * remembers the focused view when it is created and puts focus back on it in Dispose. It also
 * registers with FocusBlocker, so both kinds stay blocked while it is alive. The counts stay
 * correct only if each construction is matched by one Dispose.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class FocusBlocker : IDisposable
    {
        /// <summary>
        /// Both raises and lowers both counters, but IsActive has no case for it and returns false
        /// when asked about Both.
        /// </summary>
        public enum BlockType
        {
            Launcher,
            Accelerator,
            Both,
        }

        /// <summary>
        /// Remembered so that Dispose lowers exactly the counters the constructor raised.
        /// </summary>
        private BlockType blockerType;

        /// <summary>
        /// Static, so every blocker and holder adds to the same totals. For example, one Launcher
        /// blocker plus one live FocusHolder leaves the launcher count at 2 and the accelerator
        /// count at 1.
        /// </summary>
        private static int launcherBlockerCount = 0;
        private static int acceleratorBlockerCount = 0;

        public FocusBlocker(BlockType type)
        {
            blockerType = type;

            switch (type)
            {
                case BlockType.Launcher:
                    FSLogger.Debug("Craete a blocker for Launcher");
                    launcherBlockerCount++;
                    break;
                case BlockType.Accelerator:
                    FSLogger.Debug("Craete a blocker for Accelerator");
                    acceleratorBlockerCount++;
                    break;
                case BlockType.Both:
                    FSLogger.Debug("Craete blockers both for Launcher and Accelerator");
                    launcherBlockerCount++;
                    acceleratorBlockerCount++;
                    break;
                // An out-of-range enum value raises no counter, and the matching default case in
                // Dispose lowers none, so the counts stay balanced.
                default:
                    FSLogger.Error("Unknown Blocker type!!!");
                    break;
            }

            FSLogger.Debug($"Current there are {launcherBlockerCount} Launcher blockers, and {acceleratorBlockerCount} Accelerator Blockers.");
        }

        /// <summary>
        /// Each call lowers the counters again, so call it once per instance.
        /// </summary>
        public void Dispose()
        {
            switch (blockerType)
            {
                case BlockType.Launcher:
                    FSLogger.Debug("Destroy a blocker for Launcher");
                    launcherBlockerCount--;
                    break;
                case BlockType.Accelerator:
                    FSLogger.Debug("Destroy a blocker for Accelerator");
                    acceleratorBlockerCount--;
                    break;
                case BlockType.Both:
                    FSLogger.Debug("Destroy blockers both for Launcher and Accelerator");
                    launcherBlockerCount--;
                    acceleratorBlockerCount--;
                    break;
                default:
                    FSLogger.Error("Unknown Blocker type!!!");
                    break;
            }

            FSLogger.Debug($"Current there are {launcherBlockerCount} Launcher blockers, and {acceleratorBlockerCount} Accelerator Blockers.");
        }

        /// <summary>
        /// Called from FocusHolder's constructor and raises both counters, so IsActive reports both
        /// kinds while any holder is alive. It is balanced by UnregisterHolder.
        /// </summary>
        public static void RegisterHolder()
        {
            launcherBlockerCount++;
            acceleratorBlockerCount++;
            FSLogger.Debug($"Add a holder to blocker, current there are {launcherBlockerCount} Launcher blockers, and {acceleratorBlockerCount} Accelerator Blockers.");
        }

        public static void UnregisterHolder()
        {
            launcherBlockerCount--;
            acceleratorBlockerCount--;
            FSLogger.Debug($"Remove a holder to blocker, current there are {launcherBlockerCount} Launcher blockers, and {acceleratorBlockerCount} Accelerator Blockers.");
        }

        /// <summary>
        /// Returns true while at least one blocker or holder is counted for the kind. Both, and any
        /// other value, reach the log line below and return false.
        /// </summary>
        public static bool IsActive(BlockType type)
        {
            FSLogger.Debug($"Current there are {launcherBlockerCount} Launcher blockers, and {acceleratorBlockerCount} Accelerator Blockers.");

            switch (type)
            {
                case BlockType.Launcher:
                    return launcherBlockerCount > 0;
                case BlockType.Accelerator:
                    return acceleratorBlockerCount > 0;
            }

            FSLogger.Debug("Unknown Blocker type!!!");
            return false;
        }
    }

    // Holds the current focus and restores it when disposed.
    public class FocusHolder : IDisposable
    {
        /// <summary>
        /// The view that had focus when the holder was created; it may be null.
        /// </summary>
        private readonly View focusedView;
        /// <summary>
        /// Counts live holders apart from the blocker counters, so IsActive can tell holders from
        /// plain blockers.
        /// </summary>
        private static int focusHolderCount = 0;

        public FocusHolder()
        {
            focusHolderCount++;

            FocusBlocker.RegisterHolder();
            focusedView = FocusManager.Instance.GetCurrentFocusView();
        }

        public void Dispose()
        {
            // Restores focus only when it has moved. If nothing was focused at creation,
            // ClearFocus is called rather than setting a null view.
            View currentFocus = FocusManager.Instance.GetCurrentFocusView();

            if (focusedView != currentFocus)
            {
                if (focusedView != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(focusedView);
                }
                else
                {
                    FocusManager.Instance.ClearFocus();
                }
            }

            // The counters drop only after focus has been restored, so both kinds are still
            // counted as blocked while that focus change happens.
            focusHolderCount--;
            FocusBlocker.UnregisterHolder();
        }

        public static bool IsActive()
        {
            return focusHolderCount > 0;
        }
    }

}
