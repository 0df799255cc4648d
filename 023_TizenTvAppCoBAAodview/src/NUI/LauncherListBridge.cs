/*
 * Connects grouped tile view models to the base tile bridge for the launcher block. Every item
 * resolves to one type and gets a DummyView, and DummyView's static sizes serve the normal,
 * focused and selected states. The bridge passes focus and unfocus events on to the views. It
 * tracks the one view that currently holds focus, so a repeated focus on that view is dropped. The
 * tracking is cleared when that view loses focus or is disposed.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using static Tizen.TV.NUI.LinearBridge;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    internal class LauncherListBridge : TileViewBridge<LauncherListBridge.LauncherType>
    {
        private readonly LauncherView launcherView;
        /// <summary>
        /// Last view that gained focus here; null when no view is tracked as focused.
        /// </summary>
        private TileView focusedView = null;
        private TileView FocusedView
        {
            get
            {
                return focusedView;
            }
            set
            {
                focusedView = value;
            }
        }

        public LauncherListBridge(LauncherView launcherView,
            IReadOnlyList<IReadOnlyList<TileViewModel>> objects): base(FocusBlocker.BlockType.Launcher, objects)
        {
            this.launcherView = launcherView;
        }

        protected override TileView CreateViewForType(LauncherType type)
        {
            FSLogger.Debug($"LauncherBridge.CreateViewForType {type}");
            /* Determines which class to return depending on the type of node passed in */
            return new DummyView();
        }

        protected override void HandleFocusChange(TileView view, TileViewModel data,
            int groupIndex, int itemIndex, bool focused, bool selected)
        {
            FSLogger.Debug($"FocusChange tile={data?.Tile?.ID} focused={focused} selected={selected}");
            if (view == null)
            {
                FSLogger.Error("view is null");
                return;
            }
            // A second focus event on the tracked view is skipped, so OnFocused runs once per
            // focus gain. For example, focus A then A again runs A.OnFocused once; focus B then
            // runs B.OnFocused and B becomes tracked.
            if(focused && FocusedView != null && view == FocusedView)
            {
                FSLogger.Debug($"Same view {data?.Tile?.ID} gained focus repeatedly, ignore");
                return;
            }

            if (focused)
            {
                view.OnFocused(data);
                FocusedView = view;
            }
            else
            {
                view.OnUnfocused(data, selected);
                // Clearing only for the tracked view keeps a late unfocus of an older view from
                // dropping the current focus.
                if(FocusedView != null && FocusedView == view)
                {
                    FocusedView = null;
                }
            }
        }
        protected override LauncherType ResolveItemType(TileViewModel data)
        {
            FSLogger.Debug($"id={data?.Tile?.ID} type={data?.Type}");

            /* If it's not needed to return specific class for each tile, it can always return LauncherType.Default. */
            return LauncherType.Default;
        }

        protected override Size2D GetNormalViewSize(TileViewModel data)
        {
            return DummyView.GetUnfocusedSize();
        }

        protected override Size2D GetFocusedViewSize(TileViewModel data)
        {
            return DummyView.GetFocusedSize();
        }

        protected override Size2D GetSelectedViewSize(TileViewModel data)
        {
            return DummyView.GetSelectedSize();
        }

        public override View GetRemindView(int groupIndex, int itemIndex, View view)
        {
            // Falls back to the given view when it is not a TileView or when the tile returns
            // null.
            return ((view as TileView)?.GetRemindView()) ?? view;
        }

        protected override void ItemVisibleChange(TileViewModel data, TileView view, ItemVisibleChangeType type)
        {
            switch (type)
            {
                // Restores full opacity when the item enters the screen; other change types leave
                // the view as it is.
                case ItemVisibleChangeType.Visible:
                    /* Called when entering the screen */
                    view.Opacity = 1;
                    break;
                default:
                    break;
            }
        }

        internal override void DisposeItem(TileView view)
        {
            // Dropping the reference first keeps later focus checks from comparing against a
            // disposed view.
            if(FocusedView == view)
            {
                FocusedView = null;
            }
            base.DisposeItem(view);
        }

        internal enum LauncherType{ Default }
    }
}
