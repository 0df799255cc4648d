/*
 * Maps each image URL to the tiles that show it, so that the waiting tiles can be refreshed when
 * an image becomes available. RegisterTileUrls adds a tile under each of its URLs, and RemoveTile
 * drops it from every URL. NotifyUrlUpdate passes each tile registered for a URL to the
 * constructor's callback and then forgets that URL.
 */
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    class ImageUpdateManager
    {
        // key is URL, value is associated Tiles
        private Dictionary<string, HashSet<Tile>> urlTiles = new Dictionary<string, HashSet<Tile>>();

        public delegate void TileUpdateNecessaryDelegate(Tile tile);

        /// <summary>
        /// Invoked once per tile in NotifyUrlUpdate. If it is null, the update still clears the
        /// URL's entry.
        /// </summary>
        private TileUpdateNecessaryDelegate tileUpdateNecessary;

        public ImageUpdateManager(TileUpdateNecessaryDelegate tileUpdateNecessary)
        {
            this.tileUpdateNecessary = tileUpdateNecessary;
        }

        private void RegisterUrl(Tile tile, string url)
        {
            if (!urlTiles.ContainsKey(url))
            {
                // A HashSet is used, so registering the same tile twice for one URL keeps one
                // entry and the tile is notified once.
                urlTiles[url] = new HashSet<Tile>();
            }
            urlTiles[url].Add(tile);
        }

        public void RegisterTileUrls(Tile tile, List<string> urls)
        {
            // A null list registers nothing.
            if (urls != null)
            {
                foreach (var url in urls)
                {
                    RegisterUrl(tile, url);
                }
            }
        }

        public void RemoveTile(Tile tile)
        {
            // Emptied URLs are collected and removed after the loop, because removing from a
            // Dictionary while enumerating it throws.
            List<string> urlsToRemove = new List<string>();

            foreach (var keyValue in urlTiles)
            {
                if (keyValue.Value == null)
                {
                    throw new global::System.Exception("Current tile list is unexpectedly null!\n" +
                        $"Currnt URL = {keyValue.Key ?? "Key is null"}\n" +
                        $"All URL:\n{GetErrorInfo()}");
                }
                else
                {
                    keyValue.Value.Remove(tile);
                    // A URL with no tiles left is dropped, so the map does not keep empty sets.
                    if (keyValue.Value.Count == 0)
                    {
                        urlsToRemove.Add(keyValue.Key);
                    }
                }
            }

            foreach (var url in urlsToRemove)
            {
                urlTiles.Remove(url);
            }
        }

        public void NotifyUrlUpdate(string url)
        {
            // A URL with no registered tiles is ignored.
            if (!urlTiles.ContainsKey(url))
            {
                return;
            }

            HashSet<Tile> tiles = urlTiles[url];
            // The entry is removed before the callbacks run. A callback that registers a tile
            // again for this URL therefore starts a fresh set instead of changing the set being
            // enumerated.
            urlTiles.Remove(url);
            foreach (var tile in tiles)
            {
                tileUpdateNecessary?.Invoke(tile);
            }
        }

        private string GetErrorInfo()
        {
            return "\t< " + string.Join(" >\n\t< ", urlTiles.Keys) + " >";
        }
    }
}
