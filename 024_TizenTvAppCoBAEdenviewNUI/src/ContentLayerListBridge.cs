/*
 * Adapts grouped tile view models into NUI tile views for the content layer list. It creates a
 * view per tile type, binds data, and forwards focus changes to both the view and its tile. While
 * AnimateCreate is set, newly bound views start transparent and are queued, and DiffFinished later
 * fades them all in with one shared animation. Focus handlers ask the owning ContentLayerListView
 * to map a view back to group and item indices before looking up its model. The first focus in
 * group 0 after a reset gets extra context.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using System.Linq;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentLayerListBridge : FluxTileViewBridge
    {
        internal event Action ContentLayerVisibilityChanged;
        internal event Action<bool> ContentVisibilityChanged;
        /// <summary>
        /// One animation object is reused for every fade-in batch; Dispose clears it, releases it
        /// and sets the field to null.
        /// </summary>
        private AnimationExtension createAnimation = new AnimationExtension(150);
        public bool AnimateCreate { get; set; }
        /// <summary>
        /// Setting true also calls ResetFirstFocusOnGroup, so the next focus in group 0 is handled
        /// as a first focus again; setting false only stores the flag.
        /// </summary>
        internal bool FirstFocus
        {
            get { return firstFocus; }
            set
            {
                firstFocus = value;
                if (value == true)
                {
                    ResetFirstFocusOnGroup();
                }
            }
        }
        private readonly ContentLayerListView contentLayerView;
        /// <summary>
        /// Views bound while AnimateCreate was true, held at opacity 0 until DiffFinished;
        /// DisposeItem removes a view here so a disposed view is never animated.
        /// </summary>
        private readonly HashSet<TileView> animateCreateViews = new HashSet<TileView>();
        private bool firstFocus = true;
        public ContentLayerListBridge(ContentLayerListView contentLayerView, IReadOnlyList<IReadOnlyList<TileViewModel>> viewData,
            IReadOnlyList<TileViewModel> groupList) : base(viewData, groupList)
        {
            this.contentLayerView = contentLayerView;
        }

        public void Dispose()
        {
            createAnimation.Clear();
            createAnimation.Dispose();
            createAnimation = null;
        }

        /// <summary>
        /// Stops any running batch at its final values, clears it, then adds one ease-out
        /// opacity-to-1 step per queued view and plays them together; with an empty queue nothing
        /// happens and visible views are untouched.
        /// </summary>
        internal void DiffFinished()
        {
            if (animateCreateViews.Any())
            {
                createAnimation.Stop(Animation.EndActions.StopFinal);
                createAnimation.Clear();
                foreach (var view in animateCreateViews)
                {
                    createAnimation.AnimateTo(view, "Opacity", 1f, new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut));
                }
                animateCreateViews.Clear();
                createAnimation.Play();
            }
        }

        /// <summary>
        /// Types verified by the ViewPluginManager singleton get a ContentTileWrapper; any other
        /// type gets an EmptyTileView, and either view keeps the type string in TileType.
        /// </summary>
        protected override TileView CreateViewForType(string type)
        {
            FSLogger.Debug($"Create a new tile view for type {type}, create animate = {AnimateCreate}");
            TileView view = null;
            FSLogger.Debug($"Create a new tile view for type {type}, create animate = {AnimateCreate}");
            if (Singleton<ViewPluginManager>.GetInstance().Verification(type))
            {
                view = new ContentTileWrapper();
            }
            else
            {
                view = new EmptyTileView();
            }

            view.TileType = type;
            return view;
        }

        /// <summary>
        /// Returns quietly when the sender is not a TileView, when either index is -1 (the list
        /// cannot place the view), or when no model exists; otherwise it notifies the view first,
        /// then the tile.
        /// </summary>
        protected override void Tile_FocusLost(object sender, EventArgs e)
        {
            TileView view = sender as TileView;
            if (view == null)
            {
                return;
            }
            contentLayerView.GetFocusedComponetIndex(view, out int groupIndex, out int itemIndex);
            if (groupIndex == -1 || itemIndex == -1)
            {
                return;
            }

            TileViewModel tvm = contentLayerView.GetTileViewModel(groupIndex, itemIndex);
            if (tvm != null)
            {
                FSLogger.Info("tile=" + tvm.Tile?.ID);
                view.OnUnfocused(tvm, false);
                tvm.Tile?.InvokeUnfocused();
            }
        }

        protected override void Tile_FocusGained(object sender, EventArgs e)
        {
            TileView view = sender as TileView;
            if (view == null)
            {
                return;
            }

            // Raised before the index lookup, so the focused view draws over its neighbours even
            // when the lookup then fails.
            view.RaiseToTop();
            contentLayerView.GetFocusedComponetIndex(view, out int groupIndex, out int itemIndex);
            if (groupIndex == -1 || itemIndex == -1)
            {
                return;
            }

            TileViewModel tvm = contentLayerView.GetTileViewModel(groupIndex, itemIndex);
            if (tvm != null)
            {
                FSLogger.Info("tile=" + tvm.Tile?.ID);
                // Only the first focus in group 0 since FirstFocus was last reset passes
                // PlayIndexWithContentInfo, the total item count and a model wrapping the root
                // tile, then clears the flag; every later focus uses ContentInfo with a count of
                // 0.
                if (GetFirstFocusOnGroup(0))
                {
                    TileViewModel item = new TileViewModel(contentLayerView.GetRootTile());
                    view.OnFocused(tvm, TtsPlayer.Mode.PlayIndexWithContentInfo, contentLayerView.GetTotalItemCount(), item, null);
                    SetFirstFocusOnGroup(0, false);
                }
                else
                {
                    view.OnFocused(tvm, TtsPlayer.Mode.ContentInfo, 0, null, null);
                }
                tvm.Tile?.InvokeFocused();
            }
        }

        /// <summary>
        /// Asserts that groupIndex is not the last group, then always answers false.
        /// </summary>
        public override bool IsNeedGroupDivider(int groupIndex)
        {
            FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");
            return false;
        }

        /// <summary>
        /// Unbinds the view and drops it from the fade queue before disposing it.
        /// </summary>
        internal override void DisposeItem(TileView view)
        {
            string id = (string)view.TileType;
            view.UnbindData();
            animateCreateViews.Remove(view);
            view.DisposeItem();
            view = null;
        }

        /// <summary>
        /// A divider shows when the next group's group item has a tile, so groupIndex must be below
        /// the last index; with 3 groups, index 1 reads group 2.
        /// </summary>
        public bool IsGroupDividerVisible(int groupIndex)
        {
            FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");
            return GetGroupItem(groupIndex+1).Tile != null;
        }

        internal void OnContentVisibilityChanged(bool isVisible)
        {
            FSLogger.Debug($"Content background visibility changed to {isVisible}");

            this.ContentVisibilityChanged?.Invoke(isVisible);
        }

        internal void OnContentLayerVisibilityChanged()
        {
            FSLogger.Debug($"OnContentLayerVisibilityChanged");
            this.ContentLayerVisibilityChanged?.Invoke();
        }

        /// <summary>
        /// Opacity is decided on every bind: 0 and queued while AnimateCreate is true, otherwise 1
        /// at once, so a reused view bound without animation is made visible again.
        /// </summary>
        protected override void BindData(TileView view, TileViewModel data)
        {
            base.BindData(view, data);
            if (AnimateCreate)
            {
                view.Opacity = 0f;
                animateCreateViews.Add(view);
            }
            else
            {
                view.Opacity = 1f;
            }
        }
    }
}
