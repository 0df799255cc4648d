/*
 * Shows one page of the accelerator row as a horizontal tile list and keeps it in step with its
 * view model. CreateViews must run before any other member: it builds the fade and slide
 * animation, the bridge that turns view-model tiles into list items, and the list itself. The view
 * model's notifications arrive through OnNotify and are replayed on the bridge by index. SwapIn
 * and SwapOut animate the page in and out and reset focus, while key and list events track the
 * last focused tile. Four timers defer work: a load timer, a delayed focus reset, a short refocus,
 * and the info-icon menu selection.
 */
using FSEventType = Tizen.Tv.App.CoBA.Aodview.NUI.FSEventArgs.FSEventType;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using global::System;
    using global::System.Collections.Generic;
    using Tizen.NUI;
    using Tizen.NUI.BaseComponents;
    using Tizen.TV.Service.CoBA.Common;
    using Tizen.TV.FLUX;
    using Tizen.TV.FLUX.Component;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// One page of the accelerator, owned by an AcceleratorView whose visibility is combined with
    /// the page's own flag.
    /// </summary>
    class AcceleratorPageView : FSViewBase
    {
        /// <summary>
        /// Chooses how SwapIn animates: Normal fades and slides from 75 to 575, Delay from 400 to
        /// 1000 with its own curve, and None sets the final values at once. SwapOut animates the
        /// same way for Normal and Delay.
        /// </summary>
        public enum ShowAnimationMode
        {
            Normal,
            Delay,
            None
        }

        /// <summary>
        /// Height given to the list by UpdateSizeOfViews.
        /// </summary>
        private static readonly int PageHeight = 320;
        /// <summary>
        /// Interval in milliseconds for the load timer. SwapIn uses onShowInterval (15) and SwapOut
        /// uses preloadInterval (30).
        /// </summary>
        private static readonly uint onShowInterval = 15;
        private static readonly uint preloadInterval = 30;

        /// <summary>
        /// Log prefix that carries the view model's serial, so several pages can be told apart in
        /// the log.
        /// </summary>
        private readonly string tag;
        private AcceleratorView acceleratorView;
        private Layout parentLayout = null;
        /// <summary>
        /// The page's own shown flag, set by SwapIn and cleared by SwapOut. IsVisible also requires
        /// the owning AcceleratorView to be visible.
        /// </summary>
        private bool visible = false;
        /// <summary>
        /// The last visibility pushed to the tracker and the bridge. NotifyVisibilityChange only
        /// acts when the new value differs from this one.
        /// </summary>
        private bool lastPageOnScreenVisible = false;
        private ListH pagelist;

        /// <summary>
        /// Repeats while the view model reports the accelerator as not yet shown, and sets
        /// bridge.AnimateCreate on every tick.
        /// </summary>
        private Timer onShowTimer = new Timer(onShowInterval);
        /// <summary>
        /// One-shot timer of 667 that SwapOut starts. Its length matches SwapOut's 667 slide, so
        /// focus is reset only once the page has moved away. SwapIn and OnHideAfterAnimation stop
        /// it.
        /// </summary>
        private Timer resetFocusTimer = new Timer(667);
        /// <summary>
        /// Started by TrySetFocus(Tile) after it clears focus. While it runs, TrySetFocus(bool) and
        /// OnFocused do nothing.
        /// </summary>
        private Timer refocusTimer = new Timer(90);
        /// <summary>
        /// Started by ShowMenuOrClickedInfoIcon. While it runs, arrow and Return keys are
        /// swallowed, and after 600 it selects the first menu entry of the stored tile.
        /// </summary>
        private Timer InfoItemShowTimer = new Timer(600);

        /// <summary>
        /// Callback that opens the context menu at a position and width. It must be set before
        /// ShowMenuOrClickedInfoIcon reaches the menu path, since it is invoked without a null
        /// check.
        /// </summary>
        public AcceleratorView.CreateMenuDelegate CreateMenu { private get; set; }

        private AcceleratorBridge bridge;
        private FluxListVisibilityTracker listVisibilityTracker;
        private AnimationExtension linearViewAnimation;
        private AcceleratorPageViewModel vm;

        /// <summary>
        /// Registers the page as an observer of the view model and attaches the timer handlers. No
        /// timer is started and no view is built until CreateViews.
        /// </summary>
        public AcceleratorPageView(AcceleratorView acceleratorView, AcceleratorPageViewModel vm)
        {
            tag = $"AcceleratorPageView[{vm.Serial}]";
            this.acceleratorView = acceleratorView;
            this.vm = vm;
            this.vm.AddObserver(this);

            // Returning true keeps the NUI timer repeating, so the tick runs again every interval
            // until vm.AcceleratorShown() returns true. It uses bridge, which exists only after
            // CreateViews.
            onShowTimer.Tick += (source, args) =>
            {
                FSLogger.Debug(tag + ".onShowTimer");
                bridge.AnimateCreate = true;
                if (vm.AcceleratorShown() == false)
                    return true;
                return false;
            };
            // Deferred form of ResetFocus(null, false). Returning false makes it run once.
            resetFocusTimer.Tick += (source, args) =>
            {
                ResetFocus(null, false);
                return false;
            };
            // Gives focus back to the list only if nothing else has taken focus in the meantime.
            refocusTimer.Tick += (source, args) =>
            {
                if (FocusManager.Instance.GetCurrentFocusView() == null)
                {
                    FocusManager.Instance.SetCurrentFocusView(pagelist);
                }
                return false;
            };
            // Reads the group and item stored when the info-icon animation started, not the
            // current focus, so the selection applies to the tile the animation played on.
            InfoItemShowTimer.Tick += (source, args) =>
            {
                TileViewModel tileViewModel = vm.GetTileViewModel(groupIndexForIconInfo, itemIndexForIconInfo);
                List<MenuItemData> menuData = tileViewModel?.CurrentElement?.MenuData;
                // The tile may have changed since ShowMenuOrClickedInfoIcon checked HasMenuItem,
                // so the first entry is selected only if one is still present.
                if (menuData != null && menuData.Count > 0)
                    menuData[0]?.Selected();

                // Re-enables the press feedback that ShowMenuOrClickedInfoIcon disabled when it
                // started this timer.
                pagelist.PressFeedbackEnabled = true;
                return false;
            };
        }

        /// <summary>
        /// Position of the tile whose info-icon animation is playing. These indexes are written
        /// just before InfoItemShowTimer starts and are read in its tick.
        /// </summary>
        private int groupIndexForIconInfo = 0;
        private int itemIndexForIconInfo = 0;

        /// <summary>
        /// After a relayout the list's vertical unit position is put back to 0.
        /// </summary>
        internal void OnRelayout()
        {
            pagelist.UpdateLayout();
            pagelist.UnitPositionY = 0;
        }

        /// <summary>
        /// Builds the list and adds it to parentLayout. It needs bridge and parentLayout to be set
        /// already, which CreateViews does first. The list starts fully transparent and becomes
        /// visible only through SwapIn.
        /// </summary>
        private void CreateLinearView()
        {
            pagelist = new ListH("P_ListH_01");
            pagelist.Name = tag + ".List";
            pagelist.ExpandClippingWidthToUIArea = false;
            pagelist.LayoutParam.ExpandWidthToUIArea = true;
            pagelist.UnitSize = new UnitSize(GUIDef.ACCELERATOR_WIDTH, GUIDef.ACCELERATOR_HEIGHT);
            pagelist.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FIT_TO_CHILDREN;
            pagelist.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FIT_TO_PARENT;
            pagelist.ClippingOffset = new Extents(44, 44, 100, 160);
            pagelist.Padding = new Extents(5, 0, 1, 0);
            pagelist.ListEvent += OnListEvent;
            pagelist.ClippingEnabled = false;
            pagelist.ItemClickEvent += OnItemClickEvent;
            ((View)pagelist.GetElement("ScrollBar"))?.Hide();
            pagelist.GetElement("List").CellVerticalAlignment = VerticalAlignmentType.Bottom;
            pagelist.StateSelectEnabled = true;
            pagelist.SubtitleMotionType = "Hide";
            if (!GUIDef.TIZEN_LITE_FLAG)
            {
                // Bounce-back is turned on only when the lite flag is off.
                pagelist.BounceBackEnabled = true;
            }
            // The key handler is attached here. Focus lost detaches it and focus gained attaches
            // it again, so keys are handled only while the list has focus.
            pagelist.KeyEvent += OnKeyEvent;
            pagelist.FocusGained += LinearViewOnFocusGained;
            pagelist.FocusLost += LinearViewOnFocusLost;
            pagelist.Opacity = 0;
            pagelist.SetBridge(bridge);
            pagelist.UpdateLayout();
            parentLayout.Add(pagelist);

            // Created after the list has its bridge and is in the layout. It reports per-tile
            // visibility, which is forwarded to TileVisibilityChanged and
            // TileEntirelyVisibilityChanged.
            listVisibilityTracker = new FluxListVisibilityTracker(pagelist);
            listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
            listVisibilityTracker.ItemEntirelyVisibilityChanged += TileEntirelyVisibilityChanged;
        }

        /// <summary>
        /// The view controller is told about the selection before the tile's own click handling in
        /// ItemClick runs.
        /// </summary>
        private void OnItemClickEvent(object sender, ListBase.ItemClickEventArgs e)
        {
            FSLogger.Debug($"OnItemClickEvent Group = {e.GroupIndex}, item = {e.ItemIndex}");
            var viewController = Singleton.Resolve<ViewController>();
            viewController.OnFocusedItemSelected();

            ItemClick(e.GroupIndex, e.ItemIndex);
        }

        /// <summary>
        /// Disposes the old Size2D before replacing it, so each call leaves a single native size
        /// object attached to the list.
        /// </summary>
        public void UpdateSizeOfViews()
        {
            pagelist.Size2D?.Dispose();
            pagelist.Size2D = new Size2D(GUIDef.ACCELERATOR_WIDTH, PageHeight);
        }

        /// <summary>
        /// Marks the next focus as a first focus on the bridge and stops key handling while the
        /// list is unfocused.
        /// </summary>
        private void LinearViewOnFocusLost(object sender, EventArgs eventArgs)
        {
            bridge.FirstFocus = true;
            pagelist.KeyEvent -= OnKeyEvent;
        }

        /// <summary>
        /// The remove-then-add pair keeps OnKeyEvent from being attached twice when focus is gained
        /// while it is still subscribed.
        /// </summary>
        private void LinearViewOnFocusGained(object o, EventArgs eventArgs)
        {
            pagelist.KeyEvent -= OnKeyEvent;
            pagelist.KeyEvent += OnKeyEvent;
            Singleton.Resolve<ViewController>().OnAcceleratorFocusGained();
        }

        /// <summary>
        /// Unhooks the tracker first and disposes it, then detaches the list's handlers, removes it
        /// from the parent layout, and disposes it. Both fields end up null.
        /// </summary>
        private void DestroyList()
        {
            listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
            listVisibilityTracker.ItemEntirelyVisibilityChanged -= TileEntirelyVisibilityChanged;
            listVisibilityTracker.Dispose();
            listVisibilityTracker = null;

            pagelist.KeyEvent -= OnKeyEvent;
            pagelist.ListEvent -= OnListEvent;
            pagelist.ItemClickEvent -= OnItemClickEvent;
            parentLayout.Remove(pagelist);
            pagelist.Dispose();
            pagelist = null;
        }

        /// <summary>
        /// Returns without building anything when the parent is not a Layout, leaving the
        /// animation, bridge and list null.
        /// </summary>
        internal override void CreateViews(object parentObj)
        {
            FSLogger.Debug(tag + ".CreateViews");
            parentLayout = parentObj as Layout;
            if (parentLayout == null)
            {
                FSLogger.Error("parent view is null");
                return;
            }

            linearViewAnimation = new AnimationExtension(1000);
            linearViewAnimation.DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC;
            // The bridge starts with empty group and header lists. Real data arrives later through
            // ResetViews, which calls bridge.Reset.
            bridge = new AcceleratorBridge(this, Singleton.Resolve<ViewController>().GetTileViewFactory(),
                new List<List<TileViewModel>>(), new List<TileViewModel>());
            CreateLinearView();
        }

        /// <summary>
        /// Releases in order: the animation, then the list and tracker, then the bridge, then each
        /// timer, which is stopped, disposed and set to null.
        /// </summary>
        public void Destroy()
        {
            if (linearViewAnimation != null)
            {
                linearViewAnimation.Clear();
                linearViewAnimation.Dispose();
                linearViewAnimation = null;
            }

            DestroyList();

            if (bridge != null)
            {
                bridge.Dispose();
                bridge = null;
            }

            if (onShowTimer != null)
            {
                onShowTimer.Stop();
                onShowTimer.Dispose();
                onShowTimer = null;
            }
            if (resetFocusTimer != null)
            {
                resetFocusTimer.Stop();
                resetFocusTimer.Dispose();
                resetFocusTimer = null;
            }
            if (refocusTimer != null)
            {
                refocusTimer.Stop();
                refocusTimer.Dispose();
                refocusTimer = null;
            }

            if (InfoItemShowTimer != null)
            {
                InfoItemShowTimer.Stop();
                InfoItemShowTimer.Dispose();
                InfoItemShowTimer = null;
            }
        }

        /// <summary>
        /// An index of -1 means no item. Only a tile view that is currently loaded in the list is
        /// told whether it is entirely visible.
        /// </summary>
        private void TileEntirelyVisibilityChanged(int group, int item, bool isEntirely)
        {
            if (group == -1 || item == -1)
                return;
            TileView tileView = pagelist.GetLoadedItemView(group, item) as TileView;
            if (tileView == null)
                return;
            FSLogger.Debug($"{tag} TileEntirelyVisibilityChanged ({isEntirely})");
            tileView.EntirelyVisibilityChanged(isEntirely);
        }

        /// <summary>
        /// Forwards the tracker's visibility change to the tile's show or hide hook. A null tile is
        /// only logged.
        /// </summary>
        private void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.Debug(tag + " Tile.Show: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.Debug(tag + " Tile.Hide: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
                tile?.InvokeHide();
            }
        }

        /// <summary>
        /// True only when the focused tile's current element exists and is marked not focusable. A
        /// missing element counts as focusable.
        /// </summary>
        private bool CheckUnfocusable()
        {
            pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var tileViewModel = vm.GetTileViewModel(groupIndex, itemIndex);
            if (tileViewModel.CurrentElement?.TileFocusable == false)
                return true;
            return false;
        }

        /// <summary>
        /// Both indexes must be set. They are -1 after SwapIn or SwapOut until ItemGotFocus or
        /// SimulateSetFocusTo records a position.
        /// </summary>
        private bool HasLastFocus()
        {
            FSLogger.Debug($"{lastFocusGroupIndex} {lastFocusItemIndex}");
            if (lastFocusGroupIndex != -1 && lastFocusItemIndex != -1)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returning true consumes the key. Only key-down events are examined, and key-up always
        /// returns false so the list sees it.
        /// </summary>
        private bool OnKeyEvent(object source, View.KeyEventArgs args)
        {
            if (args == null || args.Key == null)
            {
                FSLogger.Debug("Received null key event");
                return false;
            }

            FSLogger.Debug($"{tag}.KeyEventHandler [KeyCode] : {args.Key.KeyCode} [KeyPressedName] : {args.Key.KeyPressedName} " +
                    $"[KeyState] : {args.Key.State} [KeyTime] : {args.Key.Time}");

            if (args.Key.State == Key.StateType.Down)
            {
                // The remote type is recorded for every key-down, before the source is checked.
                RemoteUtil.SetLastInputRemoteType(args.Key.DeviceName);
                ListH focusedLH = source as ListH;
                if (focusedLH == null)
                {
                    FSLogger.Error("key source view is null");
                    return false;
                }
                pagelist.GetFocusedItemIndex(out int curGroupIndex, out int curItemIndex);
                switch (args.Key.KeyPressedName)
                {
                    // Only logs the voice-command action and step read from configuration. The key
                    // is not consumed.
                    case "XF86VoiceControl":
                        if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.KC_EDENVIEW_VSCMDKEY_ACTION, out string action)
                            && FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.KC_EDENVIEW_VSCMDKEY_NUM, out int step))
                        {
                            FSLogger.Debug("action=" + action + ", step=" + step);
                        }
                        break;

                    // While the info-icon timer runs the key is swallowed. Otherwise the method
                    // returns false, so the list performs the move itself.
                    case "Left":
                        if (InfoItemShowTimer.IsRunning())
                        {
                            FSLogger.Debug("Skip AcceleratorView m_KeyEventHandler : InfoIcon animation is Running");
                            return true;
                        }

                        FSLogger.Debug("AcceleratorView m_KeyEventHandler Press Left");
                        pagelist.GetFocusedItemIndex(out curGroupIndex, out curItemIndex);
                        // When the focused tile cannot take focus and is not the first item, the
                        // index is read once more. This check itself never moves focus.
                        if (CheckUnfocusable())
                        {
                            if (!pagelist.IsFirst(curGroupIndex, curItemIndex))
                            {
                                pagelist.GetFocusedItemIndex(out curGroupIndex, out curItemIndex);
                                if (CheckUnfocusable() == false)
                                    break;
                            }
                        }

                        break;

                    // Mirrors Left, with IsLast in place of IsFirst. Either way the key is left to
                    // the list.
                    case "Right":
                        if (InfoItemShowTimer.IsRunning())
                        {
                            FSLogger.Debug("Skip AcceleratorView m_KeyEventHandler : InfoIcon animation is Running");
                            return true;
                        }

                        FSLogger.Debug("AcceleratorView m_KeyEventHandler Press Right");
                        pagelist.GetFocusedItemIndex(out curGroupIndex, out curItemIndex);
                        if (CheckUnfocusable())
                        {
                            if (!pagelist.IsLast(curGroupIndex, curItemIndex))
                            {
                                pagelist.GetFocusedItemIndex(out curGroupIndex, out curItemIndex);
                                if (CheckUnfocusable() == false)
                                    break;
                            }
                        }

                        break;

                    // Tries to open the focused tile's menu or info icon. The key is consumed
                    // whether or not anything opened.
                    case "Up":
                        if (InfoItemShowTimer.IsRunning())
                        {
                            FSLogger.Debug("Skip AcceleratorView m_KeyEventHandler : InfoIcon animation is Running");
                            return true;
                        }

                        FSLogger.Debug("AcceleratorView m_KeyEventHandler Press Up");
                        ShowFocusedItemMenu();
                        return true;

                    // Hands focus to the launcher and consumes the key.
                    case "Down":
                        if (InfoItemShowTimer.IsRunning())
                        {
                            FSLogger.Debug("Skip AcceleratorView m_KeyEventHandler : InfoIcon animation is Running");
                            return true;
                        }

                        FSLogger.Debug("AcceleratorView m_KeyEventHandler Press Down");
                        Singleton.Resolve<ViewController>().FocusToLauncher();
                        return true;

                    // Return is consumed only while the info-icon timer runs. Otherwise it is left
                    // to the list.
                    case "Return":
                        if (InfoItemShowTimer.IsRunning())
                        {
                            FSLogger.Debug("Skip AcceleratorView m_KeyEventHandler : InfoIcon animation is Running");
                            return true;
                        }
                        break;

                    default:
                        FSLogger.Debug("AcceleratorView m_KeyEventHandler Press Default " + args.Key.KeyPressedName);
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Clicks on tiles with no loaded view are ignored. When the tile view's OnSelected returns
        /// true, the page forwards the click to the view model. When it returns false, the tile
        /// view has already handled the selection.
        /// </summary>
        private void ItemClick(int groupIndex, int itemIndex)
        {
            TileViewModel tileViewModel = vm.GetTileViewModel(groupIndex, itemIndex);
            TileView tileView = pagelist.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            if (tileView == null)
            {
                FSLogger.Debug("Tile view is null, maybe out of screen!");
                return;
            }

            if (tileView.OnSelected(tileViewModel))
            {
                FSLogger.Debug("Invoke OnSelected event here");
                vm.OnItemClick(groupIndex, itemIndex);
            }
            else
            {
                FSLogger.Debug("Invoke OnSelected event in tileview");
            }
        }

        /// <summary>
        /// Uses the list's current focus as the target tile.
        /// </summary>
        internal bool ShowFocusedItemMenu()
        {
            pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            return ShowMenuOrClickedInfoIcon(groupIndex, itemIndex);
        }

        /// <summary>
        /// Takes one of two paths. When the tile's UI extension sets show_menu_on_focus, it plays
        /// the info-icon animation and schedules the first menu entry's selection after 600, and
        /// returns false. Otherwise it places the menu above the tile and returns true. For
        /// example, a null UiExtension gives a null indicatorExt, so showMenu is false and the menu
        /// path is taken. False is also returned with no menu items, no loaded tile view, or while
        /// the timer is already running.
        /// </summary>
        internal bool ShowMenuOrClickedInfoIcon(int groupIndex, int itemIndex)
        {
            var tileViewModel = vm.GetTileViewModel(groupIndex, itemIndex);
            if (tileViewModel.HasMenuItem() == false)
            {
                return false;
            }

            JToken uiExtension = tileViewModel.CurrentElement.UiExtension;
            AcceleratorIndicatorView.IndicatorExtension indicatorExt = uiExtension?.ToObject<AcceleratorIndicatorView.IndicatorExtension>();
            var showMenu = indicatorExt?.show_menu_on_focus ?? false;

            if (showMenu)
            {
                // A second request while the animation is pending is ignored, so the stored
                // indexes are not overwritten.
                if (InfoItemShowTimer.IsRunning() == false)
                {
                    TileView tileView = pagelist.GetLoadedItemView(groupIndex, itemIndex) as TileView;
                    if (tileView != null)
                        tileView.ShowInfoIconAnimation();

                    groupIndexForIconInfo = groupIndex;
                    itemIndexForIconInfo = itemIndex;
                    // Press feedback stays off until InfoItemShowTimer's tick turns it back on.
                    pagelist.PressFeedbackEnabled = false;
                    InfoItemShowTimer.Start();
                }
            }
            else
            {
                var menuDataList = tileViewModel.CurrentElement?.MenuData;
                if (menuDataList != null && menuDataList.Count > 0)
                {
                    var menuPosition = CalculateMenuPosition(groupIndex, itemIndex);
                    if (menuPosition != null)
                    {
                        // Setting StateSelectEnabled marks the list so that CheckLinearViewState
                        // later refocuses it and clears the flag.
                        pagelist.StateSelectEnabled = true;
                        CreateMenu(tileViewModel, menuPosition, bridge.GetMenuWidth(tileViewModel));
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Runs only when StateSelectEnabled is set, which the list starts with and the menu path
        /// sets. It focuses the list to itself inside a FocusHolder scope and clears the flag.
        /// </summary>
        private void CheckLinearViewState()
        {
            FSLogger.Debug($"Reset {tag}'s focus status after hide menu, StateSelectEnable = {pagelist.StateSelectEnabled}, current state = {pagelist.State}");
            if (pagelist.StateSelectEnabled)
            {
                using (new FocusHolder())
                {
                    pagelist.FocusToSelf();
                    pagelist.StateSelectEnabled = false;
                }
            }
        }

        /// <summary>
        /// X is the tile's left edge relative to parentLayout plus half its width, truncated to
        /// int. Y is the tile's top minus 3. For example, a tile at (200, 40) with width 300 gives
        /// (350, 37). It returns null when the tile has no loaded view.
        /// </summary>
        private UnitPosition CalculateMenuPosition(int groupIndex, int itemIndex)
        {
            TileView tileView = pagelist.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            FSLogger.Debug($"AcceleratorPageView.CalculateMenuPositionX group index = {groupIndex}, item index = {itemIndex} " +
                    $"class = {tileView?.GetTypeName() ?? "NULL"}");
            if (tileView == null)
                return null;

            UnitPosition unitPosition = tileView.GetRelativePosition(parentLayout);
            var menuPositionX = (int)(unitPosition.X + tileView.UnitSizeWidth / 2);
            var menuPositionY = unitPosition.Y - 3;

            unitPosition = null;

            return new UnitPosition(menuPositionX, menuPositionY);
        }

        /// <summary>
        /// Dimming keeps the focused tile bright only when it can be found in the view model. A
        /// null or unknown tile dims every loaded item, because focused=false disables the (0,0)
        /// skip.
        /// </summary>
        internal void Dim(bool bDim, Tile focusedTile = null)
        {
            if (bDim)
            {
                ListViewModel.Position position = focusedTile == null ? null : vm.GetPosition(focusedTile);
                if (position == null)
                {
                    DimListOnShowMenu(false, 0, 0);
                }
                else
                {
                    DimListOnShowMenu(true, position.Group, position.Item);
                }
            }
            else
            {
                UndimListOnHideMenu();
            }
        }

        /// <summary>
        /// Iterates over the bridge's group and item counts, but changes only views the list has
        /// loaded. Items that are not loaded keep their opacity.
        /// </summary>
        private void DimListOnShowMenu(bool focused, int focusGroupIndex, int focusItemIndex)
        {
            for (int groupIndex = 0; groupIndex < bridge.GetGroupCount(); groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < bridge.GetItemCount(groupIndex); itemIndex++)
                {
                    if (groupIndex == focusGroupIndex && itemIndex == focusItemIndex && focused == true)
                        continue;

                    Component component = pagelist.GetLoadedItemView(groupIndex, itemIndex);
                    if (component != null)
                        component.Opacity = 0.4f;
                }
            }
        }

        /// <summary>
        /// Restores full opacity on every loaded item, with no exception for the focused one.
        /// </summary>
        private void UndimListOnHideMenu()
        {
            for (int groupIndex = 0; groupIndex < bridge.GetGroupCount(); groupIndex++)
            {
                for (int itemIndex = 0; itemIndex < bridge.GetItemCount(groupIndex); itemIndex++)
                {
                    Component component = pagelist.GetLoadedItemView(groupIndex, itemIndex);
                    if (component != null)
                        component.Opacity = 1f;
                }
            }
        }

        /// <summary>
        /// param holds four values: the from-group, from-item, to-group and to-item. Only a
        /// got-focus event with a valid target updates the last-focus indexes and notifies the view
        /// controller.
        /// </summary>
        private void OnListEvent(object sender, ListBase.ListEventArgs e)
        {
            FSLogger.Debug($"{tag}.OnLinearEvent EventType = {e.EventType}");

            int fromGroupIndex = e.param[0];
            int fromItemIndex = e.param[1];
            int toGroupIndex = e.param[2];
            int toItemIndex = e.param[3];
            switch (e.EventType)
            {
                case ListBase.ListEventType.ItemGotFocus:
                    if (toGroupIndex != -1 && toItemIndex != -1)
                    {
                        Singleton.Resolve<ViewController>().OnAcceleratorFocusGained();
                        lastFocusGroupIndex = toGroupIndex;
                        lastFocusItemIndex = toItemIndex;
                        FSLogger.Debug($"from: {fromGroupIndex}, {fromItemIndex} -> to: {toGroupIndex}, {toItemIndex}");
                    }

                    break;

                case ListBase.ListEventType.ItemLostFocus:
                    FSLogger.Debug($"LastFocus : {toGroupIndex} LastFocus : {toItemIndex}");
                    break;
            }
        }

        internal void SetPressFeedbackEnable(bool enable)
        {
            pagelist.PressFeedbackEnabled = enable;
        }

        /// <summary>
        /// When the accelerator menu has focus and this page is visible, focusing the list takes
        /// focus back from the menu.
        /// </summary>
        private void DestroyMenu()
        {
            if (Singleton.Resolve<ViewController>().GetFocusViewType().Type == FocusType.AcceleratorMenu && IsVisible())
            {
                pagelist.FocusToSelf();
            }
        }

        /// <summary>
        /// The last focused group and item, with -1 meaning none. They are written on ItemGotFocus
        /// and by SimulateSetFocusTo, cleared by SwapIn and SwapOut, and read by HasLastFocus,
        /// TrySetFocus and GetFocusedTile.
        /// </summary>
        private int lastFocusGroupIndex = -1;
        private int lastFocusItemIndex = -1;
        private long lastTimeStampOfSelectKey = 0;
        private long lastGapTimeOfSelectKey = 0;
        private readonly float AppearOffset = 600f;
        private readonly float DisappearOffset = 600f;

        /// <summary>
        /// Replays view-model changes on the bridge using the same indexes. An update closes the
        /// menu only when it hits the focused item. Inserts and removals of items or groups always
        /// close it, and a group update never does.
        /// </summary>
        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug(tag + ".OnNotify " + args.ToString());
            switch (args.Type)
            {
                case FSEventType.ViewModelUpdateItem:
                    OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    pagelist.GetFocusedItemIndex(out var focusedGroupIndex, out var focusedItemIndex);
                    if (focusedGroupIndex == args.GroupIndex && focusedItemIndex == args.ItemIndex)
                    {
                        DestroyMenu();
                    }
                    break;

                case FSEventType.ViewModelRemoveItem:
                    OnRemoveItem(args.GroupIndex, args.ItemIndex);
                    DestroyMenu();
                    break;

                case FSEventType.ViewModelInsertItem:
                    OnInsertTile(args.GroupIndex, args.ItemIndex, args.Tile);
                    DestroyMenu();
                    break;

                case FSEventType.ViewModelInsertGroup:
                    OnInsertGroup(args.GroupIndex, args.Tile);
                    DestroyMenu();
                    break;

                case FSEventType.ViewModelRemoveGroup:
                    OnRemoveGroup(args.GroupIndex);
                    DestroyMenu();
                    break;

                case FSEventType.ViewModelUpdateGroup:
                    OnUpdateGroup(args.GroupIndex, args.Tile);
                    break;

                // Ends the creation animation, lets the bridge finish the batch, then makes the
                // tracker recompute tile visibility for the new data.
                case FSEventType.ViewModelDiffFinished:
                    bridge.AnimateCreate = false;
                    bridge.DiffFinished();
                    listVisibilityTracker.NotifyDataChanged();
                    break;

                case FSEventType.ViewModelReset:
                    ResetViewsWithFocusControl();
                    break;
            }
        }

        /// <summary>
        /// Returns false only for a null tile or one the view model cannot place. If that tile is
        /// already focused in a focused list, focus is cleared inside an accelerator FocusBlocker
        /// scope and restored by refocusTimer 90 later. Otherwise the list scrolls to the tile and
        /// focuses it.
        /// </summary>
        public bool TrySetFocus(Tile focusedTile)
        {
            FSLogger.Debug("AcceleratorPageView.TrySetFocus(Tile focusedTile)");
            if (focusedTile == null)
            {
                FSLogger.Debug("focusedTile == null");
                return false;
            }

            ListViewModel.Position position = vm.GetPosition(focusedTile);
            if (position == null)
            {
                FSLogger.Debug("position == null");
                return false;
            }

            FSLogger.Debug("Group: " + position.Group + " /Item: " + position.Item);
            pagelist.GetFocusedItemIndex(out int groupIndex, out int itemIndex);
            if (pagelist.HasFocus() && groupIndex == position.Group && itemIndex == position.Item)
            {
                using (new FocusBlocker(FocusBlocker.BlockType.Accelerator))
                {
                    FocusManager.Instance.ClearFocus();
                }
                refocusTimer.Start();
                return true;
            }
            else
            {
                SimulateSetFocusTo(position.Group, position.Item);
                return true;
            }
        }

        /// <summary>
        /// Picks a target in priority order: the forced position (only when withDefaultFocus is
        /// true), then the last focus, then the view model's default position, then the first
        /// focusable tile in group and item order.
        /// </summary>
        public void TrySetFocus(bool withDefaultFocus = false)
        {
            FSLogger.Debug($"AcceleratorPageView.TrySetFocus(bool withDefaultFocus) withDefaultFocus = {withDefaultFocus}");
            if (refocusTimer.IsRunning())
            {
                FSLogger.Debug("refocusTimer running, ignore");
                return;
            }
            ListViewModel.Position forcedFocus = withDefaultFocus ? vm.GetForcedFocusPosition() : null;
            if (forcedFocus != null)
            {
                FSLogger.Debug("SetInitialFocus forcedFocus = " + forcedFocus);
                SimulateSetFocusTo(forcedFocus.Group, forcedFocus.Item);
            }
            else if (HasLastFocus())
            {
                TileViewModel tileViewModel = vm.GetTileViewModel(lastFocusGroupIndex, lastFocusItemIndex);
                // On the last-focus path, an unfocusable tile only logs an error. There is no fall
                // back to the default or to scanning.
                if (tileViewModel.CurrentElement?.TileFocusable == true)
                {
                    FSLogger.Info($"found focusable item ({lastFocusGroupIndex}, {lastFocusItemIndex})");
                    var accelExt = tileViewModel.CurrentElement?.UiExtension?.ToObject<AcceleratorTileWrapper.AcceleratorTileWrapperExtension>();
                    // Push-back is turned off when the tile's extension gives both a focused and
                    // an unfocused button icon, and turned on otherwise.
                    bool hasPushBack = accelExt != null && !string.IsNullOrEmpty(accelExt?.btn_focused_icon)
                        && !string.IsNullOrEmpty(accelExt?.btn_unfocused_icon);
                    if (hasPushBack)
                    {
                        pagelist.PushedBackEnabled = false;
                    }
                    else
                    {
                        pagelist.PushedBackEnabled = true;
                    }
                    pagelist.ScrollTo(lastFocusGroupIndex, lastFocusItemIndex);
                    pagelist.SetFocusTo(lastFocusGroupIndex, lastFocusItemIndex);
                    FSLogger.Debug($"Find Focusable Tile item = [{lastFocusGroupIndex}][{lastFocusItemIndex}]");
                }
                else
                {
                    FSLogger.Error($"all tiles of accelerator are unfocusable type !");
                }
            }
            else
            {
                // The default position is focused as-is, without checking focusability or changing
                // PushedBackEnabled.
                ListViewModel.Position defaultFocus = vm.GetDefaultFocusPosition();

                if (defaultFocus != null)
                {
                    pagelist.ScrollTo(defaultFocus.Group, defaultFocus.Item);
                    pagelist.SetFocusTo(defaultFocus.Group, defaultFocus.Item);
                }
                else
                {
                    // The scan stops at the first focusable tile. For example, if group 0 has item
                    // 0 unfocusable and item 1 focusable, focus goes to (0,1), the inner loop
                    // breaks, and the found flag breaks the outer loop.
                    bool found = false;
                    for (int group = 0; group < bridge.GetGroupCount(); ++group)
                    {
                        for (int item = 0; item < bridge.GetItemCount(group); ++item)
                        {
                            TileViewModel tileViewModel = vm.GetTileViewModel(group, item);
                            if (tileViewModel.CurrentElement?.TileFocusable == true)
                            {
                                FSLogger.Info($"found focusable item ({group}, {item})");
                                var accelExt = tileViewModel.CurrentElement?.UiExtension?.ToObject<AcceleratorTileWrapper.AcceleratorTileWrapperExtension>();
                                bool hasPushBack = accelExt != null && !string.IsNullOrEmpty(accelExt?.btn_focused_icon)
                                    && !string.IsNullOrEmpty(accelExt?.btn_unfocused_icon);
                                if (hasPushBack)
                                {
                                    pagelist.PushedBackEnabled = false;
                                }
                                else
                                {
                                    pagelist.PushedBackEnabled = true;
                                }
                                pagelist.ScrollTo(group, item);
                                pagelist.SetFocusTo(group, item);
                                found = true;
                                FSLogger.Debug($"Find Focusable Tile item = [{group}][{item}]");
                                break;
                            }
                        }
                        if (found == true)
                        {
                            break;
                        }
                    }
                    if (found != true)
                    {
                        FSLogger.Error($"all tiles of accelerator are unfocusable type !");
                    }
                }
            }
        }

        /// <summary>
        /// The last-focus indexes are recorded before scrolling, so HasLastFocus and GetFocusedTile
        /// already report the target before the list's ItemGotFocus event arrives.
        /// </summary>
        private void SimulateSetFocusTo(int groupIndex, int itemIndex)
        {
            FSLogger.Debug("Simulate SetFocusTo, aiming to avoid delay of list scroll");
            lastFocusGroupIndex = groupIndex;
            lastFocusItemIndex = itemIndex;
            pagelist.ScrollTo(groupIndex, itemIndex);
            pagelist.SetFocusTo(groupIndex, itemIndex);
        }

        /// <summary>
        /// Stops the load timer, settles any pending list state, then reloads the bridge from the
        /// view model's data and group headers. Focus is reset only after the bridge holds the new
        /// data.
        /// </summary>
        public void ResetViews(bool needDefaultFocus = true, TileViewModel defaultFocus = null)
        {
            FSLogger.Debug(tag + ".ResetViews data=" + TileUtils.Describe(vm.GetDataList()));

            onShowTimer.Stop();
            CheckLinearViewState();

            var groupList = vm.GetDataList();
            var groupHeaderList = vm.GetGroupList();

            bridge.Reset(groupList, groupHeaderList);

            if (needDefaultFocus)
            {
                ResetFocus(defaultFocus, true);
            }

            FSLogger.Debug(tag + ".ResetViews done");
        }

        /// <summary>
        /// The reset notification always requests default focus selection, with no preferred tile.
        /// </summary>
        private void ResetViewsWithFocusControl()
        {
            ResetViews(true, null);
        }

        /// <summary>
        /// Each structural change is passed straight to the bridge with the indexes the view model
        /// reported.
        /// </summary>
        private void OnInsertTile(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"InsertTile groupIndex:{groupIndex} itemIndex:{itemIndex}");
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

        /// <summary>
        /// When the item has no loaded view, or its view has a zero unit size, the slot is first
        /// filled with an empty tile model and then with the real tile. Otherwise the tile is
        /// updated in place.
        /// </summary>
        private void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"{tag}.Update item groupIndex={groupIndex} itemIndex={itemIndex}");

            UnitSize unitSize = pagelist.GetLoadedItemView(groupIndex, itemIndex)?.UnitSize;
            UnitSize zeroUnitSize = new UnitSize(0, 0);
            if (unitSize == null || unitSize.Equals(zeroUnitSize))
            {
                FSLogger.Debug("Tile size differ, need to replace");
                var emptyTileViewModel = new EmptyTileViewModel();
                bridge.Update(groupIndex, itemIndex, emptyTileViewModel, false);
                bridge.Update(groupIndex, itemIndex, tile, true);
            }
            else
            {
                bridge.Update(groupIndex, itemIndex, tile, true);
            }

            zeroUnitSize = null;
            FSLogger.Debug("Update item done");
        }

        /// <summary>
        /// Gives callers outside the notification path the same update behavior as
        /// ViewModelUpdateItem, without closing the menu.
        /// </summary>
        internal void NeedUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            OnUpdateItem(groupIndex, itemIndex, tile);
        }

        internal bool IsPageFocusable()
        {
            return vm.IsPageFocusable();
        }

        /// <summary>
        /// While the list is focused, removing an item at or before the focused item moves focus
        /// one step left first. For example, with focus at (0,3), removing item 1 moves focus to
        /// (0,2). Only item indexes are compared. Focus on item 0 never moves.
        /// </summary>
        private void OnRemoveItem(int groupIndex, int itemIndex)
        {
            if (pagelist.HasFocus())
            {
                //focus adjustment when the item is deleted
                pagelist.GetFocusedItemIndex(out int focusedGroup, out int focusedItem);
                if (itemIndex <= focusedItem && focusedItem > 0)
                {
                    pagelist.SetFocusTo(focusedGroup, focusedItem - 1);
                }
            }
            bridge.Remove(groupIndex, itemIndex, true);
        }

        /// <summary>
        /// With animation the page uses the Delay mode. Without it, it appears at once. There is no
        /// slide direction in either case.
        /// </summary>
        internal override void OnShow(bool withAni)
        {
            FSLogger.Debug($"{tag}.OnShow, withAni = {withAni}");
            if (withAni)
            {
                SwapIn(ViewController.FocusMoveDirection.None, ShowAnimationMode.Delay);
            }
            else
            {
                SwapIn(ViewController.FocusMoveDirection.None, ShowAnimationMode.None);
            }
        }

        internal override void OnHide()
        {
            FSLogger.Debug(tag + ".OnHide");
            SwapOut(ViewController.FocusMoveDirection.None, ShowAnimationMode.None);
        }

        /// <summary>
        /// Passes the video-area visibility straight to the bridge.
        /// </summary>
        internal void UpdateVideoArea(bool needVisible)
        {
            bridge.OnAcceleratorVisibilityChanged(needVisible);
        }

        /// <summary>
        /// Forces the hidden end state at once: animations cleared, list transparent, and the
        /// deferred focus reset replaced by an immediate one.
        /// </summary>
        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug(tag + ".OnHideAfterAnimation");
            linearViewAnimation.Clear();
            pagelist.Opacity = 0;
            resetFocusTimer.Stop();
            ResetFocus(null, false);
        }

        /// <summary>
        /// Only a change acts. For example, false to true updates the tracker, which drives tile
        /// show and hide, and notifies the bridge, while true to true returns immediately.
        /// </summary>
        internal void NotifyVisibilityChange()
        {
            var lastOnScreenVisible = lastPageOnScreenVisible;
            lastPageOnScreenVisible = IsVisible();
            if (lastOnScreenVisible == lastPageOnScreenVisible)
            {
                return;
            }
            listVisibilityTracker.SetListVisibility(lastPageOnScreenVisible);
            bridge.OnAcceleratorPageVisibilityChanged();
        }

        /// <summary>
        /// Clears the last focus, forces no animation during cold boot, undims, and places the list
        /// 250 to the left or right of its rest position for a directional entry. It then resets
        /// focus as coming from show, animates opacity and X back to 1 and 0, restarts the load
        /// timer if items are unloaded, and finally marks the page visible.
        /// </summary>
        public void SwapIn(ViewController.FocusMoveDirection direction = ViewController.FocusMoveDirection.None,
            ShowAnimationMode animationMode = ShowAnimationMode.Normal)
        {
            FSLogger.Debug($"{tag}.SwapIn, animate mode = {animationMode}");

            lastFocusGroupIndex = -1;
            lastFocusItemIndex = -1;

            if (Singleton.Resolve<ViewController>().IsColdBooting())
            {
                animationMode = ShowAnimationMode.None;
            }

            linearViewAnimation.Clear();
            Dim(false);
            if (direction == ViewController.FocusMoveDirection.Left)
            {
                pagelist.PositionX = -250;
            }
            else if (direction == ViewController.FocusMoveDirection.Right)
            {
                pagelist.PositionX = 250;
            }
            else
            {
                pagelist.PositionX = 0;
            }

            // A reset still pending from an earlier SwapOut is cancelled, so it cannot run after
            // the page is shown again.
            if (resetFocusTimer.IsRunning())
                resetFocusTimer.Stop();
            ResetFocus(null, true);

            if (animationMode == ShowAnimationMode.None)
            {
                pagelist.Opacity = 1f;
                pagelist.PositionX = 0;
            }
            else if (animationMode == ShowAnimationMode.Normal)
            {
                linearViewAnimation.AnimationToExtension(pagelist, "Opacity", 1f,
                    75, 575,
                    GUIDef.ALPHAFUNCTION_OUT);
                linearViewAnimation.AnimationToExtension(pagelist, "PositionX",
                    0f, 75, 575);
                linearViewAnimation.Play();
            }
            else
            {
                linearViewAnimation.AnimationToExtension(pagelist, "Opacity", 1f,
                    400, 1000,
                    new AlphaFunction(new Vector2(0.37f, 0.1f), new Vector2(0.2f, 1f)));
                linearViewAnimation.AnimationToExtension(pagelist, "PositionX",
                    0f, 400, 1000);
                linearViewAnimation.Play();
            }

            // Cleared here and set again by each load-timer tick.
            bridge.AnimateCreate = false;
            onShowTimer.Stop();
            if (vm.HasUnloadItems)
            {
                FSLogger.Debug(tag + ".onShowTimer(onShowInterval) Start");
                onShowTimer.Interval = onShowInterval;
                onShowTimer.Start();
            }

            visible = true;
            NotifyVisibilityChange();

            FSLogger.CheckTime("show accelerator");
        }

        /// <summary>
        /// Restarts the load timer at the slower preload interval while items remain unloaded. The
        /// exit offset is opposite to SwapIn's: Left moves to +250 and Right to -250. Without a
        /// direction, the animated fade runs from 234 to 250 and X is set at once. With a
        /// direction, the fade runs from 0 to 250 and the slide from 0 to 667.
        /// </summary>
        public void SwapOut(ViewController.FocusMoveDirection direction = ViewController.FocusMoveDirection.None,
            ShowAnimationMode animationMode = ShowAnimationMode.Normal)
        {
            FSLogger.Debug($"{tag}.SwapOut, animate mode = {animationMode}");

            onShowTimer.Stop();
            if (vm.HasUnloadItems)
            {
                FSLogger.Debug(tag + ".onShowTimer(preloadInterval) Start");
                onShowTimer.Interval = preloadInterval;
                onShowTimer.Start();
            }

            lastFocusGroupIndex = -1;
            lastFocusItemIndex = -1;

            if (Singleton.Resolve<ViewController>().IsColdBooting())
            {
                animationMode = ShowAnimationMode.None;
            }

            linearViewAnimation.Clear();

            int idleMoveLength = 0;
            if (direction == ViewController.FocusMoveDirection.Left)
            {
                idleMoveLength = 250;
            }
            else if (direction == ViewController.FocusMoveDirection.Right)
            {
                idleMoveLength = -250;
            }
            else
            {
                idleMoveLength = 0;
            }

            if (animationMode == ShowAnimationMode.None)
            {
                pagelist.Opacity = 0;
                pagelist.PositionX = idleMoveLength;
            }
            else
            {
                if (direction == ViewController.FocusMoveDirection.None)
                {
                    linearViewAnimation.AnimationToExtension(pagelist, "Opacity", 0,
                        234, 250);
                    pagelist.PositionX = idleMoveLength;
                }
                else
                {
                    linearViewAnimation.AnimationToExtension(pagelist, "Opacity", 0,
                        0, 250);
                    linearViewAnimation.AnimationToExtension(pagelist, "PositionX", idleMoveLength,
                        0, 667);
                }
                linearViewAnimation.Play();
            }

            // Started for every animation mode. It resets focus once the 667 slide has finished.
            resetFocusTimer.Start();

            vm.AcceleratorHidden();
            visible = false;
            // The next focus on the list is marked as a first focus, as on focus loss.
            bridge.FirstFocus = true;
            NotifyVisibilityChange();
            CheckLinearViewState();
        }

        /// <summary>
        /// Maps a list child component back to its group and item indexes.
        /// </summary>
        internal void GetFocusedComponetIndex(Component component, out int groupIndex, out int itemIndex)
        {
            pagelist.GetChildIndex(component, out groupIndex, out itemIndex);
        }

        internal TileViewModel GetTileViewModel(int groupIndex, int itemIndex)
        {
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        /// <summary>
        /// Does nothing while refocusTimer is pending. With sendEvent false, the list is focused
        /// inside a FocusBlocker scope of type Both.
        /// </summary>
        public void OnFocused(bool sendEvent = true)
        {
            if (!refocusTimer.IsRunning())
            {
                pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);

                Tile tile = vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;
                FSLogger.Assert(tile != null, "Focused tile can not be null!");
                if (sendEvent)
                {
                    pagelist.FocusToSelf();
                }
                else
                {
                    using (new FocusBlocker(FocusBlocker.BlockType.Both))
                    {
                        pagelist.FocusToSelf();
                    }
                }
            }
        }

        public void OnUnfocused()
        {
            //do nothing
        }

        /// <summary>
        /// Chooses the position of the given tile, or the view model's default, falling back to its
        /// initial focus position. With no position at all, focus is handed to the launcher if the
        /// list holds it.
        /// </summary>
        public void ResetFocus(TileViewModel defaultFocus, bool fromShow)
        {
            using (new CheckTime("ResetFocus"))
            {
                ListViewModel.Position position = defaultFocus == null ? vm.GetDefaultFocusPosition() : vm.GetPosition(defaultFocus.Tile);
                FSLogger.Debug(tag + ".ResetFocus defaultFocus = " + position);

                ListViewModel.Position initialFocus = (position != null ? position : vm.GetInitialFocusPosition());
                FSLogger.Debug(tag + ".ResetFocus initialFocus = " + initialFocus);

                pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                if (initialFocus == null)
                {
                    FSLogger.Error("No focusable item in current Accelerator page!");
                    if (pagelist.IsFocused())
                    {
                        FSLogger.Debug("FocusToLauncher");
                        var viewController = Singleton.Resolve<ViewController>();
                        viewController.FocusToLauncher();
                        viewController = null;
                    }
                    return;
                }

                // A focused but hidden page hands focus to the launcher while the controller is
                // shown, unless the call comes from SwapIn.
                if (Singleton.Resolve<ViewController>().IsShown() && pagelist.IsFocused() && IsVisible() == false && fromShow != true)
                {
                    FSLogger.Debug("FocusToLauncher");
                    var viewController = Singleton.Resolve<ViewController>();
                    viewController.FocusToLauncher();
                    viewController = null;
                }
                else if ((initialFocus.Group != groupIndex || initialFocus.Item != itemIndex) || pagelist.StateSelectEnabled)
                {
                    if (!pagelist.IsFocused())
                    {
                        FSLogger.Debug("ShowFirst");
                        pagelist.ScrollTo(0, 0);
                        if (position != null)
                        {
                            using (new FocusHolder())
                            {
                                FSLogger.Debug("SetCurFocusIndex");
                                Tile tile = vm.GetTileViewModel(initialFocus.Group, initialFocus.Item)?.Tile;
                                FSLogger.Assert(tile != null, "Focused tile can not be null!");
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Falls back to the last recorded focus when the list reports -1, and returns null when
        /// neither is known.
        /// </summary>
        internal override Tile GetFocusedTile()
        {
            pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            if (groupIndex == -1 || itemIndex == -1)
            {
                groupIndex = lastFocusGroupIndex;
                itemIndex = lastFocusItemIndex;
            }
            if (groupIndex == -1 || itemIndex == -1)
            {
                return null;
            }
            return vm.GetTileViewModel(groupIndex, itemIndex)?.Tile;
        }

        /// <summary>
        /// Remembers the focused tile's model while the accelerator is shown and focused. It then
        /// clears and rebuilds the views with that tile as the default focus, so focus lands on the
        /// same tile again.
        /// </summary>
        public void OnEnlargeChanged()
        {
            TileViewModel defaultFocus = null;
            if (Singleton.Resolve<ViewController>().IsShown() && pagelist.HasFocus())
            {
                pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                defaultFocus = vm.GetTileViewModel(groupIndex, itemIndex);
            }

            bridge.Clear();
            ResetViews(true, defaultFocus);
        }

        /// <summary>
        /// Same rebuild as OnEnlargeChanged, triggered by a change of the high-contrast setting.
        /// </summary>
        public void OnHighContrastChanged()
        {
            TileViewModel defaultFocus = null;
            if (Singleton.Resolve<ViewController>().IsShown() && pagelist.HasFocus())
            {
                pagelist.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                defaultFocus = vm.GetTileViewModel(groupIndex, itemIndex);
            }

            bridge.Clear();
            ResetViews(true, defaultFocus);
        }

        /// <summary>
        /// True only when the page is visible, the view model can place the tile, and the tile lies
        /// entirely within the visible range.
        /// </summary>
        internal bool IsOnScreen(Tile tile)
        {
            ListViewModel.Position position = vm.GetPosition(tile);
            bool isOnScreen = IsVisible() && position != null && IsOnScreen(position.Group, position.Item, true);
            FSLogger.Debug($"AcceleratorView.IsOnScreen {tile?.ID} = {isOnScreen}");
            return isOnScreen;
        }

        /// <summary>
        /// The position must fall between the first and last visible items in (group, item) order.
        /// For example, with first (0,2) and last (1,1), (0,1) is false, (0,5) is true and (1,2) is
        /// false. Items with no loaded view are always false.
        /// </summary>
        private bool IsOnScreen(int groupIndex, int itemIndex, bool needEntirely = false)
        {
            Component focusedRelView = pagelist.GetLoadedItemView(groupIndex, itemIndex);
            if (focusedRelView == null)
            {
                return false;
            }

            int firstGroupIndex;
            int firstItemIndex;
            int lastGroupIndex;
            int lastItemIndex;
            if (needEntirely)
            {
                pagelist.GetFirstCompleteVisibleItem(out firstGroupIndex, out firstItemIndex, out Component firstCompleteVisibleItem);
                pagelist.GetLastCompleteVisibleItem(out lastGroupIndex, out lastItemIndex, out Component lastCompleteVisibleItem);
            }
            else
            {
                pagelist.GetFirstVisibleItem(out firstGroupIndex, out firstItemIndex, out Component firstVisibleItem);
                pagelist.GetLastVisibleItem(out lastGroupIndex, out lastItemIndex, out Component lastVisibleItem);
            }

            if ((groupIndex < firstGroupIndex) || groupIndex > lastGroupIndex)
            {
                return false;
            }
            if (groupIndex == firstGroupIndex)
            {
                if (itemIndex < firstItemIndex)
                {
                    return false;
                }
            }

            if (groupIndex == lastGroupIndex)
            {
                if (itemIndex > lastItemIndex)
                {
                    return false;
                }
            }

            return true;
        }

        internal void SpecialTileViewSelectHandler(bool isAfterSelect)
        {
            FSLogger.Debug($"Handle select event of SettingIconView, isAfterSelect = {isAfterSelect}");
            // The reminder is off while the tile's view plug-in selects its component (the
            // select itself goes through the plug-in, not the model, so it runs once).
            if (isAfterSelect)
            {
                pagelist.RemindEnabled = true;
            }
            else
            {
                pagelist.RemindEnabled = false;
            }
        }

        /// <summary>
        /// Forwards the selection of the focused item to the bridge.
        /// </summary>
        internal void OnFocusedItemSelected()
        {
            bridge.OnFocusedItemSelected();
        }

        /// <summary>
        /// Requires both the owning accelerator to be visible and this page to be swapped in.
        /// </summary>
        internal bool IsVisible()
        {
            bool isVisible = acceleratorView.IsVisible() && visible;
            FSLogger.Debug($"{tag}.IsVisible = {isVisible}");
            return isVisible;
        }

        internal bool HasFocus()
        {
            return pagelist.HasFocus();
        }

        /// <summary>
        /// The list width, truncated to int.
        /// </summary>
        internal int GetListWidth()
        {
            return (int)pagelist.SizeWidth;
        }

        /// <summary>
        /// The remove-then-add pair keeps a single key subscription even if OnKeyEvent is already
        /// attached.
        /// </summary>
        internal void SubscribeKeyEvent()
        {
            FSLogger.Debug("AcceleratorPageView SubscribeKeyEvent");
            pagelist.KeyEvent -= OnKeyEvent;
            pagelist.KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Detaching when no handler is attached does nothing.
        /// </summary>
        internal void UnSubscribeKeyEvent()
        {
            FSLogger.Debug("AcceleratorPageView UnSubscribeKeyEvent");
            pagelist.KeyEvent -= OnKeyEvent;
        }
    }
}
