/*
 * Builds and drives one horizontal content row: a vertical frame holding a title text box above a
 * horizontal list whose items come from a ContentLayerBridge. CreateViews must run first, with a
 * Layout parent, because it creates the bridge and then the list and title; most other members use
 * those fields without null checks. The view model pushes changes through OnNotify, and each
 * change is passed to the bridge, which updates the list. List focus events move the title up or
 * down, remember the last focused group and item for TrySetFocus, and start a timer. While that
 * timer runs, it calls the view model on each tick until the view model reports that its content
 * is shown.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using FluxComponent = Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ContentLayerView : FSViewBase
    {
        /// <summary>
        /// Title scale when the enlarge setting is off; OnEnlargeChanged switches between this
        /// value and SCALE_RATE_ENLARGE.
        /// </summary>
        protected static readonly Vector3 SCALE_RATE_NORMAL = new Vector3(1.0f, 1.0f, 1.0f);
        /// <summary>
        /// Title scale when the enlarge setting is on: 1.2 times in X and Y, with Z left at 1.0.
        /// </summary>
        protected static readonly Vector3 SCALE_RATE_ENLARGE = new Vector3(1.2f, 1.2f, 1.0f);

        private readonly string tag;
        private ContentView contentView;
        private ContentLayerBridge bridge;
        private FluxComponent.Layout contentLayerBackgroundFrame = null;
        private FluxComponent.TextBox contentLayerTitle = null;
        private FluxComponent.ListH contentList = null;
        /// <summary>
        /// Last focused item and group in the list. TrySetFocus restores focus to this position,
        /// and ResetContentLayerList sets both back to (0, 0).
        /// </summary>
        private int lastFocusItemIndex = 0;
        private int lastFocusGroupIndex = 0;
        /// <summary>
        /// Layout that holds the background frame. CreateViews sets it, and UpdateParent can
        /// replace it.
        /// </summary>
        private FluxComponent.Layout parentLayout = null;
        private ContentLayerViewModel vm;
        private int layerCount = 0;
        private FluxAnimation groupTitleAni;
        /// <summary>
        /// True while the title is at its raised position (UnitPositionY 0). It lets focus changes
        /// start the title animation only when the position really changes.
        /// </summary>
        private bool titleUpPosition = false;
        private Timer onShowTimer = new Timer(onShowInterval);
        private Timer onShowInitTimer = new Timer(onShowInterval);
        /// <summary>
        /// True after an item other than (0, 0) has gained focus, until the next ItemFocusLost. It
        /// keeps onShowTimer from being restarted on every focus move inside the list.
        /// </summary>
        private bool focusIn = false;
        /// <summary>
        /// Interval of both polling timers. The field initializers above use it, and that is valid
        /// because static fields are set before any instance is built.
        /// </summary>
        private static readonly uint onShowInterval = 15;

        /// <summary>
        /// Custom accessors that store handlers in firstListUpEventHandler. OnTopListKeyEvent
        /// raises the event when the list reacts to the Up key.
        /// </summary>
        public event EventHandler<int> FirstListUpEvent
        {
            add
            {
                this.firstListUpEventHandler += value;
            }
            remove
            {
                this.firstListUpEventHandler -= value;
            }
        }

        public ContentLayerView(ContentView contentView, ContentLayerViewModel vm)
        {
            this.contentView = contentView;
            this.vm = vm;
            // Registers this view as an observer, so model changes reach OnNotify.
            this.vm.AddObserver(this);

            // A NUI timer keeps ticking while its handler returns true. This one asks
            // vm.ContentShown() on every tick and stops once it returns true.
            onShowTimer.Tick += (object source, Timer.TickEventArgs args) =>
            {
                FSLogger.Debug(tag + ".onShowTimer");
                if (!vm.ContentShown())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            };
            // Same polling pattern for the first display, using vm.InitContentShown(). CreateListH
            // starts it, and the first focus on an item other than (0, 0) stops it.
            onShowInitTimer.Tick += (object source, Timer.TickEventArgs args) =>
            {
                FSLogger.Debug(tag + ".onShowInitTimer");
                if (!vm.InitContentShown())
                {
                    return true;
                }
                else
                {
                    return false;
                }
            };
        }

        internal FluxView RootFlame()
        {
            return this.parentLayout;
        }

        internal Tile GetRootTile()
        {
            // Returns null when no view model is set.
            return vm?.GetRoot();
        }

        /// <summary>
        /// Builds the frame, the title and the list, then adds the frame to parentLayout. It needs
        /// parentLayout and bridge, which CreateViews assigns before it calls this method.
        /// </summary>
        private void CreateListH()
        {
            using (new CheckTime("Create ContentLayer"))
            {
                contentLayerBackgroundFrame = new FluxComponent.Layout(FluxComponent.LayoutTypes.Vertical);
                contentLayerBackgroundFrame.Name = "contentLayerfluxV";
                contentLayerBackgroundFrame.LayoutParam.WidthResizePolicy = FluxComponent.ResizePolicyTypes.UseNatural;
                contentLayerBackgroundFrame.UnitSizeHeight = GUIDef.CONTENTLAYER_HEIGHT;
                contentLayerBackgroundFrame.LayoutParam.Padding.Left = 5;
                contentLayerBackgroundFrame.LayoutParam.Padding.Right = 0;
                contentLayerBackgroundFrame.LayoutParam.Padding.Top = 3;
                contentLayerBackgroundFrame.LayoutParam.Padding.Bottom = 0;
                contentLayerBackgroundFrame.LayoutParam.ItemGap = 1;

                contentLayerTitle = new FluxComponent.TextBox("C_TextBoxSingleLine_01");
                contentLayerTitle.Name = "ContentLayerTitle";
                contentLayerTitle.ThemeTextColorPreset = "CP_Info1100";
                contentLayerTitle.PointSize = FluxComponent.Constant.T28;
                contentLayerTitle.OverflowOption = 4;
                contentLayerTitle.UnitSizeWidth = 229;
                contentLayerTitle.UnitSizeHeight = 6;
                contentLayerTitle.HorizontalAlign = HorizontalAlignment.Begin;
                contentLayerTitle.UnitMargin = new Extents(0, 0, 0, 0);
                contentLayerTitle.PivotPoint = PivotPoint.TopLeft;
                contentLayerBackgroundFrame.Add(contentLayerTitle);

                // Applies the current enlarge setting at creation. Later changes arrive through
                // OnEnlargeChanged.
                if (GUIDef.ENLARGE_ON)
                {
                    contentLayerTitle.Scale = SCALE_RATE_ENLARGE;
                }
                contentLayerTitle.UpdateLayout();

                contentList = new FluxComponent.ListH("P_ListH_01");
                contentList.Name = "ContentList";
                contentList.UnitSizeHeight = 33;
                contentList.LayoutParam.WidthResizePolicy = FluxComponent.ResizePolicyTypes.UseNatural;
                // Clicks go through OnItemClickEvent to ItemClick, which lets the tile view handle
                // the selection first.
                contentList.ItemClickEvent += OnItemClickEvent;
                contentList.ExpandClippingWidthToUIArea = false;
                contentList.LayoutParam.ExpandWidthToUIArea = true;
                contentList.ClippingOffset = new Extents(44, 44, 100, 160);
                contentList.ClippingEnabled = false;
                contentList.ListEvent += OnListEvent;
                contentList.GroupGap = 0;
                // The bridge provides the list's groups and tiles. OnNotify sends it every change
                // from the model.
                contentList.SetBridge(bridge);
                contentList.Padding = new Extents(0, 0, 0, 0);
                contentList.StateSelectEnabled = true;
                contentList.GetElement("ScrollShadowLeft").Hide();
                contentList.GetElement("ScrollShadowRight").Hide();

                contentLayerBackgroundFrame.Add(contentList);

                parentLayout.Add(contentLayerBackgroundFrame);

                groupTitleAni = new FluxAnimation();

                // Stopped before an optional restart, so creating the list again cannot leave an
                // earlier run of the timer going.
                onShowInitTimer.Stop();
                if (vm.HasUnloadItems)
                {
                    FSLogger.Debug(tag + ".onShowTimer(onShowInterval) Start");
                    onShowInitTimer.Interval = onShowInterval;
                    onShowInitTimer.Start();
                }
            }
        }

        /// <summary>
        /// Updates the layout of both the title and the list, for example after a size or scale
        /// change.
        /// </summary>
        internal void OnRelayout()
        {
            contentLayerTitle.UpdateLayout();
            contentList.UpdateLayout();
        }

        /// <summary>
        /// Handles list focus events. On ItemFocused, e.data is an object array whose element 1 is
        /// the focused component, and e.param[2] and e.param[3] hold the group and item indexes (-1
        /// when not known).
        /// </summary>
        private void OnListEvent(object sender, FluxComponent.ListBase.ListEventArgs e)
        {
            if (e.EventType == FluxComponent.ListBase.ListEventType.ItemFocused)
            {
                FluxComponent.Component focusedComponent = ((object[])e.data)[1] as FluxComponent.Component;
                // Acts only on a real position: -1 in either index, or no component, skips the
                // focus bookkeeping. The RemindEnabled toggle below still runs whenever the
                // component is not null.
                if (e.param[2] != -1 && e.param[3] != -1 && focusedComponent != null)
                {
                    Singleton.Resolve<ViewController>().OnContentFocusGained();

                    lastFocusGroupIndex = e.param[2];
                    lastFocusItemIndex = e.param[3];

                    {
                        // Brings this row's parent layout to the top.
                        parentLayout.RaiseToTop();

                        // Focus on the very first item (0, 0) raises the title to UnitPositionY 0.
                        // Focus on any other item lowers it to 3. A running animation is cancelled
                        // first, so only one animation moves the title at a time.
                        if (e.param[2] == 0 && e.param[3] == 0)
                        {
                            if (groupTitleAni.State == Animation.States.Playing)
                            {
                                groupTitleAni.Stop(Animation.EndActions.Cancel);
                            }

                            if (titleUpPosition == false)
                            {
                                titleUpPosition = true;
                                groupTitleAni.Clear();
                                groupTitleAni.AnimateTo(contentLayerTitle, nameof(contentLayerTitle.UnitPositionY), 0, 0, 300, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                                groupTitleAni.Play();
                            }
                        }
                        else
                        {
                            // Starts onShowTimer only on the first focus inside the list, and only
                            // while the model still has unloaded items. Focus on (0, 0) does not
                            // set focusIn, so it does not take this path.
                            if (!focusIn)
                            {
                                focusIn = true;
                                onShowInitTimer.Stop();
                                onShowTimer.Stop();
                                if (vm.HasUnloadItems)
                                {
                                    FSLogger.Debug(tag + ".onShowTimer(onShowInterval) Start");
                                    onShowTimer.Interval = onShowInterval;
                                    onShowTimer.Start();
                                }
                            }

                            if (groupTitleAni.State == Animation.States.Playing)
                            {
                                groupTitleAni.Stop(Animation.EndActions.Cancel);
                            }

                            if (titleUpPosition == true)
                            {
                                titleUpPosition = false;
                                groupTitleAni.Clear();
                                groupTitleAni.AnimateTo(contentLayerTitle, nameof(contentLayerTitle.UnitPositionY), 3, 0, 300, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                                groupTitleAni.Play();
                            }
                        }
                    }
                }

                // Turns RemindEnabled off while a video view has focus and back on for any other
                // component, changing the flag only when its value differs.
                if (focusedComponent != null)
                {
                    if (focusedComponent is ContentVideoView)
                    {
                        if (contentList.RemindEnabled)
                        {
                            contentList.RemindEnabled = false;
                        }
                    }
                    else
                    {
                        if (!contentList.RemindEnabled)
                        {
                            contentList.RemindEnabled = true;
                        }
                    }
                }
            }
            else if (e.EventType == FluxComponent.ListBase.ListEventType.ItemFocusLost)
            {
                // Losing focus stops the polling timer, lowers the title if it is raised, and
                // marks the next focus as a first focus through the bridge.
                if (focusIn)
                {
                    focusIn = false;
                    onShowTimer.Stop();
                }

                if (groupTitleAni.State == Animation.States.Playing)
                {
                    groupTitleAni.Stop(Animation.EndActions.Cancel);
                }

                if (titleUpPosition == true)
                {
                    titleUpPosition = false;
                    groupTitleAni.Clear();
                    groupTitleAni.AnimateTo(contentLayerTitle, nameof(contentLayerTitle.UnitPositionY), 3, 0, 300, GUIDef.ALPHAFUNCTION_FLUX_BASIC);
                    groupTitleAni.Play();
                }

                ResetFirstFocusOnGroup();
            }
        }

        /// <summary>
        /// Sets the bridge's FirstFocus flag. ItemFocusLost and ResetContentLayerList both call
        /// this method.
        /// </summary>
        internal void ResetFirstFocusOnGroup()
        {
            bridge.FirstFocus = true;
        }

        private void OnItemClickEvent(object sender, FluxComponent.ListBase.ItemClickEventArgs e)
        {
            FSLogger.Debug(string.Format("OnItemClickEvent Group = {0}, item = {1}", e.GroupIndex, e.ItemIndex));
            ItemClick(e.GroupIndex, e.ItemIndex);
        }

        /// <summary>
        /// Passes the indexes found by the list's GetChildIndex to the caller.
        /// </summary>
        internal void GetFocusedComponetIndex(FluxComponent.Component component, out int groupIndex, out int itemIndex)
        {
            contentList.GetChildIndex(component, out int group, out int item);
            groupIndex = group;
            itemIndex = item;
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        internal int LayerItemTotalCount()
        {
            // Returns 0 when no view model is set.
            return vm?.GetTotalCount() ?? 0;
        }

        internal int LayerRefModelItemTotalCount()
        {
            return vm?.GetRefModelTotalCount() ?? 0;
        }

        /// <summary>
        /// Stops, disposes and clears both timers, unsubscribes the list handlers, then disposes
        /// the list, title, frame and animation through EraseUtil. It uses contentList without a
        /// null check, so CreateViews must have completed first.
        /// </summary>
        public void Destroy()
        {
            if (this.onShowTimer != null)
            {
                this.onShowTimer.Stop();
                this.onShowTimer.Dispose();
                this.onShowTimer = null;
            }
            if (this.onShowInitTimer != null)
            {
                this.onShowInitTimer.Stop();
                this.onShowInitTimer.Dispose();
                this.onShowInitTimer = null;
            }

            contentList.ListEvent -= OnListEvent;
            contentList.ItemClickEvent -= OnItemClickEvent;

            EraseUtil.DisposeAndEraseComponent<FluxComponent.ListH>(ref contentList);
            EraseUtil.DisposeAndEraseComponent<FluxComponent.TextBox>(ref contentLayerTitle);
            EraseUtil.DisposeAndEraseLayout<FluxComponent.Layout>(ref contentLayerBackgroundFrame);
            EraseUtil.DisposeAndEraseAni<FluxAnimation>(ref groupTitleAni);
        }

        /// <summary>
        /// Routes each view model event to the matching bridge call, keeping the group and item
        /// indexes given by the model. Event types not listed here are ignored.
        /// </summary>
        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug(tag + ".OnNotify " + args.ToString());

            switch (args.Type)
            {
                case FSEventArgs.FSEventType.ViewModelUpdateItem:
                    {
                        OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelRemoveItem:
                    {
                        OnRemoveItem(args.GroupIndex, args.ItemIndex);
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelInsertItem:
                    {
                        OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelInsertGroup:
                    {
                        OnInsertGroup(args.GroupIndex, args.Tile);
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelRemoveGroup:
                    {
                        OnRemoveGroup(args.GroupIndex);
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelUpdateGroup:
                    {
                        OnUpdateGroup(args.GroupIndex, args.Tile);
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelDiffFinished:
                    {
                        // After a diff, turns off creation animation before telling the bridge the
                        // diff is done.
                        bridge.AnimateCreate = false;
                        bridge.DiffFinished();
                        break;
                    }
                case FSEventArgs.FSEventType.ViewModelReset:
                    {
                        ResetViewsWithFocusControl();
                        break;
                    }
            }
        }

        /// <summary>
        /// Replaces all list content in one step. The bridge receives the model's full per-group
        /// tile lists and the group header list.
        /// </summary>
        public void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.Debug(tag + ".ResetViews data=" + TileUtils.Describe(vm.GetDataList()));

            IReadOnlyList<IReadOnlyList<TileViewModel>> dateList = vm.GetDataList();
            IReadOnlyList<TileViewModel> head = vm.GetGroupList();

            bridge.Reset(dateList, head);

            FSLogger.Debug(tag + ".ResetViews done");
        }

        public void SetLayerTitleAndBackground(Tile parentTile)
        {
            FSLogger.Debug(tag + ".SetBackground data=" + TileUtils.Describe(vm.GetDataList()));
            // Changes the title only when the text differs. A null or empty element title falls
            // back to the fixed placeholder text.
            if (contentLayerTitle.Text != parentTile.CurrentElement?.Title)
            {
                contentLayerTitle.Text = (string.IsNullOrEmpty(parentTile.CurrentElement?.Title)) ? "ContentLayer Title" : parentTile.CurrentElement.Title;
                FSLogger.Debug("ContentLayer Title Update : " + contentLayerTitle.Text);

                contentLayerTitle.UpdateLayout();
            }
            FSLogger.Debug(tag + ".SetBackground done");
        }

        private void ResetViewsWithFocusControl()
        {
            FSLogger.Debug("$" + tag + ".ResetViewsWithFocusControl");

            ResetViews();
        }

        /// <summary>
        /// Looks up the tile only among loaded item views. If the item is not loaded, the click is
        /// dropped. When the tile's OnSelected returns true, the view model handles the click;
        /// otherwise the tile has handled it itself.
        /// </summary>
        private void ItemClick(int groupIndex, int itemIndex)
        {
            var view = contentList.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            TileViewModel tileViewModel = this.GetTileViewModel(groupIndex, itemIndex);

            if (view == null)
            {
                FSLogger.Debug("Tile view is null, maybe out of screen!");
                return;
            }

            if (view.OnSelected(tileViewModel))
            {
                FSLogger.Debug(string.Format("Invoke OnSelected event here {0} {1}", groupIndex, itemIndex));
                vm.OnItemClick(groupIndex, itemIndex);
            }
            else
            {
                FSLogger.Debug("Invoke OnSelected event in tileview");
            }
        }

        private void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            bridge.InsertItem(groupIndex, itemIndex, tile);
        }

        private void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            bridge.InsertGroup(groupIndex, tile);
        }

        private void OnRemoveGroup(int groupIndex)
        {
            bridge.RemoveGroup(groupIndex);
        }

        private void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            bridge.UpdateGroup(groupIndex, tile);
        }

        private void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("{0}.Update item groupIndex={1} itemIndex={2}", tag, groupIndex, itemIndex));
            bridge.Update(groupIndex, itemIndex, tile, true);
            FSLogger.Debug("Update item done");
        }

        internal void NeedUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            OnUpdateItem(groupIndex, itemIndex, tile);
        }

        internal bool IsPageFocusable()
        {
            return vm.IsPageFocusable();
        }

        private void OnRemoveItem(int groupIndex, int itemIndex)
        {
            bridge.Remove(groupIndex, itemIndex, true);
        }

        /// <summary>
        /// Applies the enlarge setting to the title again and updates its layout. The list is not
        /// rescaled here.
        /// </summary>
        internal void OnEnlargeChanged()
        {
            if (GUIDef.ENLARGE_ON)
            {
                contentLayerTitle.Scale = SCALE_RATE_ENLARGE;
                contentLayerTitle.UpdateLayout();
            }
            else
            {
                contentLayerTitle.Scale = SCALE_RATE_NORMAL;
                contentLayerTitle.UpdateLayout();
            }
        }

        internal void OnHighContrastChanged()
        {
        }

        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug(tag + ".OnHideAfterAnimation");
        }

        /// <summary>
        /// Scrolls the list back to its start and resets the remembered focus to (0, 0), so the
        /// next TrySetFocus begins at the first item.
        /// </summary>
        internal void ResetContentLayerList()
        {
            FSLogger.Debug(tag + ".OnHideAfterAnimation");

            contentList.ScrollTo(0, 0);
            lastFocusItemIndex = 0;
            lastFocusGroupIndex = 0;
            ResetFirstFocusOnGroup();
        }

        internal void SubscribeKeyEvent()
        {
            FSLogger.Debug("ContentView SubscribeKeyEvent");
        }

        /// <summary>
        /// Scrolls to the remembered position and, if no view is loaded there or a default focus is
        /// requested, falls back to (0, 0). Example: if the remembered position is (2, 5) and group
        /// 2 is gone, no view is found, so focus goes to (0, 0).
        /// </summary>
        internal void TrySetFocus(bool withDefaultFocus)
        {
            contentList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            if (contentList.GetLoadedItemView(lastFocusGroupIndex, lastFocusItemIndex) == null || withDefaultFocus)
            {
                lastFocusGroupIndex = 0;
                lastFocusItemIndex = 0;
                contentList.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
            }
            FSLogger.Debug(string.Format("TrySetFocus(bool withDefaultFocus) Group : {0} Index : {1}", lastFocusGroupIndex, lastFocusItemIndex));
            contentList.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
            
        }

        /// <summary>
        /// Looks up the tile's group and item in the model and then reuses TrySetFocus(false). It
        /// returns false and leaves the remembered focus unchanged when the tile is not found.
        /// </summary>
        internal bool TrySetFocus(Tile focusTile, bool withAnimation)
        {
            ListViewModel.Position position = vm.GetPosition(focusTile);

            if (position != null)
            {
                FSLogger.Debug(string.Format("TrySetFocus Group(Tile focusTile, bool withAnimation) {0}, Item {1}", position.Group, position.Item));
                lastFocusGroupIndex = position.Group;
                lastFocusItemIndex = position.Item;
                TrySetFocus(false);

                return true;
            }

            return false;
        }

        internal void UnSubscribeKeyEvent()
        {
            FSLogger.Debug("ContentView UnSubscribeKeyEvent");
        }

        /// <summary>
        /// Paired with FirstListOnContentLayer. Each subscribe call adds one more handler, so
        /// unbalanced calls would make OnTopListKeyEvent run more than once per key.
        /// </summary>
        internal void FirstListUnSubscribeKeyEvent()
        {
            FSLogger.Debug("ContentView FirstListUnSubscribeKeyEvent");
            contentList.KeyEvent -= OnTopListKeyEvent;
        }

        internal void FirstListOnContentLayer()
        {
            FSLogger.Debug("ContentView UnSubscribeKeyEvent");
            contentList.KeyEvent += OnTopListKeyEvent;
        }

        /// <summary>
        /// On key down, Up raises FirstListUpEvent with 0 and returns true, so the list does not
        /// handle that key. Any other key or key state returns false.
        /// </summary>
        private bool OnTopListKeyEvent(object sender, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Up")
                {
                    FSLogger.Debug("Top list receive Up key");
 
                    this.firstListUpEventHandler?.Invoke(this, 0);

                    return true;
                }
            }

            return false;
        }

        internal bool IsVisible()
        {
            bool isResValid = contentView.IsVisible();
            FSLogger.Debug(string.Format("{0}.IsVisible = {1}", tag, isResValid));
            return isResValid;
        }

        /// <summary>
        /// Accepts only a FluxComponent.Layout parent. Any other parent logs an error and returns
        /// before the bridge and list are created.
        /// </summary>
        internal override void CreateViews(object parent)
        {
            FSLogger.Debug(tag + ".CreateViews");

            parentLayout = parent as FluxComponent.Layout;
            if (parentLayout == null)
            {
                FSLogger.Error("parent view is null");
                return;
            }

            bridge = new ContentLayerBridge(this, Singleton.Resolve<ViewController>().GetTileViewFactory(),
                new List<List<TileViewModel>>(), new List<TileViewModel>());
            CreateListH();
        }

        public void SetViewRecycler(Recycler<string, TileView> recycler)
        {
        }

        /// <summary>
        /// Moves the frame to a new parent when one is given. The parent must be a Layout, because
        /// the cast result is used without a check. The layer count is stored even when parent is
        /// null.
        /// </summary>
        internal void UpdateParent(object parent, int count)
        {
            if (parent != null)
            {
                contentLayerBackgroundFrame.Unparent();
                parentLayout = parent as FluxComponent.Layout;
                parentLayout.Add(contentLayerBackgroundFrame);
                parentLayout.UpdateLayout();
            }
            this.layerCount = count;
        }

        internal int GetLayerCount()
        {
            return this.layerCount;
        }

        internal override void OnShow(bool withAni)
        {
            FSLogger.Debug(string.Format("{0}.OnShow, withAni = {1}", tag, withAni));
        }

        internal override void OnHide()
        {
            FSLogger.Debug(tag + ".OnHide");
        }

        /// <summary>
        /// Maps the list's focused indexes back to a model tile. It returns null when the model has
        /// no tile at that position.
        /// </summary>
        internal override Tile GetFocusedTile()
        {
            contentList.GetFocusedItemIndex(out int group, out int index);
            return vm.GetTileViewModel(group, index)?.Tile;
        }

        private EventHandler<int> firstListUpEventHandler;
        
    }
}
