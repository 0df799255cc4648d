/*
 * Keeps track of which Tile objects of one LinearView are on screen and raises
 * ItemVisibilityChanged with true for tiles that appear and false for tiles that disappear. Focus
 * changes, Scrolled and ScrollFinished events, NotifyDataChanged and real changes in
 * SetListVisibility all start one 300 ms timer. A burst of triggers therefore leads to a single
 * recompute. On the tick the current visible set is rebuilt (empty while the list is hidden) and
 * compared with the previous set. Dispose unhooks the view events and the timer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class ListVisibilityTracker : IDisposable
    {
        private readonly Timer updateTimer;
        private readonly LinearView linearView;
        /// <summary>
        /// Starts false, so no tile is reported visible until SetListVisibility(true) has been
        /// called.
        /// </summary>
        private bool listVisible;
        public event Action<Tile, bool> ItemVisibilityChanged;
        /// <summary>
        /// Each check replaces this set rather than editing it; it is the baseline for the next
        /// comparison.
        /// </summary>
        private HashSet<Tile> visibleTiles = new HashSet<Tile>();

        public ListVisibilityTracker(LinearView linearView)
        {
            this.linearView = linearView;
            linearView.FocusGained += LinearViewOnFocusChanged;
            linearView.FocusLost += LinearViewOnFocusChanged;
            linearView.LinearViewEvent += LinearViewOnLinearViewEvent;
            updateTimer = new Timer(300);
            updateTimer.Tick += UpdateTimerOnTick;
        }

        /// <summary>
        /// The timer is stopped before its handler is removed, so no pending tick runs on a
        /// half-torn-down tracker. Clearing the set raises no false events for tiles that were
        /// visible.
        /// </summary>
        public void Dispose()
        {
            updateTimer.Stop();
            updateTimer.Tick -= UpdateTimerOnTick;
            updateTimer.Dispose();
            visibleTiles.Clear();
            linearView.FocusGained -= LinearViewOnFocusChanged;
            linearView.FocusLost -= LinearViewOnFocusChanged;
            linearView.LinearViewEvent -= LinearViewOnLinearViewEvent;
        }

        public void NotifyDataChanged()
        {
            CheckVisibilityChangeDelayed();
        }

        /// <summary>
        /// Returning false stops the NUI timer after this tick, making it one-shot; the next
        /// trigger starts it again.
        /// </summary>
        private bool UpdateTimerOnTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            CheckVisibilityChange();
            return false;
        }

        private void LinearViewOnLinearViewEvent(object sender, LinearView.ListEventArgs listEventArgs)
        {
            switch (listEventArgs.EventType)
            {
                // All other list event types are ignored.
                case LinearView.ListEventType.Scrolled:
                case LinearView.ListEventType.ScrollFinished:
                    CheckVisibilityChangeDelayed();
                    break;
            }
        }

        private void LinearViewOnFocusChanged(object sender, EventArgs eventArgs)
        {
            CheckVisibilityChangeDelayed();
        }

        public void SetListVisibility(bool newVisible)
        {
            var oldVisible = listVisible;
            listVisible = newVisible;
            if (oldVisible != newVisible)
            {
                CheckVisibilityChangeDelayed();
            }
        }

        private void CheckVisibilityChangeDelayed()
        {
            // A running timer is not restarted, so the check fires 300 ms after the first trigger
            // of a burst, not the last.
            if (!updateTimer.IsRunning())
            {
                updateTimer.Start();
            }
        }

        private void CheckVisibilityChange()
        {
            // The previous set is kept both for the comparison and as a fallback if the rebuild
            // fails.
            var oldVisibleTiles = visibleTiles;
            using (new CheckTime("CheckVisibilityChange " + linearView.Name))
            {
                visibleTiles = listVisible ? GetVisibleTiles() : new HashSet<Tile>();
            }

            // Null comes only from GetVisibleTiles when the bridge is missing. The old set is
            // restored and no events are raised.
            if (visibleTiles == null)
            {
                FSLogger.Exception(new Exception("visibleTiles is null"));
                visibleTiles = oldVisibleTiles;
                return;
            }

            using (new CheckTime("CheckVisibilityChange notify"))
            {
                // Appearances are reported before disappearances. For example, old {A, B} and new
                // {B, C} give C true, then A false, and nothing for B.
                foreach (Tile tile in visibleTiles.Except(oldVisibleTiles))
                {
                    ItemVisibilityChanged?.Invoke(tile, true);
                }

                foreach (Tile tile in oldVisibleTiles.Except(visibleTiles))
                {
                    ItemVisibilityChanged?.Invoke(tile, false);
                }
            }
        }

        /// <summary>
        /// Scans from index 0 and stops at the first item the view reports on screen; -1 when the
        /// group is empty or nothing is on screen.
        /// </summary>
        private int FirstVisibleItemIndex(LinearView list, int groupIndex)
        {
            int itemCount = list.GetItemCount(groupIndex);

            for (int index = 0; index < itemCount; ++index)
            {
                if (list.IsOnScreen(groupIndex, index, false, 0))
                {
                    return index;
                }
            }
            return -1;
        }

        private int LastVisibleItemIndex(LinearView list, int groupIndex)
        {
            int itemCount = list.GetItemCount(groupIndex);

            // Scans from the end, so together with FirstVisibleItemIndex it bounds the visible
            // range of a group.
            for (int index = itemCount - 1; index >= 0; --index)
            {
                if (list.IsOnScreen(groupIndex, index, false, 0))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// For each group, every item from the first to the last on-screen index counts as visible,
        /// including items in between that were not checked one by one. Only items whose bridge
        /// data is a TileViewModel add tiles. The HashSet drops a tile that is reached more than
        /// once.
        /// </summary>
        private HashSet<Tile> GetVisibleTiles()
        {
            var bridge = linearView.GetBridge();
            if (bridge == null)
            {
                FSLogger.Exception(new Exception("linearView bridge is null"));
                return null;
            }

            int groupCount = linearView.GetGroupCount();

            FSLogger.Debug($"groupCount : {groupCount}");

            var result = new HashSet<Tile>();

            for (int groupIndex = 0; groupIndex < groupCount; ++groupIndex)
            {
                int first = FirstVisibleItemIndex(linearView, groupIndex);
                int last = LastVisibleItemIndex(linearView, groupIndex);

                FSLogger.Debug($"firstVisible : {first}");
                FSLogger.Debug($"lastVisible : {last}");

                // Both scans test the same items, so both return -1 together when nothing in the
                // group is on screen.
                if (first != -1 && last != -1)
                {
                    for (int i = first; i <= last; i++)
                    {
                        // GetData takes the item index first and the group index second.
                        if (bridge.GetData(i, groupIndex) is TileViewModel tileViewModel)
                        {
                            result.UnionWith(tileViewModel.GetTiles());
                        }
                    }
                }
            }

            return result;
        }
    }


    internal static class Ext
    {
        /// <summary>
        /// Returns the target, or null if it has already been collected.
        /// </summary>
        public static T Get<T>(this WeakReference<T> reference) where T : class
        {
            if (reference.TryGetTarget(out var t))
            {
                return t;
            }
            return null;
        }
    }
}
