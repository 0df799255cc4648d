/*
 * Keeps one page view model per parent tile, drawn from a fixed pool sized by the view
 * controller's page count. PreloadParentTile looks a tile up in an LRU dictionary and, on a miss,
 * takes a pooled page, evicting the least recently used one first if the pool is empty. It then
 * registers that page as a model observer and loads the tile into it. SetParentTile makes a tile
 * current through that path and caches its page's focusability, and model bulk-diff completion is
 * forwarded to listeners as a diff-finished event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Manages content-page and sub-page view models
    /// </summary>
    class AcceleratorViewModel : FSViewModelBase
    {
        Tile currentTile;
        AcceleratorPageViewModel currentPage;

        /// <summary>
        /// Cached focusability of currentPage, compared in SetPageFocusable so the event fires only
        /// on a change.
        /// </summary>
        bool curPageFocusable = true;
        readonly LruDictionary<Tile, AcceleratorPageViewModel> pageDic;
        readonly FSEdenModel edenModel;
        /// <summary>
        /// Pages not held by pageDic; pages are taken from the end and evicted pages are appended
        /// to the end, so the most recently freed one is reused first.
        /// </summary>
        readonly LinkedList<AcceleratorPageViewModel> unusedPages = new LinkedList<AcceleratorPageViewModel>();

        public AcceleratorViewModel(FSEdenModel model) : base(model)
        {
            edenModel = model;
            int pageCount = Singleton.Resolve<ViewController>().GetPageCount();
            // Sized to the same page count as the pool filled below.
            pageDic = new LruDictionary<Tile, AcceleratorPageViewModel>(pageCount);
            for (int i = 0; i < pageCount; ++i)
            {
                AcceleratorPageViewModel page = new AcceleratorPageViewModel(model, this);
                unusedPages.AddFirst(page);
            }
            // On eviction a page is cleared, returned to the pool and detached from the model,
            // undoing what PreloadParentTile set up for it.
            pageDic.DestroyValue += delegate (Tile pageTile, AcceleratorPageViewModel pageViewModel)
            {
                pageViewModel.Clear();
                unusedPages.AddLast(pageViewModel);
                edenModel.RemoveObserver(pageViewModel);
            };
        }

        public AcceleratorPageViewModel FindPageViewModel(Tile parentTile)
        {
            return pageDic.Get(parentTile);
        }

        public AcceleratorPageViewModel PreloadParentTile(Tile parentTile, bool full)
        {
            FSLogger.Debug("Preloading " + parentTile?.ID);
            AcceleratorPageViewModel pageViewodel = pageDic.Get(parentTile);
            // On a miss, e.g. with a page count of 3 and three tiles already loaded, the least
            // recently used tile is evicted and its page is reused for parentTile.
            if (pageViewodel == null)
            {
                FSLogger.Debug("Preloading " + parentTile?.ID + " reinitializing");
                // The number of page view models is limited by the page count,
                // we need to reuse the oldest page view model if no unused page is left.
                if (unusedPages.Count == 0)
                {
                    //The pageDic will call DestroyValue to remove page when exceeding the page count
                    pageDic.RemoveOldest();
                }
                //Reuse destroyed page

                pageViewodel = unusedPages.Last();
                // The taken page leaves the pool and is stored under parentTile, so
                // FindPageViewModel and later preloads of the same tile return it without
                // reloading.
                unusedPages.RemoveLast();
                pageDic.Set(parentTile, pageViewodel);
                edenModel.AddObserver(pageViewodel);
                pageViewodel.PrepareLoading(full);
                pageViewodel.SetRoot(parentTile);
            }

            FSLogger.Debug("Preloading " + parentTile?.ID + " done");
            return pageViewodel;
        }

        public void SetParentTile(Tile parentTile)
        {
            if (parentTile == null)
            {
                FSLogger.Error("parent tile is null");
                return;
            }
            FSLogger.Debug("SetParentTile " + parentTile.ID);
            if (currentTile != null)
            {
                AcceleratorPageViewModel lastPageViewModel = pageDic.Get(currentTile);
            }
            currentTile = parentTile;
            // A full load is requested on cold boot or for the tile whose ID is "s/source";
            // otherwise PreloadParentTile gets false.
            bool full = Singleton.Resolve<ViewController>().IsColdBoot() || currentTile.ID.Equals("s/source");
            currentPage = PreloadParentTile(parentTile, full);
            FSLogger.Debug("SetParentTile " + parentTile.ID + " done");
            curPageFocusable = currentPage.IsPageFocusable();
        }

        public Tile GetCurrentTile()
        {
            return currentTile;
        }


        public void SetPageFocusable(AcceleratorPageViewModel page, bool focusable)
        {
            // Calls from pages that are not current are ignored; e.g. with curPageFocusable true,
            // passing false notifies listeners once, and passing false again does nothing.
            if (page != currentPage)
                return;

            if (focusable != curPageFocusable)
            {
                curPageFocusable = focusable;
                Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelFocusableChange, focusable));
            }
        }

        public override void OnNotify(FSModelEventArgs args)
        {
            base.OnNotify(args);
            FSLogger.Debug("AccleratorViewModel Get Notified: " + args.ToString());

            // Only ModelDiffBulkDone is turned into a view-model event; other types stop after the
            // base handling.
            switch (args.Type)
            {
                case FSEventArgs.FSEventType.ModelDiffBulkDone:
                    Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ViewModelDiffFinished));
                    break;
                default:
                    break;
            }
        }
    }
}
