/*
 * Wraps tiles for the lists. TileViewModel records a tile, its current element and type, and the
 * tile's version when wrapped, so HasSameVersion can tell whether the tile changed since the model
 * was made. MultiTileViewModel groups several tiles into one item, and EmptyTileViewModel stands
 * for a blank slot; both wrap a new Tile(null). TileUtils formats these lists as text.
 */
using System.Collections.Generic;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// A tile as the lists show it, with the tile's version at the time it was made.
    /// </summary>
    internal class TileViewModel
    {
        public Tile Tile { get; private set; }
        public string Type { get; protected set; }
        public TileElement CurrentElement { get; }
        private readonly long tileVersion;

        public TileViewModel(Tile tile)
        {
            Tile = tile;
            // A null tile gives version 0 and a null type and element.
            tileVersion = tile?.Version ?? 0;
            Type = tile?.CurrentElement?.Type;
            CurrentElement = tile?.CurrentElement;
        }

        public override string ToString() => Tile?.ID ?? "null";

        /// <summary>
        /// that must not be null, because it is dereferenced.
        /// </summary>
        public virtual bool SameTile(TileViewModel that) => Tile == that.Tile;

        public virtual bool HasSameVersion(TileViewModel that) => Tile == that.Tile && tileVersion == that.tileVersion;

        public virtual List<Tile> GetTiles() => new List<Tile>() { Tile };
    }

    /// <summary>
    /// Several tiles that move together as one item.
    /// </summary>
    internal class MultiTileViewModel : TileViewModel
    {
        public List<Tile> Tiles { get; private set; }

        public MultiTileViewModel(List<Tile> tiles) : base(new Tile(null))
        {
            // A copy, so later changes to the caller's list do not reach this model.
            Tiles = new List<Tile>(tiles);
            Type = "MultiTileView";
        }

        public override string ToString() => "<" + string.Join("|", Tiles.Select(t => t?.ID ?? "null")) + ">";

        /// <summary>
        /// Any two multi-tile models count as the same tile; against a single-tile model, only the
        /// first tile is compared.
        /// </summary>
        public override bool SameTile(TileViewModel that) => that is MultiTileViewModel || Tiles[0] == that.Tile;

        /// <summary>
        /// Always false, so a multi-tile item never counts as unchanged.
        /// </summary>
        public override bool HasSameVersion(TileViewModel that) => false;

        public override List<Tile> GetTiles() => new List<Tile>(Tiles);
    }

    /// <summary>
    /// A placeholder item with no tile.
    /// </summary>
    internal class EmptyTileViewModel : TileViewModel
    {
        public EmptyTileViewModel() : base(new Tile(null))
        {
            Type = "Replace";
        }
    }

    static class TileUtils
    {
        /// <summary>
        /// Groups are joined with a slash, for example "[a|b]/[c]".
        /// </summary>
        public static string Describe(this IReadOnlyList<IReadOnlyList<TileViewModel>> list) => string.Join("/", list.Select(sublist => Describe(sublist)));

        /// <summary>
        /// Shows count items starting at index from, framed by ellipses; for example, from 1 and
        /// count 2 over [a,b,c,d] gives "... |b|c| ...".
        /// </summary>
        public static string Describe(this List<TileViewModel> list, int from, int count) =>
            "... |" + string.Join("|", list.GetRange(from, count).Select(t => t?.ToString())) + "| ...";

        public static string Describe(this IReadOnlyList<TileViewModel> list) => "[" + string.Join("|", list.Select(t => t?.ToString())) + "]";

        public static string Describe(this IReadOnlyList<Tile> list) => "[" + string.Join("|", list.Select(t => t?.ID)) + "]";
    }
}
