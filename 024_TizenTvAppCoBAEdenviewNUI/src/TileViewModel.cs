/*
 * Wraps tiles into view models that views compare and lay out. TileViewModel keeps a Tile with the
 * version it had when wrapped, its element and type, and resolves icon and background sizes lazily
 * through the element's own Lazy sizes, unless a setter supplies a value. MultiTileViewModel
 * groups several tiles, EmptyTileViewModel marks a "Replace" slot, and CompositeTileViewModel
 * nests view models and reports changes of its focused index to subscribers. SameTile and
 * HasSameVersion let callers tell whether an old and a new entry show the same tile and whether it
 * changed since. TileUtils formats lists of them for logs.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	// Hold intermediate value to make Tile to view (i.e. VerticalTileView, WideTileView, TopStripTileView, BottomStripTileView).
	// Each subtypes of TileViewModel depends on the supported view types.
	internal class TileViewModel
	{
		public Tile Tile { get; private set; }
		public string Type { get; protected set; }

		public object TileViewType { get; set; } = null;

		public object ViewPlugObj { get; set; } = null;

		public bool StateFocused { get; set; } = false;

		public TileElement CurrentElement { get; }
		/// <summary>
		/// Snapshot of Tile.Version; later changes to the tile do not change it.
		/// </summary>
		private long tileVersion;

		// UI에서 필요한 시점에만 계산하기 위해서 UnfocusedIconSize를 생성하는 시점에 평가되는 값이다.
		// 만약, 계산 중간에 assert발생하는 등 문제점이 발견됐을때 계산 값을 설정해서 해당 문제를 완화하기 위해 멤버 변수로 두었다.
		// ['ImplNUI/src/TileUtils.cs:111] Where - The given source is null.' 이 발생하는 문제가 있었기 때문에 멤버변수 사용.
		private Lazy<Size2D> unfocusedIconSize;
		private Lazy<Size2D> focusedIconSize;
		private Lazy<Size2D> unfocusedBgSize;
		private Lazy<Size2D> focusedBgSize;

		public
		TileViewModel(Tile tile)
		{
			this.Tile = tile;
			// A null tile gives version 0 and a null Type and CurrentElement.
			tileVersion = tile?.Version ?? 0;
			Type = tile?.CurrentElement?.Type;
			CurrentElement = tile?.CurrentElement;

			// Each Lazy logs and yields null when there is no element; otherwise it forwards to
			// the element's own Lazy, so the image is measured once per element even when several
			// view models share it.
			unfocusedIconSize = new Lazy<Size2D>(() =>
			{
				if (CurrentElement == null)
				{
					FSLogger.Error("Trying to get UnfocusedIconSize for null element");
				}
				return CurrentElement?.UnfocusedIconSize.Value;
			});
			focusedIconSize = new Lazy<Size2D>(() =>
			{
				if (CurrentElement == null)
				{
					FSLogger.Error("Trying to get FocusedIconSize for null element");
				}
				return CurrentElement?.FocusedIconSize.Value;
			});
			unfocusedBgSize = new Lazy<Size2D>(() =>
			{
				if (CurrentElement == null)
				{
					FSLogger.Error("Trying to get UnfocusedBgSize for null element");
				}
				return CurrentElement?.UnfocusedBgSize.Value;
			});
			focusedBgSize = new Lazy<Size2D>(() =>
			{
				if (CurrentElement == null)
				{
					FSLogger.Error("Trying to get FocusedBgSize for null element");
				}
				return CurrentElement?.FocusedBgSize.Value;
			});
		}

		public override string ToString() => this.Tile?.ID ?? "null";

		public virtual bool
		SameTile(TileViewModel that)
		{
			// Compares Tile references; that must not be null.
			return this.Tile == that.Tile;
		}

		public virtual bool
		HasSameVersion(TileViewModel that)
		{
			return this.Tile == that.Tile && this.tileVersion == that.tileVersion;
		}

		public bool
		HasMenuItem()
		{
			// A missing element or menu list makes the comparison false.
			return CurrentElement?.MenuData?.Count > 0;
		}

		public virtual List<Tile>
		GetTiles()
		{
			return new List<Tile>() { this.Tile };
		}

		//size2d 계산이 필요할 때까지 미루는 역할을 하기 위해서 Lazy 이용하여 처리.
		public bool
		IsUnfocusedSizeSet()
		{
			// A setter replaces the Lazy, so this reports false again until the property is next
			// read.
			return unfocusedIconSize.IsValueCreated;
		}

		public bool
		IsFocusedSizeSet()
		{
			return focusedIconSize.IsValueCreated;
		}

		public Size2D UnfocusedIconSize
		{
			get => unfocusedIconSize.Value;
			// The setter's Lazy returns the given value and no longer consults the element.
			set => unfocusedIconSize = new Lazy<Size2D>(() => value);
		}

		public Size2D FocusedIconSize
		{
			get => focusedIconSize.Value;
			set => focusedIconSize = new Lazy<Size2D>(() => value);
		}

		public Size2D UnfocusedBgSize
		{
			get => unfocusedBgSize.Value;
			set => unfocusedBgSize = new Lazy<Size2D>(() => value);
		}

		public Size2D FocusedBgSize
		{
			get => focusedBgSize.Value;
			set => focusedBgSize = new Lazy<Size2D>(() => value);
		}
	}

	static class TileUtils
	{
		/// <summary>
		/// Joins rows with "/", e.g. two rows give "[a|b]/[c]".
		/// </summary>
		public static string Describe(this IReadOnlyList<IReadOnlyList<TileViewModel>> list) => string.Join("/", list.Select(sublist => Describe(sublist)));

		/// <summary>
		/// Shows a window of the list: from 1, count 2 over a,b,c,d gives "... |b|c| ...".
		/// </summary>
		public static string Describe(this List<TileViewModel> list, int from, int count) => "... |" +
				string.Join("|", list.GetRange(from, count).Select(t => t?.ToString())) +
				"| ...";

		/// <summary>
		/// Null entries become empty segments, e.g. "[a||c]".
		/// </summary>
		public static string Describe(this IReadOnlyList<TileViewModel> list) => "[" +
				string.Join("|", list.Select(t => t?.ToString())) +
				"]";


		public static string Describe(this IReadOnlyList<Tile> list) => "[" +
				string.Join("|", list.Select(t => t?.ID)) +
				"]";
	}

	internal class MultiTileViewModel : TileViewModel
	{
		public const string MultiTileType = "MultiTileView";
		public List<Tile> Tiles { get; private set; }

		public
		MultiTileViewModel(List<Tile> tiles) : base(new Tile(null))
		{
			Tiles = new List<Tile>(tiles);
			Type = MultiTileType;
		}

		public override string ToString() => "<" +
				string.Join("|", Tiles.Select(t => t?.ID ?? "null")) +
				">";

		public override bool
		SameTile(TileViewModel that)
		{
			// Any other multi view model counts as the same; a single view model matches only if
			// its tile is the first member.
			if (that as MultiTileViewModel != null)
			{
				return true;
			}
			else
			{
				return Tiles[0] == that.Tile;
			}
		}

		public override bool
		HasSameVersion(TileViewModel that)
		{
			// Always false, so a multi view model is never treated as unchanged.
			return false;
		}

		public override List<Tile>
		GetTiles()
		{
			return new List<Tile>(Tiles);
		}
	}

	internal class EmptyTileViewModel : TileViewModel
	{
		public const string EmptyTileType = "Replace";
		public
		EmptyTileViewModel() : base(new Tile(null))
		{
			Type = EmptyTileType;
		}
	}

	internal class CompositeTileViewModel : TileViewModel
	{
		internal const string CompositeTileType = "CompositeTileView";

		internal List<TileViewModel> Tiles { get; private set; }

		/// <summary>
		/// Sequential number from staticTag, used only in log lines; the first instance gets 0.
		/// </summary>
		private int tag = -1;
		private static int staticTag = 0;

		internal TileViewModel FocusedTile { get; set; }

		/// <summary>
		/// -1 means no member is focused.
		/// </summary>
		private int focusedIndex = -1;

		internal bool registerFocusChanged {get; private set;} = false;

		internal int
		FocusedIndex
		{
			get
			{
				return focusedIndex;
			}
			set
			{
				FSLogger.Debug($"[{tag}]registered : {registerFocusChanged}, cur={focusedIndex}, new={value}");
				focusedIndex = value;
				// Setting -1 notifies nobody; any other value notifies subscribers, even when it
				// equals the current index.
				if (focusedIndex != -1)
				{
					focuseChanged?.Invoke(focusedIndex);
				}
			}
		}

		private event Action<int> focuseChanged = null;

		/// <summary>
		/// registerFocusChanged follows the last add or remove, not the number of remaining
		/// subscribers.
		/// </summary>
		public event Action<int> FocusChanged
		{
			add
			{
				FSLogger.Debug($"[{tag}] call back is registered");
				focuseChanged += value;
				registerFocusChanged = true;
			}
			remove
			{
				FSLogger.Debug($"[{tag}] call back is released");
				focuseChanged -= value;
				registerFocusChanged = false;
			}
		}

		internal
		CompositeTileViewModel(List<TileViewModel> tiles) : base(new Tile(null))
		{
			tag = staticTag;
			staticTag++;
			FSLogger.Debug($"CompositeTileViewModel created[{tag}]");

			Type = CompositeTileType;
			Tiles = new List<TileViewModel>(tiles);
		}

		public override bool
		SameTile(TileViewModel that)
		{
			// Two composites match when they have the same length and each pair of members matches
			// by their own SameTile, e.g. <a|b> vs <a|b>.
			if (that.Type != CompositeTileType)
			{
				return false;
			}
			CompositeTileViewModel thatComposite = that as CompositeTileViewModel;

			if (thatComposite == null)
			{
				return false;
			}

			if (this.Tiles.Count != thatComposite.Tiles.Count)
			{
				return false;
			}

			for (int i = 0; i < this.Tiles.Count; ++i)
			{
				if (!this.Tiles[i].SameTile(thatComposite.Tiles[i]))
				{
					return false;
				}
			}

			return true;
		}

		public override string ToString() => "<" +
				string.Join("|", Tiles.Select(t => t?.Tile?.ID ?? "null")) +
				">";

		public override bool
		HasSameVersion(TileViewModel that)
		{
			if (that.Type != CompositeTileType)
			{
				return false;
			}
			CompositeTileViewModel thatComposite = that as CompositeTileViewModel;

			if (thatComposite == null)
			{
				return false;
			}

			if (this.Tiles.Count != thatComposite.Tiles.Count)
			{
				return false;
			}

			for (int i = 0; i < this.Tiles.Count; ++i)
			{
				// A composite counts as unchanged only if every member's version snapshot matches
				// its counterpart's.
				if (!this.Tiles[i].HasSameVersion(thatComposite.Tiles[i]))
				{
					return false;
				}
			}

			return true;
		}

		public override List<Tile>
		GetTiles()
		{
			// A nested composite contributes its placeholder Tile, not its members' tiles.
			return Tiles.Select(tvm => tvm.Tile).ToList();
		}
	}
}
