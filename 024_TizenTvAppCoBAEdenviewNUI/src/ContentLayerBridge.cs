/*
 * Adapts grouped tile view models to NUI tile views for the content layer: it creates a view class
 * per tile type, binds data, and forwards focus changes to both the view and its tile. When
 * AnimateCreate is set, newly bound views start transparent and are collected until DiffFinished
 * fades them all in with one shared animation. The first focus on group 0, while that group's
 * first-focus flag is set, is announced with the total item count and root tile; later focuses
 * announce only content info. Visibility and selection notices from the content layer are
 * re-raised as events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// TileViewBridge for Content area, it handles create, bind, recycle and dispose of TileView
    /// </summary>
    internal class ContentLayerBridge : FluxTileViewBridge
    {
        public bool AnimateCreate { get; set; }

        /// <summary>
        /// Reused for every fade-in batch; DiffFinished clears and refills it rather than creating
        /// a new one.
        /// </summary>
        private AnimationExtension createAnimation = new AnimationExtension(150);
        /// <summary>
        /// Views bound while AnimateCreate was set, waiting at opacity 0 for DiffFinished.
        /// </summary>
        private readonly HashSet<TileView> animateCreateViews = new HashSet<TileView>();
        private readonly ContentLayerView contentLayerView;
        private readonly TileViewFactory tileViewFactory;
        /// <summary>
        /// Raised by the matching On... methods below; each is skipped when it has no handlers.
        /// </summary>
        internal event Action ContentLayerVisibilityChanged;
        internal event Action<bool> ContentVisibilityChanged;
        internal event Action FocusedItemSelected;

        private bool firstFocus = true;
        internal bool FirstFocus
        {
            get { return firstFocus; }
            // Setting true also calls ResetFirstFocusOnGroup; setting false only stores the flag.
            set {
                firstFocus = value;
                if (value)
                {
                    ResetFirstFocusOnGroup();
                }
            }
        }

        /// <summary>
        /// ContentLayerBridge constructor
        /// </summary>
        /// <param name="viewData">The tile-group list</param>
        /// <param name="groupList">The group list</param>
        public ContentLayerBridge(ContentLayerView contentLayerView, TileViewFactory tileViewFactory, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData, IReadOnlyList<TileViewModel> groupList) : base(viewData, groupList)
        {
            this.contentLayerView = contentLayerView;
            this.tileViewFactory = tileViewFactory;
        }

        public void Dispose()
        {
            // createAnimation is set to null afterwards, so DiffFinished must not run after
            // Dispose.
            createAnimation.Clear();
            createAnimation.Dispose();
            createAnimation = null;
        }

        /// <summary>
        /// Start animation for animate all create.
        /// </summary>
        internal void DiffFinished()
        {
            // Nothing happens when no views are pending, so a running animation is left alone.
            if (animateCreateViews.Any())
            {
                // A fade still running is stopped at its end values before being cleared, so views
                // from the previous batch end fully opaque instead of partly transparent.
                createAnimation.Stop(Animation.EndActions.StopFinal);
                createAnimation.Clear();
                foreach (TileView view in animateCreateViews)
                {
                    createAnimation.AnimateTo(view, "Opacity", 1.0f, new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut));
                }
                // The set is emptied before Play, so each view is animated once and the next batch
                // starts empty.
                animateCreateViews.Clear();
                createAnimation.Play();
            }
        }

        protected override TileView CreateViewForType(string type)
        {
            FSLogger.Debug($"Create a new tile view for type {type}, create animate = {AnimateCreate}");
            TileView result = null;
            FSLogger.Debug($"Create a new tile view for type {type}, create animate = {AnimateCreate}");

            // Any type other than the three listed, e.g. "Foo", gets a ContentImageView; TileType
            // keeps the requested string either way.
            switch (type)
            {
                case "VideoContentPreview":
                    result = new ContentVideoView();
                    break;
                case "BookmarkContent":
                    result = new BookMarkContentView();
                    break;
                case "DefaultContent":
                    result = new DefaultContentView();
                    break;
                default:
                    result = new ContentImageView();
                    break;
            }
            result.TileType = type;
            return result;
        }
        protected override void Tile_FocusLost(object sender, global::System.EventArgs e)
        {
            TileView tileView = sender as TileView;
            if (null == tileView)
            {
                return;
            }

            // The sender's group and in-group index resolve its view model; if none is found,
            // neither the view nor the tile is notified.
            contentLayerView.GetFocusedComponetIndex(tileView, out var groupIndex, out var tileIndexInGroup);
            TileViewModel tileViewModel = contentLayerView.GetTileViewModel(groupIndex, tileIndexInGroup);
            if (tileViewModel != null)
            {
                tileView.OnUnfocused(tileViewModel);
                tileViewModel.Tile?.InvokeUnfocused();
            }
        }

        protected override void Tile_FocusGained(object sender, global::System.EventArgs e)
        {
            TileView tileView = sender as TileView;
            if (null == tileView)
            {
                return;
            }

            //Raise to top is an trigger for virtual compositor
            tileView.RaiseToTop();
            contentLayerView.GetFocusedComponetIndex(tileView, out var groupIndex, out var tileIndexInGroup);
            TileViewModel tileViewModel = contentLayerView.GetTileViewModel(groupIndex, tileIndexInGroup);
            if (tileViewModel != null)
            {
                // Group 0's first-focus flag picks the announcement: the first focus reads index
                // with content info, total item count and a view model wrapping the root tile,
                // then clears the flag so later focuses use content info only.
                if (GetFirstFocusOnGroup(0))
                {
                    TileViewModel rootTileViewModel = new TileViewModel(contentLayerView.GetRootTile());
                    tileView.OnFocused(tileViewModel, TtsPlayer.Mode.PlayIndexWithContentInfo, contentLayerView.LayerRefModelItemTotalCount(), rootTileViewModel);
                    SetFirstFocusOnGroup(0, false);
                }
                else
                {
                    tileView.OnFocused(tileViewModel, TtsPlayer.Mode.ContentInfo);
                }
                tileViewModel.Tile?.InvokeFocused();
            }
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            // Reports a call for the last group, which has no following group; the result is
            // always false.
            FSLogger.Assert(groupIndex != (GetGroupCount() - 1), "Error group index, it's the last group!");
            return false;
        }

        internal override void DisposeItem(TileView view)
        {
            view.UnbindData();
            // Removing the view from the pending set keeps DiffFinished from animating a disposed
            // view.
            animateCreateViews.Remove(view);
            view.DisposeItem();
        }

        /// <summary>
        /// This method is used for judging group/info visible
        /// Now we are no differences between group/info
        /// </summary>
        /// <param name="groupIndex"></param>
        /// <returns></returns>
        public bool IsGroupDividerVisible(int groupIndex)
        {
            FSLogger.Assert(groupIndex != (GetGroupCount() - 1), "Error group index, it's the last group!");
            // Visible when the next group's item carries a tile; e.g. with 3 groups, index 1
            // checks group 2, while index 2 has no next group, which is why the assert rejects the
            // last index.
            return GetGroupItem(groupIndex + 1).Tile != null;
        }

        internal void OnContentVisibilityChanged(bool isVisible)
        {
            FSLogger.Debug($"Content background visibility changed to {isVisible}");
            ContentVisibilityChanged?.Invoke(isVisible);
        }

        internal void OnContentLayerVisibilityChanged()
        {
            FSLogger.Debug("OnContentLayerVisibilityChanged");
            ContentLayerVisibilityChanged?.Invoke();
        }

        internal void OnFocusedItemSelected()
        {
            FocusedItemSelected?.Invoke();
        }

        internal bool IsContentVisible()
        {
            return contentLayerView.IsVisible();
        }

        protected override void BindData(TileView view, TileViewModel data)
        {
            base.BindData(view, data);
            // With AnimateCreate the view is hidden and queued for DiffFinished; otherwise opacity
            // is set to 1 so a recycled view left at 0 from an earlier animated bind is shown.
            if (AnimateCreate)
            {
                view.Opacity = 0;
                animateCreateViews.Add(view);
            }
            else
            {
                view.Opacity = 1.0f;
            }
        }
    }
}
