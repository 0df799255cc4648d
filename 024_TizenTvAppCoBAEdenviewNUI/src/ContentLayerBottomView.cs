/*
 * Builds a small bottom layer: a horizontal list inside a centred container 24 units high. The
 * list's width is recomputed from the item count of group 0 after each insert, removal and reset.
 * Left and Right key-downs on the list are consumed.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class ContentLayerBottomView : ContentLayerListView
	{
		private const int BUTTONLAYER_HEIGHT = 24;

		/// <summary>
		/// Each list item is 9 by 9 units.
		/// </summary>
		private readonly UnitSize itemSize = new UnitSize(9, 9);

		/// <summary>
		/// Must match the ColumnGap of 10 set on the list, because the width formula counts one gap
		/// between each pair of items.
		/// </summary>
		private readonly int itemGap = 10;

		/// <summary>
		/// Extra width added to the list on top of its items and gaps.
		/// </summary>
		private readonly int defaultListWidth = 12;

		public ContentLayerBottomView(ContentView contentView, ContentLayerViewModel vm) : base(contentView, vm)
		{
		}

		protected override void CreateLayerView()
		{
			using (new CheckTime("Create ContentLayer"))
			{
				base.CreateLayerView();
				bridge = new ContentLayerListBridge(this, new List<List<TileViewModel>>(), new List<TileViewModel>());
				contentLayerBg = new Layout(LayoutTypes.Vertical);
				contentLayerBg.Name = "contentLayerBg";
				contentLayerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
				contentLayerBg.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
				contentLayerBg.UnitSizeHeight = BUTTONLAYER_HEIGHT;
				contentLayerBg.LayoutParam.Align = Aligns.Center;
				contentLayerBg.LayoutParam.Padding.Left = 5;
				contentList = new ListH(false, "P_ListH_01");
				contentList.Name = "ContentList";
				// The starting width fits one item: 9 + 12 = 21 units wide and 9 high.
				contentList.UnitSize = new UnitSize(itemSize.Width + defaultListWidth, itemSize.Height);
				contentList.ItemClickEvent += OnItemClickEvent;
				contentList.ClippingEnabled = false;
				contentList.ListEvent += OnListEvent;
				contentList.GroupGap = 0;
				contentList.ColumnGap = 10;
				contentList.SetBridge(bridge);
				contentList.StateSelectEnabled = true;
				contentList.AutoFocusEnabled = false;
				contentList.BounceBackEnabled = false;
				contentList.ScrollBarEnable = false;
				contentList.PushedBackEnabled = false;
				contentList.LongPressMotionEnabled = false;
				contentList.KeyEvent += OnKeyEvent;
				contentLayerBg.Add(contentList);
				parentLayout.Add(contentLayerBg);
				if (listVisibilityTracker == null)
				{
					listVisibilityTracker = new FluxListVisibilityTracker(contentList, null);
					listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
				}
			}
		}

		private bool OnKeyEvent(object sender, View.KeyEventArgs e)
		{
			if (e.Key.State == Key.StateType.Down)
			{
				FSLogger.Debug("OnKeyEvent.contentList Key : " + e.Key.KeyPressedName);
				switch (e.Key.KeyPressedName)
				{
				// Returning true marks Left and Right key-downs as consumed; all other keys and
				// key-ups return false.
				case "Left":
				case "Right":
					return true;
				}
			}
			return false;
		}

		internal override void OnRelayout()
		{
			base.OnRelayout();
		}

		protected override void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
		{
			base.OnInsertTile(groupIndex, itemIndex, tile);
			UpdateListUnitWidht();
		}

		protected override void OnRemoveItem(int groupIndex, int itemIndex)
		{
			base.OnRemoveItem(groupIndex, itemIndex);
			UpdateListUnitWidht();
		}

		public override void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
		{
			base.ResetViews(needDefaultFocus, defaultFocus);
			UpdateListUnitWidht();
		}

		private void UpdateListUnitWidht()
		{
			// Only group 0 is counted.
			int itemCount = bridge.GetItemCount(0);
			FSLogger.Info($"ContentBottomLayer ItemCount : {itemCount}");
			if (itemCount > 0)
			{
				// Example: 3 items give 9 × 3 + 10 × 2 + 12 = 59 units wide and 9 high. With 0
				// items the width is left unchanged, but the layer is still laid out again.
				contentList.UnitSize = new UnitSize(itemSize.Width * itemCount + itemGap * (itemCount - 1) + defaultListWidth, itemSize.Height);
			}
			contentLayerBg.UpdateLayout();
		}

		internal override void Destroy()
		{
			// The list's key handler is removed before base.Destroy disposes the layer views.
			contentList.KeyEvent -= OnKeyEvent;
			base.Destroy();
		}
	}
}
