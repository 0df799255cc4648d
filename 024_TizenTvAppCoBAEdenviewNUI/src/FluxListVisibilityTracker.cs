/*
 * Tracks which tiles of one or two ListH lists are on screen and reports changes through two
 * events. Focus changes, group or item scroll events, NotifyDataChanged and list visibility
 * changes all start a 300 ms one-shot timer, so a burst of triggers becomes one
 * CheckVisibilityChange. That check rebuilds a snapshot of tiles from each list's first and last
 * visible and completely visible items. It compares the snapshot by tile reference with the
 * previous one and raises events for tiles that appeared, disappeared or switched between partly
 * and entirely visible. While the list visibility flag is false the snapshot is empty, so every
 * tile reported earlier is reported gone. Dispose stops the timer and detaches the handlers the
 * constructor attached.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Timer = Tizen.NUI.Timer;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// The Tile list visibility tracker. 
    /// Tile list has multiple hierarchy but tracker has only one dimansion. It just used for MCM, renewal Panelvideo
    /// ex. the case 2 lists - fix to one tile. It need improvement for many tiles and many lists or more hierarchy
    /// </summary>
    internal class FluxListVisibilityTracker : IDisposable
    {
        /// <summary>
        /// One snapshot entry per tile; IsEntirely is false for tiles of an edge item that is only
        /// partly on screen.
        /// </summary>
        class EntirelyVisibleTiles
        {
            public Tile VisibleTiles { get; set; } = null;
            /// <summary>
            /// The -1 defaults are always overwritten in AddTiles before an entry is stored.
            /// </summary>
            public int Groupindex { get; set; } = -1;
            public int Itemindex { get; set; } = -1;
            public bool IsEntirely { get; set; } = true;
        }

        private readonly Timer updateTimer;
        private readonly ListH list1;
        private readonly ListH list2;
        /// <summary>
        /// Starts false, so no tile is reported until SetListVisibility(true) or
        /// SetListVisibilityWithoutTimer(true) is called.
        /// </summary>
        private bool listVisible;
        /// <summary>
        /// The last reported snapshot; each check replaces it with a new list rather than editing
        /// it.
        /// </summary>
        private List<EntirelyVisibleTiles> visibleTiles = new List<EntirelyVisibleTiles>();
        /// <summary>
        /// When false, list2 is null and none of its handlers are attached or detached.
        /// </summary>
        private bool existList2 = false;

        public FluxListVisibilityTracker(ListH list1, ListH list2 = null)
        {
            this.list1 = list1;
            if (list2 != null)
            {
                this.list2 = list2;
                existList2 = true;
            }

            list1.FocusGained += OnList1FocusChanged;
            list1.FocusLost += OnList1FocusChanged;
            list1.ListEvent += OnList1Event;
            if (existList2)
            {
                list2.FocusGained += OnList2FocusChanged;
                list2.FocusLost += OnList2FocusChanged;
                list2.ListEvent += OnList2Event;
            }

            updateTimer = new Timer(300);
            updateTimer.Tick += UpdateTimerOnTick;
        }

        public event Action<Tile, bool> ItemVisibilityChanged;//tile visible, isVisible
        public event Action<int, int, bool> ItemEntirelyVisibilityChanged;//groupIndex, itemIndex, isVisibleEntirely

        public void Dispose()
        {
            updateTimer.Stop();
            updateTimer.Tick -= UpdateTimerOnTick;
            updateTimer.Dispose();
            // Clearing the snapshot here raises no disappear events for the tiles it held.
            visibleTiles.Clear();
            list1.FocusGained -= OnList1FocusChanged;
            list1.FocusLost -= OnList1FocusChanged;
            list1.ListEvent -= OnList1Event;
            if (existList2)
            {
                list2.FocusGained -= OnList2FocusChanged;
                list2.FocusLost -= OnList2FocusChanged;
                list2.ListEvent -= OnList2Event;
            }
        }

        /// <summary>
        /// This function called by ResetData()
        /// </summary>
        public void NotifyDataChanged()
        {
            CheckVisibilityChangeDelayed();
        }

        private bool UpdateTimerOnTick(object source, Timer.TickEventArgs tickEventArgs)
        {
            CheckVisibilityChange();
            // Returning false stops the timer after one tick, so each Start yields exactly one
            // check.
            return false;
        }

        private void OnList1Event(object sender, ListBase.ListEventArgs listEventArgs)
        {
            switch (listEventArgs.EventType)
            {
                // Other list event types do not affect visibility and are ignored.
                case ListBase.ListEventType.GroupScrolled:
                case ListBase.ListEventType.ItemScrolled:
                    CheckVisibilityChangeDelayed();
                    break;
            }
        }

        private void OnList1FocusChanged(object sender, EventArgs eventArgs)
        {
            CheckVisibilityChangeDelayed();
        }

        private void OnList2Event(object sender, ListBase.ListEventArgs listEventArgs)
        {
            switch (listEventArgs.EventType)
            {
                case ListBase.ListEventType.GroupScrolled:
                case ListBase.ListEventType.ItemScrolled:
                    CheckVisibilityChangeDelayed();
                    break;
            }
        }

        private void OnList2FocusChanged(object sender, EventArgs eventArgs)
        {
            CheckVisibilityChangeDelayed();
        }

        public void SetListVisibility(bool newVisible)
        {
            var previousVisible = listVisible;
            listVisible = newVisible;
            // Only a real change schedules a check; setting the same value again does nothing.
            if (previousVisible != newVisible)
            {
                CheckVisibilityChangeDelayed();
            }
        }

        /// <summary>Sets the list's visibility and reports the change at once.</summary>
        public void SetListVisibilityWithoutTimer(bool newVisible)
        {
            listVisible = newVisible;
            // Stopping a pending timer keeps a delayed check from running again right after this
            // immediate one.
            updateTimer.Stop();
            CheckVisibilityChange();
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
            // The old snapshot is kept for the diff below.
            var previous = visibleTiles;
            using (new CheckTime($"CheckVisibilityChange {list1?.Name}, {list2?.Name}"))
                visibleTiles = listVisible? GetVisibleTiles() : new List<EntirelyVisibleTiles>();

            //find appeared and changed visibility entirely tile
            bool IsContinue;
            // Example: previous {A entire, B partial}, new {B entire, C partial}. B raises
            // entirely-visible true, C raises visible true only, and then A raises
            // entirely-visible false followed by visible false.
            foreach (var vTiles in visibleTiles)
            {
                IsContinue = false;
                foreach (var pTiles in previous)
                {
                    // Tiles are matched by reference equality, so a rebuilt Tile object for the
                    // same item counts as a new tile.
                    if (vTiles.VisibleTiles == pTiles.VisibleTiles)
                    {
                        IsContinue = true;
                        if (vTiles.IsEntirely != pTiles.IsEntirely)
                        {
                            ItemEntirelyVisibilityChanged?.Invoke(vTiles.Groupindex, vTiles.Itemindex, vTiles.IsEntirely);
                        }
                        break;
                    }
                }
                // A newly appearing tile raises ItemVisibilityChanged, then entirely-visible true
                // if it is entirely visible.
                if (!IsContinue)
                {
                    ItemVisibilityChanged?.Invoke(vTiles.VisibleTiles, true);
                    if (vTiles.IsEntirely)
                    {
                        ItemEntirelyVisibilityChanged?.Invoke(vTiles.Groupindex, vTiles.Itemindex, true);
                    }
                }
            }
            //find disappeared tile
            foreach (var pTiles in previous)
            {
                IsContinue = false;
                foreach (var vTiles in visibleTiles)
                {
                    if (vTiles.VisibleTiles == pTiles.VisibleTiles)
                    {
                        IsContinue = true;
                        break;
                    }
                }
                if (!IsContinue)
                {
                    // A disappearing tile always gets entirely-visible false before visible false,
                    // even if it was only partly visible; this is the reverse of the order used on
                    // appearance.
                    ItemEntirelyVisibilityChanged?.Invoke(pTiles.Groupindex, pTiles.Itemindex, false);
                    ItemVisibilityChanged?.Invoke(pTiles.VisibleTiles, false);
                }
            }
        }

        private void AddTiles(List<EntirelyVisibleTiles> visibleList, ListH list, int groupIndex, int itemIndex, bool isEntirely)
        {
            FluxTileViewBridge bridge = list.GetBridge() as FluxTileViewBridge;
            var model = bridge.GetDataItem(groupIndex, itemIndex);
            List<Tile> tiles = null;
            // A composite item contributes its tiles only when its loaded view has a focused
            // sub-item; an unloaded view or no sub-focus adds nothing. A plain TileViewModel adds
            // all its tiles, and any other model adds none.
            if (model is CompositeTileViewModel cModel)
            {
                var cView = list.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
                if (cView?.IsSubItemFocused ?? false)
                {
                    tiles = cModel.GetTiles();
                }
            }
            else if (model is TileViewModel tModel)
            {
                tiles = tModel.GetTiles();
            }
            if (tiles != null)
            {
                foreach (var tile in tiles)
                {
                    var tilepInfo = new EntirelyVisibleTiles()
                    {
                        VisibleTiles = tile,
                        Groupindex = groupIndex,
                        Itemindex = itemIndex,
                        IsEntirely = isEntirely
                    };
                    visibleList.Add(tilepInfo);
                }
            }
        }

        private void GenerateVisibleTileList(List<EntirelyVisibleTiles> visibleList, ListH list)
        {
            FluxTileViewBridge bridge = list.GetBridge() as FluxTileViewBridge;
            list.GetFirstVisibleItem(out int firstGroup, out int firstItem, out Component firstItemComponet);
            list.GetLastVisibleItem(out int lastGroup, out int lastItem, out Component lastItemComponet);
            list.GetFirstCompleteVisibleItem(out int firstCompleteGroup, out int firstCompleteItem, out Component firstCompleteItemComponet);
            list.GetLastCompleteVisibleItem(out int lastCompleteGroup, out int lastCompleteItem, out Component lastCompleteItemComponet);
            // Any -1 index, for example when nothing is laid out, is logged, and this list
            // contributes no tiles to the snapshot.
            if (firstGroup == -1 || firstItem == -1 || lastGroup == -1 || lastItem == -1 ||
                firstCompleteGroup == -1 || firstCompleteItem == -1 || lastCompleteGroup == -1 || lastCompleteItem == -1)
            {
                FSLogger.Error($"fG:{firstGroup},fI:{firstItem},lG:{lastGroup}," +
                    $"lI:{lastItem},fCG:{firstCompleteGroup},fCI:{firstCompleteItem},lCG:{lastCompleteGroup},lCI:{lastCompleteItem}");
                return;
            }

            // An edge item that is visible but not complete is added with IsEntirely false; when
            // it is also complete, the loop below covers it.
            if(firstGroup!=firstCompleteGroup || firstItem!=firstCompleteItem)
            {
                // first visible tiles is not entirely visible. cannot use firstItemComponet
                AddTiles(visibleList, list, firstGroup, firstItem, false);
            }
            if(lastGroup!=lastCompleteGroup || lastItem != lastCompleteItem)
            {
                // last visible tiles is not entirely visible. cannot use lastItemComponet
                AddTiles(visibleList, list, lastGroup, lastItem, false);
            }
            // Walks from the first to the last complete item across groups, with middle groups
            // taking their full item range from the bridge. Example: first complete (0,3), last
            // complete (2,1), and group 1 holding 5 items gives (0,3..end), (1,0..4) and (2,0..1).
            for (int groupIndex = firstCompleteGroup; groupIndex <= lastCompleteGroup; groupIndex++)
            {
                int startItemIndex = (groupIndex == firstCompleteGroup) ? firstCompleteItem : 0;
                int endItemIndex = (groupIndex == lastCompleteGroup) ? lastCompleteItem : bridge.GetItemCount(groupIndex) - 1;
                for (int itemIndex = startItemIndex; itemIndex <= endItemIndex; itemIndex++)
                {
                    AddTiles(visibleList, list, groupIndex, itemIndex, true);
                }
            }
        }

        private List<EntirelyVisibleTiles> GetVisibleTiles()
        {
            List<EntirelyVisibleTiles> tiles = new List<EntirelyVisibleTiles>();

            // Tiles of list1 come first, then those of list2, all in one snapshot.
            GenerateVisibleTileList(tiles, list1);
            if (existList2)
            {
                GenerateVisibleTileList(tiles, list2);
            }
            return tiles;
        }
    }
}
