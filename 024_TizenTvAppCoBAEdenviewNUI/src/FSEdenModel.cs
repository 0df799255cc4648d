/*
 * Keeps the tile tree that the views draw, built from entities passed in through AddItem,
 * InsertItem, UpdateItem, RemoveItem and MoveItem. The order of children under each parent is kept
 * in childrenMap, and the entity behind each tile in tileEntityMap. FillTile copies an entity's
 * identity, handlers and current element onto a tile. Every change records the affected parent in
 * notifyChangedTiles, and ModelDataChanged is sent for those parents only while UI updates are
 * enabled. When GUIDef.ADDITEM_SKIP_ON is set, children of some layers are only partly filled at
 * first, and a timer started from UpdateItem fills them later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    partial class FSEdenModel : FSModelBase
    {
        /// <summary>
        /// Raised with a tile that was refilled or removed, so listeners can drop what they built
        /// from its earlier state.
        /// </summary>
        public event Action<Tile> TileInvalidated;
        private GetPathHandler PathHandler;
        /// <summary>
        /// The tile made from the s/terra.layer entity; it becomes ContentViewModel's root and is
        /// read for visibility.
        /// </summary>
        private Tile contentRoot = null;
        /// <summary>
        /// Created once in the constructor; AddItem fills this same tile in place for s/firstscreen
        /// instead of making a new one.
        /// </summary>
        private Tile root;
        /// <summary>
        /// A parent gets a list here only once a child is added, inserted or moved into it, so
        /// GetChildren returns null for tiles that never had one. GetParent searches this map
        /// linearly.
        /// </summary>
        private Dictionary<Tile, List<Tile>> childrenMap = new Dictionary<Tile, List<Tile>>();
        /// <summary>
        /// Removing a tile from this map is what marks it as gone for RemoveItem, AddMissingItem
        /// and OnTileImageExistError.
        /// </summary>
        private Dictionary<Tile, Entity> tileEntityMap = new Dictionary<Tile, Entity>();
        /// <summary>
        /// A set, so several changes to one parent before a flush send a single event.
        /// </summary>
        private readonly HashSet<Tile> notifyChangedTiles = new HashSet<Tile>();
        /// <summary>
        /// Tiles that only got PreFillTile in AddItem; AddMissingItem fills them fully, and
        /// UpdateItem takes out a tile it fills itself.
        /// </summary>
        private List<Tile> skipAddItem = new List<Tile>();
        ImageUpdateManager imageUpdateManager;
        /// <summary>
        /// Created lazily by UpdateItem and disposed by AddMissingItem after its tick, so the next
        /// update creates a new one.
        /// </summary>
        Timer updateTimer = null;
        /// <summary>
        /// While false, changed parents only build up in notifyChangedTiles.
        /// </summary>
        private bool uiUpdateEnabled = false;

        public FSEdenModel()
        {
            // The manager calls back with an entity whose images need a refresh, and that entity's
            // tile is then refilled.
            imageUpdateManager = new ImageUpdateManager(OnTileUpdateNecessary);
            root = new Tile(OnTileImageExistError);
            // The shared ResourceManager gets the same manager instance that this model registers
            // URLs with.
            Tizen.TV.Service.ViewPlugin.Common.ResourceManager.GetInstance().SetImageUpdateManager(imageUpdateManager);
        }

        internal void EnableUiUpdate()
        {
            uiUpdateEnabled = true;
            // Flushes the parents that changed while updates were disabled.
            NotifyDataChanged();
        }

        internal void DisableUiUpdate()
        {
            uiUpdateEnabled = false;
        }

        private class UIJson
        {
            public string mode { get; set; }
            public string title { get; set; }
            public string type { get; set; }
            public string hide_priority { get; set; }
            public string style { get; set; }
            public List<string> background { get; set; } = null;
            public JObject composition { get; set; }
        }

        internal override Tile AddItem(Tile parent, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Debug("Error: parameter entity is null!");
                return null;
            }

            FSLogger.Debug("FSEdenModel.AddItem id = " + entity.ID + " to parent = " + (parent?.ID ?? "null"));

            // Only s/firstscreen may be the root; it is written into the existing root tile, gets
            // no child list and signals no change.
            if (parent == null)
            {
                if (entity.ID != "s/firstscreen")
                {
                    FSLogger.Error("Trying to add item " + entity.ID + " as root item");
                    return null;
                }

                parent = root;
                // root tile can be fill with entity immediatly
                FillTile(parent, entity);
                tileEntityMap[parent] = entity;
                return root;
            }

            // not root tile, create tile, add to parent tile's children pool
            if (!childrenMap.ContainsKey(parent))
                childrenMap[parent] = new List<Tile>();

            var tile = new Tile(OnTileImageExistError);
            // Under the skip flag, children of these layers get a place in the list and a link to
            // their entity but no handlers or element, and no change is signalled until
            // AddMissingItem fills them.
            if ((parent.ID == "s/app.layer" || parent.ID == "s/system.layer" || parent.ID.Contains("d/dhcategory.layer"))
                && GUIDef.ADDITEM_SKIP_ON)
            {
                FSLogger.Debug("FSEdenModel.AddItem Skip");
                PreFillTile(tile, entity);
                childrenMap[parent].Add(tile);
                skipAddItem.Add(tile);

                lock (tileEntityMap)
                {
                    tileEntityMap[tile] = entity;
                }
            }
            else
            {
                // fill tile with valid values
                FillTile(tile, entity);
                childrenMap[parent].Add(tile);
                // the newly created tile have no relation with filled entity before, so connect them
                lock (tileEntityMap)
                {
                    tileEntityMap[tile] = entity;
                }

                TryNotifyDataChanged(parent);
            }


            // Checked after both branches, so a deferred s/terra.layer tile is still recorded as
            // contentRoot.
            if (entity.ID == "s/terra.layer")
                contentRoot = tile;

            return tile;
        }

        private void TryNotifyDataChanged(Tile parent)
        {
            FSLogger.Debug("TryNotifyDataChanged");

            if (!notifyChangedTiles.Contains(parent))
                notifyChangedTiles.Add(parent);
            if (uiUpdateEnabled)
                NotifyDataChanged();
        }

        private void NotifyDataChanged()
        {
            FSLogger.Debug("NotifyDataChanged now");

            // The set is copied and cleared before notifying, so a parent flagged during Notify
            // goes into the next flush instead of changing the set mid-loop.
            var temp = notifyChangedTiles.ToArray();
            notifyChangedTiles.Clear();
            foreach (var t in temp)
                Notify(new FSModelEventArgs(FSEventArgs.FSEventType.ModelDataChanged, null, null, null, null, t, -1, -1));
        }

        /// <summary>
        /// Unlike AddItem, the root case here creates a new tile placed among root's children
        /// rather than filling root, and the skip flag is not checked.
        /// </summary>
        internal override Tile InsertItem(Tile parent, Tile previous, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Debug("Error: parameter entity is null!");
                return null;
            }

            FSLogger.Debug("FSEdenModel.InsertItem id = " + entity.ID + " to parent = " + (parent?.ID ?? "null"));

            if (parent == null)
            {
                if (entity.ID != "s/firstscreen")
                {
                    FSLogger.Error("Trying to add item " + entity.ID + " as root item");
                    return null;
                }
                parent = root;
            }

            var tile = new Tile(OnTileImageExistError);
            FillTile(tile, entity);

            if (!childrenMap.ContainsKey(parent))
                childrenMap[parent] = new List<Tile>();

            // The tile goes right after previous; if previous is null or not under parent, IndexOf
            // gives -1 and it goes first. Example: children [A,B,C] with previous B gives index 1,
            // insert at 2, result [A,B,tile,C].
            var insertPos = childrenMap[parent].IndexOf(previous);
            insertPos = insertPos == -1 ? 0 : insertPos + 1;
            childrenMap[parent].Insert(insertPos, tile);
            lock (tileEntityMap)
            {
                tileEntityMap[tile] = entity;
            }

            TryNotifyDataChanged(parent);
            return tile;
        }

        /// <summary>
        /// Timer tick that fully fills each deferred tile and flags its parent. Returning false
        /// stops the timer from repeating, and it is then disposed.
        /// </summary>
        private bool AddMissingItem(object source, Timer.TickEventArgs tickEventArgs)
        {
            using (new CheckTime("CT:AddMissingItem"))
            {
                foreach (var tile in skipAddItem)
                {
                    // Tiles removed while deferred are no longer mapped and are skipped.
                    if (!tileEntityMap.ContainsKey(tile))
                        continue;
                    FSLogger.Debug("Added ID : " + tile.ID);
                    FillTile(tile, tileEntityMap[tile]);
                    var target = GetParent(tile);
                    TryNotifyDataChanged(target);
                }
                skipAddItem.Clear();
                if (updateTimer != null)
                {
                    updateTimer.Stop();
                    updateTimer.Dispose();
                    updateTimer = null;
                }
            }
            return false;
        }

        internal override bool UpdateItem(Tile curr, Entity entity)
        {
            if (entity == null)
            {
                FSLogger.Debug("Error: parameter entity is null!");
                return false;
            }

            FSLogger.Debug("FSModelBase.UpdateItem id = " + entity?.ID);
            if (curr == null)
            {
                FSLogger.Debug("FSEdenModel.UpdateItem curr = null");
                return false;
            }

            // Under the skip flag each update starts the 10 ms timer that fills the deferred
            // tiles; the tile updated here is filled directly and leaves that list.
            if (GUIDef.ADDITEM_SKIP_ON)
            {
                if (updateTimer == null)
                {
                    updateTimer = new Timer(10);
                    updateTimer.Tick += AddMissingItem;
                }

                FSLogger.Debug("FSEdenModel.UpdateItem updateTimer start");
                updateTimer.Start();
                skipAddItem.Remove(curr);
            }
            FillTile(curr, entity);
            tileEntityMap[curr] = entity;
            var parent = GetParent(curr);
            // If ContentViewModel already exists it is pointed at the refilled content layer;
            // GetViewModel handles the case where it is created later.
            if (entity.ID == "s/terra.layer")
            {
                contentRoot = curr;
                var vm = Singleton.Resolve<ContentViewModel>();
                vm?.SetRoot(contentRoot);
            }
            TileInvalidated?.Invoke(curr);
            TryNotifyDataChanged(parent);
            FSLogger.Debug("FSModelBase UpdateItem return, type = " + curr?.GetType().FullName);
            return true;
        }

        internal override bool RemoveItem(Tile curr)
        {
            FSLogger.Debug("FSModelBase.RemoveItem id = " + curr?.ID);

            if (curr == null)
            {
                FSLogger.Debug("FSEdenModel.RemoveItem curr = null");

                return false;
            }

            // An unmapped tile counts as already removed, so a repeated call returns false.
            if (!tileEntityMap.ContainsKey(curr))
            {
                FSLogger.Debug("FSEdenModel.RemoveItem can't find curr, it may already be removed");
                return false;
            }

            var entity = tileEntityMap.GetOrDefault(curr, null);
            // The parent is looked up before the tile is unlinked, because it is still needed for
            // the change event and its Remove handler.
            var parent = childrenMap.FirstOrDefault(pair => pair.Value.Contains(curr)).Key;
            FSLogger.Debug("FSEdenModel.Remove " + curr?.ID + " from parent = " + parent?.ID);
            // Only the first list that holds the tile is changed; the tile's entity mapping and
            // image registrations are dropped with it.
            foreach (var pair in childrenMap.Values)
            {
                if (pair.Remove(curr))
                {
                    TileInvalidated?.Invoke(curr);
                    imageUpdateManager.Remove(tileEntityMap[curr]);
                    tileEntityMap.Remove(curr);
                    break;
                }
            }
            // Then clears the removed tile's whole subtree: the descendants' mappings, images and
            // child lists.
            RemoveChild(curr);

            // A tile with no parent flags root instead.
            TryNotifyDataChanged(parent ?? root);
            // The parent tile's Remove handler, set from its own entity in FillTile, receives the
            // removed entity.
            parent?.Remove?.Invoke(entity);
            FSLogger.Debug("FSModelBase RemoveItem return, id = " + curr?.ID);
            return true;
        }

        /// <summary>
        /// Depth first: each child's subtree is cleared before the child's own mapping, so leaves
        /// go first. The tile passed in keeps its own tileEntityMap entry; the caller handles that.
        /// </summary>
        private void RemoveChild(Tile parent)
        {
            if (parent != null && childrenMap.ContainsKey(parent))
            {
                foreach (var child in childrenMap[parent])
                {
                    RemoveChild(child);
                    TileInvalidated?.Invoke(child);
                    imageUpdateManager.Remove(tileEntityMap[child]);
                    tileEntityMap.Remove(child);
                }
                childrenMap.Remove(parent);
            }
        }

        internal override bool MoveItem(Tile parent, Tile previous, Tile curr)
        {
            FSLogger.Debug("FSEdenModel.MoveItem id = " + curr?.ID);

            if (parent == null && previous == null)
                FSLogger.Debug("Error: parent and previous tiles are both null!");

            // The destination is previous's parent if there is one, else the parent argument, else
            // the tile's current parent.
            var from = GetParent(curr);
            var to = GetParent(previous);
            if (curr == null)
            {
                FSLogger.Debug("current item is null");
                return false;
            }

            // When both parent and previous are given, previous must be a child of parent.
            if (parent != null && previous != null && parent != to)
            {
                FSLogger.Debug("cannot find previous in parent");
                return false;
            }

            if (from == null)
            {
                FSLogger.Debug("cannot find from parent");
                return false;
            }


            var target = to ?? parent ?? from;

            // Within one list the tile is taken out before previous is looked up, so toIndex
            // counts in the shortened list. Moving A after C in [A,B,C,D]: fromIndex 0, list
            // [B,C,D], toIndex 2, result [B,C,A,D]. The parent's Move handler receives both
            // indices.
            if (target == from)
            {
                var fromIndex = childrenMap[from].IndexOf(curr);
                childrenMap[from].Remove(curr);
                var toIndex = previous == null ? 0 : childrenMap[from].IndexOf(previous) + 1;
                childrenMap[from].Insert(toIndex, curr);
                TryNotifyDataChanged(from);
                from.Move?.Invoke(fromIndex, toIndex);
                FSLogger.Debug("FSModelBase.MoveItem done  from:" + fromIndex + " to:" + toIndex);
            }
            else
            {
                // Across lists no Move handler is called; both parents are flagged instead.
                if (!childrenMap.ContainsKey(target))
                    childrenMap[target] = new List<Tile>();
                childrenMap[from].Remove(curr);
                var toIndex = previous == null ? 0 : childrenMap[target].IndexOf(previous) + 1;
                childrenMap[target].Insert(toIndex, curr);
                TryNotifyDataChanged(from);
                TryNotifyDataChanged(target);
                FSLogger.Debug("FSModelBase.MoveItem done  from:" + from.ID + " to:" + target.ID);
            }

            return true;
        }

        /// <summary>
        /// Returns null when no child list contains the tile, as for root.
        /// </summary>
        internal Tile GetParent(Tile item)
        {
            foreach (var pair in childrenMap)
            {
                if (pair.Value.Contains(item))
                {
                    return pair.Key;
                }
            }
            return null;
        }

        /// <summary>
        /// Called by a tile that found one of its images missing; it is refilled from its entity
        /// through UpdateItem unless it is no longer mapped.
        /// </summary>
        void OnTileImageExistError(Tile tile)
        {
            FSLogger.Debug("Request deal with image exist error of tile " + tile.ID);
            if (tileEntityMap.ContainsKey(tile))
            {
                FSLogger.Debug("Some image resource used by this tile is not existed!");
                UpdateItem(tile, tileEntityMap[tile]);
            }
            else
            {
                FSLogger.Error("This tile has been removed!");
            }
        }

        void OnTileUpdateNecessary(Entity entity)
        {
            // Finds the tile by scanning the map values for the entity, then refills it through
            // UpdateItem.
            var tile = tileEntityMap.FirstOrDefault(x => x.Value == entity).Key;
            FSLogger.Debug("Request update of tile " + tile.ID);
            UpdateItem(tile, tileEntityMap[tile]);
        }

        internal override void NotifyDownloadDone(string url)
        {
            FSLogger.Debug("NotifyDownloadDone " + url);
            // The image manager holds the entities that FillTile registered for URLs that were not
            // loaded yet.
            imageUpdateManager.NotifyUrlUpdate(url);
        }

        internal override Entity MapEntity(Tile tile)
        {
            if (tile != null && tileEntityMap.TryGetValue(tile, out var value))
                return value;
            return null;
        }


        internal bool CheckContentsBrowserRootVisibility()
        {
            // False while the content root is not known yet.
            return contentRoot?.Visible ?? false;
        }

        /// <summary>
        /// Each view model is created once, added as an observer of this model and registered as a
        /// singleton; later calls return that instance. Only Launcher and Content get a root, and
        /// Content's may still be null until s/terra.layer arrives, when UpdateItem sets it.
        /// Unknown names give null.
        /// </summary>
        internal FSViewModelBase GetViewModel(string strVmName)
        {
            switch (strVmName)
            {
                case "Launcher":
                    {
                        var vm = Singleton.Resolve<LauncherViewModel>();
                        if (vm == null)
                        {
                            vm = new LauncherViewModel(this);
                            vm.SetRoot(root);
                            AddObserver(vm);
                            Singleton.Register(vm);
                        }
                        return vm;
                    }

                case "Accelerator":
                    {
                        var vm = Singleton.Resolve<AcceleratorViewModel>();
                        if (vm == null)
                        {
                            vm = new AcceleratorViewModel(this);
                            AddObserver(vm);
                            Singleton.Register(vm);
                        }
                        return vm;
                    }

                case "Content":
                    {
                        var vm = Singleton.Resolve<ContentViewModel>();
                        if (vm == null)
                        {
                            vm = new ContentViewModel(this);
                            vm.SetRoot(contentRoot);
                            AddObserver(vm);
                            Singleton.Register(vm);
                        }
                        return vm;
                    }
            }
            return null;
        }

        internal override IReadOnlyList<Tile> GetChildren(Tile parent)
        {
            // Returns the live list, or null for a tile without one.
            return childrenMap.GetOrDefault(parent, null);
        }

        /// <summary>
        /// Sets only identity and visibility, so a deferred tile can be placed and looked up before
        /// its full fill.
        /// </summary>
        /// <summary>
        /// Fills the tile from the entity: its identity, a new version (so views bound to the old one
        /// rebind), the entity's handlers and its current element; the images not loaded yet are
        /// registered so that the tile is filled again once they are.
        /// </summary>
        void FillTile(Tile tile, Entity entity)
        {
            FSLogger.Debug("FillTile Enter, id = " + entity?.ID);

            if (tile == null || entity == null)
            {
                FSLogger.Debug("NULL Tile or Entity, Do nothing.");
                return;
            }

            // Clears the tile and sets its identity first, so the fields below start from an empty
            // tile.
            PreFillTile(tile, entity);
            tile.Version++;
            tile.ViewPluginEntity = entity;
            tile.Focused = () => entity.OnFocused(entity.CurrentElement);
            tile.Unfocused = () => entity.OnUnfocused(entity.CurrentElement);
            tile.Selected = () => entity.OnSelected(entity.CurrentElement);
            tile.Prepare = entity.OnPrepare;
            tile.Show += entity.OnShow;
            tile.Hide += entity.OnHide;
            tile.Move = entity.OnMove;
            tile.Remove = entity.OnRemove;
            // TileElement gets the handler from SetGetURLHandler; PathHandler stays null until
            // that is called.
            tile.CurrentElement = entity.CurrentElement == null ? null : new TileElement(entity.CurrentElement, entity.Elements, PathHandler);

            if (tile.CurrentElement?.UnloadedUrls?.Count > 0)
            {
                imageUpdateManager.RegisterUrls(entity, tile.CurrentElement.UnloadedUrls);
            }
        }

        void PreFillTile(Tile tile, Entity entity)
        {
            FSLogger.Debug("PreFillTile Enter, id = " + entity?.ID);

            if (tile == null || entity == null)
            {
                FSLogger.Debug("NULL Tile or Entity, Do nothing.");
                return;
            }

            // first clear tile to make room
            tile.Clear();

            tile.ID = entity.ID;
            tile.ClassID = entity.ClassID;
            tile.InstanceID = entity.InstanceID;
            tile.ViewPluginEntity = entity;
            tile.Visible = entity.Visible;
        }

        /// <summary>
        /// Kept for TileElements built by later FillTile calls, and also given to the shared
        /// ResourceManager.
        /// </summary>
        internal void SetGetURLHandler(GetPathHandler pathHandler)
        {
            PathHandler = pathHandler;
            Tizen.TV.Service.ViewPlugin.Common.ResourceManager.GetInstance().SetPathHandler(pathHandler);
        }

        internal void SetUseDoneHandler(UseDoneImageHandler handler)
        {
            Tizen.TV.Service.ViewPlugin.Common.ResourceManager.GetInstance().UseDoneHandler = handler;
        }

        internal void OnItemClick(Tile tile)
        {
            if (tile == null) return;
            // Selected is set in FillTile to call the entity's OnSelected with its current
            // element.
            tile.Selected?.Invoke();
        }
    }
}
