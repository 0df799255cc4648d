/*
 * Builds a vertical content layer made of a title row above a horizontal list, whose contents come
 * from a ContentLayerListBridge, and adds the layer to parentLayout. SetLayerProperty takes the
 * title text from the parent tile's current element. The title's UnitPositionY is animated to 0,
 * or to -2 when the first completely visible list item is also the focused item. Relayout, reload
 * and a title change all run that animation again. Destroy disposes the base background, then the
 * title, its background and the animation.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class ContentLayerBasicView : ContentLayerListView
	{
		private Layout contentLayerTitleBackground = null;
		private TextBox contentLayerTitle = null;
		private FluxAnimation groupTitleAni;

		public ContentLayerBasicView(ContentView contentView, ContentLayerViewModel vm)
			: base(contentView, vm)
		{
		}

		protected override void CreateLayerView()
		{
			using (new CheckTime("Create ContentLayer"))
			{
				// The bridge starts with empty group and item lists.
				bridge = new ContentLayerListBridge(this, new List<List<TileViewModel>>(), new List<TileViewModel>());
				contentLayerBg = new Layout(LayoutTypes.Vertical);
				contentLayerBg.Name = "contentLayerBg";
				contentLayerBg.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
				contentLayerBg.UnitSizeHeight = GUIDef.CONTENTLAYER_HEIGHT;
				contentLayerBg.LayoutParam.Padding.Left = 0;
				contentLayerBg.LayoutParam.Padding.Right = 0;
				contentLayerBg.LayoutParam.Padding.Top = 3;
				contentLayerBg.LayoutParam.Padding.Bottom = 0;
				contentLayerBg.LayoutParam.ItemGap = 1;
				contentLayerTitleBackground = new Layout(LayoutTypes.Vertical);
				contentLayerTitleBackground.Name = "contentLayerfluxV";
				contentLayerTitleBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
				contentLayerTitleBackground.UnitSizeHeight = 6;
				contentLayerTitleBackground.LayoutParam.Padding.Left = 5;
				contentLayerTitleBackground.LayoutParam.Padding.Right = 0;
				contentLayerTitleBackground.LayoutParam.Padding.Top = 0;
				contentLayerTitleBackground.LayoutParam.Padding.Bottom = 0;
				contentLayerTitleBackground.LayoutParam.ItemGap = 0;
				contentLayerBg.Add(contentLayerTitleBackground);
				contentLayerTitle = new TextBox("C_TextBoxSingleLine_01");
				contentLayerTitle.Name = "ContentLayerTitle";
				contentLayerTitle.ThemeTextColorPreset = "CP_Info1100";
				contentLayerTitle.PointSize = Constant.T28;
				contentLayerTitle.OverflowOption = 4;
				contentLayerTitle.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
				contentLayerTitle.UnitSizeHeight = 6;
				contentLayerTitle.HorizontalAlign = HorizontalAlignment.Begin;
				contentLayerTitle.VerticalAlign = VerticalAlignment.Bottom;
				contentLayerTitle.UnitMargin = new Extents(0, 0, 0, 0);
				contentLayerTitleBackground.Add(contentLayerTitle);
				// Lays out the title after it is added so its size is settled before the list
				// follows it.
				contentLayerTitle.UpdateLayout();
				contentList = new ListH(false, "P_ListH_01");
				contentList.Name = "ContentList";
				contentList.UnitSizeHeight = 32;
				contentList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
				contentList.ItemClickEvent += OnItemClickEvent;
				contentList.ExpandClippingWidthToUIArea = false;
				contentList.LayoutParam.ExpandWidthToUIArea = true;
				contentList.ClippingEnabled = false;
				contentList.ListEvent += OnListEvent;
				contentList.GroupGap = 0;
				contentList.SetBridge(bridge);
				contentList.Padding = new Extents(5, 5, 0, 0);
				contentList.StateSelectEnabled = true;
				contentList.AutoFocusEnabled = false;
				contentLayerBg.Add(contentList);
				// parentLayout is non-null here because CreateViews calls CreateLayerView only
				// after it checks the parent.
				parentLayout.Add(contentLayerBg);
				groupTitleAni = new FluxAnimation();
				// The null check creates the tracker and subscribes its handler only once, even if
				// this method runs again.
				if (listVisibilityTracker == null)
				{
					listVisibilityTracker = new FluxListVisibilityTracker(contentList, null);
					listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
				}
				contentLayerBg.UpdateLayout();
			}
		}

		internal override void OnRelayout()
		{
			contentLayerTitle.UpdateLayout();
			contentList.UpdateLayout();
			GroupTitleAnimation(true);
		}

		internal override void ReloadView()
		{
			GroupTitleAnimation(true);
		}

		protected override void GroupTitleAnimation(bool checkPosition)
		{
			// Stops a running title animation before Clear, so only one animation drives the title
			// at a time.
			if (groupTitleAni.State == Animation.States.Playing)
			{
				groupTitleAni.Stop(Animation.EndActions.Cancel);
			}
			if (contentList != null && contentLayerTitle != null)
			{
				int value = 0;
				// Example: if the first completely visible item is group 0, item 0, and focus is
				// on (0, 0), the value is -2. If focus is on (0, 1), or nothing is focused (-1),
				// the value stays 0. When checkPosition is false the value is always 0.
				if (checkPosition)
				{
					contentList.GetFirstCompleteVisibleItem(out var itemIndex, out var groupIndex, out var component);
					contentList.GetFocusedItemIndex(out var focusedItemIndex, out var focusedGroupIndex);
					if (focusedItemIndex != -1 && focusedGroupIndex != -1 && itemIndex == focusedItemIndex && groupIndex == focusedGroupIndex)
					{
						value = -2;
					}
				}
				groupTitleAni.Clear();
				// Animates the title from its current Y toward the value over the 0 to 300 window,
				// using the flux basic alpha function.
				groupTitleAni.AnimateTo(contentLayerTitle, "UnitPositionY", value, 0, 300, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
				groupTitleAni.Play();
			}
		}

		internal override void Destroy()
		{
			// base.Destroy disposes contentLayerBg first, before the title pieces inside it.
			base.Destroy();
			EraseUtil.DisposeAndEraseComponent(ref contentLayerTitle);
			EraseUtil.DisposeAndEraseLayout(ref contentLayerTitleBackground);
			EraseUtil.DisposeAndEraseAni(ref groupTitleAni);
		}

		public override void SetLayerProperty(Tile parentTile)
		{
			FSLogger.Debug(tag + ".SetBackground data=" + TileUtils.Describe(vm.GetDataList()));
			// A null tile leaves everything unchanged, including the base class's property
			// handling.
			if (parentTile == null)
			{
				return;
			}
			base.SetLayerProperty(parentTile);
			if (contentLayerTitle.Text != parentTile.CurrentElement?.Title)
			{
				// A null or empty element title shows the literal placeholder "ContentLayer
				// Title"; a relayout and the title animation run only when the text differs.
				contentLayerTitle.Text = (string.IsNullOrEmpty(parentTile.CurrentElement?.Title) ? "ContentLayer Title" : parentTile.CurrentElement.Title);
				FSLogger.Debug("ContentLayer Title Update : " + contentLayerTitle.Text);
				contentLayerTitle.UpdateLayout();
				GroupTitleAnimation(true);
			}
			FSLogger.Debug(tag + ".SetBackground done");
		}
	}
}
