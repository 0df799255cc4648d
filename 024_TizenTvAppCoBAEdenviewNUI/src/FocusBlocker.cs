/*
 * Keeps process-wide counts of active focus blockers for the launcher and for the accelerator.
 * Each FocusBlocker adds to one or both counts when it is created and subtracts the same amount in
 * Dispose, so it is meant to be used in a using block around the code that must block focus.
 * FocusHolder also adds to both counts through RegisterHolder and removes them through
 * UnregisterHolder. IsActive reports whether the count for a type is above zero.
 */
using System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Use instance block to do focus block.
    /// Condition to block: there are blockers exit.
    /// </summary>
    class FocusBlocker : IDisposable
    {
        /// <summary>
        /// Content has no case in the constructor or in Dispose, so such a blocker only logs an
        /// error and changes neither count.
        /// </summary>
        public enum BlockType
        {
            Launcher = 0,
            Accelerator = 1,
            Content = 2,
            Both = 3,
        }

        static int launcherBlockerCount = 0;
        static int acceleratorBlockerCount = 0;
        private BlockType blockerType;
        public FocusBlocker(BlockType type)
        {
            blockerType = type;
            // The type is kept in blockerType so that Dispose decrements exactly the counts that
            // were incremented here; Both raises both counts by one.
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
                default:
                    FSLogger.Error("Unknown Blocker type!!!");
                    break;
            }
            FSLogger.Debug($"Current there are {launcherBlockerCount} Launcher blockers, and {acceleratorBlockerCount} Accelerator Blockers.");
        }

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
        /// Raises both counts without creating a FocusBlocker instance. It has to be paired with
        /// UnregisterHolder, as FocusHolder does.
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
        /// Only Launcher and Accelerator are checked. Both and Content fall to the default case and
        /// return false, so to check both kinds of blocking call this once for each type.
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

                default:
                    FSLogger.Debug("Unknown Blocker type!!!");
                    return false;
            }
        }
    }
}
