/*
 * Caps how many tiles a content row exposes while it preloads, raising the cap step by step until
 * it is lifted. maxItems holds the cap, where -1 means no cap. PrepareLoading, ContentShown,
 * InitContentShown and ContentHidden change it, and all but PrepareLoading then call
 * UpdateAndNotifyViewChange. GenerateGroupsAndItems trims the base class's groups to the cap,
 * filling earlier groups first.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentLayerViewModel : ListViewModel
    {
        /// <summary>The focus position the row reopens at (none saved: the view keeps its own).</summary>
        internal Position LastPosition { get; set; }

        
        /// <summary>
        /// Each instance takes the next value of the static counter, so rows get distinct numbers
        /// for their log tags.
        /// </summary>
        internal readonly int Serial = lastSerial++;

        private static int lastSerial = 0;

        private ContentViewModel parentModel;
        /// <summary>
        /// Either -1 for no limit, or the number of tiles kept across all groups together.
        /// </summary>
        private int maxItems = 1; 
        private static readonly int PREPARING_MAX_ITEMS = 100;

        public ContentLayerViewModel(FSEdenModel model, ContentViewModel contentVM) : base(model)
        {
            LogTag = string.Format("ContentLayerViewModel[{0}]", Serial);
            FSLogger.Debug(LogTag + ".ctor", ".ctor");

            this.parentModel = contentVM;
        }

        protected override void OnDataChanged()
        {
            base.OnDataChanged();
        }

        public bool IsPageFocusable()
        {
            // Returns true at the first tile whose current element is page focusable; tiles with
            // no element count as not focusable.
            foreach (List<TileViewModel> group in items)
            {
                foreach (TileViewModel t in group)
                {
                    if (t.CurrentElement?.PageFocusable ?? false)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public void PrepareLoading(bool full)
        {
            if (full == true)
                maxItems = -1;
            else
            {
                maxItems = 1;
            }
        }

        public bool HasUnloadItems
        {
            get
            {
                return !(maxItems == -1);
            }
        }

        public bool ContentShown()
        {
            //  prepare more items if this is called after some processing time
            // Once maxItems is -1 it is left as is, so a fully loaded layer stays unlimited.
            if (maxItems != -1)
                maxItems++;
            // At 100 the cap is lifted and the method returns true. For example, after
            // ContentHidden sets 100, the next call gives 101 and then -1.
            if (maxItems >= PREPARING_MAX_ITEMS)
                maxItems = -1;
            FSLogger.Debug($"{LogTag}.{maxItems}th...", nameof(ContentShown));
            UpdateAndNotifyViewChange();
            return (maxItems == -1) ? true : false;
        }

        public bool InitContentShown()
        {
            // Unlike ContentShown, this increments without checking for -1. It reports true once
            // the cap reaches 5, for example after four calls starting from 1.
            maxItems++;
            FSLogger.Debug($"init {LogTag}.{maxItems}th...", nameof(InitContentShown));
            UpdateAndNotifyViewChange();
            return (maxItems >= 5) ? true : false;
        }

        public void ContentHidden()
        {
            maxItems = PREPARING_MAX_ITEMS;
            UpdateAndNotifyViewChange();
        }

        protected override (List<TileViewModel>, List<List<TileViewModel>>) GenerateGroupsAndItems()
        {
            var (groups, items) = base.GenerateGroupsAndItems();

            if (maxItems == -1)
                return (groups, items);

            //  Remove items not in the preloading rang.
            FSLogger.Debug(LogTag + " Before = " + TileUtils.Describe(items));
            int totalItems = 0;
            // Holds the budget still unspent. With cap 3 and groups of 2 and 4 tiles, the first
            // group keeps 2 and leaves 1, and the second group drops 3 and keeps 1.
            int itemToRemove = maxItems;
            foreach (var group in items)
            {
                int itemsToRemove = Math.Max(0, group.Count - itemToRemove);
                itemToRemove -= (group.Count - itemsToRemove);
                // Adds the size before trimming, so totalItems counts every tile the base
                // produced.
                totalItems += group.Count;
                if (itemsToRemove > 0)
                {
                    group.RemoveRange(group.Count - itemsToRemove, itemsToRemove);
                }
            }

            //  Do not prepare more.
            if (totalItems <= maxItems)
            {
                // Nothing was cut, so the cap is set to 100 and the next ContentShown lifts it.
                FSLogger.Debug($"{LogTag} finish preloading. totalItems({totalItems}), maxItems({maxItems})");
                maxItems = PREPARING_MAX_ITEMS;
            }

            //  avoid empty group
            for (int i = items.Count - 1; i >= 0; --i)
            {
                // A group emptied by trimming gets a header with no element and a single empty
                // tile.
                if (items[i].Count == 0)
                {
                    groups[i] = new TileViewModel(null);
                    items[i].Add(new EmptyTileViewModel());
                }
            }
            FSLogger.Debug(LogTag + " After = " + TileUtils.Describe(items));

            return (groups, items);
        }
    }
}
