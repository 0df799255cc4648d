/*
 * Connects accelerator tile data to a FluxTileViewBridge. It creates tile views by type, binds
 * data to them, passes focus changes on to both the view and the tile model, and decides where
 * dividers appear. While AnimateCreate is true, each newly bound view starts transparent and is
 * collected. DiffFinished then fades all collected views to full opacity in one shared animation,
 * so it belongs after the binding of a diff completes. Page visibility, background visibility and
 * selection notifications are raised again as events for subscribers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class AcceleratorBridge : FluxTileViewBridge
    {
        internal event Action AcceleratorPageVisibilityChanged;
        internal event Action<bool> AcceleratorVisibilityChanged;
        internal event Action FocusedItemSelected;
        /// <summary>
        /// Setting this to true also calls ResetFirstFocusOnGroup. Setting it to false only stores
        /// the value.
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
                if (value)
                {
                    ResetFirstFocusOnGroup();
                }
            }
        }

        public bool AnimateCreate { get; set; }

        #region private

        /// <summary>
        /// A single 150 animation is reused for every fade-in batch instead of creating one per
        /// batch.
        /// </summary>
        private AnimationExtension createAnimation = new AnimationExtension(150);
        /// <summary>
        /// Holds views bound while AnimateCreate was true that have not been faded in yet. Because
        /// it is a set, a view bound twice before DiffFinished is animated once.
        /// </summary>
        private readonly HashSet<TileView> animateCreateViews = new HashSet<TileView>();
        private bool firstFocus = true;

        private readonly AcceleratorPageView acceleratorPageView;
        private readonly TileViewFactory tileViewFactory;


        #endregion

        public AcceleratorBridge(
            AcceleratorPageView acceleratorPageView,
            TileViewFactory tileViewFactory,
            IReadOnlyList<IReadOnlyList<TileViewModel>> viewData,
            IReadOnlyList<TileViewModel> groupList) : base(viewData, groupList)
        {
            this.acceleratorPageView = acceleratorPageView;
            this.tileViewFactory = tileViewFactory;
        }

        /// <summary>
        /// Clears, disposes and drops the animation. DiffFinished relies on createAnimation, so it
        /// is not meant to run after this.
        /// </summary>
        public void Dispose()
        {
            createAnimation.Clear();
            createAnimation.Dispose();
            createAnimation = null;
        }

        internal void DiffFinished()
        {
            // With no pending views this returns without touching an animation that may still be
            // running.
            if (animateCreateViews.Any())
            {
                // StopFinal jumps any in-flight fade to its end values before the targets are
                // cleared, so views from the previous batch are not left partly transparent.
                createAnimation.Stop(Animation.EndActions.StopFinal);
                createAnimation.Clear();
                foreach (TileView view in animateCreateViews)
                {
                    createAnimation.AnimateTo(
                        view, "Opacity", 1.0f, new AlphaFunction(AlphaFunction.BuiltinFunctions.EaseOut));
                }

                // The pending set can be emptied before Play because the animation already holds
                // its targets.
                animateCreateViews.Clear();
                createAnimation.Play();
            }
        }

        protected override TileView CreateViewForType(string type)
        {
            TileView view = null;
            FSLogger.Debug(string.Format("Create a new tile view for type {0}, create animate = {1}", type, AnimateCreate));

            // Container types return straight away and skip the TileType assignment and
            // AttachToBridge below. Other types become an AcceleratorTileWrapper when the view
            // plugin manager verifies the type, and an EmptyTileView otherwise.
            if (ContainerTileView.CanCreate(tileViewFactory, type))
            {
                return new ContainerTileView(tileViewFactory);
            }

            var viewPlugManager = Singleton<ViewPluginManager>.GetInstance();
            if (viewPlugManager.Verification(type))
            {
                view = new AcceleratorTileWrapper();
            }
            else
            {
                view = new EmptyTileView();
            }

            view.TileType = type;
            view.AttachToBridge(this);
            return view;
        }

        internal Tuple<int, int> GetMenuWidth(TileViewModel data)
        {
            return AcceleratorTileWrapper.GetMenuWidth(data);
        }

        protected override void Tile_FocusLost(object sender, EventArgs e)
        {
            // Senders that are not TileView, and tiles with no model at the page view's indices,
            // are ignored.
            var tileView = sender as TileView;
            if (tileView == null)
            {
                return;
            }
            acceleratorPageView.GetFocusedComponetIndex(tileView, out var groupIndex, out var itemIndex);
            var data = acceleratorPageView.GetTileViewModel(groupIndex, itemIndex);
            if (data != null)
            {
                tileView.OnUnfocused(data);
                data.Tile?.InvokeUnfocused();
            }
        }

        protected override void Tile_FocusGained(object sender, EventArgs e)
        {
            var tileView = sender as TileView;
            if (tileView == null)
            {
                return;
            }
            // Raising the view makes the focused tile draw above its siblings.
            tileView.RaiseToTop();
            acceleratorPageView.GetFocusedComponetIndex(tileView, out var groupIndex, out var itemIndex);
            var data = acceleratorPageView.GetTileViewModel(groupIndex, itemIndex);
            if (data != null)
            {
                // The first focus in a group since the flag was reset calls OnFocused with
                // PlayIndex mode, the group's item count and its group item, then clears the flag.
                // Later moves within that group use the plain overload.
                if (GetFirstFocusOnGroup(groupIndex))
                {
                    tileView.OnFocused(data, TtsPlayer.Mode.PlayIndex, GetItemCount(groupIndex), GetGroupItem(groupIndex));
                    SetFirstFocusOnGroup(groupIndex, false);
                }
                else
                {
                    tileView.OnFocused(data);
                }
                data.Tile?.InvokeFocused();
            }
        }

        protected override string GetGroupTitleView(TileViewModel data)
        {
            // A null model, a missing element or an empty title all give a single space rather
            // than an empty string.
            if (string.IsNullOrEmpty(data?.CurrentElement?.Title))
            {
                return " ";
            }

            return data.CurrentElement.Title;
        }

        internal override void DisposeItem(TileView view)
        {
            view.UnbindData();
            // The view leaves the pending set before DisposeItem, so DiffFinished never animates a
            // disposed view.
            this.animateCreateViews.Remove(view);
            view.DisposeItem();
        }

        public override bool IsNeedGroupDivider(int groupIndex)
        {
            // The last group has no following group to check, hence the assert. A divider follows
            // group i when group i+1 has a Tile; for example, IsNeedGroupDivider(1) checks group
            // 2.
            FSLogger.Assert(groupIndex != GetGroupCount() - 1, "Error group index, it's the last group!");

            var group = GetGroupItem(groupIndex + 1);
            return group.Tile != null;
        }

        public override bool IsNeedItemDivider(int groupIndex, int itemIndex)
        {
            // A missing element counts as no separator. The last item never gets one: with 4
            // items, itemIndex 3 gives 3 + 1 == 4, so the result is false.
            var isNeedDivider = GetGroupItem(groupIndex).CurrentElement?.ItemSeparator ?? false;
            if (GetItemCount(groupIndex) == itemIndex + 1)
            {
                isNeedDivider = false;
            }

            return isNeedDivider;
        }

        internal void OnAcceleratorVisibilityChanged(bool isVisible)
        {
            FSLogger.Debug(string.Format("Accelerator background visibility changed to {0}", isVisible));
            AcceleratorVisibilityChanged?.Invoke(isVisible);
        }

        internal void OnAcceleratorPageVisibilityChanged()
        {
            FSLogger.Debug("AcceleratorVisibilityChanged");
            AcceleratorPageVisibilityChanged?.Invoke();
        }

        internal void OnFocusedItemSelected()
        {
            FocusedItemSelected?.Invoke();
        }

        internal bool IsAcceleratorVisible()
        {
            return acceleratorPageView.IsVisible();
        }

        protected override void BindData(TileView view, TileViewModel data)
        {
            base.BindData(view, data);
            // A view waits at opacity 0 until DiffFinished fades it in. Otherwise opacity is
            // forced to 1, so a reused view cannot stay transparent.
            if (AnimateCreate)
            {
                view.Opacity = 0.0f;
                animateCreateViews.Add(view);
            }
            else
            {
                view.Opacity = 1.0f;
            }
        }

        private static readonly int GroupTitleHeight = 46;
    }
}
