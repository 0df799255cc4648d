/*
 * Maps each launcher parent tile to a page view model from a fixed pool sized by the
 * ViewController's page count, and tracks the current parent tile for AcceleratorView. Assigned
 * pages live in an LRU dictionary; when the pool runs out, the oldest entry is evicted, cleared,
 * detached from the model and returned to the pool. Model diff notifications are passed on as view
 * model events.
 */
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class AcceleratorViewModel : FSViewModelBase
    {
        private Tile currentTile;
        private AcceleratorPageViewModel currentPage;
        private readonly LruDictionary<Tile, AcceleratorPageViewModel> pageDic;
        private readonly FSEdenModel edenModel;
        /// <summary>
        /// Pages not assigned to any tile; with pageDic it accounts for the maxPages page view
        /// models created in the constructor.
        /// </summary>
        private readonly LinkedList<AcceleratorPageViewModel> unusedPages = new LinkedList<AcceleratorPageViewModel>();

        public AcceleratorViewModel(FSEdenModel model) : base(model)
        {
            edenModel = model;
            var maxPages = Singleton.Resolve<ViewController>().GetPageCount();
            pageDic = new LruDictionary<Tile, AcceleratorPageViewModel>(maxPages);

            for (var i = 0; i < maxPages; i++)
            {
                var pageViewModel = new AcceleratorPageViewModel(model, this);
                unusedPages.AddFirst(pageViewModel);
            }
            // Runs when the LRU dictionary drops a page: the page is cleared, stops observing the
            // model and goes to the end of the pool, the end PreloadParentTile takes from.
            pageDic.DestroyValue += (pageTile, pageViewModel) =>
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
            // A tile that already has a page keeps it, and its loading mode is not reset.
            var pageViewModel = pageDic.Get(parentTile);
            if (pageViewModel == null)
            {
                FSLogger.Debug("Preloading " + parentTile?.ID + " reinitializing");
                // no unused page left, so the oldest one is released
                if (unusedPages.Count == 0)
                    pageDic.RemoveOldest();
                // The last pooled page is taken, which after an eviction is the page DestroyValue
                // just returned.
                pageViewModel = unusedPages.Last();
                unusedPages.RemoveLast();
                pageDic.Set(parentTile, pageViewModel);
                    edenModel.AddObserver(pageViewModel);
                // With full set the page loads all items; otherwise it starts at one and grows on
                // each AcceleratorShown until its limit.
                pageViewModel.PrepareLoading(full);
                pageViewModel.SetRoot(parentTile);
            }
            FSLogger.Debug("Preloading " + parentTile?.ID + " done");
            return pageViewModel;
        }

        public void SetParentTile(Tile parentTile)
        {
            // A null tile is ignored and the previous parent tile stays current.
            if (parentTile == null)
            {
                FSLogger.Error("parent tile is null");
                return;
            }
            FSLogger.Debug("SetParentTile " + parentTile.ID);
            if (currentTile != null)
            {
                var lastPageViewModel = pageDic.Get(currentTile);
            }
            currentTile = parentTile;
            // Source and setting tiles, and every tile during a cold boot, load fully.
            bool full = currentTile.ID.Equals("s/source") || currentTile.ID.Equals("s/setting") || Singleton.Resolve<ViewController>().IsColdBoot();
            currentPage = PreloadParentTile(parentTile, full);
            FSLogger.Debug("SetParentTile " + parentTile.ID + " done");
        }

        public Tile GetCurrentTile()
        {
            return currentTile;
        }

        public override void OnNotify(FSModelEventArgs args)
        {
            base.OnNotify(args);
            FSLogger.Debug("AccleratorViewModel Get Notified: " + args.ToString());
            switch (args.Type)
            {
                case FSModelEventArgs.FSEventType.ModelDiffFinished:
                    // AcceleratorView reacts to this event by reloading the current page.
                    Notify(new FSViewModelEventArgs(FSViewModelEventArgs.FSEventType.ViewModelDiffFinished));
                    break;
            }
        }
    }
}
