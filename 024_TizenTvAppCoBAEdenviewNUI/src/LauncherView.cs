/*
 * Builds and drives the launcher strip: a horizontal background layout holding a system list, a
 * divider and an apps list, kept in step with a LauncherViewModel that it reads from and reports
 * clicks, focus and reordering to. View-model changes arrive through OnNotify and are applied to
 * the lists, with VerifyViews rebuilding everything when item counts disagree. Focus is tracked as
 * a (group, item, sub-item) triple in lastFocus and reported to the ViewController. Move mode runs
 * RequestMove or OnShow into StartMoveMode, then left/right keys into AppsKeyProcessing and
 * LauncherNavigation, and ends in FinishMoveMode or CancelMoveMode. CreateViews must run before
 * any other member, because the constructor's timer handlers and every other method use the views
 * it creates.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tizen.NUI.BaseComponents;

using Tizen.NUI;
using Tizen.NUI.Accessibility;
using Tizen.NUI.Binding;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;



namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    /// <summary>
    /// Acts as an IFocusActor, so the ViewController calls OnFocusTransition whenever focus moves
    /// between launcher, accelerator, content, menus and popups. Group 0 of the view model is shown
    /// by the system list. The apps list reports its group indices one lower than the view model's,
    /// as the +1 in OnAppsListEvent shows.
    /// </summary>
    internal class LauncherView : FSViewBase, IFocusActor
    {
        /// <summary>
        /// Passed to vm.FinishMoving and ViewController.MoveModeUpdated: Move when a move starts,
        /// Finish when the new position is kept, Cancel when the move is abandoned from the focused
        /// position.
        /// </summary>
        internal enum MoveMode
        {
            Move,
            Finish,
            Cancel
        }

        /// <summary>
        /// Only Focused is queried or set in this class, through launcher.IsState and
        /// launcher.SetState, to tell whether key presses belong to the launcher.
        /// </summary>
        internal enum State
        {
            Focused,
            Selected,
            Unfocused,
            None
        }

        /// <summary>
        /// Selects which list a FluxLauncherList call acts on; All is used to show or hide both
        /// lists together.
        /// </summary>
        internal enum Type
        {
            System,
            Apps,
            All
        }

        /// <summary>
        /// Owns both lists; created in CreateLauncherList and disposed in Destroy, after its key
        /// and list event handlers are unsubscribed.
        /// </summary>
        private FluxLauncherList launcher;
        /// <summary>
        /// Watches both lists and raises ItemVisibilityChanged, which TileVisibilityChanged turns
        /// into Tile.InvokeShow/InvokeHide; SetListVisibility switches it with the launcher's
        /// visibility and focus.
        /// </summary>
        private FluxListVisibilityTracker listVisibilityTracker;
        /// <summary>
        /// Parent layout passed to CreateViews; its UnitPositionY is moved by focus transitions,
        /// and the tooltip is added to it.
        /// </summary>
        private Layout bgLauncher;
        /// <summary>
        /// Horizontal layout inside bgLauncher holding the system list, divider and apps list, plus
        /// the disabler overlay and the menu when shown.
        /// </summary>
        private Layout bgLayout;
        private Divider groupDivider;
        private LauncherMenu menu;
        private Tile moveTile;
        /// <summary>
        /// Only stopped and cleared here, in UpdateLauncherListLayout and StopAllAnimations.
        /// </summary>
        private FluxAnimation appsLauncherAni;
        /// <summary>
        /// Plays the edge bounce from Utility.PlayBounceBackMotion; a new focus event stops it at
        /// its final values so the lists do not keep moving under the new focus.
        /// </summary>
        private FluxAnimation bouncebackAni;
        /// <summary>
        /// 240 ms animation that moves the divider, bgLayout height and bgLauncher Y between the
        /// launcher-focused and accelerator-focused layouts.
        /// </summary>
        private FluxAnimation changeFocusViewAni;
        private FluxAnimation tooltipAni;
        private readonly LauncherViewModel vm = null;
        /// <summary>
        /// Semi-transparent overlay shown over the lists while a popup that dims the launcher has
        /// focus; created on demand and disposed on hide.
        /// </summary>
        private Component disabler = null;
        /// <summary>
        /// Created lazily the first time focus goes to the launcher menu, then reused.
        /// </summary>
        private FluxAnimation showMenuAni = null;
        private AnimationExtension hideMenuAnimation = null;
        /// <summary>
        /// Fades bgLayout in on resume; its StopFinal end action keeps the faded-in opacity when
        /// the animation ends.
        /// </summary>
        private AnimationExtension bgOpacityAnimation = null;
        /// <summary>
        /// Short delay between OnShow and the list appear animation, leaving time for the layout
        /// computed in OnShow to settle while the lists are hidden.
        /// </summary>
        private Timer delayAppearAnimationTimer = new Timer(100u);
        /// <summary>
        /// Reports LauncherAppearFinished when it fires; its interval is set before each start, to
        /// AppearAnimationLength after an animated appear or AppearNoAnimationLength otherwise.
        /// </summary>
        private Timer appearAnimationTimer = new Timer(AppearAnimationLength);
        /// <summary>
        /// Ends move mode automatically after 3 s without navigation, but only when the move was
        /// requested with useTimeout.
        /// </summary>
        private Timer moveFinishTimer = new Timer(3000u);
        /// <summary>
        /// Distinguishes a long Return press (menu after 1 s) from a short one (item click on
        /// release).
        /// </summary>
        private Timer longPressTimer = new Timer(1000u);
        /// <summary>
        /// Set on Return key-down and cleared when the long-press fires, so the tick opens the menu
        /// only if the key has not been released.
        /// </summary>
        private bool returnKeyPressed = false;
        /// <summary>
        /// Copied from RequestMove and cleared in OnMoveModeFinished; gates
        /// RestartMoveFinishTimerIfNeeded.
        /// </summary>
        private bool useMoveTimeout = false;
        /// <summary>
        /// Last successfully focused (group, item, sub-item); -1 means none, and a sub-item of -1
        /// means the item is not a composite tile.
        /// </summary>
        private (int, int, int) lastFocus = (-1, -1, -1);
        /// <summary>
        /// Position of the most recently inserted item, so StartMoveMode can announce a freshly
        /// inserted tile differently; reset to (-1, -1) when move mode ends.
        /// </summary>
        private (int, int) insertedPosition = (-1, -1);
        private Tooltip tooltip = null;
        private readonly float AppearOffset = 300f;
        private readonly float DisappearOffset = 700f;
        /// <summary>
        /// Created by StartExceptionMagicKey and disposed by StopExceptionMagicKey, so it is null
        /// whenever no sequence is in progress.
        /// </summary>
        private Timer exceptionMagicKeyTimer = null;
        /// <summary>
        /// Index into ExceptionMagicKeyValue of the next key expected; 0 means no sequence is in
        /// progress.
        /// </summary>
        private int exceptionMagicKeyCount = 0;
        private Timer testerIDMagicKeyTimer = null;
        private int testerIDMagicKeyCount = 0;
        /// <summary>
        /// Seven-key sequence checked by ExceptionMagicKey only in develop mode: the first Up
        /// starts it, each matching key advances the count, and the final Left at index 6 calls
        /// TriggerException.
        /// </summary>
        private readonly List<string> ExceptionMagicKeyValue = new List<string>() { "Up", "Down", "Up", "Up", "Down", "Down", "Left" };
        /// <summary>
        /// Twenty-six-key sequence checked by TesterIDMagicKey: the first Left starts it and the
        /// final Up at index 25 calls TriggerTesterID; any mismatch resets the count.
        /// </summary>
        private readonly List<string> TesterIDMagicKeyValue = new List<string>()
        {
            "Left", "Left", "Left", "Left", "Left", "Right", "Right", "Right", "Right", "Left", "Left", "Left", "Left",
            "Right", "Right", "Right", "Left", "Left", "Left", "Right", "Right", "Left", "Left", "Right", "Left", "Up"
        };

        /// <summary>
        /// Opacity bgLayout starts from when fading in on resume and is left at after hiding.
        /// </summary>
        private static readonly float backgroundMinOpacity = 0.05f;
        private static readonly uint AppearAnimationLength = 1500u;
        private static readonly uint AppearNoAnimationLength = 100u;
        private static long lastKeyTime = 0L;
        /// <summary>
        /// Static, so it is shared by every LauncherView; every key handled by OnCommonKeyEvent and
        /// every ResetLastDownKey call clear it.
        /// </summary>
        private static bool lastDownKey = false;

        /// <summary>
        /// Only wires timer handlers and composite-tile focus events; the views themselves are
        /// built later by CreateViews.
        /// </summary>
        public LauncherView(LauncherViewModel vm)
        {
            this.vm = vm;

            // Each handler returns false so its NUI Timer fires once per Start instead of
            // repeating.
            appearAnimationTimer.Tick += (source, args) =>
            {
                AppearFinished();
                return false;
            };

            moveFinishTimer.Tick += (source, args) =>
            {
                FSLogger.Debug("Tick in moveFinishTimer");
                FinishMoveMode();
                return false;
            };

            // Second stage of an animated OnShow: the lists were hidden after layout, so they are
            // shown and made visible to the tracker before the appear animation plays, and
            // completion is reported after the full animation length.
            delayAppearAnimationTimer.Tick += (source, args) =>
            {
                FSLogger.Debug("Tick in delayAppearAnimationTimer");
                
                launcher.Show(Type.All);
                listVisibilityTracker.SetListVisibility(true);
                launcher.PlayAppearAni();
                appearAnimationTimer.Interval = AppearAnimationLength;
                appearAnimationTimer.Start();

                return false;
            };

            // Reaching this tick means Return has been held for 1 s; the Up handler in
            // OnCommonKeyEvent stops the timer on an earlier release, so a click and a menu never
            // both happen for one press.
            longPressTimer.Tick += (source, args) =>
            {
                FSLogger.Debug("Tick in longPressTimer (Return key)");
                if (returnKeyPressed && launcher.IsState(State.Focused))
                {
                    ShowFocusedItemMenu();
                    returnKeyPressed = false;
                }
                return false;
            };

            // When the first item of the first group is a composite tile, its sub-item focus
            // changes are routed to FocusToCompositeTile; the registerFocusChanged check keeps the
            // handler from being added twice, and VerifyViews repeats the same registration after
            // a reset.
            var tilevms = vm.GetDataList();
            if (tilevms.FirstOrDefault()?.FirstOrDefault() is CompositeTileViewModel css)
            {
                // composite의 경우 offScreen에 있어도 포커스가 넘어오는 현상은 없을 것이다.
                if (css.registerFocusChanged == false)
                {
                    FSLogger.Debug("add FocusToCompositeTile for composite.");
                    css.FocusChanged += FocusToCompositeTile;
                }
            }
        }

        /// <summary>
        /// Puts the background, lists and divider at the Y positions matching the current focus
        /// target, using the selected layout when focus is on the accelerator and the focused
        /// layout otherwise.
        /// </summary>
        internal void OnRelayout(FocusType focus)
        {
            if (focus == FocusType.Accelerator)
            {
                bgLayout.UnitPositionY = 0;
                bgLauncher.UnitPositionY = GUIDef.LAUNCHER_TOP_Y_SELECTED;
                groupDivider.UnitPositionY = GUIDef.LAUNCHER_TOP_GAP_SELECTED;
            }
            else
            {
                bgLayout.UnitPositionY = 0;
                bgLauncher.UnitPositionY = GUIDef.LAUNCHER_TOP_Y(false);
                groupDivider.UnitPositionY = GUIDef.LAUNCHER_TOP_GAP_FOCUSED;
            }
            launcher.UpdateLayout();
            groupDivider.UpdateLayout();
        }

        /// <summary>
        /// Builds every view in an order that matters: bgLayout must exist before
        /// OnHighContrastChanged clears its background, and launcher is still null there, so
        /// neither change handler calls ResetViews during construction.
        /// </summary>
        internal override void CreateViews(object parentObject)
        {
            bgLauncher = parentObject as Layout;
            // If the parent is not a Layout, nothing else is created.
            if (bgLauncher == null)
            {
                FSLogger.Error("bgLauncher is null");
                return;
            }

            bgLayout = new Layout(LayoutTypes.Linear)
            {
                UnitSize = new UnitSize(GUIDef.LAUNCHER_WIDTH, GUIDef.LAUNCHER_HEIGHT_FOCUSED),
                BackgroundImage = GUIDef.EDEN_LAUNCHER_BG,
            };
            // The layout lays its children out left to right with no gap; its width follows the
            // children, so the widths of the two lists plus the divider decide the background
            // width.
            bgLayout.LayoutParam.Rearrange = RearrangeRules.Horizontal;
            bgLayout.LayoutParam.ItemGap = 0;
            bgLayout.LayoutParam.Padding.Left = 5;
            bgLayout.LayoutParam.Padding.Right = 0;
            bgLayout.LayoutParam.Align = Aligns.Center;
            bgLayout.UnitPositionY = 0;
            bgLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            bgLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FitToChildren;

            bgLauncher.Add(bgLayout);
            // Keeps the launcher above its sibling views under the same parent.
            bgLauncher.RaiseToTop();


            bgOpacityAnimation = new AnimationExtension(667)
            {
                EndAction = FluxAnimation.EndActions.StopFinal  // not return to original value.
            };
            // One-shot animation reused by ShowTooltip and HideTooltip; each call clears it before
            // adding new targets.
            tooltipAni = new FluxAnimation
            {
                Looping = false,
                EndAction = FluxAnimation.EndActions.StopFinal,
            };

            OnHighContrastChanged();
            OnEnlargeChanged();
            CreateLauncherList();

            changeFocusViewAni = new FluxAnimation(240)
            {
                Looping = false,
                EndAction = FluxAnimation.EndActions.StopFinal,
                DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_BASIC
            };
            // Uses a custom cubic Bezier easing with control points (0.3, 0) and (0.15, 1).
            appsLauncherAni = new FluxAnimation(300)
            {
                DefaultAlphaFunction = new Tizen.NUI.AlphaFunction(
                    new Vector2(0.3f, 0.0f), new Vector2(0.15f, 1.0f))
            };
            bouncebackAni = new FluxAnimation();
        }

        public void UpdateSizeOfViews()
        {
        }

        /// <summary>
        /// Records the tile as moving in the view model first; if the window is hidden, OnShow
        /// later sees IsMovingMode and calls StartMoveMode, so the request is deferred rather than
        /// dropped.
        /// </summary>
        internal void RequestMove(Tile tile, bool useTimeout)
        {
            FSLogger.Debug("RequestMove tile = " + tile?.ID);
            useMoveTimeout = useTimeout;
            vm.AddMoveTile(tile);

            // If window is not shown, start move mode when shown
            if (Singleton.Resolve<ViewController>().IsShown())
            {
                StartMoveMode();
            }
            else
            {
                FSLogger.Debug("App is not shown, don't start move mode now");
            }
        }

        /// <summary>
        /// EditModeEnabled is cleared before anything else, so a second call, from the timer, a key
        /// or a cancel notification, finds it false and does nothing.
        /// </summary>
        internal void FinishMoveMode()
        {
            FSLogger.Debug("StateMoveEnable = " + launcher.EditModeEnabled);
            if (launcher.EditModeEnabled)
            {
                launcher.EditModeEnabled = false;
                var pos = vm.GetMovingPosition();
                // A null position means every moving tile was removed while moving; the
                // ViewController is told the move finished and the currently focused item is used
                // as the landing position.
                if (pos == null)
                {
                    FSLogger.Debug("Moving tiles are all removed!");
                    launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                    Singleton.Resolve<ViewController>().MoveModeUpdated(MoveMode.Finish);
                    pos = new ListViewModel.Position(groupIndex, itemIndex);
                }

                OnMoveModeFinished(pos.Group, pos.Item, MoveMode.Finish);
            }
        }

        /// <summary>
        /// Ends move mode at the position focus currently holds, letting vm.FinishMoving decide
        /// where the tile ends up under Cancel.
        /// </summary>
        internal void CancelMoveMode()
        {
            FSLogger.Debug("CancelMoveMode EditModeEnabled = " + launcher.EditModeEnabled);
            if (launcher.EditModeEnabled)
            {
                launcher.EditModeEnabled = false;
                launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                OnMoveModeFinished(groupIndex, itemIndex, MoveMode.Cancel);
            }
        }

        /// <summary>
        /// Shared ending for Finish and Cancel: the view model decides the final position, the
        /// views are checked against it, dimming is removed and focus lands on the tile with
        /// animation, before the timer and move flags are reset.
        /// </summary>
        private void OnMoveModeFinished(int groupIndex, int itemIndex, MoveMode moveMode)
        {
            FSLogger.Debug(string.Format("LauncherView.OnMoveModeFinished group={0} item={1} mode={2}", groupIndex, itemIndex, moveMode));
            var pos = vm.FinishMoving(groupIndex, itemIndex, moveMode);
            VerifyViews();

            launcher.SetDimState(false);
            SetFocus(pos.Group, pos.Item, -1, true);
            Singleton.Resolve<ViewController>().MoveModeUpdated(moveMode);

            moveFinishTimer.Stop();
            useMoveTimeout = false;
            insertedPosition = (-1, -1);

            // Spoken text is the finish or cancel phrase with the moved tile's title appended
            // directly, with no separator added here.
            string positionStr = moveMode == MoveMode.Finish ? ResourceTts.Text(ResourceTts.TextType.MoveFinish) : ResourceTts.Text(ResourceTts.TextType.MoveCancel);
            var tileVM = vm.GetTileViewModel(pos.Group, pos.Item);
            positionStr += tileVM.Tile?.CurrentElement?.Title;

            TtsWrapper.GetInstance().Play(positionStr);
        }

        /// <summary>
        /// Reached from OnNotify when the view model cancels a move request; it still keeps the
        /// current position through FinishMoveMode rather than CancelMoveMode.
        /// </summary>
        internal void OnCancelRequestMove()
        {
            FSLogger.Debug("LauncherView.OnCancelRequestMove");
            FinishMoveMode();
        }

        /// <summary>
        /// Does nothing unless the view model has a moving tile. Edit mode is enabled and the
        /// editable range set before focus moves to the tile, so the list treats the focus change
        /// as a move-mode focus.
        /// </summary>
        private void StartMoveMode()
        {
            var pos = vm.GetMovingPosition();
            if (pos == null)
            {
                FSLogger.Debug("Can't start move mode, moving item is empty");
                return;
            }

            FSLogger.Debug(string.Format("StartMoveMode at groupIndex={0} itemIndex={1}", pos.Group, pos.Item));

            Singleton.Resolve<ViewController>().MoveModeUpdated(MoveMode.Move);
            launcher.EditModeEnabled = true;
            launcher.SetEditableRange();

            // Focus goes to the moving tile without animation and with no sub-item, so a composite
            // tile is treated as a whole.
            SetFocus(pos.Group, pos.Item, -1, false);

            RestartMoveFinishTimerIfNeeded();

            var tileVM = vm.GetTileViewModel(pos.Group, pos.Item);
            var titleStr = tileVM.Tile?.CurrentElement?.Title;
            string positionTTS;
            // A tile that was just inserted by OnInsertItem and is now being moved gets the
            // MoveInserted announcement, which receives the title twice; otherwise MoveStart
            // receives it once.
            if (insertedPosition.Item1 == pos.Group && insertedPosition.Item2 == pos.Item)
            {
                // Moving target is just inserted
                positionTTS = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveInserted), titleStr, titleStr);
            }
            else
            {
                positionTTS = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveStart), titleStr);
            }
            TtsWrapper.GetInstance().Play(positionTTS);

            // Dims the other tiles so the moving one stands out; OnMoveModeFinished removes the
            // dim with SetDimState(false).
            launcher.DimListOnMove(pos.Group, pos.Item);
            UpdateLauncherListLayout(true);
        }

        /// <summary>
        /// Called when move mode starts and on every MoveFocus, and each Start restarts the 3 s
        /// countdown, so the timeout counts from the last navigation rather than from the start of
        /// the move.
        /// </summary>
        private void RestartMoveFinishTimerIfNeeded()
        {
            if (IsMovingMode() && useMoveTimeout)
            {
                FSLogger.Debug("Starting moveFinishTimer");
                moveFinishTimer.Start();
            }
        }

        internal bool IsMovingMode()
        {
            return vm.IsMovingMode();
        }

        internal void Init()
        {
            FSLogger.Debug("");
            UpdateLayout();
        }

        internal List<Tile> GetNeighbourTiles(Tile tile, int sideCount)
        {
            return vm.GetNeighbourTiles(tile, sideCount);
        }

        /// <summary>
        /// Returns true only when the tile is itself a launcher item; a tile found only through
        /// FindParentPosition, such as a composite sub-tile, may still get focus but the method
        /// returns false.
        /// </summary>
        internal bool TrySetFocus(Tile focusTile, bool animate)
        {
            var pos = vm.GetPosition(focusTile);
            bool result = false;
            if (pos != null)
            {
                FSLogger.Debug(string.Format("Group #{0}, Item #{1}", pos.Group, pos.Item));
                SetFocus(pos.Group, pos.Item, (pos as LauncherViewModel.CompositePosition)?.SubItem ?? -1, false);
                result = true;
            }
            else
            {
                FSLogger.Debug("Focus may be in Accelerator, tile ID: " + focusTile.ID);
                // Not a direct launcher item: look up the launcher item that contains it, and move
                // focus only if that item or sub-item differs from the current one or selection is
                // not yet enabled.
                pos = vm.FindParentPosition(focusTile);
                if (pos != null)
                {
                    launcher.GetFocusedItemIndex(out var grpIdx, out var itmIdx);

                    bool isDifferentTile = (pos.Group != grpIdx) || (pos.Item != itmIdx);
                    var loadedView = launcher.GetLoadedItemView(grpIdx, itmIdx);
                    var fluxCompView = loadedView as FluxCompositeView;
                    // For a composite item currently focused, a different sub-item also counts as
                    // a different tile, and a position without a sub-item counts as different.
                    // Example: focus on (0,0) sub-item 1 and target (0,0) sub-item 2 gives
                    // isDifferentTile true.
                    if (fluxCompView != null)
                    {
                        var pos2 = pos as LauncherViewModel.CompositePosition;
                        if (pos2 != null)
                        {
                            isDifferentTile |= pos2.SubItem != fluxCompView.FocusedSubItem;
                        }
                        else
                        {
                            isDifferentTile = true;
                        }
                    }

                    // 현재 런처 리스트에서 SetFocusedSubItem을 하기 때문에 
                    // 현재 포커스된 아이템과 다르다면 상관없이 무조건 포커스를 지정한다.
                    // 포커스가 있다면 런치 상태 확인 후 리스트의 포커스를 지정하고 포커스가
                    // 없다면 포커스를 모르는 상태를 뜻하기 때문에 런처리스트의 이동 포커스 없이
                    // 포커스를 지정한다.
                    if (isDifferentTile || !launcher.StateSelectEnable)
                    {
                        if (launcher.IsState(State.Focused))
                        {
                            SetFocus(pos.Group, pos.Item, (pos as LauncherViewModel.CompositePosition)?.SubItem ?? -1, animate);
                            launcher.StateSelectEnable = true;
                        }
                        else
                        {
                            // Launcher is not the focused actor: FocusHolder scopes the focus
                            // change, and the tile is shown in its selected state, by the
                            // composite focus-move animation or by moving it to
                            // LAUNCHER_ITEM_Y_SELECTED.
                            using (var loc = new FocusHolder())
                            {
                                SetFocus(pos.Group, pos.Item, (pos as LauncherViewModel.CompositePosition)?.SubItem ?? -1, animate);
                                var tileView = launcher.GetLoadedItemView(pos.Group, pos.Item) as TileView;
                                if (tileView == null)
                                {
                                    FSLogger.Exception(new Exception("Should be newTileView, but it is not"));
                                }

                                var fcView = tileView as FluxCompositeView;
                                if (fcView != null)
                                {
                                    fcView.PlayFocusMoveAnimation(true);
                                }
                                else if (tileView != null)
                                {
                                    tileView.PositionY = GUIDef.LAUNCHER_ITEM_Y_SELECTED;
                                }

                                launcher.StateSelectEnable = true;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Handles sub-item movement inside a composite tile before leaving it: only when the first
        /// or last sub-item is already focused does the list itself move focus.
        /// </summary>
        internal void MoveFocus(string direction)
        {
            RestartMoveFinishTimerIfNeeded();
            launcher.StopAllAnimation();

            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            if (launcher.GetLoadedItemView(groupIndex, itemIndex) is FluxCompositeView compositeView)
            {
                if (IsLeft(direction))
                {
                    // Left from sub-item 0 cannot decrement, so focus leaves the composite tile
                    // through the list.
                    if (compositeView.FocusedSubItem - 1 >= 0)
                    {
                        compositeView.FocusedSubItem--;
                        SetFocusedCompositeTile(groupIndex, itemIndex, compositeView.FocusedSubItem);
                        ItemFocusInHandler(groupIndex, itemIndex);
                    }
                    else
                    {
                        launcher.MoveFocus(direction);
                    }
                }
                else
                {
                    // The code treats an unchanged FocusedSubItem after the increment as already
                    // being on the last sub-item, and passes the move to the list.
                    var beforeIndex = compositeView.FocusedSubItem;
                    compositeView.FocusedSubItem++;
                    if (compositeView.FocusedSubItem == beforeIndex)
                    {
                        launcher.MoveFocus(direction);
                    }
                    else
                    {
                        SetFocusedCompositeTile(groupIndex, itemIndex, compositeView.FocusedSubItem);
                        ItemFocusInHandler(groupIndex, itemIndex);
                    }
                }
            }
            else
            {
                launcher.MoveFocus(direction);

                launcher.GetFocusedItemIndex(out groupIndex, out itemIndex);
                // After landing on a composite tile from outside, a leftward move enters at its
                // last sub-item and a rightward one at sub-item 0. Example: a three-tile composite
                // entered moving left gets FocusedSubItem 2.
                if (vm.GetTileViewModel(groupIndex, itemIndex) is CompositeTileViewModel css)
                {
                    if (!(launcher.GetLoadedItemView(groupIndex, itemIndex) is FluxCompositeView newTileView))
                    {
                        FSLogger.Error("should be composite view, but it's not");
                        return;
                    }
                    if (IsLeft(direction))
                    {
                        newTileView.FocusedSubItem = css.Tiles.Count - 1;
                    }
                    else
                    {
                        newTileView.FocusedSubItem = 0;
                    }

                    SetFocusedCompositeTile(groupIndex, itemIndex, newTileView.FocusedSubItem);
                    ItemFocusInHandler(groupIndex, itemIndex);
                }
            }
        }

        /// <summary>
        /// Maps a key name to the logical direction towards lower indices: "Left" in LTR and
        /// "Right" in RTL; an unrecognised UI direction is logged and treated as LTR.
        /// </summary>
        private bool IsLeft(string direction)
        {
            switch (SystemProperty.Instance.UIDirection)
            {
                case UIDirection.LTR:
                    return direction == "Left";
                case UIDirection.RTL:
                    return direction == "Right";
            }

            FSLogger.Error(string.Format("unknown ui direction {0}", SystemProperty.Instance.UIDirection));
            return direction == "Left";
        }

        /// <summary>
        /// True only for RTL, where ItemFocusInHandler mirrors the reported focus direction.
        /// </summary>
        private bool NeedReverseDirection()
        {
            switch (SystemProperty.Instance.UIDirection)
            {
                case UIDirection.LTR:
                    return false;
                case UIDirection.RTL:
                    return true;
            }

            FSLogger.Error(string.Format("unknown ui direction {0}", SystemProperty.Instance.UIDirection));
            return false;
        }

        /// <summary>
        /// Rebuilds the lists for the new enlarge setting; skipped before the lists exist and in
        /// preview-only style.
        /// </summary>
        internal void OnEnlargeChanged()
        {
            if (GUIDef.STYLE_ONLY_PREVIEW)
            {
                return;
            }

            if (launcher != null)
            {
                ResetViews();
            }
        }

        /// <summary>
        /// Rebuilds the lists and swaps the background between plain black for high contrast and
        /// the launcher image; with THE_WALL_FLAG set the background stays cleared.
        /// </summary>
        internal void OnHighContrastChanged()
        {
            if (GUIDef.STYLE_ONLY_PREVIEW)
            {
                return;
            }

            if (launcher != null)
            {
                ResetViews();
            }


            bgLayout.ClearBackground();
            if (GUIDef.THE_WALL_FLAG == false)
            {
                if (GUIDef.HIGHCONTRAST_ON)
                {
                    bgLayout.BackgroundColor = Tizen.NUI.Color.Black;
                }
                else
                {
                    bgLayout.BackgroundImage = GUIDef.EDEN_LAUNCHER_BG;
                }
            }
        }

        private void AppearFinished()
        {
            Singleton.Resolve<ViewController>().LauncherAppearFinished();
        }

        /// <summary>
        /// Tears down in an order that keeps handlers from firing on disposed objects: timers and
        /// animations first, then the menu and tracker, then list event handlers are removed before
        /// the launcher is disposed.
        /// </summary>
        internal void Destroy()
        {
            if (bgOpacityAnimation != null)
            {
                bgOpacityAnimation.Clear();
                bgOpacityAnimation.Dispose();
                bgOpacityAnimation = null;
            }

            appearAnimationTimer.Stop();
            appearAnimationTimer.Dispose();
            appearAnimationTimer = null;

            moveFinishTimer.Stop();
            moveFinishTimer.Dispose();
            moveFinishTimer = null;

            StopExceptionMagicKey();
            if (testerIDMagicKeyTimer != null)
            {
                testerIDMagicKeyTimer.Stop();
                testerIDMagicKeyTimer.Dispose();
                testerIDMagicKeyTimer = null;
            }

            changeFocusViewAni.Clear();
            changeFocusViewAni.Dispose();

            tooltipAni.Clear();
            tooltipAni.Dispose();
            tooltipAni = null;

            menu?.Dispose();
            menu = null;

            listVisibilityTracker.ItemVisibilityChanged -= TileVisibilityChanged;
            listVisibilityTracker.Dispose();
            listVisibilityTracker = null;

            launcher.Hide(Type.All);
            launcher.GetList(Type.System).KeyEvent -= OnSystemKeyEvent;
            launcher.GetList(Type.Apps).KeyEvent -= OnAppsKeyEvent;
            launcher.GetList(Type.System).ListEvent -= OnSystemListEvent;
            launcher.GetList(Type.Apps).ListEvent -= OnAppsListEvent;
            launcher.Dispose();
            launcher = null;

            groupDivider.Hide();
            groupDivider.Dispose();
            groupDivider = null;

            bgLayout.Dispose();
            bgLayout = null;
        }

        /// <summary>
        /// Relays out the lists, divider and background in that order, writing the divider's saved
        /// Y back after bgLayout.UpdateLayout has arranged its children.
        /// </summary>
        private void UpdateLayout()
        {
            // bgLayout 자식 (주로 divider) 동작으로부터 divider 보호 
            int categoryTop = groupDivider.UnitPositionY;
            launcher.UpdateLayout();
            groupDivider.UpdateLayout();
            bgLayout.UpdateLayout();
            groupDivider.UnitPositionY = categoryTop;
            FSLogger.Debug(string.Format("systemWidth={0}, appsWidth={1}, bgLayoutHeight={2}", 
                launcher.GetList(Type.System).UnitSizeWidth, launcher.GetList(Type.Apps).UnitSizeWidth, bgLayout.UnitSizeHeight));
        }

        /// <summary>
        /// The system list, divider and apps list are added in that order, so the horizontal layout
        /// shows them in that order. Events are subscribed and the visibility tracker built only
        /// after the lists exist.
        /// </summary>
        private void CreateLauncherList()
        {
            launcher = new FluxLauncherList();
            launcher.Create(this, vm);

            bgLayout.Add(launcher.GetList(Type.System));

            groupDivider = new Divider("I_DividerV")
            {
                Name = "LauncherDivider",
                UnitSize = new UnitSize(1, 13),
                MainColor = Utility.Hex2Color(0xFFFFFF, 0.2f),
                UnitPositionY = GUIDef.LAUNCHER_TOP_GAP_FOCUSED,
                ParentOrigin = ParentOrigin.Center,
            };
            bgLayout.Add(groupDivider);

            bgLayout.Add(launcher.GetList(Type.Apps));
            UpdateLayout();

            launcher.GetList(Type.System).KeyEvent += OnSystemKeyEvent;
            launcher.GetList(Type.Apps).KeyEvent += OnAppsKeyEvent;

            launcher.GetList(Type.System).ListEvent += OnSystemListEvent;
            launcher.GetList(Type.Apps).ListEvent += OnAppsListEvent;

            listVisibilityTracker = new FluxListVisibilityTracker(launcher.GetList(Type.System), launcher.GetList(Type.Apps));
            listVisibilityTracker.ItemVisibilityChanged += TileVisibilityChanged;
        }

        /// <summary>
        /// Restores focus to lastFocus with animation and clears the Selected flag that
        /// OnWindowUnfocused or a key may have left on that tile. The if test relies on the NUI
        /// handle's conversion to bool, false for a null view.
        /// </summary>
        internal void TrySetFocus()
        {
            bool ret = SetFocus(lastFocus.Item1, lastFocus.Item2, lastFocus.Item3, true);
            if (ret == true)
            {
                var loadedLastView = launcher.GetLoadedItemView(lastFocus.Item1, lastFocus.Item2) as TileView;
                if (loadedLastView)
                {
                    loadedLastView.Selected = false;
                }
            }
        }

        /// <summary>
        /// Forwards list visibility to the tile so it can start or stop work while shown or hidden.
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
        /// Applies one view-model change at a time; DiffFinished marks the end of a batch, when
        /// views are checked against the model and the tracker refreshed.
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
                case FSEventArgs.FSEventType.ViewModelInsertGroup:
                    OnInsertGroup(args.GroupIndex, args.Tile);
                    break;
                case FSEventArgs.FSEventType.ViewModelRemoveGroup:
                    OnRemoveGroup(args.GroupIndex);
                    break;
                case FSEventArgs.FSEventType.ViewModelUpdateGroup:
                    OnUpdateGroup(args.GroupIndex, args.Tile);
                    break;
                case FSEventArgs.FSEventType.ViewModelDiffFinished:
                    VerifyViews();
                    listVisibilityTracker.NotifyDataChanged();
                    break;

                case FSEventArgs.FSEventType.ViewModelCancelMoveItem:
                    OnCancelRequestMove();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Prepares for resume before OnShow: selection is disabled until focus is set again, and
        /// the background fades from backgroundMinOpacity to 1 over 667 ms unless move mode is
        /// pending or no animation is wanted.
        /// </summary>
        internal void OnPreResume(bool withAni)
        {
            launcher.StateSelectEnable = false;
            launcher.FirstFocus = true;

            if (GUIDef.STYLE_ONLY_PREVIEW)
            {
                FSLogger.Debug("Don't show launcher view in the preview only mode.");
            }
            else
            {
                bgLayout.Show();
                if (IsMovingMode() == false && withAni)
                {
                    bgLayout.Opacity = backgroundMinOpacity;
                    bgOpacityAnimation.Clear();
                    bgOpacityAnimation.AnimationToExtension(bgLayout, "Opacity", 1, 0, 667, GUIDef.ALPHAFUNCTION_BASIC);
                    bgOpacityAnimation.Play();
                }
                else
                {
                    bgLayout.Opacity = 1.0f;
                }
            }
        }

        /// <summary>
        /// With animation and no pending move, the lists are shown only long enough to lay out,
        /// hidden again, and revealed by delayAppearAnimationTimer. Otherwise they appear at once,
        /// a pending move starts, and completion is reported after AppearNoAnimationLength.
        /// </summary>
        internal override void OnShow(bool withAni)
        {
            FSLogger.Debug(string.Format("LauncherView.OnShow, withAni = {0}", withAni));
            FSLogger.CheckTime("LauncherView.OnShow");


            if (IsMovingMode() == false && withAni)
            {
                launcher.Show(Type.All);
                UpdateLauncherListLayout(false);
                launcher.Hide(Type.All);
                
                delayAppearAnimationTimer.Start();
                FSLogger.Debug("");
            }
            else
            {
                launcher.Show(Type.All);
                listVisibilityTracker.SetListVisibility(true);
                if (IsMovingMode())
                {
                    StartMoveMode();
                }

                appearAnimationTimer.Interval = AppearNoAnimationLength;
                appearAnimationTimer.Start();
                FSLogger.Debug("");
                UpdateLauncherListLayout(false);
            }
        }

        /// <summary>
        /// Stops any running apps animation so it does not fight the new layout, then recomputes
        /// the system list width before the full relayout.
        /// </summary>
        private void UpdateLauncherListLayout(bool withAnimation = true)
        {
            if (appsLauncherAni.State == FluxAnimation.States.Playing)
            {
                appsLauncherAni.Stop();
            }

            launcher.UpdateSystemWidth();
            UpdateLayout();
        }

        private void RestoreFocusedState()
        {
        }

        /// <summary>
        /// Checks the lists against the view model by group count and per-group item count.
        /// Example: model groups of sizes [1, 5] against list groups of sizes [1, 4] leaves
        /// viewListsAreDifferent false, so ResetViews rebuilds from the model.
        /// </summary>
        private void VerifyViews()
        {
            FSLogger.Debug("");
            var viewListsAreDifferent = false;
            var viewVMs = vm.GetDataList();

            // viewListsAreDifferent is true only when every count matches; the reset below runs
            // when it is false.
            if (viewVMs.Count == launcher.GetGroupCount())
            {
                viewListsAreDifferent = true;
                for (int i = 0;i < viewVMs.Count;i++)
                {
                    if (launcher.GetItemCount(i) != viewVMs[i].Count)
                    {
                        viewListsAreDifferent = false;
                    }
                }
            }

            if (viewListsAreDifferent == false)
            {
                FSLogger.Error("Found error in synchronizing viewmodel and view, resetting view, please check the logs");
                ResetViews();
            }

            FSLogger.Debug("Items in launcher: " + launcher.GetDescribe());

            FSLogger.Debug("Items in launcherVM: " + TileUtils.Describe(vm.GetDataList()));

            // The list is read again because ResetViews may have run, and the composite tile at
            // (0,0) may be a new view model that still needs its FocusChanged handler.
            viewVMs = vm.GetDataList();
            var firstVM = viewVMs.FirstOrDefault()?.FirstOrDefault();
            if (firstVM is CompositeTileViewModel css)
            {
                // composite의 경우 offScreen에 있어도 포커스가 넘어오는 현상은 없을 것이다.
                if (css.registerFocusChanged == false)
                {
                    FSLogger.Debug("re-add FocusToCompositeTile for composite.");
                    css.FocusChanged += FocusToCompositeTile;
                }
            }
            else
            {
                FSLogger.Error("not exist : " + firstVM?.Type + ", " + firstVM?.ToString());
            }

            RestoreFocusedState();
        }

        /// <summary>
        /// Stopping the delay and appear timers keeps a pending tick from showing the lists or
        /// reporting appearance after the launcher has been hidden.
        /// </summary>
        internal override void OnHide()
        {
            FSLogger.Debug("LauncherView.OnHide");

            launcher.StopAppearAni();
            delayAppearAnimationTimer.Stop();
            appearAnimationTimer.Stop();
        }

        /// <summary>
        /// Clears the Selected look that OnWindowUnfocused put on the focused tile.
        /// </summary>
        internal void OnWindowFocused()
        {
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var loadedView = launcher.GetLoadedItemView(groupIndex, itemIndex);
            if (loadedView != null)
            {
                loadedView.Selected = false;
            }
        }

        /// <summary>
        /// Marks the focused tile as selected while the window is unfocused, only when the launcher
        /// itself held focus.
        /// </summary>
        internal void OnWindowUnfocused()
        {
            if (launcher.IsState(State.Focused))
            {
                launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                var loadedView = launcher.GetLoadedItemView(groupIndex, itemIndex);
                if (loadedView != null)
                {
                    loadedView.Selected = true;
                }
            }
        }

        /// <summary>
        /// Final hide step: the last focused tile is reset, any running fade is cancelled and
        /// opacity set to backgroundMinOpacity so the next resume fades from there, then the lists,
        /// tracker and tooltip are hidden.
        /// </summary>
        internal void OnHideAfterAnimation()
        {
            FSLogger.Debug("Launcher.OnHideAfterAnimation");

            if (GUIDef.STYLE_ONLY_PREVIEW)
            {
                FSLogger.Debug("Don't need for launcher view in the preview only mode.");
            }
            else
            {
                if (lastFocus.Item1 != -1 && lastFocus.Item2 != -1)
                {
                    FSLogger.Debug(string.Format("ResetView ({0},{1},{2})", lastFocus.Item1, lastFocus.Item2, lastFocus.Item3));
                    var view = launcher.GetLoadedItemView(lastFocus.Item1, lastFocus.Item2) as TileView;
                    view?.ResetView();
                }

                if (bgOpacityAnimation.State == Animation.States.Playing)
                {
                    bgOpacityAnimation.Stop(Animation.EndActions.Cancel);
                }

                bgLayout.Opacity = backgroundMinOpacity;

                bgLayout.Hide();
                launcher.Hide(Type.All);
                listVisibilityTracker.SetListVisibility(false);
                HideTooltip();
            }
        }

        /// <summary>
        /// Uses the list's focused index, falling back to lastFocus when the list reports none, and
        /// returns null when neither is set. For a composite item it returns the focused sub-tile,
        /// deriving it from the view's FocusedSubItem when the model has none yet.
        /// </summary>
        internal override Tile GetFocusedTile()
        {
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var focusedSubItemIndex = -1;

            if (groupIndex == -1 || itemIndex == -1)
            {
                if (lastFocus.Item1 == -1 || lastFocus.Item2 == -1)
                {
                    return null;
                }
                groupIndex = lastFocus.Item1;
                itemIndex = lastFocus.Item2;
                focusedSubItemIndex = lastFocus.Item3;
            }
            else if (groupIndex == 0 && itemIndex == 0 && vm.GetTotalCount() == 0)
            {
                // on the temporary state of window, only 1 empty item exists().
                FSLogger.Error("Trying to get focused tile for empty launcher");
                return null;
            }

            TileViewModel result = vm.GetTileViewModel(groupIndex, itemIndex);

            if (result.Type == "CompositeTileView")
            {
                FSLogger.Debug(string.Format("[{0}:{1}] is composite tile", groupIndex, itemIndex));
                var tile = result as CompositeTileViewModel;
                if (tile == null)
                {
                    FSLogger.Error("launcher focused tile is not composite tile");
                    return null;
                }

                FSLogger.Debug("focused tile is " + (tile.FocusedTile?.Type ?? "null"));
                if (tile.FocusedTile == null)
                {
                    // On the lastFocus fallback the view's sub-item is first set from the stored
                    // sub-item. A sub-item inside the tile's range is then cached as FocusedTile;
                    // anything else yields null.
                    var compositeTile = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
                    if (compositeTile != null && focusedSubItemIndex != -1)
                    {
                        compositeTile.FocusedSubItem = focusedSubItemIndex;
                    }
                    if (compositeTile != null && compositeTile.FocusedSubItem >= 0 && compositeTile.FocusedSubItem < tile.Tiles.Count)
                    {
                        tile.FocusedTile = tile.Tiles[compositeTile.FocusedSubItem];
                        result = tile.FocusedTile;
                    }
                    else
                    {
                        FSLogger.Error("composite tile doesn't have focused tile");
                        return null;
                    }
                }

                result = tile.FocusedTile;
            }

            return result?.Tile;
        }

        /// <summary>
        /// Puts the selected look on the given tile. A composite tile is only handled when
        /// lastFocus holds a sub-item, which becomes its focused sub-item.
        /// </summary>
        internal void OnSelected(Tile launcherSelectedTile)
        {
            FSLogger.Debug(string.Format("launcherSelectedTile : {0}", launcherSelectedTile));
            var pos = vm.GetPosition(launcherSelectedTile);
            if (pos != null)
            {
                if (launcher.GetLoadedItemView(pos.Group, pos.Item) is FluxCompositeView)
                {
                    if (launcher.GetLoadedItemView(pos.Group, pos.Item) as FluxCompositeView is FluxCompositeView tileView && lastFocus.Item3 >= 0)
                    {
                        tileView.FocusedSubItem = lastFocus.Item3;
                        launcher.FocusToSelf(pos.Group, pos.Item, tileView.FocusedSubItem);
                        tileView.OnSelected();
                    }
                }
                else
                {
                    if (launcher.GetLoadedItemView(pos.Group, pos.Item) is Component tileView)
                    {
                        launcher.FocusToSelf(pos.Group, pos.Item);
                        tileView.Selected = true;
                    }
                }
            }
        }

        /// <summary>
        /// Updates lastFocus only when focus actually moved. A sub-item index sends the call
        /// through the composite path, which fails for a non-composite item; otherwise the list
        /// gets the previous lastFocus to move from.
        /// </summary>
        private bool SetFocus(int groupIndex, int itemIndex, int subItemIndex, bool animate)
        {
            FSLogger.Debug(
                string.Format("group={0}, item={1}, sub={2}, animate={3}, editMode={4}", groupIndex, itemIndex, subItemIndex, animate, launcher.EditModeEnabled));

            var result = false;
            if (subItemIndex != -1)
            {
                result = ChangeFocusInFluxCompositeView(groupIndex, itemIndex, subItemIndex);
            } 
            else
            {
                result = launcher.SetFocusTo(groupIndex, itemIndex, lastFocus);
            }

            if (result)
            {
                lastFocus = (groupIndex, itemIndex, subItemIndex);
            }

            return result;
        }

        /// <summary>
        /// Sets the view's sub-item and the model's FocusedTile, runs ItemFocusInHandler, then asks
        /// the list to focus the item. Returns false for non-composite items, so SetFocus(0, 0, 0,
        /// ...) from XF86ListHome only acts when (0,0) is composite.
        /// </summary>
        private bool ChangeFocusInFluxCompositeView(int groupIndex, int itemIndex, int subItemIndex)
        {
            if (launcher.GetLoadedItemView(groupIndex, itemIndex) is FluxCompositeView fluxCompositeView)
            {
                if (subItemIndex != -1)
                {
                    FSLogger.Debug(string.Format("{0} -> {1}", fluxCompositeView.FocusedSubItem, subItemIndex));
                    fluxCompositeView.FocusedSubItem = subItemIndex;
                    SetFocusedCompositeTile(groupIndex, itemIndex, subItemIndex);
                    ItemFocusInHandler(groupIndex, itemIndex);
                    return launcher.SetFocusTo(groupIndex, itemIndex, lastFocus);
                }
            }
            else
            {
                FSLogger.Debug(string.Format("this item[{0}:{1}] is not composite item", groupIndex, itemIndex));
            }

            return false;
        }

        /// <summary>
        /// Stores the sub-tile as the composite's FocusedTile only when the item is composite and
        /// subItem is within 0 to Tiles.Count - 1; otherwise it logs and changes nothing.
        /// </summary>
        private bool SetFocusedCompositeTile(int group, int item, int subItem)
        {
            FSLogger.Debug(string.Format("Set focused composite tile [{0}:{1}:{2}]", group, item, subItem));
            if (vm.GetTileViewModel(group, item) is CompositeTileViewModel compositeTileViewModel && subItem >= 0 && subItem < compositeTileViewModel.Tiles.Count)
            {
                compositeTileViewModel.FocusedTile = compositeTileViewModel.Tiles[subItem];
                FSLogger.Debug("Set focused composite tile sucessfully");
                return true;
            }
            else
            {
                FSLogger.Error(string.Format("Set focused composite tile [{0}:{1}:{2}] failed", group, item, subItem));
                return false;
            }
        }

        /// <summary>
        /// Focus events carry param as [fromGroup, fromItem, toGroup, toItem] and data as
        /// [fromView, toView]; a -1 target index means no item received focus.
        /// </summary>
        private void OnSystemListEvent(object sender, ListBase.ListEventArgs e)
        {
            using (var ct = new CheckTime("CT:OnSystemListEvent:" + e.EventType))
            {
                switch (e.EventType)
                {
                    case ListBase.ListEventType.EVENT_FOCUSED:
                        if (bouncebackAni.State == Animation.States.Playing)
                        {
                            bouncebackAni.Stop(Animation.EndActions.StopFinal);
                        }

                        launcher.SetState(State.Focused, Type.System, true);
                        {
                            int fromGroupIndex = e.param[0];
                            int fromItemIndex = e.param[1];
                            int toGroupIndex = e.param[2];
                            int toItemIndex = e.param[3];
                            var fromItemView = ((object[])e.data)[0] as Component;
                            var toItemView = ((object[])e.data)[1] as Component;
                            FSLogger.Debug(string.Format("from: {0}, {1} {2} -> to: {3}, {4} {5}", fromGroupIndex, fromItemIndex, fromItemView?.Name, toGroupIndex, toItemIndex, toItemView?.Name));

                            // Only the system list relayouts on focus, through
                            // UpdateLauncherListLayout.
                            UpdateLauncherListLayout();
                            if (toGroupIndex != -1 && toItemIndex != -1)
                            {
                                ItemFocusInHandler(toGroupIndex, toItemIndex);
                                toItemView.Selected = false;
                                Singleton.Resolve<ViewController>().OnLauncherFocusGained(IsMovingMode());
                            }
                        }
                        break;

                    case ListBase.ListEventType.EVENT_UNFOCUSED:
                        launcher.SetState(State.Focused, Type.System, false);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Same handling as the system list, except that list group indices are shifted by +1 to
        /// the view-model's index before ItemFocusInHandler.
        /// </summary>
        private void OnAppsListEvent(object sender, ListBase.ListEventArgs e)
        {
            using (var ct = new CheckTime("CT:OnAppsListEvent:" + e.EventType))
            {
                switch (e.EventType)
                {
                    case ListBase.ListEventType.EVENT_FOCUSED:
                        if (bouncebackAni.State == Animation.States.Playing)
                        {
                            bouncebackAni.Stop(Animation.EndActions.StopFinal);
                        }

                        launcher.SetState(State.Focused, Type.Apps, true);

                        {
                            int fromGroupIndex = e.param[0];
                            int fromItemIndex = e.param[1];
                            int toGroupIndex = e.param[2];
                            int toItemIndex = e.param[3];
                            var fromItemView = ((object[])e.data)[0] as Component;
                            var toItemView = ((object[])e.data)[1] as Component;
                            FSLogger.Debug(string.Format("from: {0}, {1} {2} -> to: {3}, {4} {5}", fromGroupIndex, fromItemIndex, fromItemView?.Name, toGroupIndex, toItemIndex, toItemView?.Name));

                            if (toGroupIndex != -1 && toItemIndex != -1)
                            {
                                ItemFocusInHandler(toGroupIndex + 1, toItemIndex);
                                toItemView.Selected = false;
                                Singleton.Resolve<ViewController>().OnLauncherFocusGained(IsMovingMode());
                            }
                        }
                        break;

                    case ListBase.ListEventType.EVENT_UNFOCUSED:
                        launcher.SetState(State.Focused, Type.Apps, false);
                        break;

                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Handler for the composite tile at (0,0); -1 means no sub-item, which is ignored.
        /// </summary>
        private void FocusToCompositeTile(int subitemIndex)
        {
            FSLogger.Debug(string.Format("focus changed to : {0}", subitemIndex));
            if (subitemIndex != -1)
            {
                SetFocusedCompositeTile(0, 0, subitemIndex);
                ItemFocusInHandler(0, 0);
            }
        }

        // Tile Focus in (view에서 실제 포커스된 경우, model을 통한 포커스가 아님)
        private void ItemFocusInHandler(int groupIndex, int itemIndex, bool force=false)
        {
            // Rejects group indices outside the model and item indices at or past the end of the
            // group before any lookup.
            var allVM = vm.GetDataList();
            if (groupIndex < 0 || groupIndex >= allVM.Count || !(itemIndex < allVM[groupIndex].Count))
            {
                FSLogger.Error("Ignore focus event, index outside of allowed bounds");
                return;
            }

            // While the launcher focus blocker is active, view focus changes are not reported and
            // lastFocus is not updated.
            if (FocusBlocker.IsActive(FocusBlocker.BlockType.Launcher))
            {
                return;
            }

            int subItem;
            TileViewModel tileVM = vm.GetTileViewModel(groupIndex, itemIndex);

            Tile focusedTile = null;
            if (tileVM.Type != "CompositeTileView")
            {
                focusedTile = tileVM.Tile;
                subItem = -1;
            }
            else
            {
                TileViewModel focusedSubTileVM = (tileVM as CompositeTileViewModel)?.FocusedTile;
                var focusedSubItemView = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
                if (focusedSubTileVM == null || focusedSubItemView == null)
                {
                    FSLogger.Error(string.Format("Shouldn't happen. tile is {0}. composite view focused sub item is {1}", tileVM, focusedSubItemView?.FocusedSubItem));
                    return;
                }

                focusedTile = focusedSubTileVM.Tile;
                subItem = focusedSubItemView.FocusedSubItem;
            }

            // Direction comes from comparing (group, item, sub-item) with lastFocus in that order.
            // Example: lastFocus (1,3,-1) to (1,4,-1) is Right, and (1,4,-1) back to (1,3,-1) is
            // Left; equal positions count as Left.
            ViewController.FocusMoveDirection focusMoveDirection;
            if (groupIndex > lastFocus.Item1 ||
                (groupIndex == lastFocus.Item1 && itemIndex > lastFocus.Item2) ||
                (groupIndex == lastFocus.Item1 && itemIndex == lastFocus.Item2 && subItem > lastFocus.Item3)) {
                focusMoveDirection = ViewController.FocusMoveDirection.Right;
            } 
            else 
            {
                focusMoveDirection = ViewController.FocusMoveDirection.Left;
            }

            // RTL mirrors the direction by computing 1 minus the enum value.
            if (NeedReverseDirection())
            {
                focusMoveDirection = (ViewController.FocusMoveDirection)(1 - (int)focusMoveDirection);
            }

            // lastFocus is updated before the ViewController is notified, so direction is always
            // computed against the previous focus.
            lastFocus = (groupIndex, itemIndex, subItem);
            Singleton.Resolve<ViewController>().LauncherFocusChange(focusedTile, focusMoveDirection, force);

            var tooltipMsg = focusedTile.CurrentElement?.TooltipMsg;
            ShowTooltip(tooltipMsg);
        }

        /// <summary>
        /// In move mode with the window shown, reorders the moving tile in the view model and
        /// speaks where it landed; focus then follows through MoveFocus in every case.
        /// </summary>
        private void LauncherNavigation(string direction)
        {
            FSLogger.Debug("LauncherNavigation " + direction);
            if (IsMovingMode() && Singleton.Resolve<ViewController>()?.IsShown() == true)
            {
                var pos = vm.GetMovingPosition();
                if (pos == null)
                {
                    FSLogger.Error("moving position is null");
                    return;
                }

                TileViewModel tileVM = vm.GetTileViewModel(pos.Group, pos.Item);
                var titleStr = tileVM.Tile?.CurrentElement?.Title;
                // A fixed-position neighbour blocks the move and only the end-of-range message is
                // spoken.
                if (IsNextItemFixed(pos.Group, pos.Item, direction))
                {
                    FSLogger.Debug("Next item is fixed, don't move");
                    string positionTTS = string.Format(
                        ResourceTts.Text(direction == "Left" ? ResourceTts.TextType.MoveLeftFixed : ResourceTts.TextType.MoveRightFixed), titleStr);
                    TtsWrapper.GetInstance().Play(positionTTS);
                    return;
                }

                // Out-of-range indices only trigger an end message. Example: moving right from the
                // last of 6 items gives nextIndex 6, which is not below the item count of 6, so
                // nothing moves.
                var nextIndex = vm.GetNextItemIndex(pos.Item, direction);
                FSLogger.Debug(string.Format("nextIndex = {0}", nextIndex));
                if (nextIndex < 0)
                {
                    string positionTTS = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveLeftFixed), titleStr);
                    TtsWrapper.GetInstance().Play(positionTTS);
                }
                if (nextIndex >= launcher.GetItemCount(pos.Group))
                {
                    string positionTTS = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveRightFixed), titleStr);
                    TtsWrapper.GetInstance().Play(positionTTS);
                }

                if (nextIndex >= 0 && nextIndex < launcher.GetItemCount(pos.Group))
                {
                    // move to direction, and TTS after move
                    vm.ItemMoved(pos.Group, pos.Item, nextIndex);
                    launcher.UpdateItemOpacityOnMove(pos.Group, pos.Item, nextIndex);

                    TileViewModel tileVM2 = vm.GetTileViewModel(pos.Group, nextIndex);

                    // After the move, if the tile cannot go further in that direction the end
                    // message is spoken; otherwise the message names both new neighbours.
                    if (IsNextItemFixed(pos.Group, nextIndex, direction) ||
                        vm.GetNextItemIndex(nextIndex, direction) >= launcher.GetItemCount(pos.Group) || 
                        vm.GetNextItemIndex(nextIndex, direction) < 0)
                    {
                        // play left/right end tts only
                        string positionTTS = string.Format(
                            ResourceTts.Text(direction == "Left" ? ResourceTts.TextType.MoveLeftFixed : ResourceTts.TextType.MoveRightFixed), 
                            titleStr);
                        TtsWrapper.GetInstance().Play(positionTTS);
                    }
                    else
                    {
                        // play tts with prev/next item descriptions
                        var prevTitle = vm.GetNextTile(pos.Group, nextIndex, "Left")?.CurrentElement?.Title;
                        var nextTitle = vm.GetNextTile(pos.Group, nextIndex, "Right")?.CurrentElement?.Title;

                        string positionTTS = string.Format(ResourceTts.Text(ResourceTts.TextType.MoveUpDownArea), titleStr, prevTitle, nextTitle);
                        TtsWrapper.GetInstance().Play(positionTTS);
                    }
                }
            }

            MoveFocus(direction);
        }

        /// <summary>
        /// True only when the tile next to the position in that direction exists and is marked
        /// FixedPosition.
        /// </summary>
        internal bool IsNextItemFixed(int groupIndex, int itemIndex, string direction)
        {
            var nextTile = vm.GetNextTile(groupIndex, itemIndex, direction);
            return nextTile?.CurrentElement?.FixedPosition == true;
        }

        internal void ResetLastDownKey()
        {
            lastDownKey = false;
        }

        internal bool IsLastDownKey()
        {
            return lastDownKey;
        }

        /// <summary>
        /// Starts the tester sequence only when sub-item 0 of a composite tile is focused; the
        /// count becomes 1 and a 15 s timer ends the sequence if it is not finished in time. Any
        /// other focus leaves the count at 0.
        /// </summary>
        private void StartTesterIDMagicKey()
        {
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var compositeTile = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
            var subItemIndex = compositeTile?.FocusedSubItem ?? -1;
            if (subItemIndex == 0)
            {
                FSLogger.Debug("StartTesterIDMagicKey");
                if (testerIDMagicKeyTimer == null)
                {
                    testerIDMagicKeyTimer = new Timer(15000);
                    testerIDMagicKeyTimer.Tick += (object source, Timer.TickEventArgs e) =>
                    {
                        StopTesterIDMagicKey();
                        return false;
                    };
                }

                testerIDMagicKeyCount = 1;
                FSLogger.Debug("Set testerIDMagicKeyCount == 1, Start Timer");
                testerIDMagicKeyTimer.Start();
            }
            else
            {
                testerIDMagicKeyCount = 0;
            }
        }

        /// <summary>
        /// Same as the tester start but with a 3 s limit; the timer is created here and disposed by
        /// StopExceptionMagicKey.
        /// </summary>
        private void StartExceptionMagicKey()
        {
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var compositeTile = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
            var subItemIndex = compositeTile?.FocusedSubItem ?? -1;
            if (subItemIndex == 0)
            {
                FSLogger.Debug("StartExceptionMagicKey");
                if (exceptionMagicKeyTimer == null)
                {
                    exceptionMagicKeyTimer = new Timer(3000);
                    exceptionMagicKeyTimer.Tick += (object source, Timer.TickEventArgs e) =>
                    {
                        StopExceptionMagicKey();
                        return false;
                    };
                }

                exceptionMagicKeyCount = 1;
                FSLogger.Debug("Set exceptionMagicKeyCount == 1, Start Timer");
                exceptionMagicKeyTimer.Start();
            }
            else
            {
                exceptionMagicKeyCount = 0;
            }
        }

        /// <summary>
        /// Resets the tester sequence; the timer is stopped but kept for reuse.
        /// </summary>
        private void StopTesterIDMagicKey()
        {
            FSLogger.Debug("StopTesterIDMagicKey");
            testerIDMagicKeyCount = 0;
            if (testerIDMagicKeyTimer != null)
            {
                FSLogger.Debug("Stop Timer");
                testerIDMagicKeyTimer.Stop();
            }
        }

        private void StopExceptionMagicKey()
        {
            FSLogger.Debug("StopExceptionMagicKey");
            exceptionMagicKeyCount = 0;
            if (exceptionMagicKeyTimer != null)
            {
                FSLogger.Debug("Set exceptionMagicKeyCount == 1, Stop Timer");
                exceptionMagicKeyTimer.Stop();
                exceptionMagicKeyTimer.Dispose();
                exceptionMagicKeyTimer = null;
            }
        }

        /// <summary>
        /// Raises a deliberate logged exception when sub-item 0 of a composite tile is focused,
        /// after resetting the count.
        /// </summary>
        private void TriggerException()
        {
            exceptionMagicKeyCount = 0;
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var compositeTile = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
            var subItemIndex = compositeTile?.FocusedSubItem ?? -1;
            FSLogger.Debug(string.Format("groupIndex : {0} itemIndex : {1} subItemIndex : {2}", groupIndex, itemIndex, subItemIndex));

            if (subItemIndex == 0)
            {
                FSLogger.Exception(new Exception("Forced TriggerException !!!"));
            }
        }

        /// <summary>
        /// Opens the text-input popup when any composite sub-item is focused, after resetting the
        /// count.
        /// </summary>
        private void TriggerTesterID()
        {
            testerIDMagicKeyCount = 0;
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var compositeTile = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
            var subItemIndex = compositeTile?.FocusedSubItem ?? -1;
            FSLogger.Debug(string.Format("groupIndex : {0} itemIndex : {1} subItemIndex : {2}", groupIndex, itemIndex, subItemIndex));

            if (subItemIndex != -1)
            {
                ToastInputTextPopupView.Instance.Show();
            }
        }

        /// <summary>
        /// Handles keys both lists share and returns true when one is consumed. Key-up is only
        /// handled while the contents browser is shown, to finish a short Return press; key-down
        /// handles navigation, Return and Back before feeding the magic-key checks.
        /// </summary>
        private bool OnCommonKeyEvent(object source, View.KeyEventArgs e)
        {
            bool flag = false;
            if (Singleton.Resolve<ViewController>().ShowContentsBrowser() && e?.Key?.State == Tizen.NUI.Key.StateType.Up)
            {
                using (new CheckTime("CT:OnKeyEvent:" + e.Key.State + "/" + e.Key.KeyPressedName))
                {
                    RemoteUtil.SetLastInputRemoteType(e.Key.DeviceName);
                    lastDownKey = false;
                    var keyName = e.Key.KeyPressedName;
                    switch (keyName)
                    {
                        #region Process Return key
                        case "Return":
                            // A release with the long-press timer still running is a short press:
                            // the timer is stopped and the item clicked. After the timer has
                            // fired, the release does nothing, because the menu is already shown.
                            if (launcher.IsState(State.Focused))
                            {
                                if (longPressTimer.IsRunning())
                                {
                                    longPressTimer.Stop();
                                    returnKeyPressed = false;
                                    FSLogger.CheckTime("LauncherView.OnKeyEvent - Press Return");
                                    Singleton.Resolve<ViewController>().OnFocusedItemSelected();
                                    OnItemClick();
                                }
                            }
                            break;
                            #endregion
                    }
                }
            }

            if (e?.Key?.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.Debug(string.Format("[KeyCode] : {0} [KeyPressedName] : {1} [KeyState] : {2} [KeyTime] : {3}", e.Key.KeyCode, e.Key.KeyPressedName, e.Key.State, e.Key.Time));
                using (new CheckTime("CT:OnKeyEvent:" + e.Key.State + "/" + e.Key.KeyPressedName))
                {
                    RemoteUtil.SetLastInputRemoteType(e.Key.DeviceName);
                    lastDownKey = false;
                    switch (e.Key.KeyPressedName)
                    {
                        #region Process XF86VoiceControl
                        case "XF86VoiceControl":
                            // Voice key: moves by the configured step or by one item. Missing
                            // config returns false at once, so the key is not consumed and the
                            // magic-key checks are skipped.
                            if (FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.VOICEKEY, out string action)
                                && FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.VOICEKEY, out int step) == true)
                            {
                                FSLogger.Debug("action=" + action + ", step=" + step);

                                switch (action)
                                {
                                    case "MOVE_LEFT_BY_N":
                                        for (int i = 0; i < step; i++)
                                        {
                                            LauncherNavigation("Left");
                                        }
                                        break;
                                    case "MOVE_RIGHT_BY_N":
                                        for (int i = 0; i < step; i++)
                                        {
                                            LauncherNavigation("Right");
                                        }
                                        break;
                                    case "PREVIOUS":
                                        LauncherNavigation("Left");
                                        break;
                                    case "NEXT":
                                        LauncherNavigation("Right");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else
                            {
                                return false;
                            }
                            break;
                        #endregion

                        #region Process Up
                        // Marks the tile as selected before moving focus to the accelerator, so it
                        // keeps its selected look while focus is away.
                        case "Up":
                            if (launcher.IsState(State.Focused))
                            {
                                launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                                var tileView = launcher.GetLoadedItemView(groupIndex, itemIndex) as TileView;
                                tileView.Selected = true;
                                Singleton.Resolve<ViewController>().FocusToAccelerator();
                                flag = true;
                            }
                            break;
                        #endregion

                        #region Process Down
                        // Down goes to the content area when the contents browser is shown,
                        // otherwise it opens the focused item's menu; it is consumed either way.
                        case "Down":
                            if (launcher.IsState(State.Focused))
                            {
                                FSLogger.Debug("");
                                if (Singleton.Resolve<ViewController>().ShowContentsBrowser())
                                {
                                    Singleton.Resolve<ViewController>().FocusToContent();
                                }
                                else
                                {
                                    ShowFocusedItemMenu();
                                }

                                flag = true;
                            }
                            break;
                        #endregion

                        #region Process Return
                        // With the contents browser shown and no move in progress, Return starts
                        // the long-press timer, and the click waits for key-up. Otherwise the item
                        // is clicked on key-down.
                        case "Return":
                            if (Singleton.Resolve<ViewController>().ShowContentsBrowser()
                                && IsMovingMode() == false)
                            {
                                if (longPressTimer.IsRunning() == false)
                                {
                                    returnKeyPressed = true;
                                    longPressTimer.Start();
                                    flag = true;
                                }
                            }
                            else
                            {
                                FSLogger.CheckTime("LauncherView.OnKeyEvent - Press Return");
                                Singleton.Resolve<ViewController>().OnFocusedItemSelected();
                                OnItemClick();
                            }
                            break;
                        #endregion

                        #region Process XF86Back
                        // Back in edit mode ends the move and returns immediately, so it is not
                        // fed to the magic-key checks.
                        case "XF86Back":
                            if (launcher.EditModeEnabled)
                            {
                                FinishMoveMode();
                                return true;
                            }
                            break;
                        #endregion

                        #region Process XF86ListHome
                        case "XF86ListHome":
                            FSLogger.Debug("received XF86ListHome");
                            SetFocus(0, 0, 0, true);
                            break;
                            #endregion
                    }
                }
                // The exception sequence is only tracked in develop mode; the tester sequence is
                // tracked for every key-down.
                if (FSSystemProperty.IsDevelopMode)
                {
                    ExceptionMagicKey(e.Key.KeyPressedName);
                }
                TesterIDMagicKey(e.Key.KeyPressedName);
            }

            return flag;
        }

        /// <summary>
        /// "Right" is forward unless the UI is RTL; the unparenthesised comparison reads as
        /// (UIDirection == RTL) == false. Only a backward press at the first item is consumed here.
        /// </summary>
        private bool OnSystemKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.Debug("keyname = " + e.Key.KeyPressedName);
                if (e.Key.KeyPressedName == "Right")
                {
                    if (SystemKeyProcessing(SystemProperty.Instance.UIDirection == UIDirection.RTL == false))
                    {
                        return true;
                    }
                }
                if (e.Key.KeyPressedName == "Left")
                {
                    if (SystemKeyProcessing(SystemProperty.Instance.UIDirection == UIDirection.RTL))
                    {
                        return true;
                    }
                }
            }

            return OnCommonKeyEvent(source, e);
        }

        /// <summary>
        /// In edit mode every key other than Right, Left, Return and Back is swallowed, so only
        /// navigation and ending the move reach the launcher.
        /// </summary>
        private bool OnAppsKeyEvent(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Tizen.NUI.Key.StateType.Down)
            {
                FSLogger.Debug("keyname = " + e.Key.KeyPressedName);
                var keyName = e.Key.KeyPressedName;
                switch (keyName)
                {
                    case "Right":
                        if (AppsKeyProcessing(keyName, SystemProperty.Instance.UIDirection == UIDirection.RTL == false))
                        {
                            return true;
                        }
                        break;
                    case "Left":
                        if (AppsKeyProcessing(keyName, SystemProperty.Instance.UIDirection == UIDirection.RTL))
                        {
                            return true;
                        }
                        break;
                    case "Return":
                        if (launcher.EditModeEnabled)
                        {
                            FinishMoveMode();
                            return true;
                        }
                        break;
                    case "XF86Back":
                        if (launcher.EditModeEnabled)
                        {
                            FinishMoveMode();
                            return true;
                        }
                        break;
                    default:
                        if (launcher.EditModeEnabled)
                        {
                            return true;
                        }
                        break;
                }
            }

            return OnCommonKeyEvent(source, e);
        }

        /// <summary>
        /// In edit mode the view tile is moved first through the bridge, then LauncherNavigation
        /// updates the model and focus. Outside edit mode a forward press on the last item plays
        /// the bounce and is consumed.
        /// </summary>
        private bool AppsKeyProcessing(string keyName, bool isForward)
        {
            if (launcher.EditModeEnabled)
            {
                if (isForward)
                {
                    MoveRight();
                    LauncherNavigation(keyName);
                }
                else
                {
                    MoveLeft();
                    LauncherNavigation(keyName);
                }
                return true;
            }
            else
            {
                if (isForward)
                {
                    launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                    if (launcher.IsLastItem(groupIndex, itemIndex))
                    {
                        var direction = (SystemProperty.Instance.UIDirection == UIDirection.RTL) ? "Left" : "Right";
                        Utility.PlayBounceBackMotion(bouncebackAni, launcher.GetList(Type.System), launcher.GetList(Type.Apps), direction);
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Consumes only a backward press on the first item, playing the bounce towards the
        /// screen's leading edge.
        /// </summary>
        private bool SystemKeyProcessing(bool isForward)
        {
            if (isForward == false)
            {
                launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                if (launcher.IsFirstItem(groupIndex, itemIndex))
                {
                    var direction = (SystemProperty.Instance.UIDirection == UIDirection.RTL) ? "Right" : "Left";
                    Utility.PlayBounceBackMotion(bouncebackAni, launcher.GetList(Type.System), launcher.GetList(Type.Apps), direction);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves the focused tile one place right within group 0 of the apps list's bridge, unless
        /// it is last or the next tile is fixed.
        /// </summary>
        private void MoveRight()
        {
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            if (itemIndex >= 0 && !launcher.IsLastItem(groupIndex, itemIndex) && !IsNextItemFixed(groupIndex, itemIndex, "Right"))
            {
                launcher.GetBridge(Type.Apps).Move(0, itemIndex, itemIndex + 1);
            }
        }

        /// <summary>
        /// Moves the focused tile one place left within the apps list, unless it is already first
        /// or the previous tile is fixed.
        /// </summary>
        private void MoveLeft()
        {
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            if (itemIndex > 0 && !IsNextItemFixed(groupIndex, itemIndex, "Left"))
            {
                launcher.GetBridge(Type.Apps).Move(0, itemIndex, itemIndex - 1);
            }
        }

        /// <summary>
        /// Advances exceptionMagicKeyCount when the key matches the expected entry and resets on
        /// any mismatch; only a Left at index 6 triggers, after Up, Down, Up, Up, Down, Down.
        /// </summary>
        private void ExceptionMagicKey(string key)
        {
            switch (key)
            {
                case "Left":
                    if (ExceptionMagicKeyValue[exceptionMagicKeyCount] == "Left")
                    {
                        TriggerException();
                    }
                    else
                    {
                        StopExceptionMagicKey();
                    }
                    break;
                case "Up":
                    if (ExceptionMagicKeyValue[exceptionMagicKeyCount] == "Up")
                    {
                        if (exceptionMagicKeyCount == 0)
                        {
                            StartExceptionMagicKey();
                        }
                        else
                        {
                            exceptionMagicKeyCount++;
                        }
                    }
                    else
                    {
                        StopExceptionMagicKey();
                    }
                    break;
                case "Down":
                    if (ExceptionMagicKeyValue[exceptionMagicKeyCount] == "Down")
                    {
                        exceptionMagicKeyCount++;
                    }
                    else
                    {
                        StopExceptionMagicKey();
                    }
                    break;
                default:
                    StopExceptionMagicKey();
                    break;
            }
        }

        /// <summary>
        /// Mirrors ExceptionMagicKey for the tester sequence: Left at count 0 starts it, matching
        /// keys advance, and Up triggers only when index 25 is reached.
        /// </summary>
        private void TesterIDMagicKey(string key)
        {
            switch (key)
            {
                case "Up":
                    if (TesterIDMagicKeyValue[testerIDMagicKeyCount] == "Up")
                    {
                        TriggerTesterID();
                    }
                    else
                    {
                        StopTesterIDMagicKey();
                    }
                    break;
                case "Left":
                    if (TesterIDMagicKeyValue[testerIDMagicKeyCount] == "Left")
                    {
                        if (testerIDMagicKeyCount == 0)
                        {
                            StartTesterIDMagicKey();
                        }
                        else
                        {
                            testerIDMagicKeyCount++;
                        }
                    }
                    else
                    {
                        StopTesterIDMagicKey();
                    }
                    break;
                case "Right":
                    if (TesterIDMagicKeyValue[testerIDMagicKeyCount] == "Right")
                    {
                        testerIDMagicKeyCount++;
                    }
                    else
                    {
                        StopTesterIDMagicKey();
                    }
                    break;
                default:
                    StopTesterIDMagicKey();
                    break;
            }
        }

        /// <summary>
        /// Creates the overlay once, at 20 percent black filling bgLayout, and raises it above the
        /// lists each time it is shown.
        /// </summary>
        internal void ShowDisabler()
        {
            if (disabler == null)
            {
                disabler = new Component
                {
                    BackgroundColor = new Color(0, 0, 0, 0.2f),
                    WidthResizePolicy = ResizePolicyType.FillToParent,
                    HeightResizePolicy = ResizePolicyType.FillToParent,
                };
                bgLayout.Add(disabler);
            }
            disabler.RaiseToTop();
            disabler.Show();
        }

        /// <summary>
        /// Removes and disposes the overlay, so ShowDisabler builds a new one next time.
        /// </summary>
        internal void HideDisabler()
        {
            if (disabler != null)
            {
                bgLayout.Remove(disabler);
                disabler.Dispose();
                disabler = null;
            }
        }

        /// <summary>
        /// Returns false without a focused item; otherwise the result of ShowMenu, which is false
        /// when the item has no menu entries.
        /// </summary>
        internal bool ShowFocusedItemMenu()
        {
            FSLogger.Debug("");
            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            if (groupIndex == -1 || itemIndex == -1)
            {
                FSLogger.Error(string.Format("ShowMenu is FAIL. groupIndex = {0},itemIndex = {1}", groupIndex, itemIndex));
                return false;
            }

            return ShowMenu(groupIndex, itemIndex);
        }

        /// <summary>
        /// Anchors the menu below the tile's horizontal centre, in bgLayout coordinates. Example: a
        /// tile at relative X 120 and width 40 gives X 140, and Y is the tile's Y plus
        /// LAUNCHER_HEIGHT_SELECTED. Returns null when the item view is not a TileView.
        /// </summary>
        private UnitPosition CalculateMenuPosition(int groupIndex, int itemIndex)
        {
            var tileView = launcher.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            FSLogger.Debug(string.Format("Laucher.CalculateMenuPositionX group index = {0}, item index = {1} class = {2}",
                groupIndex, itemIndex, tileView?.GetTypeName() ?? "NULL"));
            if (tileView == null)
            {
                return null;
            }

            var relPos = tileView.GetRelativePosition(bgLayout);
            var posX = (int)(relPos.X + tileView.UnitSizeWidth / 2f);
            var posY = relPos.Y + GUIDef.LAUNCHER_HEIGHT_SELECTED;

            relPos = null;

            return new UnitPosition(posX, posY);
        }

        /// <summary>
        /// Any previous menu is disposed before a new one is built, so only one exists at a time.
        /// When the menu returns, focus is popped back through the ViewController.
        /// </summary>
        private bool ShowMenu(int groupIndex, int itemIndex)
        {
            FSLogger.Debug(string.Format("Enter {0}, {1}", groupIndex, itemIndex));
            TileViewModel tilevm = launcher.GetDataItem(groupIndex, itemIndex);
            var menuData = tilevm?.CurrentElement?.MenuData;
            if (menuData == null || menuData.Count <= 0)
            {
                return false;
            }

            var tileView = launcher.GetLoadedItemView(groupIndex, itemIndex) as TileView;
            tileView.Selected = true;

            if (menu != null)
            {
                menu.Dispose();
                menu = null;
            }

            var menuPos = CalculateMenuPosition(groupIndex, itemIndex);
            FSLogger.Debug(string.Format("{0}, {1}", menuPos.X, menuPos.Y));
            menu = new LauncherMenu(menuData, bgLayout);
            menu.MenuReturned = () => Singleton.Resolve<ViewController>().PopFocus();
            menu.Destroyed = MenuOnDestroyed;
            menu.SetPosition(menuPos);
            menu.ShowMenu();

            menu.TrySetFocus();
            Singleton.Resolve<ViewController>().OnLauncherMenuFocusGained(tilevm.Tile);
            return true;
        }

        private void MenuOnDestroyed()
        {
        }

        /// <summary>
        /// A click only goes to the view model while the launcher is focused and not moving, with
        /// the composite sub-item or -1; in edit mode a click ends the move instead.
        /// </summary>
        private void OnItemClick()
        {
            using (new CheckDeadlock("OnItemClick"))
            {
                if (launcher.IsState(State.Focused) && IsMovingMode() == false)
                {
                    launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                    var fluxView = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
                    vm.OnItemClick(groupIndex, itemIndex, fluxView?.FocusedSubItem ?? -1);
                }
                else if (launcher.EditModeEnabled)
                {
                    FinishMoveMode();
                }
            }
        }

        /// <summary>
        /// Rebuilds the lists from the model while keeping focus near where it was. Move mode is
        /// ended first, and the old focused index and sub-item are read before Reset discards the
        /// views.
        /// </summary>
        private void ResetViews()
        {
            FSLogger.Debug("ResetViews");

            if (launcher.EditModeEnabled)
            {
                FinishMoveMode();
            }

            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            FSLogger.Debug(string.Format("Previously focused to g={0} i={1}", groupIndex, itemIndex));
            FluxCompositeView ct = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
            int idx = ct?.FocusedSubItem ?? -1;
            launcher.Reset(vm);

            var viewVMs = vm.GetDataList();
            // Indices are clamped to the rebuilt model. Example: focus at (1,7) with group 1 now
            // holding 5 items becomes (1,4). The sub-item is dropped when the item is no longer
            // composite or has too few tiles.
            if (groupIndex >= viewVMs.Count)
            {
                groupIndex = viewVMs.Count - 1;
            }

            if (groupIndex >= 0 && itemIndex >= viewVMs[groupIndex].Count)
            {
                itemIndex = viewVMs[groupIndex].Count - 1;
            }

            if (groupIndex >= 0 && itemIndex >= 0)
            {
                if(!(viewVMs[groupIndex][itemIndex] is CompositeTileViewModel t) || t.Tiles.Count <= idx)
                {
                    idx = -1;
                }

                FSLogger.Debug(string.Format("Setting focus to g={0} i={1}", groupIndex, itemIndex));
                using (var loc = new FocusHolder())
                {
                    SetFocus(groupIndex, itemIndex, idx, false);
                }
            }
        }

        private void OnInsertGroup(int groupIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("groupIndex={0} tile={1}", groupIndex, tile));
            launcher.InsertGroup(groupIndex, tile);
        }

        /// <summary>
        /// After a group is removed the current focus is reported again, since the focused tile may
        /// have changed.
        /// </summary>
        private void OnRemoveGroup(int groupIndex)
        {
            launcher.RemoveGroup(groupIndex);
            SetCurrentFocus();
        }

        private void OnUpdateGroup(int groupIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("groupIndex={0} tile={1}", groupIndex, tile));
            launcher.UpdateGroup(groupIndex, tile);
        }

        /// <summary>
        /// For a composite tile, the view's current sub-item is copied into the incoming model as
        /// FocusedTile before the list is updated, so the update keeps the sub-item focus; an
        /// out-of-range sub-item aborts the update.
        /// </summary>
        private void OnUpdateItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("groupIndex={0} itemIndex={1} tile={2}", groupIndex, itemIndex, tile));
            ContentItemView itemView;
            if (tile.Type == "CompositeTileView")
            {
                if (!(launcher.GetLoadedItemView(groupIndex, itemIndex) is FluxCompositeView compositeTileView))
                {
                    FSLogger.Error(string.Format("[{0}:{1}] is not composite item", groupIndex, itemIndex));
                    return;
                }
                if (compositeTileView.FocusedSubItem != -1)
                {
                    if (!(tile is CompositeTileViewModel ctile && compositeTileView.FocusedSubItem >= 0 && compositeTileView.FocusedSubItem < ctile.Tiles.Count))
                    {
                        FSLogger.Error(string.Format("fail to set index [{0}] as the focused tile of [{1}:{2}]", compositeTileView.FocusedSubItem, groupIndex, itemIndex));
                        return;
                    }

                    ctile.FocusedTile = ctile.Tiles[compositeTileView.FocusedSubItem];
                }
            }

            launcher.Update(groupIndex, itemIndex, tile);
            itemView = launcher.GetLoadedItemView(groupIndex, itemIndex) as ContentItemView;
            if (itemView != null)
            {
                FSLogger.Debug("Reload Image for update");
                itemView.ReloadImage();
            }
            FSLogger.Debug("Update item done");
        }

        /// <summary>
        /// Whether the removed item was focused is checked against lastFocus before removal. With
        /// the launcher menu focused, only the menu is repositioned; otherwise focus goes to the
        /// item now at that index, then the previous one, then the last item of group 0.
        /// </summary>
        private void OnRemoveItem(int groupIndex, int itemIndex)
        {
            var deletingFocusedIndex = groupIndex == lastFocus.Item1 && itemIndex == lastFocus.Item2;
            FSLogger.Debug(string.Format("groupIndex={0}, itemIndex={1}, pregroup={2}, preitem={3}, focused={4}", 
                groupIndex, itemIndex, lastFocus.Item1, lastFocus.Item2, deletingFocusedIndex));
            launcher.Remove(groupIndex, itemIndex, true);

            if (Singleton.Resolve<ViewController>().GetFocusViewType().Type == FocusType.LauncherMenu)
            {
                if (menu != null)
                {
                    if (menu.FlagShow)
                    {
                        launcher.GetFocusedItemIndex(out var groupIndex2, out var itemIndex2);
                        var menuPos = CalculateMenuPosition(groupIndex2, itemIndex2);
                        menu.SetPosition(menuPos);
                        bgLayout.UpdateLayout();
                    }
                }
            }
            else
            {
                UpdateLayout();
                if (deletingFocusedIndex)
                {
                    FSLogger.Debug(string.Format("Try set groupIndex={0}, itemIndex={1}", groupIndex, itemIndex));
                    // Example: removing the last item (1,5) of six makes SetFocus(1,5) fail, so
                    // focus moves to (1,4).
                    var result = SetFocus(groupIndex, itemIndex, -1, false);
                    if (!result)
                    {
                        if (itemIndex > 0)
                        {
                            FSLogger.Debug(string.Format("Try set groupIndex={0}, itemIndex={1}", groupIndex, itemIndex - 1));
                            SetFocus(groupIndex, itemIndex - 1, -1, false);
                        }
                        else
                        {
                            FSLogger.Debug(string.Format("Try set groupIndex=0, itemIndex={0}", launcher.GetItemCount(0) - 1));
                            SetFocus(0, launcher.GetItemCount(0) - 1, -1, false);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Records the insert position for StartMoveMode's announcement, keeps an open menu
        /// anchored to the focused tile, and relayouts without animation.
        /// </summary>
        private void OnInsertItem(int groupIndex, int itemIndex, TileViewModel tile)
        {
            FSLogger.Debug(string.Format("groupIndex={0} itemIndex={1} tile={2}", groupIndex, itemIndex, tile));
            insertedPosition = (groupIndex, itemIndex);
            launcher.InsertItem(groupIndex, itemIndex, tile);
            if (menu != null)
            {
                if (menu.FlagShow)
                {
                    launcher.GetFocusedItemIndex(out var groupIndex2, out var itemIndex2);
                    var menuPos = CalculateMenuPosition(groupIndex2, itemIndex2);
                    menu.SetPosition(menuPos);
                    bgLayout.UpdateLayout();
                }
            }
            UpdateLauncherListLayout(false);
        }

        /// <summary>
        /// Reports the focused tile with no direction.
        /// </summary>
        private void SetCurrentFocus()
        {
            var tile = GetFocusedTile();
            FSLogger.Debug("SetCurrentFocus " + tile?.ID);
            if (tile != null)
            {
                Singleton.Resolve<ViewController>().LauncherFocusChange(tile, ViewController.FocusMoveDirection.None, false);
            }
        }

        internal bool IsOnScreen(Tile tile)
        {
            return false;
        }

        /// <summary>
        /// Stops every launcher animation at its final values and clears it, including the
        /// focus-move animation of a focused composite tile, so a new focus layout starts from a
        /// settled state.
        /// </summary>
        private void StopAllAnimations()
        {
            showMenuAni?.Stop(Animation.EndActions.StopFinal);
            showMenuAni?.Clear();
            hideMenuAnimation?.Stop(Animation.EndActions.StopFinal);
            hideMenuAnimation?.Clear();
            launcher.StopAllAnimation();
            changeFocusViewAni?.Stop(Animation.EndActions.StopFinal);
            changeFocusViewAni?.Clear();
            bouncebackAni.Stop(Animation.EndActions.StopFinal);
            bouncebackAni.Clear();
            appsLauncherAni.Stop(Animation.EndActions.StopFinal);
            appsLauncherAni.Clear();
            bgOpacityAnimation.Stop(Animation.EndActions.StopFinal);
            bgOpacityAnimation.Clear();

            launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
            var compositeView = launcher.GetLoadedItemView(groupIndex, itemIndex) as FluxCompositeView;
            if (compositeView != null)
            {
                compositeView.StopFocusMoveAnimation();
            }
        }

        /// <summary>
        /// Switches to the focused-launcher layout, animated or immediate. Outside move mode the
        /// focused item is reported again, with force set when focus came from the content area.
        /// </summary>
        private void FocusedToLauncher(bool moveState, bool animate, bool force = false)
        {
            FSLogger.Debug(string.Format("Focus to launcher, moveState={0}", moveState));
            StopAllAnimations();
            launcher.ChangeGap(GUIDef.LAUNCHER_TOP_GAP_FOCUSED);
            if (animate)
            {
                changeFocusViewAni.AnimateTo(groupDivider, "UnitPositionY", GUIDef.LAUNCHER_TOP_GAP_FOCUSED);
                changeFocusViewAni.AnimateTo(bgLayout, "UnitSizeHeight", GUIDef.LAUNCHER_HEIGHT_FOCUSED);
                changeFocusViewAni.AnimateTo(bgLauncher, "UnitPositionY", GUIDef.LAUNCHER_TOP_Y(moveState));
                changeFocusViewAni.Play();
            }
            else
            {
                bgLayout.Size2D.Height = GUIDef.LAUNCHER_HEIGHT_FOCUSED * 8;
                groupDivider.UnitPositionY = GUIDef.LAUNCHER_TOP_GAP_FOCUSED;
                bgLauncher.UnitPositionY = GUIDef.LAUNCHER_TOP_Y(moveState);
            }

            if (!moveState)
            {
                launcher.GetFocusedItemIndex(out var groupIndex, out var itemIndex);
                ItemFocusInHandler(groupIndex, itemIndex, force);
            }
        }

        /// <summary>
        /// Switches to the smaller accelerator-focused layout, using the selected gap, height and
        /// Y, animated or immediate.
        /// </summary>
        private void FocusedToAccelerator(bool animate)
        {
            FSLogger.Debug(string.Format("Focus to accelerator animate={0}", animate));
            StopAllAnimations();
            launcher.ChangeGap(GUIDef.LAUNCHER_TOP_GAP_SELECTED);
            if (animate)
            {
                changeFocusViewAni.AnimateTo(groupDivider, "UnitPositionY", GUIDef.LAUNCHER_TOP_GAP_SELECTED);
                changeFocusViewAni.AnimateTo(bgLayout, "UnitSizeHeight", GUIDef.LAUNCHER_HEIGHT_SELECTED);
                changeFocusViewAni.AnimateTo(bgLauncher, "UnitPositionY", GUIDef.LAUNCHER_TOP_Y_SELECTED);
                changeFocusViewAni.Play();
            }
            else
            {
                bgLayout.UnitSizeHeight = GUIDef.LAUNCHER_HEIGHT_SELECTED;
                groupDivider.UnitPositionY = GUIDef.LAUNCHER_TOP_GAP_SELECTED;
                bgLauncher.UnitPositionY = GUIDef.LAUNCHER_TOP_Y_SELECTED;
            }
        }

        private void FocusedFromMenu()
        {
            launcher.SetDimState(false);
        }

        /// <summary>
        /// Stops a running focus-layout animation at its end values before moving the launcher to
        /// the menu-showing position.
        /// </summary>
        private void FocusedToLauncherMenu()
        {
            if (changeFocusViewAni.State == Animation.States.Playing)
            {
                changeFocusViewAni.Stop(Animation.EndActions.StopFinal);
            }

            if (showMenuAni == null)
            {
                showMenuAni = new FluxAnimation(300)
                {
                    Looping = false,
                    EndAction = FluxAnimation.EndActions.StopFinal,
                    DefaultAlphaFunction = GUIDef.ALPHAFUNCTION_FLUX_BASIC
                };
            }

            launcher.ChangeGap(GUIDef.LAUNCHER_TOP_GAP_SELECTED);
            showMenuAni.AnimateTo(bgLauncher, "UnitPositionY", GUIDef.LAUNCHER_TOP_Y_SHOWMENU);
            showMenuAni.AnimateTo(bgLayout, "UnitSizeHeight", GUIDef.LAUNCHER_HEIGHT_SELECTED);
            showMenuAni.AnimateTo(groupDivider, "UnitPositionY", GUIDef.LAUNCHER_TOP_GAP_SELECTED);
            showMenuAni.Play();
        }

        private void FocusedToAcceleratorMenu()
        {
            launcher.SetDimState(true);
        }

        private void FocusedToPopup(DimType dimType)
        {
            if (dimType == DimType.LAUNCHER_DIM)
            {
                ShowDisabler();
            }
        }

        private void FocusedFromPopup()
        {
            HideDisabler();
        }

        private void FocusedToNone()
        {
            StopAllAnimations();
        }

        /// <summary>
        /// The menu is told first; leave-handlers for the old focus run before enter-handlers for
        /// the new one, so undimming and disabler removal happen before the new state is applied.
        /// </summary>
        public void OnFocusTransition(FocusState oldFocus, FocusState newFocus, bool animate)
        {
            FSLogger.Debug("");
            menu?.OnFocusTransition(oldFocus, newFocus, animate);

            if (oldFocus.Type == FocusType.AcceleratorMenu || 
                oldFocus.Type == FocusType.LauncherMenu)
            {
                FocusedFromMenu();
            }

            if (oldFocus.Type == FocusType.Popup)
            {
                FocusedFromPopup();
            }

            if (newFocus.Type == FocusType.Launcher)
            {
                FocusedToLauncher((newFocus as LauncherState)?.IsMoveMode ?? false, animate, oldFocus.Type == FocusType.Content);
                listVisibilityTracker.SetListVisibility(true);
            } 
            else if (newFocus.Type == FocusType.Accelerator)
            {
                FocusedToAccelerator(animate);
            } 
            else if (newFocus.Type == FocusType.Content)
            {
                listVisibilityTracker.SetListVisibility(false);
            } 
            else if (newFocus.Type == FocusType.LauncherMenu)
            {
                FocusedToLauncherMenu();
            } 
            else if (newFocus.Type == FocusType.AcceleratorMenu)
            {
                FocusedToAcceleratorMenu();
            }
            else if (newFocus.Type == FocusType.Popup)
            {
                FocusedToPopup((newFocus as PopupState)?.DimType ?? DimType.LAUNCHER_DIM);
            }
            else if (newFocus.Type == FocusType.None)
            {
                FocusedToNone();
            }
        }

        /// <summary>
        /// Maps a list component back to its view model through its group and item indices.
        /// </summary>
        internal TileViewModel GetViewModelByComponent(Component component)
        {
            launcher.GetChildIndex(component, out var groupIndex, out var itemIndex);
            return vm.GetTileViewModel(groupIndex, itemIndex);
        }

        internal void StopAppearAni()
        {
            launcher.StopAppearAni();
        }

        internal void SubscribeKeyEvent()
        {
            FSLogger.Debug("");
        }

        internal void UnSubscribeKeyEvent()
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// An empty or null message hides any current tooltip. Otherwise the old tooltip is
        /// disposed, a new one is placed at the leading edge (left arrow in LTR, mirrored position
        /// and right arrow in RTL), and it scales up over 500 ms.
        /// </summary>
        private void ShowTooltip(string message)
        {
            FSLogger.Debug("msg = " + message);
            {
                if (string.IsNullOrEmpty(message))
                {
                    tooltip?.Hide();
                    return;
                }

                if (tooltip != null)
                {
                    bgLauncher.Remove(tooltip);
                    tooltip.Dispose();
                    tooltip = null;
                }

                tooltip = new Tooltip("C_TooltipMultiLine_01", message, null, 98)
                {
                    Name = "TooltipAmbient",
                    UnitSize = new UnitSize(98, 17),
                    UnitPosition = new UnitPosition(23, -3),
                    ArrowPosition = Tooltip.ArrowImagePosition.LeftBottom,
                    Scale = GUIDef.SCALE_DISAPPEAR,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = ParentOrigin.BottomLeft,
                    PositionUsesPivotPoint = true
                };
                bgLauncher.Add(tooltip);
                if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                {
                    tooltip.ArrowPosition = Tooltip.ArrowImagePosition.RightBottom;
                    tooltip.UnitPosition = new UnitPosition(GUIDef.WINDOW_UNIT_WIDTH - 98 - 23, -3);
                }

                tooltip.Show();

                tooltipAni.Clear();
                tooltipAni.AnimateTo(tooltip, "Scale", GUIDef.SCALE_NORMAL, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_ELASTIC);
                tooltipAni.Play();
            }
        }
        /// <summary>
        /// Only acts on a visible tooltip; it starts the shrink animation and then hides the
        /// tooltip.
        /// </summary>
        private void HideTooltip()
        {
            if (tooltip != null && tooltip.Visibility)
            {
                tooltipAni.Clear();
                tooltipAni.AnimateTo(tooltip, "Scale", GUIDef.SCALE_DISAPPEAR, 0, 500, GUIDef.ALPHAFUNCTION_FLUX_OUT);
                tooltipAni.Play();
                tooltip.Hide();
            }
        }
    }
}
