/*
 * Shows the launcher as a horizontal LinearView of grouped tiles, fed from a LauncherViewModel
 * through a LauncherListBridge. The constructor hooks a one-shot timer, CreateViews builds the
 * list and its visibility tracker, Init attaches the bridge to the view model's data, OnShow,
 * OnHide and OnHideAfterAnimation show and hide it, and Destroy tears it down. Init and every
 * later member assume CreateViews has built the list. Remote keys reach OnListKeyEvent only while
 * the list holds focus; they move focus through MoveFocus and report it to the ViewController.
 * View model changes are applied one at a time in OnNotify, and once a diff finishes the view is
 * checked against the view model and rebuilt if their group or item counts differ.
 */
using System.Collections.Generic;
using System.Threading;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;

using Tizen.Uix.Tts;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Aodview.NUI
{
    /// <summary>
    /// Launcher list view. Each change of list focus restarts the full content timer, and if that
    /// timer expires the focused item is selected.
    /// </summary>
    internal class LauncherView : FSViewBase
    {
        /// <summary>
        /// Interval of the full content timer in milliseconds: 60 * 1000 = 60000, so selection runs
        /// one minute after the last restart.
        /// </summary>
        private static readonly uint FullContentAppearLength = 60 * 1000;
        private static readonly uint AppearNoAnimationLength = 100;

        /// <summary>
        /// Container the list is added to. It is set by CreateViews.
        /// </summary>
        private View parentObj;
        /// <summary>
        /// Source of the group and item lists, tile positions and tile view models.
        /// </summary>
        private readonly LauncherViewModel launcherVM = null;
        /// <summary>
        /// Created in Init, so OnNotify, VerifyViews and ResetViews need Init to have run first.
        /// </summary>
        private LauncherListBridge dataBridge;

        // launcher linear view
        private LinearView listView;

        // Timer for full content appear after key pressed
        private Tizen.NUI.Timer fullContentAppearTimer = new Tizen.NUI.Timer(FullContentAppearLength);

        /// <summary>
        /// Checked by the key handler before it stops the appear animation, and by OnRemoveItem to
        /// decide whether removal is animated.
        /// </summary>
        private bool isAppearAnimationPlaying = false;
        /// <summary>
        /// Last reported focus as (group, item, element). MoveFocus stores the position before the
        /// move here, so ItemFocusInHandler can compare the new position against it to find the
        /// direction.
        /// </summary>
        private (int, int, int) lastFocus = (-1, -1, -1);
        /// <summary>
        /// Holds the group and item of the latest insert reported by the view model.
        /// </summary>
        private (int, int) insertedPosition = (-1, -1);
        /// <summary>
        /// Reports tiles entering and leaving view. Its events are turned into Tile.InvokeShow and
        /// Tile.InvokeHide calls.
        /// </summary>
        private ListVisibilityTracker listVisibilityTracker;
        /// <summary>
        /// Static, so it is shared by all instances. It holds the time of the last Left or Right
        /// press and is used to space out repeated presses.
        /// </summary>
        private static long lastKeyTime = 0;
        /// <summary>
        /// Static flag. It is cleared on every key-down and by ResetLastDownKey, and IsLastDownKey
        /// reads it.
        /// </summary>
        private static bool lastDownKey = false;
        private IViewController viewControllerHandler = null;

        /// <summary>
        /// The tick handler returns false, which stops a Tizen.NUI.Timer after one tick, so each
        /// Start gives at most one expiry.
        /// </summary>
        public LauncherView(LauncherViewModel vm, IViewController viewControllerHandler)
        {
            this.viewControllerHandler = viewControllerHandler;
            launcherVM = vm;
            fullContentAppearTimer.Tick += (source, args) =>
                                           {
                                               FSLogger.Debug($"OnTimer fullContentAppearTimer, show state: {Singleton<UIComponent.FullViewAnimator>.GetInstance().ShowState}");
                                               FSLogger.Debug($"OnTimer fullContentAppearTimer, focused state: {viewControllerHandler?.IsWindowFocused()}");
                                               // The expiry selects the focused item only while the
                                               // full view is not shown and the window has focus.
                                               // In any other case it does nothing.
                                               if (!Singleton<UIComponent.FullViewAnimator>.GetInstance().ShowState && viewControllerHandler != null && viewControllerHandler.IsWindowFocused())
                                               {
                                                   FSLogger.Debug("timeout and run OnFocusedItemSelected");
                                                   viewControllerHandler.OnFocusedItemSelected();
                                               }

                                               return false;
                                           };
        }

        /// <summary>
        /// If parentObject is not a View, it logs and returns without building the list, and
        /// listView stays unset.
        /// </summary>
        internal override void CreateViews(object parentObject)
        {
            parentObj = parentObject as View;
            if (parentObj == null)
            {
                FSLogger.Error("parentObj is null");
                return;
            }

            // Builds the list hidden. OnShow makes it visible.
            CreateLauncherList();
        }

        /// <summary>
        /// Must follow CreateViews because it hands the bridge to listView. The bridge wraps the
        /// data list the view model returns at this moment.
        /// </summary>
        internal void Init()
        {
            dataBridge = new LauncherListBridge(this, launcherVM.GetDataList());
            listView.SetBridge(dataBridge);
            FSLogger.Debug("LauncherView OnFinishInitData, SetBridge returned!");
        }

        /// <summary>
        /// First looks for the tile as a top-level item. If that fails, it uses the position of the
        /// tile's parent, so a nested tile focuses its container. Focus moves without animation. It
        /// returns false and leaves focus unchanged when neither lookup succeeds.
        /// </summary>
        internal bool TrySetFocus(Tile focusTile)
        {
            ListViewModel.Position tilePosition = launcherVM.GetPosition(focusTile);
            if (tilePosition == null)
            {
                // Check if its child in accelerator
                FSLogger.Debug("Focus may be in Accelerator, tile ID: " + focusTile.ID);
                tilePosition = launcherVM.FindParentPosition(focusTile);
            }

            var ret = false;
            if (tilePosition != null)
            {
                FSLogger.Debug($"Group #{tilePosition.Group}, Item #{tilePosition.Item}");

                //SetFocus
                SetFocus(tilePosition.Group, tilePosition.Item, -1, false);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Expects "Left" or "Right". At the first or last item of the focused group, the key goes
        /// to AcceleratorBounceNavigation instead of moving focus. Example: in a group of 5 items,
        /// Right at index 4 bounces, while Right at index 2 moves to 3. Any other string keeps the
        /// index but still reports focus.
        /// </summary>
        internal void MoveFocus(string direction)
        {
            listView.GetFocusItemIndex(out int previousGroupIndex, out int previousItemIndex);

            // Do left bounce at left-most category, left key
            if (direction == "Left" && previousItemIndex == 0)
            {
                FSLogger.Debug("Left-most category & left key, do bounce");
                viewControllerHandler?.AcceleratorBounceNavigation(direction);
            }
            else
            {
                // For an empty group this is -1.
                var lastItemIndex = listView.GetItemCount(previousGroupIndex) - 1;

                // Do right bounce at right-most category, right key
                if (direction == "Right" && previousItemIndex == lastItemIndex)
                {
                    FSLogger.Debug("Right-most category & right key, do bounce");
                    viewControllerHandler?.AcceleratorBounceNavigation(direction);
                }
                else
                {
                    FSLogger.Debug($"previousItemIndex: {previousItemIndex}");

                    // Recorded before the index changes, so ItemFocusInHandler can tell which way
                    // focus moved.
                    lastFocus = (previousGroupIndex, previousItemIndex, -1);
                    if (direction == "Left")
                    {
                        --previousItemIndex;
                    }
                    else if (direction == "Right")
                    {
                        ++previousItemIndex;
                    }

                    FSLogger.Debug($"after previousItemIndex: {previousItemIndex}");
                    // The list index is updated first, then the move is reported with byRemote
                    // true so a direction is derived.
                    listView.SetCurFocusIndex(previousGroupIndex, previousItemIndex);

                    ItemFocusInHandler(previousGroupIndex, previousItemIndex, true);
                }
            }
        }

        /// <summary>
        /// Stops the timer before disposing it, and unhooks the handlers before disposing their
        /// sources. Every field it clears is null afterwards, so no other member may be called
        /// after it.
        /// </summary>
        internal void Destroy()
        {
            fullContentAppearTimer.Stop();

            fullContentAppearTimer.Dispose();
            fullContentAppearTimer = null;

            listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
            listVisibilityTracker.Dispose();
            listVisibilityTracker = null;

            listView.Hide();
            listView.KeyEvent -= OnListKeyEvent;
            listView.LinearViewEvent -= OnLinearEvent;
            listView.Dispose();
            listView = null;
        }

        // Launcher List
        private void CreateLauncherList()
        {
            // Settings for preloading, padding, scroll timing and the reminder interval of the
            // linear view.
            LinearView.Attributes attribute = new LinearView.Attributes();

            attribute.PreloadFrontItemSize = 3;      // 앞쪽 아이템 갯수
            attribute.PreloadBackItemSize = 3;       // 뒤쪽 아이템 갯수
            attribute.ListLeftPadding = 0;           // ListView 왼쪽에 공간 넓히기
            attribute.ListRightPadding = 0;          // ListView 오른쪽에 공간 넓히기
            attribute.ItemTopPad = 0;                // 포커스와 포커스 사이의 거리
            attribute.ScrollAniDuration = 10;        // 이동시 움직이는 시간 (ms)
            attribute.RemindTimerInterval = 5150;    // 1 Loop Reminder Time

            listView = new LinearView(attribute);
            listView.Name = "LauncherView";
            listView.PivotPoint = PivotPoint.TopLeft;
            listView.Position = new Position(0, 0, 0);
            listView.Size2D = new Size2D(GUIDef.WINDOW_WIDTH_LAUNCHER, GUIDef.WINDOW_HEIGHT_LAUNCHER);
            listView.Focusable = true;
            listView.StateBounceBackEnable = true;
            // Focus changes switch key handling on and off. Keys are handled only while the list
            // has focus.
            listView.FocusGained += ListViewOnFocusGained;
            listView.FocusLost += ListViewOnFocusLost;

            listView.LinearViewEvent += OnLinearEvent;
            // Starts hidden and is raised above its siblings in the parent.
            listView.Hide();
            parentObj.Add(listView);
            listView.RaiseToTop();

            // The tracker is built on the finished list so it can watch which items are on screen.
            listVisibilityTracker = new ListVisibilityTracker(listView);
            listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
        }

        /// <summary>
        /// Drops the key handler so this view ignores keys while another view has focus.
        /// </summary>
        private void ListViewOnFocusLost(object sender, global::System.EventArgs eventArgs)
        {
            listView.KeyEvent -= OnListKeyEvent;
        }

        private void ListViewOnFocusGained(object o, global::System.EventArgs eventArgs)
        {
            FSLogger.Debug("Launcher list gained focus. Subscribe key event");
            // Removes the handler before adding it, so repeated focus gains leave exactly one
            // subscription and each key is handled once.
            listView.KeyEvent -= OnListKeyEvent;
            listView.KeyEvent += OnListKeyEvent;
        }

        /// <summary>
        /// Focuses the list itself without choosing an item.
        /// </summary>
        internal void TrySetFocus()
        {
            listView.FocusToSelf();
        }
        
        /// <summary>
        /// A null tile is only logged. No show or hide call is made for it.
        /// </summary>
        private void TileVisibilityChanged(Tile tile, bool tileVisible)
        {
            if (tileVisible)
            {
                FSLogger.Debug("Launcher Tile.Show: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
                tile?.InvokeShow();
            }
            else
            {
                FSLogger.Debug("Launcher Tile.Hide: " + tile?.ID + " (" + tile?.CurrentElement?.Title + ")");
                tile?.InvokeHide();
            }
        }

        /// <summary>
        /// Update, remove and insert events are each applied to the bridge as they arrive. A
        /// finished diff triggers the full consistency check. Other event types are ignored.
        /// </summary>
        public override void OnNotify(FSViewModelEventArgs args)
        {
            FSLogger.Debug("Launcher Get Notified: " + args.ToString());
            switch (args.Type)
            {
                case FSEventArgs.FSEventType.ViewModelUpdateItem:
                    OnUpdateItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case FSEventArgs.FSEventType.ViewModelRemoveItem:
                    OnRemoveItem(args.GroupIndex, args.ItemIndex);
                    break;
                case FSEventArgs.FSEventType.ViewModelInsertItem:
                    OnInsertItem(args.GroupIndex, args.ItemIndex, args.Tile);
                    break;
                case FSEventArgs.FSEventType.ViewModelDiffFinished:
                    VerifyViews();
                    // Runs after VerifyViews, so the tracker measures the list after any reset.
                    listVisibilityTracker.NotifyDataChanged();
                    break;
                default:
                    break;
            }
        }

        internal void OnPreResume()
        {
            // Turns off the list's select state.
            listView.StateSelectEnable = false;
        }

        internal override void OnShow()
        {
            FSLogger.CheckTime("LauncherView.OnShow");
            
            listView.GetFocusItemIndex(out int groupIndex, out int itemIndex);
            
            // Marking the tracker visible lets tiles already on screen receive InvokeShow.
            listView.Show();
            listVisibilityTracker.SetListVisibility(true);
        }

        private void RestoreFocusedState()
        {
            // Acts only when the list is in its Default state and already has focus. It clears
            // focus and sets it back on the list.
            if (listView.CurrentState == LinearView.States.Default && listView.HasFocus())
            {
                FSLogger.Debug("RestoreFocusedState");
                FocusManager.Instance.ClearFocus();
                FocusManager.Instance.SetCurrentFocusView(listView);
            }
        }

        /// <summary>
        /// Treats the view as consistent only when the bridge has as many groups as the view model
        /// and each group has the same item count. Example: view model groups [3, 5] against bridge
        /// groups [3, 4] triggers ResetViews. It then moves list focus to the view model's moving
        /// position if the two differ.
        /// </summary>
        private void VerifyViews()
        {
            // check diff before update view
            var foundError = false;
            var vmValues = launcherVM.GetDataList();

            if (vmValues.Count == dataBridge.GetGroupCount())
            {
                foundError = true;
                for (var i = 0; i < vmValues.Count; ++i)
                {
                    if (dataBridge.GetItemCount(i) != vmValues[i].Count)
                    {
                        foundError = false;
                    }
                }
            }

            if (!foundError)
            {
                FSLogger.Error("Found error in synchronizing viewmodel and view, resetting view, please check the logs");
                // log for check diff and reset dataBridge
                ResetViews();
            }

            FSLogger.Debug("Items in launcher: " + TileUtils.Describe(dataBridge.GetObjects()));
            FSLogger.Debug("Items in launcherVM: " + TileUtils.Describe(launcherVM.GetDataList()));

            var vmFocus = launcherVM.GetMovingPosition();
            listView.GetFocusItemIndex(out int viewGroupIndex, out int viewItemIndex);

            // A null moving position means the view model asks for no focus change.
            if (vmFocus != null && (vmFocus.Group != viewGroupIndex || vmFocus.Item != viewItemIndex))
            {
                SetFocus(vmFocus.Group, vmFocus.Item, -1, false);
            }

            // Runs last so focus goes back on the list after any reset or refocus.
            RestoreFocusedState();
        }

        internal List<Tile> GetLauncherTiles()
        {
            // Returns null when there is no view model.
            return launcherVM?.GetLauncherTiles();
        }

        /// <summary>
        /// Stopping the timer here keeps a pending selection from firing while the launcher hides.
        /// The list stays visible until OnHideAfterAnimation.
        /// </summary>
        internal override void OnHide()
        {
            FSLogger.Debug("LauncherView.OnHide");
            listView.StopAppearAni();
            FSLogger.Debug("LauncherView OnHide Step 1");
            fullContentAppearTimer.Stop();
        }

        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug("Launcher.OnHideAfterAnimation");
            // Hides the list and marks the tracker invisible, so visible tiles receive InvokeHide.
            listView.Hide();
            listVisibilityTracker.SetListVisibility(false);
        }

        /// <summary>
        /// Acts only when subItemIndex is -1. Any other value changes nothing.
        /// </summary>
        private void SetFocus(int groupIndex, int itemIndex, int subItemIndex, bool animate)
        {
            if (subItemIndex == -1)
            {
                listView.ForceSetFocusTo(groupIndex, itemIndex, animate);
            }
        }


        /// <summary>
        /// Only focus changes are acted on. Every other list event is just logged.
        /// </summary>
        private void OnLinearEvent(object sender, LinearView.ListEventArgs e)
        {
            using (new CheckTime("CT:OnLinearEvent:" + e.EventType.ToString()))
            {
                // param[0] carries the group index and param[1] the item index.
                int groupIndex = e.param[0];
                int itemIndex = e.param[1];

                FSLogger.Debug($"[EventType] : {e.EventType} [State] : {listView.CurrentState}, group={groupIndex} item={itemIndex}");

                switch (e.EventType)
                {
                    case LinearView.ListEventType.ListItemFocusChanged:
                    {
                        if (viewControllerHandler == null)
                        {
                            FSLogger.Info("ViewController null");
                            return;
                        }

                        // Update viewcontroller's previous tile info
                        if (Singleton.Resolve<ViewController>().PreviousFocusId == null)
                        {
                            // Reports focus with byRemote false, so the direction is None.
                            ItemFocusInHandler(groupIndex, itemIndex, false);
                        }

                        // Full state UI view reservation
                        if (!Singleton<UIComponent.FullViewAnimator>.GetInstance().ShowState && viewControllerHandler.IsWindowFocused())
                        {
                            // Starts the timer only while the full view is hidden and the window
                            // is focused.
                            fullContentAppearTimer.Start();
                            FSLogger.Info("fullContentAppearTimer started");
                        }
                        break;
                    }
                    default:
                        FSLogger.Debug("Not Enter Condition : Focused ");
                        break;
                }
            }
        }

        /// <summary>
        /// Reports a focus change to the ViewController. Group indices at or past the group count,
        /// and item indices at or past the group's item count, are dropped. With byRemote, a
        /// position after lastFocus means Right, otherwise Left. Example: lastFocus (0, 2) and new
        /// (0, 3) gives Right; new (0, 1) gives Left. Without byRemote the direction is None.
        /// </summary>
        private void ItemFocusInHandler(int groupIndex, int itemIndex, bool byRemote)
        {
            var dataList = launcherVM.GetDataList();
            if (groupIndex >= dataList.Count || itemIndex >= dataList[groupIndex].Count)
            {
                FSLogger.Error($"Ignore focus event, index outside of allowed bounds");
                return;
            }

            // While the launcher blocker is active nothing is reported and lastFocus keeps its old
            // value.
            if (FocusBlocker.IsActive(FocusBlocker.BlockType.Launcher))
            {
                return;
            }

            var tileViewModel = launcherVM.GetTileViewModel(groupIndex, itemIndex);

            Tile tile = null;
            tile = tileViewModel.Tile;

            var elementId = -1;
            var direction = ViewController.FocusMoveDirection.None;

            if (byRemote)
            {
                if (groupIndex > lastFocus.Item1 || (groupIndex == lastFocus.Item1 && itemIndex > lastFocus.Item2) ||
                    (groupIndex == lastFocus.Item1 && itemIndex == lastFocus.Item2 && elementId > lastFocus.Item3))
                {
                    direction = ViewController.FocusMoveDirection.Right;
                }
                else
                {
                    direction = ViewController.FocusMoveDirection.Left;
                }
            }

            // Stored before reporting, so the next remote move compares against this position.
            lastFocus = (groupIndex, itemIndex, elementId);
            Singleton.Resolve<ViewController>().LauncherFocusChange(tile, direction);
        }

        /// <summary>
        /// totalGroup comes from ListCount. It returns false with currentGroup 0 when there are no
        /// groups or the tile has no parent position. On success currentGroup receives the Item
        /// field of the parent position.
        /// </summary>
        internal bool GetGroupPosition(Tile tile, out int currentGroup, out int totalGroup)
        {
            totalGroup = launcherVM.ListCount();
            FSLogger.Debug($"totalGroup, {totalGroup}");

            if (totalGroup <= 0)
            {
                currentGroup = 0;
                return false;
            }

            var position = launcherVM.FindParentPosition(tile);
            if (position == null)
            {
                FSLogger.Debug("tilePosition is null");
                currentGroup = 0;
                return false;
            }

            FSLogger.Debug($"item, {position.Item}, group, {position.Group}");
            currentGroup = position.Item;
            return true;
        }

        internal void OnItemGainedFocus(Tile tile)
        {
            // Falls back to focusing the list itself when the tile has no position.
            if (!TrySetFocus(tile))
            {
                listView.FocusToSelf();
            }
        }

        /// <summary>
        /// Passes the query straight to the view model.
        /// </summary>
        internal Dictionary<LauncherViewModel.NeighbourTile, Tile> GetNeighbourTiles(Tile selected, ViewController.FocusMoveDirection direction)
        {
            return launcherVM.GetNeighbourTiles(selected, direction);
        }

        private void LauncherNavigation(string direction)
        {
            FSLogger.Debug("LauncherNavigation " + direction);
            // Routes Left and Right key presses into MoveFocus.
            MoveFocus(direction);
        }
        internal void ResetLastDownKey()
        {
            lastDownKey = false;
        }

        internal bool IsLastDownKey()
        {
            return lastDownKey;
        }

        private bool OnListKeyEvent(object source, View.KeyEventArgs e)
        {
            // Only key-down events are processed. Key-up events skip every branch.
            bool ret = false;

            if (e?.Key?.State == Key.StateType.Down)
            {
                FSLogger.Debug($"LauncherView.OnLinearViewKeyEvent [KeyCode] : {e.Key.KeyCode} [KeyPressedName] : {e.Key.KeyPressedName} [KeyState] : {e.Key.State} [KeyTime] : {e.Key.Time}");
                using (new CheckTime("CT:OnKeyEvent:" + e.Key.State + "/" + e.Key.KeyPressedName))
                {
                    // Records the device that sent the key before the key is handled.
                    RemoteUtil.SetLastInputRemoteType(e.Key.DeviceName);
                    lastDownKey = false;
                    switch (e.Key.KeyPressedName)
                    {
                        case "Left":
                        case "Right":
                        {
                            FSLogger.CheckTime($"LauncherView OnKeyEvent Press {e.Key.KeyPressedName}");

                            // Full state UI view reservation
                            fullContentAppearTimer.Start();
                            FSLogger.Info("fullContentAppearTimer started");
                            // Full state UI immediate hide
                            if (Singleton<UIComponent.FullViewAnimator>.GetInstance().ShowState)
                            {
                                // While the full view is shown, the first Left or Right press only
                                // hides it and does not move focus.
                                Singleton<UIComponent.FullViewAnimator>.GetInstance().Hide();
                                break;
                            }

                            // Stops the full view animator before focus moves.
                            Singleton<UIComponent.FullViewAnimator>.GetInstance().Stop(true);
                            if (isAppearAnimationPlaying)
                            {
                                // Stop current appear animation
                                listView.StopAppearAni();
                            }

                            using (new CheckTime("CT:OnKeyEvent:Move"))
                            {
                                LauncherNavigation(e.Key.KeyPressedName);
                            }

                            using (new CheckTime("CT:OnKeyEvent:Wait"))
                            {
                                // Spaces presses at least 100 ms apart. Example: a diff of 40000
                                // sleeps 100 - 40 = 60 ms. It is skipped when no earlier press is
                                // recorded.
                                if (lastKeyTime > 0)
                                {
                                    long currentTime = FSLogger.CurrentTime();
                                    var diff = currentTime - lastKeyTime;
                                    if (diff < 100000) // 100ms
                                    {
                                        Thread.Sleep((int)(100 - diff / 1000));
                                    }
                                }

                                // Taken after any sleep, so the next press is measured from the
                                // end of this one.
                                lastKeyTime = FSLogger.CurrentTime();
                            }

                            FSLogger.CheckTime($"LauncherView OnKeyEvent Press END{e.Key.KeyPressedName}");

                            break;
                        }
                        case "Up":
                        case "Down":
                        {
                            // Full state UI view reservation
                            fullContentAppearTimer.Start();
                            FSLogger.Info("fullContentAppearTimer started");
                            // Full state UI immediate hide
                            if (Singleton<UIComponent.FullViewAnimator>.GetInstance().ShowState)
                            {
                                // Unlike Left and Right, Up and Down go on after hiding the full
                                // view.
                                Singleton<UIComponent.FullViewAnimator>.GetInstance().Hide();
                            }

                            Singleton<UIComponent.FullViewAnimator>.GetInstance().Stop(true);
                            if (listView.CurrentState == LinearView.States.Accelerator)
                            {
                                // Up and Down are passed on only when the list is in Accelerator
                                // state.
                                viewControllerHandler?.AcceleratorNavigation(e.Key.KeyPressedName);
                            }

                            break;
                        }
                        case "Return":
                        case "XF86Back":
                        {
                            // Check UI state first, key donw means exiting animator state
                            if (Singleton<UIComponent.FullViewAnimator>.GetInstance().ShowState)
                            {
                                // Return or Back while the full view is shown only dismisses it
                                // and restarts the timer. Nothing is selected.
                                fullContentAppearTimer.Start();
                                FSLogger.Info("fullContentAppearTimer started");

                                Singleton<UIComponent.FullViewAnimator>.GetInstance().Hide();
                                break;
                            }

                            // The timer is stopped before selecting so its expiry cannot select a
                            // second time.
                            fullContentAppearTimer.Stop();
                            viewControllerHandler?.OnFocusedItemSelected();

                            break;
                        }
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Refills the bridge from the view model, then clamps the old focus to the new data.
        /// Example: focus (2, 7) with 2 groups, the second holding 4 items, becomes (1, 3). Empty
        /// data gives group -1, and an empty group gives item -1; in both cases focus is not set.
        /// </summary>
        private void ResetViews()
        {
            FSLogger.Debug("ResetViews");
            listView.GetFocusItemIndex(out int groupIndex, out int itemIndex);
            FSLogger.Debug($"Previously focused to g={groupIndex} i={itemIndex}");
            var subItemIndex = -1;
            var newValues = launcherVM.GetDataList();
            FSLogger.Debug("Resetting with " + TileUtils.Describe(newValues));
            dataBridge.Reset(newValues);
            // Set default if out of range
            if (groupIndex >= newValues.Count)
            {
                groupIndex = newValues.Count - 1;
            }

            if (groupIndex >= 0 && itemIndex >= newValues[groupIndex].Count)
            {
                itemIndex = newValues[groupIndex].Count - 1;
            }

            // Focus is always placed on a top-level item, never on a sub item.
            subItemIndex = -1;

            if (groupIndex >= 0 && itemIndex >= 0)
            {
                FSLogger.Debug($"Setting focus to g={groupIndex} i={itemIndex}");

                using (new FocusHolder())
                {
                    SetFocus(groupIndex, itemIndex, subItemIndex, false);
                }
            }
        }


        private void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"OnUpdateItem groupIndex={groupIndex} itemIndex={itemIndex} tile={tile}");
            // Replaces the bridge entry at the given position with the new tile view model.
            dataBridge.Update(groupIndex, itemIndex, tile, true);
        }

        private void OnRemoveItem(int groupIndex, int itemIndex)
        {
            FSLogger.Debug($"OnRemoveItem groupIndex={groupIndex} itemIndex={itemIndex}");
            // Removal is animated only when no appear animation is playing and the list is
            // visible.
            var animate = !isAppearAnimationPlaying & listView.Visibility;
            dataBridge.Remove(itemIndex, groupIndex, animate, true);
        }

        private void OnInsertItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug($"OnInsertItem groupIndex={groupIndex} itemIndex={itemIndex} tile={tile}");
            // Records the position before inserting the tile into the bridge.
            insertedPosition = (groupIndex, itemIndex);
            dataBridge.InsertItem(groupIndex, itemIndex, tile);
        }

        internal bool IsOnScreen(Tile tile)
        {
            ListViewModel.Position tilePosition = launcherVM.GetPosition(tile);

            // Uses only top-level positions, so a tile nested in another tile gives false.
            var result = tilePosition != null && listView.IsOnScreen(tilePosition.Group, tilePosition.Item);
            FSLogger.Debug($"LauncherView.IsOnScreen {tile?.ID} = {result}");
            return result;
        }

        internal void SubscribeKeyEvent()
        {
            FSLogger.Debug("LauncherView SubscribeKeyEvent");
            // Removes the handler before adding it, so repeated calls keep a single subscription.
            listView.KeyEvent -= OnListKeyEvent;
            listView.KeyEvent += OnListKeyEvent;
        }

        internal void UnSubscribeKeyEvent()
        {
            FSLogger.Debug("LauncherView UnSubscribeKeyEvent");
            // Key presses are ignored until the handler is subscribed again or the list regains
            // focus.
            listView.KeyEvent -= OnListKeyEvent;
        }

        internal override Tile GetFocusedTile()
        {
            listView.GetFocusItemIndex(out var groupIndex, out var itemIndex);
            // An empty launcher still reports (0, 0), so the total count tells it apart from a
            // real first item.
            if (groupIndex == 0 && itemIndex == 0 && launcherVM.GetTotalCount() == 0)
            {
                FSLogger.Error("Trying to get focused tile for empty launcher");
                return null;
            }

            TileViewModel tileViewModel = launcherVM.GetTileViewModel(groupIndex, itemIndex);
            // Null when the view model has no tile view model at that position.
            return tileViewModel?.Tile;
        }
    }
}
