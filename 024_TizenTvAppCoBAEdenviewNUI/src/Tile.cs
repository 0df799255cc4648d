/*
 * Holds the data and callbacks for one launcher tile and the element it currently shows. Tile
 * carries an identity (ID, class, instance), a version number and delegates that views assign to
 * react to focus, selection, show, hide, moves and removals. TileElement wraps one metadata
 * Element: it builds menu data from the visible menu items, takes focusability from the element,
 * lets JsonParser.Parse fill the remaining display fields, and defers image-size lookups through
 * Lazy values that call SizeManager. It also records where the element sits among its entity's
 * elements.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin.Common;
using Newtonsoft.Json.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	class Tile
	{
		/// <summary>
		/// Signatures for the tile callbacks: no arguments, a move from one index to another, and
		/// removal of a child Entity.
		/// </summary>
		public delegate void DelegateTileNoParam();
		public delegate void DelegateTileParamMoveInfo(int from, int to);
		public delegate void DelegateTileRemoveInfo(Entity child);
		public string ID { get; set; }
		public string ClassID { get; set; }
		public string InstanceID { get; set; }
		/// <summary>
		/// TileViewModel copies this at construction, so two view models of the same tile can be
		/// told apart by the version each saw.
		/// </summary>
		public long Version { get; set; } = 0;
		/// <summary>
		/// Plain delegate fields, so assigning one replaces any earlier handler, unlike Show and
		/// Hide, which are events and collect handlers with +=.
		/// </summary>
		public DelegateTileNoParam Focused = null;
		public DelegateTileNoParam Unfocused = null;
		public DelegateTileNoParam Selected = null;
		public DelegateTileNoParam Prepare = null;

		public event DelegateTileNoParam Show = null;
		public event DelegateTileNoParam Hide = null;

		public DelegateTileParamMoveInfo Move = null;
		public DelegateTileRemoveInfo Remove = null;

		/// <summary>
		/// Set once in the constructor; InvokeImageError passes this tile to it.
		/// </summary>
		private Action<Tile> OnImageExistError = null;

		public bool Visible { get; set; } = false;
		public bool NoImage { get; set; } = false;
		public bool LoadError { get; set; } = false;
		public Entity ViewPluginEntity { get; set; } = null;

		public TileElement CurrentElement { get; set; } = null;

		public
		Tile(Action<Tile> imageExistErrorHandler)
		{
			OnImageExistError =  imageExistErrorHandler;
		}
		/// <summary>
		/// Requires all three flags to agree: Visible true with NoImage true still gives false.
		/// </summary>
		public bool IsVisible() => Visible && !LoadError && !NoImage;

		/// <summary>
		/// Drops every callback and the identity, but leaves Version, the Visible, NoImage and
		/// LoadError flags, ViewPluginEntity and the image-error handler as they are.
		/// </summary>
		public void
		Clear()
		{
			Focused = null;
			Unfocused = null;
			Selected = null;
			Prepare = null;
			Show = null;
			Hide = null;

			Move = null;
			Remove = null;

			ID = null;
			ClassID = null;
			InstanceID = null;
			CurrentElement = null;
		}

		public void
		InvokeFocused()
		{
			// The null-conditional call makes each Invoke method a no-op when nothing is assigned.
			Focused?.Invoke();
		}

		public void
		InvokeUnfocused()
		{
			Unfocused?.Invoke();
		}

		public void
		InvokeShow()
		{
			Show?.Invoke();
		}

		public void
		InvokeHide()
		{
			Hide?.Invoke();
		}

		public void
		InvokeImageError(object obj)
		{
			// The argument is ignored; the handler receives this tile.
			OnImageExistError.Invoke(this);
		}

		public override string ToString() => ID ?? "ID is null";

		/// <summary>The UIJson types that the views treat apart.</summary>
		internal static class TileType
		{
			public const string DescriptionPreview = "DescriptionPreview";
			public const string SetupPreview = "SetupPreview";
		}
	}

	/// <summary>
	/// Display data for one Element of an entity, filled at construction and read by the view
	/// models and views.
	/// </summary>
	class TileElement
	{
		internal Element MetaElement { get; private set; }

		public JObject UiExtension { get; set; }
		public JObject ExtraData { get; set; }
		public JObject PublicExtra { get; set; }
		public JObject ContentDetail { get; set; }

		public string Title { get; set; }
		public string TitleIcon { get; set; }
		public string BgColor { get; set; }
		public string Subtitle { get; set; }
		public string Subtitle2 { get; set; }
		public string Description { get; set; }

		public String TooltipMsg
		{
			get
			{
				if (tooltipMsg == null)
				{
					// The tooltip is read from "tooltip_msg" only on first access, and is cached
					// only once a non-null value is found, so a missing key is looked up again on
					// each get.
					tooltipMsg = UiExtension?.Value<string>( "tooltip_msg");
				}
				return tooltipMsg;
			}
		}

		public bool IsForcedFocus
		{
			get
			{
				if (forcedFocus == null)
				{
					// A null UiExtension yields false, and that false is cached like any other
					// result.
					forcedFocus = UiExtension?.Value<bool>( "current_source") ?? false;
				}
				return (bool)forcedFocus;
			}
		}

		private string tooltipMsg = null;
		private bool? forcedFocus = null;
		public string UnfocusedIcon { get; set; }
		public string FocusedIcon { get; set; }
		public List<string> UnloadedUrls { get; set; }
		/// <summary>
		/// These Lazy sizes read the icon and background paths only when Value is first used, so
		/// paths set by the parser are the ones measured.
		/// </summary>
		public readonly Lazy<Size2D> UnfocusedIconSize;
		public readonly Lazy<Size2D> FocusedIconSize;
		public string UnfocusedBackground { get; set; }
		public string FocusedBackground { get; set; }
		public readonly Lazy<Size2D> UnfocusedBgSize;
		public readonly Lazy<Size2D> FocusedBgSize;

		public string Type { get; set; }
		public bool PageFocusable { get; set; } = true;
		public bool TileFocusable { get; set; } = true;

		public List<MenuItemData> MenuData { get; set; } = null;
		/// <summary>
		/// Holds (index, count) of this element in the entity's element list, or (1, 1) when it
		/// can't be found.
		/// </summary>
		public Tuple<int, int> IndexInAllElements { get; set; }

		public bool ItemSeparator { get; set; }
		public bool FixedPosition { get;set; }

		public bool JsonLoaded { get; private set; } = false;

		/// <summary>
		/// Reset at the start of every GetImageSize call, so it reflects only the most recent of
		/// the four size lookups.
		/// </summary>
		public bool FailtoDownImage { get; set; } = false;

		public bool ShowMenuOnFocus { get; set; }

		public bool DefaultFocus { get; set; }

		public bool Private { get; set; }
		public float FocusedIconOpacity { get; set; }
		public string UIJson { get; set; }

		public
		TileElement(Element element, IReadOnlyList<Element> entityElements, GetPathHandler pathHandler)
		{
			MetaElement = element;

			// A fresh list is made even when element is null, so MenuData is never null after
			// construction.
			MenuData = new List<MenuItemData>();

			if (element?.Menu != null)
			{
				List<MenuItem> menulist = element.Menu;

				foreach (MenuItem menuitem in menulist)
				{
					// Mandatory도 visible이 false인 경우가 있다.
					if (menuitem.Visible)
					{
						MenuData.Add(new MenuItemData(menuitem));
					}
				}
			}

			// A null element or an unset Focusable value both leave the page focusable.
			PageFocusable = element?.Focusable ?? true;

			// Runs after the menu and focusability are set and before the Lazy sizes are created.
			JsonLoaded = JsonParser.Parse(element, this, pathHandler);

			// lazy load로 바꾼 이유 :
			// 1. bring out되기 전에는 interaction이나 eden framework 등이 준비가 안되었을 수 있어서 GetImageSize가 제대로 동작하지 않음
			// 2. image가 보이지 않는 경우도 size를 읽을 필요 없음
			UnfocusedIconSize = new Lazy<Size2D>(() => GetImageSize(UnfocusedIcon));
			FocusedIconSize = new Lazy<Size2D>(() => GetImageSize(FocusedIcon));
			UnfocusedBgSize = new Lazy<Size2D>(() => GetImageSize(UnfocusedBackground));
			FocusedBgSize = new Lazy<Size2D>(() => GetImageSize(FocusedBackground));

			if (entityElements == null || entityElements.Count == 0)
			{
				FSLogger.Error("Error: The entity has no elements, but has current element! element UIJson is " + element?.UIJson);
			}
			else
			{
				int elementsCount = entityElements.Count;
				// Finds the element with ==; -1 means it is not in the list.
				int curElementIndex = entityElements.FindIndex(e => e == element);
				if (curElementIndex == -1)
				{
					FSLogger.Error("Error: CurrentElement of Entity is not in Elements!");
				}
				else
				{
					// For example, the third of five elements gives (2, 5).
					IndexInAllElements = Tuple.Create(curElementIndex, elementsCount);
				}
			}

			// Covers both the empty-list and the not-found branches.
			if (IndexInAllElements == null)
			{
				IndexInAllElements = Tuple.Create(1, 1);
			}
		}

		private Size2D
		GetImageSize(string path)
		{
			// A blank path returns null without querying SizeManager and leaves the flag false.
			FailtoDownImage = false;
			if (!string.IsNullOrWhiteSpace(path))
			{
				SizeManager.GetInstance().GetImageSize(path, out int x, out int y);
				// A negative width or height counts as failure: x=-1, y=200 sets FailtoDownImage,
				// logs and returns null.
				if (x >= 0 && y >= 0)
				{
					return new Size2D(x, y);
				}
				else
				{
					FailtoDownImage = true;
					FSLogger.Error($"SizeHandler returned x={x} y={y} for path={path} set FailtoDownImage={FailtoDownImage}");
				}
			}
			return null;
		}
	}
}
