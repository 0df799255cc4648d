/*
 * Shows a content layer as a single auto-scrolling Banner, with one tile view per non-null tile
 * from the view model. ResetViews rebuilds everything: it disposes the old tile views, walks every
 * group and item, and adds each new view to the banner and to tileViewList in the same order, so a
 * banner position is also a list index. Banner focus-change events move lastFocusItemIndex and
 * send focus, unfocus, show and hide to just the old and new tiles. Auto-scroll runs only while
 * the banner holds more than one tile, lacks focus and is visible. Every insert, update or remove
 * from the view model triggers a full rebuild.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.Uix.Tts;
using static Tizen.NUI.BaseComponents.View;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	/// <summary>
	/// Create a content view for display tiles in a group. 
	/// DataManager receives group information, binds with ViewModel. 
	/// Each group of ContentLayerBannerView is created and responsible for tile data notification.
	/// The ContentLayerBannerView use List&lt;TileView&gt; to create and associate tiles.
	/// </summary>
	class ContentLayerBannerView : ContentLayerBaseView
	{
		/// <summary>
		/// Created in CreateLayerView; most methods assume it exists, and Destroy disposes and
		/// nulls it.
		/// </summary>
		private Banner banner = null;
		/// <summary>
		/// Position i matches banner item i; each entry keeps the view model's group and item
		/// indices, which can differ from the position because null tiles are skipped.
		/// </summary>
		private List<BannerTileViewData> tileViewList = new List<BannerTileViewData>();
		/// <summary>
		/// True until the first tile focus after the banner gains focus; reset on focus loss and
		/// SwapOut so the next entry announces the tile count.
		/// </summary>
		private bool isFirst = true;

		public ContentLayerBannerView(ContentView contentView, ContentLayerViewModel vm)
			: base(contentView, vm)
		{
		}

		protected override void CreateLayerView()
		{
			using (new CheckTime("Create ContentLayerBannerView"))
			{
				base.CreateLayerView();

				contentLayerBg = new Layout { Name = "contentLayerBg", UnitSizeHeight = 60, LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, Align = Aligns.LEFT_BOTTOM, Padding = { Left = 0, Right = 0, Top = 5, Bottom = 0 } } };
				parentLayout.Add(contentLayerBg);

				// Starts with auto-scroll on and an interval of 5000; SetLayerProperty can replace
				// the interval from the root tile's data.
				banner = new Banner("P_Banner_01") { Name = "BannerComponent", UnitSizeHeight = 60, ItemWidth = 229, ItemGap = 1, AutoScrollTimerInterval = 5000, EnableAutoScroll = true, Focusable = true,
					LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT, HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN } };

				contentLayerBg.Add(banner);

				// These four subscriptions are undone in Destroy and must stay paired with it.
				banner.KeyEvent += OnKeyEvent;
				banner.FocusChangedEvent += OnBannerFocusChangedEvent;
				banner.FocusGained += OnBannerFocusGained;
				banner.FocusLost += OnBannerFocusLost;
			}
		}

		private void OnBannerFocusGained(object sender, EventArgs eventArgs)
		{
			if (lastFocusItemIndex < tileViewList.Count)
			{
				Tile_FocusGained(tileViewList[lastFocusItemIndex]);
			}

			// Auto-scroll stays off while the banner has focus; focus loss turns it back on under
			// the same conditions as SetAutoScroll.
			banner.EnableAutoScroll = false;
		}

		private void OnBannerFocusLost(object sender, EventArgs eventArgs)
		{
			if (lastFocusItemIndex < tileViewList.Count)
			{
				Tile_FocusLost(tileViewList[lastFocusItemIndex]);
			}

			isFirst = true;

			if (tileViewList.Count > 1 && isVisible)
			{
				banner.EnableAutoScroll = true;
			}
		}

		private void SetAutoScroll()
		{
			if (banner == null)
			{
				return;
			}

			// Contion of setting auto scroll to true as follows
			// banner view item is more than two
			// banner view does not have focus
			// banner view is visible
			if (tileViewList.Count > 1 && !banner.HasFocus() && isVisible)
			{
				banner.EnableAutoScroll = true;
			}
			else
			{
				banner.EnableAutoScroll = false;
			}
		}

		private bool OnKeyEvent(object sender, KeyEventArgs e)
		{
			FSLogger.Debug(" OnKeyEvent");
			if (e.Key.State == Key.StateType.Down)
			{
				string keyName = e.Key.KeyPressedName;
				int index;
				switch (keyName)
				{
					case "Return":
						// FocusedItemIndex is unsigned, so the bounds check after the cast guards
						// the list access.
						index = (int)banner.FocusedItemIndex;
						if (tileViewList.Count > index && index >= 0)
						{
							ItemClick(tileViewList[index]);
						}
						else
						{
							FSLogger.Error($"Index Error. tileViewList.Count : {tileViewList.Count}, index : {index} ");
						}
						break;
				}
			}
			// Returning false leaves the key event unconsumed, even after a Return click.
			return false;
		}

		private void ItemClick(BannerTileViewData data)
		{
			TileViewModel tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
			if (data.TileView == null)
			{
				FSLogger.Debug("Tile view is null, maybe out of screen!");
				return;
			}
			// A true result hands the click to the view model; otherwise the tile view has already
			// acted on it.
			if (data.TileView.OnSelected(tileViewModel) == true)
			{
				FSLogger.Debug("Invoke OnSelected event here");
				vm.OnItemClick(data.GroupIndex, data.ItemIndex);
			}
			else
			{
				FSLogger.Debug("Invoke OnSelected event in tileview");
			}
		}

		private void OnBannerFocusChangedEvent(object sender, int focusItemIndex)
		{
			FSLogger.Debug(" focusItemIndex = " + focusItemIndex);

			// Ignoring a repeat index stops the same tile from being unfocused and refocused.
			if (lastFocusItemIndex == focusItemIndex)
			{
				return;
			}

			// Example moving from 0 to 1: tile 0 is unfocused (if the banner has focus) and hidden
			// (if the layer is visible), then tile 1 is focused and shown, so only the focused
			// banner tile counts as shown.
			if (lastFocusItemIndex < tileViewList.Count)
			{
				if (banner.HasFocus())
				{
					Tile_FocusLost(tileViewList[lastFocusItemIndex]);
				}

				if (isVisible)
				{
					TileViewModel oldTileVM = vm.GetTileViewModel(tileViewList[lastFocusItemIndex].GroupIndex, tileViewList[lastFocusItemIndex].ItemIndex);
					TileVisibilityChanged(oldTileVM.Tile, false);
				}
			}

			lastFocusItemIndex = focusItemIndex;

			if (lastFocusItemIndex < tileViewList.Count)
			{
				if (banner.HasFocus())
				{
					Tile_FocusGained(tileViewList[lastFocusItemIndex]);
				}

				if (isVisible)
				{
					TileViewModel newTileVM = vm.GetTileViewModel(tileViewList[lastFocusItemIndex].GroupIndex, tileViewList[lastFocusItemIndex].ItemIndex);
					TileVisibilityChanged(newTileVM.Tile, true);
				}
			}
		}

		private void TileVisibilityChanged(Tile tile, bool tileVisible)
		{
			if (tileVisible)
			{
				FSLogger.Debug("Content Tile.Show: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
				tile?.InvokeShow();
			}
			else
			{
				FSLogger.Debug("Content Tile.Hide: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
				tile?.InvokeHide();
			}
		}

		internal override void OnRelayout()
		{
			base.OnRelayout();

			// Item width follows the window width less 11 units, and the tiles are then rebuilt at
			// that width.
			banner.ItemWidth = (uint)(GUIDef.WINDOW_UNIT_WIDTH - 11);
			ResetViews(true);
		}

		internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
		{
			return vm.GetTileViewModel(groupIndex, itemIndex);
		}

		internal override void Destroy()
		{
			// Removing the observer first stops view-model notifications from rebuilding tiles
			// during teardown.
			vm.RemoveObserver(this);

			banner.KeyEvent -= OnKeyEvent;
			banner.FocusChangedEvent -= OnBannerFocusChangedEvent;
			banner.FocusGained -= OnBannerFocusGained;
			banner.FocusLost -= OnBannerFocusLost;

			// Must run before the banner is disposed, because DisposeItems removes each tile view
			// from the banner.
			DisposeItems();
			EraseUtil.DisposeAndEraseComponent(ref banner);

			base.Destroy();
		}

		public override void OnNotify(FSViewModelEventArgs args)
		{
			FSLogger.Debug(tag + ".OnNotify " + args.ToString());
			base.OnNotify(args);
		}

		private void DisposeItems()
		{
			foreach (BannerTileViewData data in tileViewList)
			{
				banner.RemoveItem(data.TileView);
				data.TileView.DisposeItem();
			}

			tileViewList.Clear();
		}

		public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
		{
			FSLogger.Debug(tag + ".ResetViews data=" + TileUtils.Describe(vm.GetDataList()));
			base.ResetViews(needDefaultFocus, defaultFocus);

			var dataList = vm.GetDataList();
			var groupList = vm.GetGroupList();

			DisposeItems();
			// Focus always returns to the first banner item after a rebuild.
			lastFocusItemIndex = 0;

			for (int groupIndex = 0; groupIndex < groupList.Count; groupIndex++)
			{
				// Expects dataList to have at least as many entries as groupList.
				for (int itemIndex = 0; itemIndex < dataList[groupIndex].Count; itemIndex++)
				{
					TileViewModel tile = dataList[groupIndex][itemIndex];
					// Null tiles get no banner item; e.g. group 0 holding [A, null, B] gives
					// positions 0 and 1 that map to items 0 and 2.
					if (tile != null)
					{
						CreateBannerTile(tile, groupIndex, itemIndex);
					}
				}
			}

			SetAutoScroll();
			SetLayerProperty(vm.GetRoot());
			banner.UpdateLayout();

			FSLogger.Debug($"{tag}.ResetViews done lastFocusGroupIndex {lastFocusGroupIndex} lastFocusItemIndex {lastFocusItemIndex}");
		}

		private void CreateBannerTile(TileViewModel tile, int groupIndex, int itemIndex)
		{
			TileView tileView = null;
			// Tile types not recognised by the plugin manager get an EmptyTileView placeholder, so
			// positions still match the list.
			if (Singleton<ViewPluginManager>.GetInstance().Verification(tile.Type))
			{
				FSLogger.Debug("Create View");
				tileView = new ContentTileWrapper();
			}
			else
			{
				tileView = new EmptyTileView();
			}

			tileView.TileType = tile.Type;
			tileView.BindData(tile);
			BannerTileViewData bannerTileViewData = new BannerTileViewData(groupIndex, itemIndex, tileView);
			tileViewList.Add(bannerTileViewData);

			banner.AddItem(tileView);
		}

		internal override void SwapOut()
		{
			using (new CheckTime("ContentLayerView SwapOut"))
			{
				base.SwapOut();
				isFirst = true;
				// Detaching the background also takes the banner with it, since the banner is its
				// child.
				contentLayerBg.Unparent();
			}
		}
		internal override bool NotifyVisibilityChange(Tile tile, bool visible)
		{
			bool notified = false;
			notified = base.NotifyVisibilityChange(tile, visible);
			// Only the focused tile's visibility is reported, and auto-scroll is rechecked only
			// when the layer becomes visible.
			if (notified && tileViewList.Count > lastFocusItemIndex)
			{
				TileViewModel vm = this.vm.GetTileViewModel(tileViewList[lastFocusItemIndex].GroupIndex, tileViewList[lastFocusItemIndex].ItemIndex);
				TileVisibilityChanged(vm?.Tile, isVisible);
				if (isVisible)
				{
					SetAutoScroll();
				}
			}
			return notified;
		}

		internal override void SwapIn()
		{
			using (new CheckTime("ContentLayerView SwapIn"))
			{
				base.SwapIn();
				// Restores the banner to the remembered item when it still exists; otherwise falls
				// back to index 0 without moving the banner.
				if (tileViewList.Count > lastFocusItemIndex)
				{
					banner.FocusedItemIndex = (uint)lastFocusItemIndex;
				}
				else
				{
					lastFocusItemIndex = 0;
				}
			}
		}

		public override ListViewModel.Position GetListPosition()
		{
			return new ListViewModel.Position(lastFocusGroupIndex, lastFocusItemIndex, lastFocusOffset);
		}

		protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
		{
			base.OnInsertTile(groupIndex, itemIndex, tile);
			// Any tile change rebuilds the whole banner; the same holds for updates and removals
			// below.
			ResetViews();
		}

		public override void SetLayerProperty(Tile parentTile)
		{
			base.SetLayerProperty(parentTile);
			var tileElement = parentTile?.CurrentElement;
			if (tileElement == null || banner == null)
			{
				FSLogger.Debug($"tileElement {tileElement?.Title}, banner {banner}");
				return;
			}

			var adText = banner.GetElement("ADText") as TextBox;
			if (adText != null)
			{
				if (adText.Text != tileElement.Title)
				{
					FSLogger.Debug("pre Title = " + adText.Text + ", current Title = " + tileElement.Title);
					adText.Text = tileElement.Title;
				}
			}
			var bannerExtension = tileElement.UiExtension?.ToObject<BannerExtension>();
			// A missing or empty scroll_interval gives 5000, "8000" gives 8000, and a non-numeric
			// value makes uint.Parse throw.
			var interval = (uint)(!string.IsNullOrEmpty(bannerExtension?.scroll_interval) ? uint.Parse(bannerExtension.scroll_interval) : 5000);
			if (banner.AutoScrollTimerInterval != interval)
			{
				FSLogger.Debug($"pre interval = {banner.AutoScrollTimerInterval}, current interval = {interval}");
				banner.AutoScrollTimerInterval = interval;
			}
		}

		protected override void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
		{
			base.OnUpdateItem(groupIndex, itemIndex, tile);
			ResetViews();
		}

		protected override void OnRemoveItem(int groupIndex, int itemIndex)
		{
			base.OnRemoveItem(groupIndex, itemIndex);
			ResetViews();
		}

		private class BannerExtension
		{
			/// <summary>
			/// Property name matches the key read from the tile element's UiExtension data.
			/// </summary>
			public string scroll_interval { get; set; }
		}

		internal override bool TrySetFocus(bool withDefaultFocus, int preFocusPositionX = -1)
		{
			FSLogger.Debug(" TrySetFocus");
			if (banner == null)
			{
				return false;
			}

			// Already focused counts as success; with no tiles the banner is not given focus and
			// false is returned.
			if (banner.HasFocus())
			{
				return true;
			}

			if (tileViewList.Count > 0)
			{
				FocusManager.Instance.SetCurrentFocusView(banner);
				// Content focus is reported to the view event handler only when focus is moved
				// here.
				Singleton.Resolve<ViewEventHandler>().SendViewEvent(ViewEvent.FocusGainedContent, null);
				return true;
			}

			return false;
		}

		internal override int GetFocusedItemPositionX()
		{
			// Always the centre of the window, whichever banner item is focused.
			return GUIDef.WINDOW_UNIT_WIDTH / 2;
		}

		protected override Component BaseComponent()
		{
			return banner;
		}

		internal override bool HasFocus()
		{
			return banner?.HasFocus() ?? false;
		}

		internal override Tile GetFocusedTile()
		{
			if (lastFocusItemIndex < tileViewList.Count)
			{
				return vm.GetTileViewModel(tileViewList[lastFocusItemIndex].GroupIndex, tileViewList[lastFocusItemIndex].ItemIndex)?.Tile;
			}
			return null;
		}

		private void Tile_FocusLost(BannerTileViewData data)
		{
			TileViewModel tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
			if (tileViewModel != null)
			{
				FSLogger.Info($"tile={tileViewModel.Tile?.ID}");

				data.TileView.OnUnfocused(tileViewModel);
				tileViewModel.Tile?.InvokeUnfocused();
			}
		}

		private void Tile_FocusGained(BannerTileViewData data)
		{
			TileViewModel tileViewModel = vm.GetTileViewModel(data.GroupIndex, data.ItemIndex);
			if (tileViewModel != null)
			{
				FSLogger.Info($"tile={tileViewModel.Tile?.ID}");

				// On the first focus after entry, a single tile is read in Content mode with 0,
				// and several are read with their index and the total count; later moves use plain
				// Content mode.
				if (isFirst)
				{
					int totalCount = vm.GetTotalCount();
					if (totalCount == 1)
					{
						data.TileView.OnFocused(tileViewModel, TtsPlayer.Mode.Content, 0);
					}
					else
					{
						data.TileView.OnFocused(tileViewModel, TtsPlayer.Mode.PlayIndexWithContentInfo, totalCount);
					}
					isFirst = false;
				}
				else
				{
					data.TileView.OnFocused(tileViewModel, TtsPlayer.Mode.Content);
				}
				tileViewModel.Tile?.InvokeFocused();
			}
		}
	}

	/// <summary>
	/// Maps a banner position back to the view model's group and item indices for the tile view
	/// shown there.
	/// </summary>
	internal class BannerTileViewData
	{
		public int GroupIndex { get; set; }
		public int ItemIndex { get; set; }
		public TileView TileView { get; set; }

		public BannerTileViewData(int group, int item, TileView tileView)
		{
			GroupIndex = group;
			ItemIndex = item;
			TileView = tileView;
		}
	}
}
