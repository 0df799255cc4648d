/*
 * Builds a content layer view that registers itself as an observer of a ContentLayerViewModel and
 * sends each change event to a virtual per-item or per-group hook; in this class those hooks do
 * nothing. It keeps a remembered focus position (group, item, offset). SwapIn and ResetViews
 * restore it from the view model, TrySetFocus(Tile, bool) updates it, and SwapOut clears it.
 * CreateViews builds the layer only when the parent is a Layout, and UpdateParent later moves
 * contentLayerBg under a new parent and records the layer count. An Up key-down on contentLayerBg
 * is raised as FirstListUpEvent once the handler is attached.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class ContentLayerBaseView : FSViewBase
	{
		/// <summary>
		/// Prefix for this view's log lines.
		/// </summary>
		protected readonly string tag;
		private ContentView contentView;
		protected ContentLayerViewModel vm;
		/// <summary>
		/// These three fields hold the remembered focus position; GetListPosition reads them and
		/// SwapOut resets each of them to 0.
		/// </summary>
		protected int lastFocusItemIndex = 0;
		protected int lastFocusGroupIndex = 0;
		protected int lastFocusOffset = 0;
		/// <summary>
		/// Stays -1 until UpdateParent stores a count; UnSubscribeKeyEvent acts only when it is 0,
		/// and SwapOut sets it back to -1.
		/// </summary>
		protected int layerCount = -1;

		/// <summary>
		/// Last visibility applied by NotifyVisibilityChange, so a repeated call with the same
		/// value changes nothing.
		/// </summary>
		protected bool isVisible = false;

		protected Layout parentLayout = null;
		protected Layout contentLayerBg = null;

		/// <summary>
		/// Backing delegate for FirstListUpEvent; OnTopListKeyEvent invokes it with 0.
		/// </summary>
		private EventHandler<int> firstListUpEventHandler;
		public event EventHandler<int> FirstListUpEvent
		{
			add
			{
				firstListUpEventHandler += value;
			}
			remove
			{
				firstListUpEventHandler -= value;
			}
		}

		public ContentLayerBaseView(ContentView contentView, ContentLayerViewModel vm)
		{
			this.contentView = contentView;
			this.vm = vm;
			// Registering here is what lets OnNotify receive the view model's change events.
			this.vm.AddObserver(this);
		}

		/// <summary>
		/// Looks up the tile's group and item through the view model, stores them, then calls the
		/// virtual overload with withDefaultFocus false; the stored offset is left unchanged. If
		/// the view model returns no position, it returns false and the stored indices stay as they
		/// were.
		/// </summary>
		internal bool TrySetFocus(Tile focusTile, bool withAnimation)
		{
			ListViewModel.Position position = vm.GetPosition(focusTile);
			if (position != null)
			{
				FSLogger.Info($"TrySetFocus Group(Tile focusTile, bool withAnimation) {position.Group}, Item {position.Item}");
				lastFocusGroupIndex = position.Group;
				lastFocusItemIndex = position.Item;
				return TrySetFocus(false);
			}
			return false;
		}

		/// <summary>
		/// This class has no list to focus, so it always reports failure; subclasses supply the
		/// real focusing.
		/// </summary>
		internal virtual bool TrySetFocus(bool withDefaultFocus, int preFocusPositionX = -1)
		{
			return false;
		}

		private void LoadPosition()
		{
			// A saved LastPosition takes priority; otherwise the fallback is built from the
			// current fields, so they keep their values. For example, fields (2, 5, 0) with a null
			// LastPosition stay (2, 5, 0).
			ListViewModel.Position position = vm.LastPosition ?? new ListViewModel.Position(lastFocusGroupIndex, lastFocusItemIndex, lastFocusOffset);
			lastFocusItemIndex = position.Item;
			lastFocusGroupIndex = position.Group;
			lastFocusOffset = position.Offset;
		}

		internal virtual void SwapIn()
		{
			using (new CheckTime("ContentLayerBaseView SwapIn"))
			{
				LoadPosition();
			}
		}

		/// <summary>
		/// Group is passed first here, as in LoadPosition's fallback; any change
		/// must keep the order the Position constructor expects.
		/// </summary>
		public virtual ListViewModel.Position GetListPosition()
		{
			return new ListViewModel.Position(lastFocusGroupIndex, lastFocusItemIndex, lastFocusOffset);
		}

		internal virtual void SwapOut()
		{
			layerCount = -1;
			lastFocusItemIndex = 0;
			lastFocusGroupIndex = 0;
			lastFocusOffset = 0;
		}

		/// <summary>
		/// Only a key-down named "Up" is consumed (returns true) and raised as FirstListUpEvent
		/// with argument 0; every other key, and every key-up, returns false.
		/// </summary>
		private bool OnTopListKeyEvent(object sender, View.KeyEventArgs e)
		{
			if (e.Key.State == Key.StateType.Down)
			{
				switch (e.Key.KeyPressedName)
				{
				case "Up":
					FSLogger.Debug("Top list receive Up key");
					firstListUpEventHandler?.Invoke(this, 0);
					return true;
				}
			}
			return false;
		}

		internal override void CreateViews(object parent)
		{
			FSLogger.Debug(tag + ".CreateViews");
			// A parent that is not a Layout becomes null through the as-cast and only logs an
			// error, so no layer is built; subclass CreateLayerView methods add to parentLayout
			// and rely on this check.
			parentLayout = parent as Layout;
			if (parentLayout == null)
			{
				FSLogger.Error("parent view is null");
			}
			else
			{
				CreateLayerView();
			}
		}

		public override void OnNotify(FSViewModelEventArgs args)
		{
			FSLogger.Debug(tag + ".OnNotify " + args.ToString());
			// Event types not listed here are ignored; a reset calls ResetViews(true, null), which
			// reloads the remembered position.
			switch (args.Type)
			{
			case FSEventArgs.FSEventType.ViewModelUpdateItem:
				OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
				break;
			case FSEventArgs.FSEventType.ViewModelRemoveItem:
				OnRemoveItem(args.GroupIndex, args.ItemIndex);
				break;
			case FSEventArgs.FSEventType.ViewModelInsertItem:
				OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
				break;
			case FSEventArgs.FSEventType.ViewModelInsertGroup:
				OnInsertGroup(args.GroupIndex, args.Tile);
				break;
			case FSEventArgs.FSEventType.ViewModelRemoveGroup:
				OnRemoveGroup(args.GroupIndex);
				break;
			case FSEventArgs.FSEventType.ViewModelUpdateGroup:
				OnUpdateGroup(args.GroupIndex, args.Tile);
				break;
			case FSEventArgs.FSEventType.ViewModelReset:
				ResetViews(true, null);
				break;
			}
		}

		protected virtual void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
		{
		}

		protected virtual void OnInsertGroup(int groupIndex, TileViewModel tile)
		{
		}

		protected virtual void OnRemoveGroup(int groupIndex)
		{
		}

		protected virtual void OnUpdateGroup(int groupIndex, TileViewModel tile)
		{
		}

		protected virtual void OnRemoveItem(int groupIndex, int itemIndex)
		{
		}

		protected virtual void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
		{
		}

		internal void FirstListUnSubscribeKeyEvent()
		{
			FSLogger.Debug("ContentBaseView FirstListUnSubscribeKeyEvent");
			// The handler is detached only when BaseComponent returns non-null, and this class's
			// BaseComponent returns null, so the step takes effect only in a subclass that
			// overrides it.
			Component baseComponent = BaseComponent();
			if (baseComponent != null)
			{
				contentLayerBg.KeyEvent -= OnTopListKeyEvent;
			}
		}

		protected virtual Component BaseComponent()
		{
			return null;
		}

		internal void FirstListOnContentLayer()
		{
			FSLogger.Debug("ContentBaseView UnSubscribeKeyEvent");
			Component baseComponent = BaseComponent();
			if (baseComponent != null)
			{
				// Standard event semantics apply: each successful call adds the handler again, so
				// it must be paired with FirstListUnSubscribeKeyEvent.
				contentLayerBg.KeyEvent += OnTopListKeyEvent;
			}
		}

		internal virtual int GetFocusedItemPositionX()
		{
			return 0;
		}

		protected virtual void CreateLayerView()
		{
		}

		public virtual void SetLayerProperty(Tile parentTile)
		{
		}

		public virtual void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
		{
			LoadPosition();
		}

		internal override Tile GetFocusedTile()
		{
			return null;
		}

		internal override void OnHide()
		{
			FSLogger.Debug(tag + ".OnHide");
		}

		internal override void OnShow(bool withAni)
		{
			FSLogger.Debug($"{tag}.OnShow, withAni = {withAni}");
		}

		internal void UnSubscribeKeyEvent()
		{
			FSLogger.Debug("ContentBaseView UnSubscribeKeyEvent");
			// Detaching happens only when the count recorded by UpdateParent is 0.
			if (layerCount == 0)
			{
				FirstListUnSubscribeKeyEvent();
			}
		}

		internal Tile GetRootTile()
		{
			return vm?.GetRoot();
		}

		internal virtual void OnEnlargeChanged()
		{
		}

		internal virtual void OnHighContrastChanged()
		{
		}

		internal virtual void OnHideAfterAnimation()
		{
			FSLogger.Debug(tag + ".OnHideAfterAnimation");
		}

		internal virtual void ResetContentLayerList()
		{
			FSLogger.Debug(tag + ".ResetContentLayerList");
		}

		internal virtual void SubscribeKeyEvent()
		{
			FSLogger.Debug("ContentBaseView SubscribeKeyEvent");
		}

		internal virtual void OnRelayout()
		{
		}

		internal int GetLayerCount()
		{
			return layerCount;
		}

		/// <summary>
		/// Returns true only when the visibility actually flips; it then shows or hides the given
		/// tile and every group tile of the view model.
		/// </summary>
		internal virtual bool NotifyVisibilityChange(Tile tile, bool visible)
		{
			if (isVisible != visible)
			{
				isVisible = visible;
				if (isVisible)
				{
					tile?.InvokeShow();
				}
				else
				{
					tile?.InvokeHide();
				}
				NotifyVisibilityChangeToSection(isVisible);
				return true;
			}
			return false;
		}

		private void NotifyVisibilityChangeToSection(bool isVisible)
		{
		    // Each group tile receives the same show or hide as the layer's tile.
		    IReadOnlyList<TileViewModel> groupList = vm?.GetGroupList();
		    foreach (TileViewModel group in groupList)
		    {
		        FSLogger.Debug($"{group.Tile?.ID} VisibilityChange : {isVisible}");
		        if (isVisible)
		        {
		            group.Tile?.InvokeShow();
		        }
		        else
		        {
		            group.Tile?.InvokeHide();
		        }
		    }
		}

		internal virtual void Destroy()
		{
			// The field is passed by ref so the helper can replace it.
			EraseUtil.DisposeAndEraseLayout(ref contentLayerBg);
		}

		internal virtual void ReloadView()
		{
		}

		internal void UpdateParent(object parent, int count)
		{
			Layout layout = parent as Layout;
			if (layout != null)
			{
				FSLogger.Debug("Updateparent" + count);
				// contentLayerBg is detached from its current parent before it is added to the new
				// layout, which is then laid out again.
				contentLayerBg.Unparent();
				parentLayout = layout;
				parentLayout.Add(contentLayerBg);
				parentLayout.UpdateLayout();
			}
			// The count is stored even when the parent is not a Layout.
			layerCount = count;
		}

		internal virtual bool HasFocus()
		{
			return false;
		}

		internal int GetTotalItemCount()
		{
			// Returns 0 when there is no view model.
			return vm?.GetTotalCount() ?? 0;
		}

		public void SetViewRecycler(Recycler<string, TileView> recycler)
		{
		}
	}
}
