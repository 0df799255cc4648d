using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// Page model holding the tiles under one launcher tile. Tiles can be loaded a few at a time or
    /// all at once.
    /// </summary>
    class AcceleratorPageViewModel : ListViewModel
    {
        private static int lastSerial = 0;

        /// <summary>
        /// Each instance takes the next number from a shared static counter. The LogTag uses it so
        /// log lines can tell pages apart.
        /// </summary>
        internal readonly int Serial = lastSerial++;
        private static readonly int PREPARING_MAX_ITEMS = 15;
        private AcceleratorViewModel parentModel;
        private int maxItems = 1;

        public AcceleratorPageViewModel(FSEdenModel model, AcceleratorViewModel acceleratorViewModel) : base(model)
        {
            LogTag = String.Format("AcceleratorPageViewModel[{0}]", Serial);
            FSLogger.Debug(this.LogTag + ".ctor");
            this.parentModel = acceleratorViewModel;
        }

        public void PrepareLoading(bool full)
        {
            if (full)
            {
                // -1 means no limit. HasUnloadItems reports false while maxItems is -1.
                this.maxItems = -1;
            }
            else
            {
                this.maxItems = 1;
            }
        }

        public bool HasUnloadItems { get => this.maxItems != -1; }

        /// <summary>
        /// Every show raises the limit by one. Starting from 1, the fourteenth call reaches 15, and
        /// maxItems is then set to -1 so loading becomes unlimited. Returns true once nothing
        /// remains unloaded.
        /// </summary>
        public bool AcceleratorShown()
        {
            // Once maxItems is -1, it is left as is, so a page that was fully loaded stays
            // unlimited on later shows.
            if (this.maxItems != -1)
            {
                this.maxItems++;
            }
            if (this.maxItems >= PREPARING_MAX_ITEMS)
            {
                this.maxItems = -1;
            }

            UpdateAndNotifyViewChange();
            return this.maxItems == -1;
        }

        public void AcceleratorHidden()
        {
        }

        protected override (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
        {
            return base.GenerateGroupsAndItems();
        }

        /// <summary>
        /// Returns the first tile, in group then item order, that is flagged DefaultFocus. Returns
        /// null if no tile has the flag.
        /// </summary>
        public Position GetDefaultFocusPosition()
        {
            FSLogger.Debug("Finding checked default focus item");
            for (var i = 0; i < items.Count; i++)
            {
                for (var j = 0; j < items[i].Count; j++)
                {
                    var item = items[i][j];
                    if (item?.CurrentElement?.DefaultFocus == true)
                    {
                        FSLogger.Debug($"Found default focus item at group={i} item={j}");
                        return new Position(i, j);
                    }
                }
            }
            FSLogger.Debug("Not found!");
            return null;
        }

        /// <summary>
        /// Returns the first tile, in group then item order, that must take the focus (the current
        /// source). Returns null if no tile is.
        /// </summary>
        public Position GetForcedFocusPosition()
        {
            for (var i = 0; i < items.Count; i++)
            {
                for (var j = 0; j < items[i].Count; j++)
                {
                    if (items[i][j]?.CurrentElement?.IsForcedFocus == true)
                    {
                        return new Position(i, j);
                    }
                }
            }
            return null;
        }

        /// <summary>Whether the page takes the focus: its launcher tile's element says so (by default it does).</summary>
        internal bool IsPageFocusable()
        {
            return root?.CurrentElement?.PageFocusable ?? true;
        }

        /// <summary>
        /// Returns null when the neighbour would fall outside the group. The groupIndex argument
        /// itself is not range-checked.
        /// </summary>
        internal Tile GetNextTile(int groupIndex, int itemIndex, string direction)
        {
            // when direction is left, the prior item is the next one
            if (direction == "Left")
            {
                itemIndex = itemIndex - 1;
            }
            else
            {
                itemIndex = itemIndex + 1;
            }

            if (0 <= itemIndex && itemIndex < items[groupIndex].Count)
            {
                return items[groupIndex][itemIndex].Tile;
            }
            else
            {
                return null;
            }
        }
    }
}
