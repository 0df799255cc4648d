/*
 * Supplies accelerator tile rows to the TileViewBridge base class: it hands out tile views, binds
 * them, tracks focus per group and builds group titles. Views come from a recycler keyed by tile
 * type and go back into it in DisposeItem. Every item resolves to the single Default type, so they
 * all share one pool. When AnimateCreate is on, BindData hides each newly bound view and queues
 * it, and DiffFinished fades the whole queue in with one animation. SetViewRecycler must be called
 * before the base class asks for any view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
  class AcceleratorBridge : TileViewBridge<AcceleratorBridge.AcceleratorType>
  {
    public enum AcceleratorType
    {
      Default
    }

    private static readonly int GroupTitleHeight = 46;

    private readonly AcceleratorPageView acceleratorPageView;

    public bool AnimateCreate { get; set; }

    private bool firstFocus = true;

    /// <summary>
    /// Setting this to true also runs the base class's per-group reset; setting it to false only
    /// stores the value.
    /// </summary>
    internal bool FirstFocus
    {
      get
      {
        return firstFocus;
      }

      set
      {
        firstFocus = value;
        if (value) {
          ResetFirstFocusOnGroup();
        }
      }
    }

    private AnimationExtension createAnimation = new AnimationExtension(150);

    /// <summary>
    /// Views bound while AnimateCreate is on, waiting at zero opacity for the next DiffFinished.
    /// </summary>
    private readonly HashSet<TileView> animateCreateViews = new HashSet<TileView>();

    private Recycler<AcceleratorType, TileView> recycler;

    internal event Action AcceleratorPageVisibilityChanged;

    public AcceleratorBridge(AcceleratorPageView acceleratorPageView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData,
      IReadOnlyList<TileViewModel> groupList) :
        base(FocusBlocker.BlockType.Accelerator, viewData, groupList)
    {
      this.acceleratorPageView = acceleratorPageView;
    }

    public void Dispose()
    {
      createAnimation.Clear();
      createAnimation.Dispose();
      createAnimation = null;
    }

    internal void SetViewRecycler(Recycler<AcceleratorType, TileView> recycler)
    {
      this.recycler = recycler;
    }

    private TileView CreateNewView(AcceleratorType type)
    {
      return new DummyView();
    }

    /// <summary>
    /// Any running fade is stopped at its final values and cleared before the queued views are
    /// added, so earlier views end fully visible and only the new batch animates from zero. The
    /// queue is then emptied so each view fades only once.
    /// </summary>
    internal void DiffFinished()
    {
      if (animateCreateViews.Any()) {
        createAnimation.Stop(Tizen.NUI.Animation.EndActions.StopFinal);
        createAnimation.Clear();
        foreach (var view in animateCreateViews) {
          createAnimation.AnimateTo(view, "Opacity", 1f, new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut));
        }
        animateCreateViews.Clear();
        createAnimation.Play();
      }
    }

    protected override TileView CreateViewForType(AcceleratorType type)
    {
      // A null from the recycler means the pool is empty. A fresh view gets its TileType stored so
      // DisposeItem can put it back under the same key, while a reused view is shown again.
      var view = recycler.Obtain(type);
      if (view == null) {
        FSLogger.Debug(string.Format("Create a new tile view for type {0}, create animate = {1}", type, AnimateCreate));
        view = CreateNewView(type);
        view.TileType = type;
      } else {
        FSLogger.Debug(string.Format("Reuse old tile view for type {0}, create animate = {1}", type, AnimateCreate));
        view.Show();
      }
      view.AttachToBridge(this);
      return view;
    }

    protected override void HandleFocusChange(TileView view, TileViewModel data, int groupIndex, int itemIndex, bool focused, bool selected)
    {
      FSLogger.Debug(string.Format("FocusChange tile={0} focused={1} selected={2}", data?.Tile?.ID, focused, selected));
      if (focused) {
        if (FocusBlocker.IsActive(blockerType)) {
          view.OnFocused(data);
        } else {
          // Both branches call OnFocused the same way. What differs is that focusing a group
          // clears its first-focus flag and re-arms the flag on every other group, and this is
          // skipped while the accelerator focus blocker is active.
          if (GetFirstFocusOnGroup(groupIndex)) {
            view.OnFocused(data);
            SetFirstFocusOnGroup(groupIndex, false);
          } else {
            view.OnFocused(data);
          }

          var count = GetGroupCount();
          for (int index = 0; index < count; ++index) {
            if (groupIndex != index) {
              SetFirstFocusOnGroup(index, true);
            }
          }
        }
      } else {
        view.OnUnfocused(data, selected);
      }
    }

    protected override AcceleratorType ResolveItemType(TileViewModel data)
    {
      FSLogger.Debug("id=" + data.Tile?.ID + " type=" + data.Type);
      return AcceleratorType.Default;
    }

    /// <summary>
    /// The normal, focused and selected sizes are all zero here.
    /// </summary>
    protected override Size2D GetNormalViewSize(TileViewModel data)
    {
      return new Size2D(0, 0);
    }

    internal Size2D GetNormalTileSize(TileViewModel data)
    {
      var normalSize = GetNormalViewSize(data);
      return new Size2D(normalSize.Width, normalSize.Height);
    }

    protected override Size2D GetFocusedViewSize(TileViewModel data)
    {
      return new Size2D(0, 0);
    }

    public override View GetRemindView(int groupIndex, int itemIndex, View view)
    {
      // Falls back to the given view when it is not a TileView or its remind view is null.
      return (view as TileView)?.GetRemindView() ?? view;
    }

    protected override Size2D GetSelectedViewSize(TileViewModel data)
    {
      return new Size2D(0, 0);
    }
    protected override Tizen.NUI.BaseComponents.View CreateGroupTitleView()
    {
      FSLogger.Debug("CreateGroupTitle");
      var label = new TextLabel();
      // Centres the enlarged title on its original 46-unit slot by moving it up by half the extra
      // height. With a ratio of 1.2 the extra is 9.2, so y is 18 - 4.6 = 13.4, and the height set
      // in BindGroupTitleView is 55.2.
      label.Position = new Position(0, 18 - GroupTitleHeight * (GUIDef.FONT_ENLARGE_RATIO - 1f) / 2f, 0f);
      label.BindStyle("R_BLACKTEXT_TITLE2");
      label.PixelSize = GUIDef.FONT_SIZE_31;
      label.VerticalAlignment = VerticalAlignment.Center;
      return label;
    }
    protected override void BindGroupTitleView(View view, TileViewModel data)
    {
      var titleView = view as TextLabel;
      if (titleView == null) {
        FSLogger.Error("titleView is null.");
        return;
      }
      titleView.Text = data.CurrentElement?.Title ?? string.Empty;
      titleView.SizeHeight = GroupTitleHeight * GUIDef.FONT_ENLARGE_RATIO;
    }

    internal override void DisposeItem(TileView view)
    {
      var type = (AcceleratorType)view.TileType;
      view.UnbindData();
      // Removing the view from the fade queue keeps a recycled view from being faded in by a later
      // DiffFinished under its new data.
      animateCreateViews.Remove(view);
      recycler.Put(type, view);
    }

    protected override void ItemVisibleChange(TileViewModel data, TileView view, LinearBridge.ItemVisibleChangeType type)
    {
    }

    internal void OnAcceleratorPageVisibilityChanged()
    {
      FSLogger.Debug("AcceleratorPageVisibilityChanged");
      AcceleratorPageVisibilityChanged?.Invoke();
    }

    protected override void BindData(TileView view, TileViewModel data)
    {
      base.BindData(view, data);
      // Opacity is set in both branches because a recycled view may still carry zero opacity from
      // an earlier animated bind.
      if (AnimateCreate) {
        view.Opacity = 0f;
        animateCreateViews.Add(view);
      } else {
        view.Opacity = 1f;
      }
    }
  }
}
