/*
 * Builds three kinds of launcher tiles that stay narrow and icon-only until focused, then widen to
 * show more content. FluxAmbientView switches between a small icon and a focused layout holding an
 * icon plus either a text title or a title image. FluxCompositeView holds a row of FluxSystemTile
 * children and moves focus among them with Left/Right keys, keeping its view model's FocusedIndex
 * in step. FluxHomeView moves its icon into a round plate when focused and back out when
 * unfocused. Each view's UpdateLayout lays out its children before calling the base, and each
 * DisposeItem releases its children before calling the base.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Ambient tile whose width is set from focusedSize or unfocusedSize, depending on whether the
    /// focused layout or the small icon is showing.
    /// </summary>
    internal class FluxAmbientView : TileView
    {
        private static UnitSize focusedSize = new UnitSize(19, 19);
        private static UnitSize unfocusedSize = new UnitSize(6, 6);

        private FluxLauncherSystemBridge bridge = null;
        private Layout focusedLayout = null;
        private EdenImageBox focusedIcon = null;
        private EdenImageBox unfocusedIcon = null;
        private TextBox title = null;
        private EdenImageBox titleImage = null;

        public FluxAmbientView(FluxLauncherSystemBridge bridge): base(null)
        {
            this.bridge = bridge;
            // The focused layout starts hidden; OnFocused shows it and OnUnfocused hides it again,
            // so only one of it and unfocusedIcon is visible at a time.
            this.focusedLayout = new Layout(LayoutTypes.Horizon);
            this.focusedLayout.UnitSize = new UnitSize(19, 16);
            this.focusedLayout.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
            this.focusedLayout.PivotPoint = Tizen.NUI.ParentOrigin.Center;
            this.focusedLayout.PositionUsesPivotPoint = true;
            this.focusedLayout.LayoutParam.Align = Aligns.HorizonCenter | Aligns.VerticalCenter;
            this.focusedLayout.LayoutParam.ItemGap = 0;
            this.focusedLayout.LayoutParam.Padding.Top = 0;
            // Centers the layout horizontally inside a tile of focused width, since ParentOrigin
            // is the left edge and the pivot is the layout's center.
            this.focusedLayout.UnitPositionX = focusedSize.Width / 2;
            this.Add(focusedLayout);
            this.focusedLayout.Hide();

            this.focusedIcon = new EdenImageBox();
            this.focusedIcon.UnitSize = new UnitSize(11, 11);
            this.focusedLayout.Add(this.focusedIcon);

            this.title = new TextBox("C_TextBoxSingleLine_01");
            this.title.UnitSize = new UnitSize(19, 5);
            this.title.ThemeTextColorPreset = "CP_Info1100";
            this.title.TextWeight = "QuavilorOneUI_700";
            this.title.PointSize = GUIDef.FONT_SIZE_24;
            this.title.HorizontalAlign = HorizontalAlignment.Center;
            this.title.VerticalAlign = VerticalAlignment.Center;
            this.focusedLayout.Add(title);

            this.titleImage = new EdenImageBox();
            this.titleImage.UnitSize = new UnitSize(19, 5);
            this.focusedLayout.Add(titleImage);

            this.unfocusedIcon = new EdenImageBox();
            this.unfocusedIcon.UnitSize = unfocusedSize;
            this.unfocusedIcon.PositionUsesPivotPoint = true;
            this.unfocusedIcon.ParentOrigin = Tizen.NUI.ParentOrigin.CenterLeft;
            this.unfocusedIcon.PivotPoint = Tizen.NUI.PivotPoint.Center;
            // Places the icon's center half an unfocused width from the left edge, so it sits
            // centered in the narrow tile.
            this.unfocusedIcon.UnitPositionX = unfocusedSize.Width/2;
            this.Add(unfocusedIcon);
        }

        public override void UpdateLayout()
        {
            this.unfocusedIcon.UpdateLayout();
            this.focusedLayout.UpdateLayout();
            base.UpdateLayout();
        }

        /// <summary>
        /// Name is set before base.BindData so the base already sees the tile ID. The title area
        /// shows either text or an image: an empty or null TitleIcon selects the text title,
        /// otherwise the image replaces it.
        /// </summary>
        public override void BindData(TileViewModel data)
        {
            FSLogger.Debug("Ambient tile focused icon " + data.CurrentElement.FocusedIcon);

            this.Name = data.Tile?.ID;
            base.BindData(data);

            this.focusedIcon.SetImage(data.CurrentElement.FocusedIcon, data.Tile);
            this.unfocusedIcon.SetImage(data.CurrentElement.UnfocusedIcon, data.Tile);
            this.unfocusedIcon.OverlayColor = Color.White;

            if (string.IsNullOrEmpty(data.CurrentElement.TitleIcon))
            {
                this.title.Text = data.CurrentElement.Title;
                this.title.Show();
                this.titleImage.Hide();
            }
            else
            {
                this.title.Hide();
                this.titleImage.SetImage(data.CurrentElement.TitleIcon, data.Tile);
                this.titleImage.Show();
                this.titleImage.OverlayColor = Color.White;
            }

            // The tile is narrowed only when it is neither focused nor selected, so rebinding a
            // focused tile keeps it at its expanded width.
            if(!this.Focused && !this.Selected)
            {
                this.UnitSizeWidth = unfocusedSize.Width;
            }

            this.UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            FSLogger.Debug("OnFocused " + tile?.Tile?.ID);

            // buttonText is always passed to the base as null, whatever the caller supplied.
            base.OnFocused(tile, ttsMode, groupCount, groupTile, null);
            this.unfocusedIcon.Hide();
            this.focusedLayout.Show();

            this.UnitSizeWidth = focusedSize.Width;
            this.UpdateLayout();
       }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.Debug($"OnUnfocused {tile?.Tile?.ID} selected = {selected}");

            // The base is always told the tile is not selected; only this class's own collapse
            // below depends on the selected argument.
            base.OnUnfocused(tile, false);
            // A selected tile keeps its expanded look after losing focus; it collapses only when
            // unselected.
            if (!selected)
            {
                this.unfocusedIcon.Show();
                this.focusedLayout.Hide();

                this.UnitSizeWidth = unfocusedSize.Width;
                this.UpdateLayout();
            }
        }

        public override void DisposeItem()
        {
            // Children are released before base.DisposeItem, and each ref field is passed so
            // DisposeAndErase can erase it.
            DisposeAndErase(ref titleImage);
            DisposeAndErase(ref title);
            DisposeAndErase(ref unfocusedIcon);
            DisposeAndErase(ref this.focusedIcon);
            DisposeAndErase(ref this.focusedLayout);
            base.DisposeItem();
        }
    }

    /// <summary>
    /// Composite tile that stays a small hamburger icon while unfocused and opens into a row of
    /// FluxSystemTile children while focused. focusedSubItem holds the index of the active child,
    /// with -1 meaning none.
    /// </summary>
    internal class FluxCompositeView : TileView
    {
        private static UnitSize iconUnfocusedSize = new UnitSize(6, 6);

        private FluxLauncherSystemBridge bridge = null;
        private CompositeTileViewModel vm = null;

        private List<FluxSystemTile> listItems = null;
        private Layout bgLayout = null;
        private EdenImageBox unfocusedIcon = null;

        private UnitSize focusedSize = null;

        internal bool IsSubItemFocused { get; private set; } = false;
        /// <summary>
        /// Setting a new index while one is already active goes through FocusChange, which fires
        /// the focus callbacks. Setting -1, or setting any value while the current one is -1, only
        /// stores it, with no callbacks.
        /// </summary>
        internal int FocusedSubItem
        {
            get => this.focusedSubItem;
            set
            {
                if (this.focusedSubItem != -1 && value != -1)
                    FocusChange(value);
                else
                    this.focusedSubItem = value;
            }
        }
        private int focusedSubItem = -1;

        public FluxCompositeView(FluxLauncherSystemBridge bridge): base(null)
        {
            this.bridge = bridge;

            this.Name = "CompositeTileView";
            listItems = new List<FluxSystemTile>();

            this.unfocusedIcon = new EdenImageBox()
            {
                UnitSize = iconUnfocusedSize,
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.ParentOrigin.Center,
                PositionUsesPivotPoint = true
            };
            this.Add(this.unfocusedIcon);

            this.bgLayout = new Layout(LayoutTypes.Vertical)
            {
                ParentOrigin = Tizen.NUI.ParentOrigin.Center,
                PivotPoint = Tizen.NUI.ParentOrigin.Center,
                PositionUsesPivotPoint = true
            };
            // Items are arranged in reverse order, two units apart, centered in the layout.
            this.bgLayout.LayoutParam.Rearrange = RearrangeRules.Reverse;
            this.bgLayout.LayoutParam.Align = Aligns.HorizonCenter | Aligns.VerticalCenter;
            this.bgLayout.LayoutParam.ItemGap = 2;
            this.Add(this.bgLayout);

            this.bgLayout.Hide();

            // The key handler is attached once here and stays attached for the view's lifetime.
            this.KeyEvent += new EventHandlerWithReturnType<object, KeyEventArgs, bool>(this.OnCompositeKeyEvent);
        }

        public override void UpdateLayout()
        {
            this.unfocusedIcon.UpdateLayout();
            this.bgLayout.UpdateLayout();
            base.UpdateLayout();
        }

        public override void BindData(TileViewModel data)
        {
            using (CheckTime ct = new CheckTime("CT:BindData"))
            {
                base.BindData(data);
                ct.Check();

                // A view model of any other type is logged and the bind stops early, leaving the
                // children and the icon image as they were.
                this.vm = data as CompositeTileViewModel;
                if (this.vm == null) {
                    FSLogger.Error("composite tile is null");
                    return;
                }

                this.unfocusedIcon.SetImage(GUIDef.LAUNCHER_ICON_HAMBURGER);

                // When the child count no longer matches the model's tile count, every child is
                // discarded and the row is rebuilt below. When the counts match, the existing
                // views are reused and only rebound.
                if (this.listItems.Count != this.vm.Tiles.Count)
                    DisposeAllSystemItem();

                ct.Check();
                if (this.listItems.Count == 0)
                {
                    foreach (TileViewModel tile in this.vm.Tiles)
                    {
                        FluxSystemTile view = new FluxSystemTile("EdenSystemTile");
                        view.BindData(tile);
                        this.bgLayout.Add(view);

                        this.listItems.Add(view);
                    }
                }
                else
                {
                    for (int i = 0; i < this.listItems.Count; i++)
                    {
                        this.listItems[i].BindData(this.vm.Tiles[i]);
                    }
                }

                // Each extra child adds 8 units of width to a 19-unit base. For example, three
                // children give (3-1)*8+19 = 35 by 19.
                this.focusedSize = new UnitSize((this.listItems.Count-1) * 8 + 19, 19);

                // While unfocused the background layout is already sized for the expanded state,
                // but the tile itself keeps the icon width.
                if (!this.Focused && !this.Selected)
                {
                    this.bgLayout.UnitSize = this.focusedSize;
                    this.UnitSizeWidth = iconUnfocusedSize.Width;
                }

                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Precondition: newIndex must be a valid index into both listItems and vm.Tiles.
        /// </summary>
        private void FocusChange(int newIndex)
        {
            // Refocusing the same index clears any selection and fires the focus callbacks again.
            // It returns early, so there is no layout update and FocusedIndex is not rewritten.
            if (this.focusedSubItem == newIndex)
            {
                FSLogger.Debug($"{ this.focusedSubItem}, selected={ this.listItems[focusedSubItem].Selected}");
                if (this.listItems[focusedSubItem].Selected)
                    this.listItems[focusedSubItem].Selected = false;
                this.listItems[focusedSubItem].OnFocused(vm.Tiles[focusedSubItem]);
                vm.Tiles[focusedSubItem].Tile?.InvokeFocused();
                return;
            }

            // The previous child is unfocused first, both in the view and on its Tile, so only one
            // child is ever focused.
            if (this.focusedSubItem != -1)
            {
                if (this.listItems[focusedSubItem].Selected)
                    this.listItems[focusedSubItem].Selected = false;
                this.listItems[focusedSubItem].OnUnfocused(vm.Tiles[focusedSubItem]);
                vm.Tiles[focusedSubItem].Tile?.InvokeUnfocused();
            }

            if (this.listItems[newIndex].Selected)
                this.listItems[newIndex].Selected = false;
            this.listItems[newIndex].OnFocused(vm.Tiles[newIndex]);
            vm.Tiles[newIndex].Tile?.InvokeFocused();

            FSLogger.Debug($"change focused subItem ({ this.focusedSubItem} -> {newIndex})");
            this.UpdateLayout();

            // focusedSubItem is assigned only after layout, so the log above shows the old and new
            // index. FocusedIndex is then synced to the model.
            this.focusedSubItem = newIndex;
            this.vm.FocusedIndex = this.focusedSubItem;
        }

        // Override from TileView
        internal override void ResetView()
        {
            // Clears selection on the active child and on this tile, then forgets the index,
            // before collapsing to the icon-only width.
            if (this.focusedSubItem != -1)
            {
                this.listItems[focusedSubItem].Selected = false;
                this.listItems[focusedSubItem].ResetView();
                this.Selected = false;
                this.focusedSubItem = -1;
            }
            this.IsSubItemFocused = false;
            this.bgLayout.Hide();
            this.unfocusedIcon?.Show();
            this.UnitSizeWidth = iconUnfocusedSize.Width;
            this.UpdateLayout();
        }

        private bool OnCompositeKeyEvent(object source, KeyEventArgs e)
        {
            // Only key-down events are handled. Returning true consumes the key; returning false
            // lets it pass on, for example Left on the first child or Right on the last, so focus
            // can leave the composite.
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug($"{e.Key.KeyPressedName}, curr focused subItem = {this.focusedSubItem}");
                var keyName = e.Key.KeyPressedName;
                // In right-to-left layouts Left and Right are swapped, so "Left" always moves
                // toward the visually previous child.
                if(SystemProperty.Instance.UIDirection == UIDirection.RightToLeft)
                {
                    if (keyName == "Left" || keyName =="Right") keyName = keyName == "Left" ? "Right" : "Left";
                }

                if (keyName == "Left")
                {
                    if (this.focusedSubItem > 0)
                    {
                        FocusChange(this.focusedSubItem - 1);
                        return true;
                    }                    
                }
                else if (keyName == "Right")
                {
                    if (this.focusedSubItem < this.listItems.Count - 1)
                    {
                        FocusChange(this.focusedSubItem + 1);
                        return true;
                    }
                }

                // Checks the original key name, not the swapped one. This unfocuses the active
                // child but still returns false, so the key keeps propagating.
                if (e.Key.KeyPressedName == "XF86Display")
                {
                    if (this.focusedSubItem >= 0)
                    {
                        if (this.listItems[focusedSubItem].Selected)
                            this.listItems[focusedSubItem].Selected = false;
                        this.listItems[focusedSubItem].OnUnfocused(vm.Tiles[focusedSubItem]);
                    }
                }
            }
            return false;
        }

        internal override Component GetRemindView()
        {
            // While a child is active, the child itself is returned instead of the whole tile.
            return this.focusedSubItem == -1 ? base.GetRemindView() : this.listItems[this.focusedSubItem];
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            FSLogger.Debug("");
            this.vm = tile as CompositeTileViewModel;

            this.bgLayout.Show();
            this.unfocusedIcon?.Hide();

            // Focus goes back to the child that was active before. When none was active, the last
            // child is chosen, for example index 2 of three.
            this.FocusChange(focusedSubItem != -1 ? focusedSubItem : listItems.Count - 1);
            this.IsSubItemFocused = true;

            this.UnitSizeWidth = focusedSize.Width;
            this.UpdateLayout();
            // The base is called last and always with TTS mode None, whatever ttsMode was passed
            // in.
            base.OnFocused(tile, TtsPlayer.Mode.None, groupCount, groupTile, null);
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.Debug($"subIndex={focusedSubItem}, selected = {Selected}");
            // With no active child there is nothing to unfocus, so the base OnUnfocused is skipped
            // as well.
            if (this.focusedSubItem == -1)
            {
                FSLogger.Error($"focusedSubItem is -1");
                return;
            }

            this.vm = tile as CompositeTileViewModel;
            // A selected composite keeps its row open and marks the active child selected.
            // Otherwise the child is unfocused, the index is cleared and the tile collapses to its
            // icon.
            if (this.Selected)
            {
                this.listItems[this.focusedSubItem].Selected = true;
                this.listItems[this.focusedSubItem].OnUnfocused(vm.Tiles[this.focusedSubItem], true);
            }
            else
            {
                this.listItems[this.focusedSubItem].OnUnfocused(vm.Tiles[this.focusedSubItem], false);
                this.focusedSubItem = -1;
                this.IsSubItemFocused = false;

                this.bgLayout.Hide();
                this.unfocusedIcon?.Show();
                this.UnitSizeWidth = iconUnfocusedSize.Width;
                this.UpdateLayout();
            }

            base.OnUnfocused(tile, selected);
        }

        public override void DisposeItem()
        {
            FSLogger.Debug($"subindex = {focusedSubItem}");
            DisposeAndEraseComponent(ref this.unfocusedIcon);
            DisposeAllSystemItem();
            DisposeAndEraseLayout(ref this.bgLayout);
            base.DisposeItem();
        }

        /// <summary>
        /// Requires an active child, because focusedSubItem is used directly as an index.
        /// </summary>
        public void OnSelected()
        {
            FSLogger.Debug($"FocusedSubItem : {focusedSubItem}");
            this.Selected = true;
            this.listItems[focusedSubItem].OnSelected();
        }

        public void PlayFocusMoveAnimation(bool toL, bool toR = false)
        {
        }

        public void StopFocusMoveAnimation()
        {
        }

        /// <summary>
        /// Each child is detached from bgLayout before the bridge disposes it, and the list is then
        /// emptied, so BindData's count check sees zero and rebuilds.
        /// </summary>
        private void DisposeAllSystemItem()
        {
            foreach (var item in listItems)
            {
                this.bgLayout.Remove(item);
                bridge.DisposeItem(item);
            }

            this.listItems.Clear();
        }
    }


    /// <summary>
    /// Home tile whose icon lives directly on the tile while unfocused and inside a round white
    /// plate while focused.
    /// </summary>
    internal class FluxHomeView : TileView
    {
        private static UnitSize focusedSize = new UnitSize(19, 19);
        private static UnitSize unfocusedSize = new UnitSize(6, 6);
        private static UnitSize focusedIconSize = new UnitSize(8, 8);

        private FluxLauncherSystemBridge bridge = null;
        private UIPlate uiPlateRound = null;
        private EdenImageBox icon = null;

        public FluxHomeView(FluxLauncherSystemBridge bridge): base(null)
        {
            this.bridge = bridge;

            // The plate starts hidden and only appears on focus.
            uiPlateRound = new UIPlate()
            {
                UnitSize = new UnitSize(12, 12),
                PlateType = "Round",
                ParentOrigin = Tizen.NUI.ParentOrigin.Center, 
                PivotPoint = Tizen.NUI.PivotPoint.Center,
                PositionUsesPivotPoint = true,
                BackgroundStrokeColor = Color.White,
                BackgroundPlaneColor = Color.White,
            };
            this.Add(uiPlateRound);
            this.uiPlateRound.Hide();

            this.icon = new EdenImageBox();
            this.icon.UnitSize = focusedIconSize;
            this.icon.ParentOrigin = Tizen.NUI.ParentOrigin.Center;
            this.icon.PivotPoint = Tizen.NUI.PivotPoint.Center;
            this.icon.PositionUsesPivotPoint = true;
            this.Add(icon);
            // Raises the icon so it is drawn above the plate.
            this.icon.RaiseToTop();

            FluxHomeViewState(this.stateMachine);
            this.State = this.stateMachine;
        }

        /// <summary>
        /// Registers the four visual states. Only the focused, unselected state scales the tile, up
        /// to 1.08; every other state stays at 1.
        /// </summary>
        private void FluxHomeViewState(StateMachine machine)
        {
            machine.AddStateProperty(this.NormalState);
            machine.AddStateProperty(this.SelectedState);
            machine.AddStateProperty(this.NormalFocusedState);
            machine.AddStateProperty(this.SelectedFocusedState);

            this.NormalState.SetPropertyValue("Scale", new Vector3(1, 1, 1));
            this.NormalFocusedState.SetPropertyValue("Scale", new Vector3(1.08f, 1.08f, 1));
            this.SelectedFocusedState.SetPropertyValue("Scale", new Vector3(1, 1, 1));
            this.SelectedState.SetPropertyValue("Scale", new Vector3(1, 1, 1));
        }

        public override void UpdateLayout()
        {
            this.icon.UpdateLayout();
            this.uiPlateRound.UpdateLayout();
            base.UpdateLayout();
        }

        public override void BindData(TileViewModel data)
        {
            this.Name = data.Tile?.ID;
            base.BindData(data);
            
            // Shrinks the icon and tile only when neither focused nor selected, so rebinding keeps
            // the focused look.
            if (!this.Focused && !this.Selected)
            {
                this.icon.UnitSize = unfocusedSize;
                this.UnitSizeWidth = unfocusedSize.Width;
            }

            this.icon.SetImage(data.CurrentElement.FocusedIcon, data.Tile);
            this.UpdateLayout();
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount = 0, TileViewModel groupTile = null, string buttonText = null)
        {
            FSLogger.Debug(tile?.Tile?.ID ?? "");

            base.OnFocused(tile, ttsMode, groupCount, groupTile, null);

            // The icon is detached from the tile and reparented into the plate at the smaller
            // focused icon size, with a tint applied.
            this.Remove(this.icon);

            this.icon.UnitSize = focusedIconSize;
            this.icon.OverlayColor = Tizen.TV.NUI.Utility.Hex2Color(308634, 1.0f);
            this.uiPlateRound.Add(this.icon);
            this.uiPlateRound.Show();
            this.uiPlateRound.SetFocus();

            this.UnitSizeWidth = focusedSize.Width;
            this.UpdateLayout();
        }

        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            FSLogger.Debug($"{tile?.Tile?.ID} selected = {Selected}");
            // Collapsing depends on this tile's own Selected flag, not on the selected argument;
            // the base is always passed false.
            base.OnUnfocused(tile, false);
            if (!this.Selected)
            {
                // Undoes OnFocused: the icon leaves the plate, the plate loses focus and hides,
                // and the icon returns to the tile in white at the unfocused size.
                this.uiPlateRound.Remove(this.icon);
                this.uiPlateRound.KillFocus();
                this.uiPlateRound.Hide();

                this.icon.UnitSize = unfocusedSize;
                this.icon.OverlayColor = Color.White;
                this.Add(this.icon);
                this.icon.Show();

                this.UnitSizeWidth = unfocusedSize.Width;
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Performs the same collapse as OnUnfocused, but unconditionally and before
        /// base.ResetView, with no layout update here.
        /// </summary>
        internal override void ResetView()
        {
            FSLogger.Debug("");
            this.uiPlateRound.Remove(this.icon);
            this.uiPlateRound.KillFocus();
            this.uiPlateRound.Hide();

            this.icon.UnitSize = unfocusedSize;
            this.icon.OverlayColor = Color.White;
            this.Add(this.icon);
            this.icon.Show();

            this.UnitSizeWidth = unfocusedSize.Width;
            base.ResetView();
        }

        public override void DisposeItem()
        {
            // The icon is erased before the plate, since it may currently be a child of the plate.
            DisposeAndErase(ref this.icon);
            DisposeAndErase(ref this.uiPlateRound);
            base.DisposeItem();
        }
    }
}
