using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Keeps a fixed pool of ContentLayerViewModels and lends one to each parent tile, so switching
    /// tiles reuses objects instead of allocating new ones.
    /// </summary>
    internal class ContentViewModel : ListViewModel
    {
        /// <summary>
        /// The cache storage for ContentLayerViewModels.
        ///
        /// Clearing them will invalidate the ContentViewModel.
        /// </summary>
        private readonly Dictionary<Tile, ContentLayerViewModel> layerDic;
        /// <summary>
        /// Free pool. Layers are taken from the end and returned to the end, so the most recently
        /// cleared layer is the first one reused.
        /// </summary>
        private readonly LinkedList<ContentLayerViewModel> unusedLayers = new LinkedList<ContentLayerViewModel>();

        private readonly FSEdenModel edenModel;

        /// <summary>
        /// The last tile used to determine the current layer to show
        /// </summary>
        private Tile currentTile;

        /// <summary>
        /// The current layer shown (rooted at currentTile)
        /// </summary>
        private ContentLayerViewModel currentLayer;

        /// <summary>
        /// Root node visible information from ContentViewModel (synchronized by Observer pattern)
        /// 
        /// Default value = false mean root visible not yet visible.
        /// </summary>
        private bool rootVisible = false;
        internal bool GetContentRootVisible()
        {
            return this.rootVisible;
        }

        /// <summary>
        /// Prepare a ContentLayerViewModel to use in animation.
        /// </summary>
        /// <param name="parentTile">parent tile</param>
        /// <param name="full">pre-load all of sub-tree</param>
        /// <returns>the ContentLayerViewModel prepared</returns>
        public ContentLayerViewModel PreloadParentTile(Tile parentTile, bool full)
        {
            FSLogger.Debug("Preloading " + parentTile?.ID);

            var layerViewModel = layerDic.GetOrDefault(parentTile);

            if (layerViewModel == null)
            {
                FSLogger.Debug($"Preloading {parentTile?.ID} reinitializing");
                try
                {
                    // Last() throws InvalidOperationException once the pool is empty. The
                    // exception is logged and null is returned, and nothing is added to layerDic.
                    layerViewModel = unusedLayers.Last();
                    unusedLayers.RemoveLast();
                    // Add throws ArgumentNullException when parentTile is null, and that exception
                    // is not caught here.
                    layerDic.Add(parentTile, layerViewModel);
                    // The layer is only registered as an observer while it is in use.
                    // ClearContentLayerViewModel unregisters it again.
                    edenModel.AddObserver(layerViewModel);

                    // Called before SetRoot so the loading mode is set when the root is assigned.
                    layerViewModel.PrepareLoading(full);

                    layerViewModel.SetRoot(parentTile);
                }
                catch (InvalidOperationException e)
                {
                    FSLogger.Exception(e);
                }
            }
            FSLogger.Debug($"Preloading {parentTile?.ID} done");
            return layerViewModel;
        }

        public ContentViewModel(FSEdenModel model) : base(model)
        {
            edenModel = model;
            // Two layers for each visible content layer. For example, a count of 3 gives a pool of
            // 6, which leaves room for the current layer and the incoming one during an animation.
            int cacheSize = Singleton.Resolve<ViewController>().GetContentLayerCount() * 2;
            layerDic = new Dictionary<Tile, ContentLayerViewModel>(cacheSize);
            for (int i = 0; i < cacheSize; i++)
            {
                var layerViewModel = new ContentLayerViewModel(model, this);
                unusedLayers.AddFirst(layerViewModel);
            }
        }

        /// <summary>
        /// Remove a tile from layerDic and make them reusable.
        /// </summary>
        /// <param name="parentTile">tile to remove</param>
        internal void ClearContentLayerViewModel(Tile parentTile)
        {
            if (parentTile == null)
            {
                return;
            }
            // If the tile has no cached layer, clearLayer is null and Clear() throws.
            ContentLayerViewModel clearLayer = GetContentLayerViewModel(parentTile);
            clearLayer.Clear();
            // Returns the layer to the pool and detaches it from model notifications before the
            // tile mapping is dropped.
            unusedLayers.AddLast(clearLayer);
            edenModel.RemoveObserver(clearLayer);
            layerDic.Remove(parentTile);
        }

        public void SetParentTile(Tile parentTile)
        {
            if (parentTile == null)
            {
                FSLogger.Error("parent tile is null");
                return;
            }

            FSLogger.Debug("SetParentTile " + parentTile.ID);

            currentTile = parentTile;
            // Reuses the cached layer when the tile was loaded before. Otherwise a pooled layer is
            // loaded without the full sub-tree. The result may be null if the pool is exhausted.
            currentLayer = PreloadParentTile(parentTile, false);
            FSLogger.Debug("SetParentTile " + parentTile.ID + " done");
        }

        public Tile GetCurrentTile()
        {
            return currentTile;
        }

        public ContentLayerViewModel GetContentLayerViewModel(Tile parentTile)
        {
            return layerDic.GetOrDefault(parentTile);
        }

        /// <summary>
        /// Synchronized root node visible information from ContentViewModel (when ContentviewModel become visible true to false and vice versa).
        ///
        /// Additionally sending Notify to parent class (ListViewModel) to update on screen.
        /// </summary>
        /// <param name="args">information for Flux model.</param>
        public override void OnNotify(FSModelEventArgs args)
        {
            FSLogger.Debug(LogTag + ".OnNotify " + args.ToString());
            // Base handling runs first, so the list is updated before the root visibility check.
            base.OnNotify(args);
            switch (args.Type)
            {
            case FSEventArgs.FSEventType.ModelDataChanged:
            {
                // Reacts only to changes whose parent is this exact root instance.
                if (global::System.Object.ReferenceEquals(this.root, args.Parent))
                {
                    // Root node visible information changed.
                    if (this.rootVisible != (this.root?.Visible ?? false))
                    {
                        this.rootVisible = this.root?.Visible ?? false;
                        // Notify new rootVisible value change to parent class of ContentViewModel (ListViewModel).
                        Notify(new FSViewModelEventArgs(FSEventArgs.FSEventType.ModelDataChanged));
                    }
                }
            }
            break;
            default:
                break;
            }
        }
    }
}
