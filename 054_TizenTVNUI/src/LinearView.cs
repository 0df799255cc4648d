using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// LinearView's data model (groups, items, the loaded range), its events and attributes, and the
    /// work under the focus and scroll logic: building the views, loading the items that are on screen
    /// (and a few beyond) from the bridge and unloading the rest, placing items around the focused one,
    /// scaling the focused item, and the list's animations and timers.
    /// </summary>
    public partial class LinearView
    {
        #region Types

        /// <summary>The state of the list.</summary>
        public enum States
        {
            /// <summary>The list does not have the focus.</summary>
            Normal,
            /// <summary>An item of the list has the focus.</summary>
            Focused,
            /// <summary>The focused item is being moved to another place.</summary>
            Moving,
            /// <summary>The focused item is selected.</summary>
            Select,
            /// <summary>Names that callers use for the states above.</summary>
            Default = Normal,
            Accelerator = Focused,
            Expanded = Select,
        }

        /// <summary>What a list event (LinearViewEvent) tells; ListEventArgs.param holds the indices.</summary>
        public enum ListEventType
        {
            /// <summary>The focus moved to another item: param[0], param[1] the new group and item, param[2], param[3] the old ones.</summary>
            ListItemFocusChanged,
            /// <summary>The focused item finished growing.</summary>
            ItemFocusInEnd,
            /// <summary>The item that lost the focus finished shrinking.</summary>
            ItemFocusOutEnd,
            /// <summary>The focused item was selected (Return).</summary>
            ItemSelected,
            /// <summary>The focus should leave the list: param[2] 1 up, -1 down, 2 left end, 3 right end.</summary>
            ListFocusOut,
            /// <summary>The list's state changed (CurrentState).</summary>
            ListStateChanged,
            /// <summary>The list scrolls: param[2] the new scroll position.</summary>
            Scrolled,
            /// <summary>A scroll finished.</summary>
            ScrollFinished,
            /// <summary>A page move moved the focus: param[2] 1 right, -1 left.</summary>
            PageMoveSuccess,
            /// <summary>A page move found no further page: param[2] 1 right, -1 left.</summary>
            PageToEnd,
            /// <summary>A moved item was put down at its new place.</summary>
            ItemMoved,
        }

        public class ListEventArgs : EventArgs
        {
            public ListEventType EventType;
            public int[] param = new int[4];
        }

        /// <summary>How the group titles move with the focus.</summary>
        public enum TitleAnimationType
        {
            NONE,
            ALWAYS,
        }

        /// <summary>The parallax motions of the list.</summary>
        public enum ParallaxMotionType
        {
            Appear,
            Disappear,
        }

        /// <summary>How the list appears.</summary>
        public enum AppearAnimationType
        {
            DoNothing,
            Parallax,
            BasicAndZoom,
            Ambient,
        }

        /// <summary>The motion of the focused item: elastic, or the basic curve.</summary>
        public enum FocusAnimationType
        {
            Elastic,
            Basic,
        }

        /// <summary>A range of items, from the start group and item to the end group and item (both included).</summary>
        public class Range
        {
            public int startGroupIndex;
            public int startItemIndex;
            public int endGroupIndex = -1;
            public int endItemIndex = -1;
        }

        /// <summary>An item of the list: its place (rect, in the item group), and its view while it is loaded.</summary>
        public class Item
        {
            public int groupIndex;
            public int index;
            public Rect rect = new Rect(0, 0, 0, 0);
            public View itemView;
            public View divider;
            public ImageView dividerContent;
            /// <summary>Whether the item is shown at its focused size.</summary>
            public bool IsScaled;
            /// <summary>Moves the item's view along X.</summary>
            public Animation itemPosXAni;
            internal Animation scaleAni;
            internal EventHandler scaleUpHandler;
            internal EventHandler scaleDnHandler;
            internal EventHandler itemPosXHandler;

            /// <summary>Places the item's view (and divider) at its X plus the offset.</summary>
            public void ResetItemPosition(float offset, bool bAni, bool isRTL)
            {
                if (itemView != null)
                {
                    float x = MirrorX(itemView, rect.X + offset, isRTL);
                    if (bAni && itemPosXAni != null)
                    {
                        itemPosXAni.Stop();
                        itemPosXAni.Clear();
                        itemPosXAni.AnimateTo(itemView, "PositionX", x);
                        itemPosXAni.Play();
                    }
                    else
                    {
                        itemView.PositionX = x;
                    }
                }
                if (divider != null)
                {
                    divider.PositionX = MirrorX(divider, rect.X + rect.W + offset, isRTL);
                }
            }

            public void ShowDivider() => divider?.Show();

            public void HideDivider() => divider?.Hide();

            /// <summary>Stops the item's animations where they are.</summary>
            public void StopAllAni()
            {
                itemPosXAni?.Stop();
                scaleAni?.Stop();
            }

            public override string ToString() => "(" + groupIndex + ", " + index + ")";
        }

        /// <summary>A group of items, with its place (rect), its title and the divider after it.</summary>
        public class Group : IDisposable
        {
            public int index;
            public Rect rect = new Rect(0, 0, 0, 0);
            internal View title;
            public View divider;
            public ImageView dividerContent;
            internal List<Item> itemList = new List<Item>();
            public Animation titlePosXAni;
            public Animation titleFocusAni;

            public View Title
            {
                get => title;
                set => title = value;
            }

            public List<Item> ItemList => itemList;

            public int ItemCount => itemList.Count;

            public int LastItemIndex => itemList.Count - 1;

            public Item LastItem => itemList.Count > 0 ? itemList[itemList.Count - 1] : null;

            /// <summary>Where the group ends (its X plus its width).</summary>
            public float EndPos => rect.X + rect.W;

            public Item GetItem(int itemIndex) => itemIndex >= 0 && itemIndex < itemList.Count ? itemList[itemIndex] : null;

            public void AddItem(Item item) => itemList.Add(item);

            public void RemoveItem(Item item) => itemList.Remove(item);

            /// <summary>Places the title at the group's X plus the offset (negated in right-to-left layouts).</summary>
            public void ResetTitlePosition(float offset, bool bAni, bool isRTL)
            {
                if (title == null)
                {
                    return;
                }
                float x = isRTL ? -(rect.X + offset) : rect.X + offset;
                if (bAni && titlePosXAni != null)
                {
                    titlePosXAni.Stop();
                    titlePosXAni.Clear();
                    titlePosXAni.AnimateTo(title, "PositionX", x);
                    titlePosXAni.Play();
                }
                else
                {
                    title.PositionX = x;
                }
            }

            public void Dispose()
            {
                titlePosXAni?.Dispose();
                titleFocusAni?.Dispose();
                titlePosXAni = null;
                titleFocusAni = null;
                divider = null;
                dividerContent = null;
                title = null;
            }
        }

        /// <summary>The look and behaviour of a LinearView.</summary>
        public class Attributes : Control.Attributes
        {
            public int GroupSpacing;
            public int ItemSpacing;
            public int FixAreaItemSpace;
            public int ItemTopPad;
            public int ListLeftPadding;
            public int ListRightPadding;
            public string GroupDividerURL;
            public string HighContrastGroupDividerURL;
            public Size GroupDividerSize;
            public float GroupDividerPosY;
            public string ItemDividerURL;
            public string HighContrastItemDividerURL;
            public Size ItemDividerSize;
            public float ItemDividerPosY;
            public string LeftArrowURL;
            public string RightArrowURL;
            public string HighContrastLeftArrowURL;
            public string HighContrastRightArrowURL;
            public int ScrollAniDuration = Constants.DURATION_20FRAME;
            public int ItemPosXAniDuration = Constants.DURATION_20FRAME;
            public int BounceBackAniDelay = 0;
            public int BounceBackAniDuration = Constants.DURATION_20FRAME;
            public int FloatingAniDuration = Constants.DURATION_20FRAME;
            public uint RemindTimerInterval = 3000;
            public int RemindBreathOutDuration = Constants.DURATION_FOCUS_OUT;
            public int RemindBreathInDuration = Constants.DURATION_FOCUS_IN;
            public int RemindIntervalDuration = Constants.DURATION_20FRAME;
            public int ScrollBarOpacityAniDuration = Constants.DURATION_20FRAME;
            public uint ScrollBarTimerInterval = 1000;
            public int JumpFocusAniDuration = Constants.DURATION_20FRAME;
            public int CancelMovingAniDuration = Constants.DURATION_20FRAME;
            public float FocusOffset;
            public int PreloadFrontItemSize;
            public int PreloadBackItemSize;
            public float BounceBackOffset = 0.3f;
            public float MoveOffset = 0.5f;
            public float FloatingOffset = 0.0f;
            public bool StateLastItemDividerEnable = true;
            public bool HasFixArea;
            public bool FlagShoveItemEnable;
            public bool FlagFocusInScrollBarEnable;
            public bool BreathAniEnable;
            public bool BounceAniEnable;
            public bool AnimationEnable = true;
            public bool FakeFocusEnable;
            public int ClipOffset;
            public float AppearOffset;
            public TitleAnimationType TitleAnimationType = TitleAnimationType.NONE;
            public FocusAnimationType FocusAnimationType = FocusAnimationType.Elastic;

            public Attributes()
            {
            }

            public Attributes(Attributes attrs) : base(attrs)
            {
                if (attrs == null)
                {
                    return;
                }
                GroupSpacing = attrs.GroupSpacing;
                ItemSpacing = attrs.ItemSpacing;
                FixAreaItemSpace = attrs.FixAreaItemSpace;
                ItemTopPad = attrs.ItemTopPad;
                ListLeftPadding = attrs.ListLeftPadding;
                ListRightPadding = attrs.ListRightPadding;
                GroupDividerURL = attrs.GroupDividerURL;
                HighContrastGroupDividerURL = attrs.HighContrastGroupDividerURL;
                GroupDividerSize = attrs.GroupDividerSize == null ? null : new Size(attrs.GroupDividerSize.Width, attrs.GroupDividerSize.Height, attrs.GroupDividerSize.Depth);
                GroupDividerPosY = attrs.GroupDividerPosY;
                ItemDividerURL = attrs.ItemDividerURL;
                HighContrastItemDividerURL = attrs.HighContrastItemDividerURL;
                ItemDividerSize = attrs.ItemDividerSize == null ? null : new Size(attrs.ItemDividerSize.Width, attrs.ItemDividerSize.Height, attrs.ItemDividerSize.Depth);
                ItemDividerPosY = attrs.ItemDividerPosY;
                LeftArrowURL = attrs.LeftArrowURL;
                RightArrowURL = attrs.RightArrowURL;
                HighContrastLeftArrowURL = attrs.HighContrastLeftArrowURL;
                HighContrastRightArrowURL = attrs.HighContrastRightArrowURL;
                ScrollAniDuration = attrs.ScrollAniDuration;
                ItemPosXAniDuration = attrs.ItemPosXAniDuration;
                BounceBackAniDelay = attrs.BounceBackAniDelay;
                BounceBackAniDuration = attrs.BounceBackAniDuration;
                FloatingAniDuration = attrs.FloatingAniDuration;
                RemindTimerInterval = attrs.RemindTimerInterval;
                RemindBreathOutDuration = attrs.RemindBreathOutDuration;
                RemindBreathInDuration = attrs.RemindBreathInDuration;
                RemindIntervalDuration = attrs.RemindIntervalDuration;
                ScrollBarOpacityAniDuration = attrs.ScrollBarOpacityAniDuration;
                ScrollBarTimerInterval = attrs.ScrollBarTimerInterval;
                JumpFocusAniDuration = attrs.JumpFocusAniDuration;
                CancelMovingAniDuration = attrs.CancelMovingAniDuration;
                FocusOffset = attrs.FocusOffset;
                PreloadFrontItemSize = attrs.PreloadFrontItemSize;
                PreloadBackItemSize = attrs.PreloadBackItemSize;
                BounceBackOffset = attrs.BounceBackOffset;
                MoveOffset = attrs.MoveOffset;
                FloatingOffset = attrs.FloatingOffset;
                StateLastItemDividerEnable = attrs.StateLastItemDividerEnable;
                HasFixArea = attrs.HasFixArea;
                FlagShoveItemEnable = attrs.FlagShoveItemEnable;
                FlagFocusInScrollBarEnable = attrs.FlagFocusInScrollBarEnable;
                BreathAniEnable = attrs.BreathAniEnable;
                BounceAniEnable = attrs.BounceAniEnable;
                AnimationEnable = attrs.AnimationEnable;
                FakeFocusEnable = attrs.FakeFocusEnable;
                ClipOffset = attrs.ClipOffset;
                AppearOffset = attrs.AppearOffset;
                TitleAnimationType = attrs.TitleAnimationType;
                FocusAnimationType = attrs.FocusAnimationType;
            }

            public override Control.Attributes Clone()
            {
                return new Attributes(this);
            }
        }

        #endregion

        #region Constants

        private const float EPSINON = 0.000001f;
        /// <summary>The count given for a group that does not exist.</summary>
        private const int INVALID_COUNT = -1;
        /// <summary>The duration of the items' moves.</summary>
        private static readonly int BASIC_DURATION = Constants.DURATION_20FRAME;
        /// <summary>The appear animation: when the first item starts, the step between items, and the lengths of the moves.</summary>
        private static readonly int APPEAR_LEAD = 0;
        private static readonly int APPEAR_DELAY = Constants.DURATION_20FRAME / 6;
        private static readonly int APPEAR_POSITION_DURATION = Constants.DURATION_APPEAR_SCALE;
        private static readonly int APPEAR_OPACITY_DURATION = Constants.DURATION_APPEAR_OPACITY;
        private static readonly int APPEAR_SCALE_DURATION = Constants.DURATION_APPEAR_SCALE;

        /// <summary>How long the focus rests on an item before the first reminder.</summary>
        private uint RemindLeadTime => remindTimerInterval;

        // The list's animations, by the bits of StopAnimation's mask.
        private const int ANI_SCROLL = 1 << 0;
        private const int ANI_BOUNCE = 1 << 1;
        private const int ANI_REMIND = 1 << 2;
        private const int ANI_FLOATING = 1 << 3;
        private const int ANI_JUMP_FOCUS = 1 << 4;
        private const int ANI_APPEAR = 1 << 5;
        private const int ANI_DELETE = 1 << 6;
        private const int ANI_CANCEL_MOVING = 1 << 7;
        private const int ANI_ITEMS = 1 << 8;

        #endregion

        #region Building

        private void Initialize()
        {
            groupList = new List<Group>();
            loadedItemSet = new HashSet<Item>();
            loadedItemsRange = new Range();
            recycledDividers = new List<View>();
            viewItemMap = new Dictionary<View, Item>();
            animationQueue = new Queue<Animation>();
            itemGroupRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
            SetViewTypeCount(1);

            IsRTL = SystemProperty.Instance.UIDirection == UIDirection.RTL;
            IsHighContrast = SystemProperty.Instance.HighContrast;

            scrollArea = new View
            {
                Name = "ScrollArea",
                PositionUsesPivotPoint = false,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                Size = Size,
                ClippingMode = isClippingEnable ? ClippingModeType.ClipToBoundingBox : ClippingModeType.Disabled,
            };
            Add(scrollArea);

            itemGroup = new View
            {
                Name = "ItemGroup",
                PositionUsesPivotPoint = false,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
            };
            scrollArea.Add(itemGroup);
            scrollRange = new Rect(focusRangeWidth, 0, scrollArea.SizeWidth - focusRangeWidth * 2, scrollArea.SizeHeight);

            leftArrow = CreateArrow("LeftArrow", (IsHighContrast && !string.IsNullOrEmpty(highContrastLeftArrowURL)) ? highContrastLeftArrowURL : leftArrowURL);
            rightArrow = CreateArrow("RightArrow", (IsHighContrast && !string.IsNullOrEmpty(highContrastRightArrowURL)) ? highContrastRightArrowURL : rightArrowURL);

            scrollAni = new AnimationPlayer(scrollAniDuration, AnimatorType.NUIAnimator);
            scrollAni.Finished += OnScrollAniFinished;
            itemAni = new Animation(itemAniDuration);
            itemAni.Finished += OnItemAniFinished;
            bounceAni = new AnimationPlayer(bounceAniDuration, AnimatorType.NUIAnimator);
            bounceAni.Finished += OnBounceAniFinished;
            remindAni = new AnimationPlayer(remindBreathOutDuration + remindBreathInDuration, AnimatorType.NUIAnimator);
            remindAni.Finished += OnRemindAniFinished;
            leadFloatingAni = new AnimationPlayer(floatingAniDuration, AnimatorType.NUIAnimator);
            leadFloatingAni.Finished += OnLeadFloatingAniFinished;
            floatingAni = new AnimationPlayer(floatingAniDuration, AnimatorType.NUIAnimator);
            floatingAni.Finished += OnFloatingAniFinished;
            scrollBarOpacityAni = new AnimationPlayer(scrollBarOpacityAniDuration, AnimatorType.NUIAnimator);
            scrollBarOpacityAni.Finished += OnScrollBarOpacityAniFinished;
            jumpFocusAni = new AnimationPlayer(jumpFocusAniDuration, AnimatorType.NUIAnimator);
            jumpFocusAni.Finished += OnJumpFocusAniFinished;
            cancelMovingAni = new AnimationPlayer(cancelMovingAniDuration, AnimatorType.NUIAnimator);
            cancelMovingAni.Finished += OnCancelMovingAniFinished;
            appearAnimation = new AnimationPlayer(AnimatorType.NUIAnimator);
            appearAnimation.Finished += OnAppearAnimationFinished;
            ambientAppearAnimation = new AnimationPlayer(Constants.DURATION_APPEAR_SCALE, AnimatorType.NUIAnimator);
            ambientAppearAnimation.Finished += OnAppearAnimationFinished;
            pressFeedbackAni = new AnimationPlayer(Constants.DURATION_PRESS + Constants.DURATION_RELEASE, AnimatorType.NUIAnimator);
            indicatorAni = new AnimationPlayer(Constants.DURATION_20FRAME, AnimatorType.NUIAnimator);
            deleteAnimation = new AnimationPlayer(Constants.DURATION_DISAPPEAR, AnimatorType.NUIAnimator);
            deleteAnimation.Finished += OnDeleteAnimationFinished;
            toHomeAnimation = new AnimationPlayer(Constants.DURATION_20FRAME, AnimatorType.NUIAnimator);
            toHomeAnimation.Finished += OnToHomeAnimationFinished;
            parallaxAnimation = new AnimationPlayer(Constants.DURATION_PARALLAX_MOTION, AnimatorType.NUIAnimator);
            parallaxAnimation.Finished += OnParallaxAnimationFinished;

            panGestureDetector = new PanGestureDetector();
            panGestureDetector.Attach(itemGroup);
            panGestureDetector.Detected += OnPanGestureDetected;
            itemTapDetector = new TapGestureDetector();
            itemTapDetector.Detected += OnItemTapGestureDetected;

            InitRemindTimer(remindTimerInterval);

            // The scroll area follows the list's size; it is set before the list lays itself out.
            Relayout += (s, e) =>
            {
                scrollArea.Size = Size;
                FocusRangeWidth = focusRangeWidth;
            };
            Relayout += OnListRelayout;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            UIDirectionChangedEvent += OnUIDirectionChangedEvent;
        }

        private ImageView CreateArrow(string name, string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return null;
            }
            var arrow = new ImageView(url) { Name = name, PositionUsesPivotPoint = true, PivotPoint = Tizen.NUI.PivotPoint.Center };
            arrow.Hide();
            Add(arrow);
            return arrow;
        }

        /// <summary>Loads the items on screen again, at their places for the current focus.</summary>
        private void InitLoad()
        {
            foreach (Item item in loadedItemSet.ToList())
            {
                UnloadItem(item, true, false);
            }
            SetItemGroupSize();
            AdjustItemGroupPosition();
            UpdateLoadedItems(new Position(itemGroupRect.X, itemGroupRect.Y, 0), true);
            AdjustElementsPosition(false);
            curFocusItem = GetItem(curFocusGroupIndex, curFocusItemIndex);
            InitScrollBar();
        }

        /// <summary>Loads the items that came into the screen's range.</summary>
        private void Load()
        {
            UpdateLoadedItems(null, true);
        }

        /// <summary>
        /// Loads the items in range at the item group position (the screen and the preloaded items
        /// around it), and with unload, unloads the others. Items that stay loaded are filled again
        /// from the bridge unless onlyNewItems.
        /// </summary>
        private void UpdateLoadedItems(Position groupPosition, bool unload = true, bool onlyNewItems = true)
        {
            if (itemBridge == null || groupList == null)
            {
                return;
            }
            groupPosition ??= new Position(itemGroupRect.X, itemGroupRect.Y, 0);
            Range range = GetNextLoadedRange(new Rect(-groupPosition.X, -groupPosition.Y, scrollArea.SizeWidth, scrollArea.SizeHeight));
            var inRange = new HashSet<Item>();
            for (int g = range.startGroupIndex; g <= range.endGroupIndex; g++)
            {
                Group group = GetGroup(g);
                if (group == null)
                {
                    continue;
                }
                int start = (g == range.startGroupIndex) ? range.startItemIndex : 0;
                int end = (g == range.endGroupIndex) ? range.endItemIndex : group.LastItemIndex;
                for (int i = start; i <= end; i++)
                {
                    Item item = group.GetItem(i);
                    if (item != null)
                    {
                        inRange.Add(item);
                    }
                }
            }

            if (unload)
            {
                foreach (Item item in loadedItemSet.ToList())
                {
                    if (!inRange.Contains(item) && !IsCurrentFocus(item))
                    {
                        UnloadItem(item, true, false);
                    }
                }
            }

            foreach (Item item in inRange)
            {
                if (item.itemView == null)
                {
                    LoadItem(item);
                }
                else if (!onlyNewItems)
                {
                    itemBridge.UpdateItem(item.groupIndex, item.index, item.itemView);
                }
            }
            loadedItemsRange = range;
            itemCount = groupList.Sum(g => g.ItemCount);
        }

        private bool IsCurrentFocus(Item item) => item.groupIndex == curFocusGroupIndex && item.index == curFocusItemIndex && CurrentState != States.Normal;

        /// <summary>
        /// The items whose place meets the area (in item group coordinates), and unless onlyVisible,
        /// the preloaded ones before and after them. An empty range (end before start) when none.
        /// </summary>
        private Range GetNextLoadedRange(Rect area, bool onlyVisible = false)
        {
            var items = new List<Item>();
            foreach (Group group in groupList)
            {
                items.AddRange(group.ItemList);
            }
            int first = -1;
            int last = -1;
            for (int k = 0; k < items.Count; k++)
            {
                Rect r = items[k].rect;
                // An item of no width (a list whose bridge sizes its items 0) meets the area where it lies in it.
                if ((r.X + r.W > area.X || (r.W == 0 && r.X >= area.X)) && r.X < area.X + area.W)
                {
                    if (first < 0)
                    {
                        first = k;
                    }
                    last = k;
                }
            }
            var range = new Range();
            if (first < 0)
            {
                return range;
            }
            if (!onlyVisible)
            {
                first = Math.Max(0, first - PreloadFrontItemSize);
                last = Math.Min(items.Count - 1, last + PreloadBackItemSize);
            }
            range.startGroupIndex = items[first].groupIndex;
            range.startItemIndex = items[first].index;
            range.endGroupIndex = items[last].groupIndex;
            range.endItemIndex = items[last].index;
            return range;
        }

        /// <summary>Gives the item its view: a reused one of its kind, or a new one from the bridge, filled and placed.</summary>
        private void LoadItem(Item item)
        {
            if (item == null || item.itemView != null || itemBridge == null)
            {
                return;
            }
            View view = GetRecycleView(item.groupIndex, item.index) ?? itemBridge.GetItemView(item.groupIndex, item.index);
            if (view == null)
            {
                return;
            }
            item.itemView = view;
            view.PositionUsesPivotPoint = false;
            view.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
            view.PivotPoint = Tizen.NUI.PivotPoint.Center;
            view.Size = new Size(item.rect.W, item.rect.H, 0);
            view.PositionY = item.rect.Y;
            if (view.GetParent() != itemGroup)
            {
                itemGroup.Add(view);
            }
            itemBridge.UpdateItem(item.groupIndex, item.index, view);

            if (view is Control control)
            {
                control.VoiceIndex.TargetControl = this;
                control.VoiceIndex.IndexOfXAxis = item.groupIndex;
                control.VoiceIndex.IndexOfYAxis = item.index;
            }

            if (item.itemPosXAni == null)
            {
                item.itemPosXAni = new Animation(itemAniDuration > 0 ? itemAniDuration : BASIC_DURATION)
                {
                    DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2),
                };
                item.itemPosXAni.Finished += item.itemPosXHandler;
            }

            viewItemMap[view] = item;
            itemTapDetector.Attach(view);
            loadedItemSet.Add(item);

            Group group = GetGroup(item.groupIndex);
            bool last = group != null && item.index == group.LastItemIndex;
            if (!last || (isLastItemdividerEnable && IsLast(item.groupIndex, item.index)))
            {
                AddItemDivider(item);
            }

            item.ResetItemPosition(GetRestOffset(item), false, IsRTL);
            bool focused = CurrentState != States.Normal && IsCurrentFocus(item);
            item.IsScaled = focused;
            view.Scale = focused ? GetFocusScale(item.groupIndex, item.index) : new Vector3(1.0f, 1.0f, 1.0f);
        }

        /// <summary>
        /// Takes the item's view from it: keeps it for the delete animation, puts it in the pool of
        /// reusable views (recycle), or takes it off the list.
        /// </summary>
        private void UnloadItem(Item item, bool recycle, bool keepForDeleteAni)
        {
            if (item == null)
            {
                return;
            }
            loadedItemSet.Remove(item);
            View view = item.itemView;
            if (view == null)
            {
                return;
            }
            item.StopAllAni();
            itemBridge?.UnloadItem(item.groupIndex, item.index, view);
            itemTapDetector.Detach(view);
            viewItemMap.Remove(view);
            if (keepForDeleteAni)
            {
                deleteAniView = view;
                deleteViewType = itemBridge?.GetItemType(item.groupIndex, item.index) ?? 0;
            }
            else if (recycle)
            {
                AddRecycleView(item.groupIndex, item.index, view);
            }
            else
            {
                view.Unparent();
            }
            if (item.divider != null)
            {
                AddRecycleDivider(item.divider);
                item.divider = null;
                item.dividerContent = null;
            }
            item.itemView = null;
            item.IsScaled = false;
        }

        /// <summary>Unloads every item and takes down the groups (their titles and dividers).</summary>
        private void UnloadAllItem()
        {
            if (groupList == null)
            {
                return;
            }
            foreach (Item item in loadedItemSet.ToList())
            {
                UnloadItem(item, false, false);
            }
            ClearRecycleBin();
            foreach (Group group in groupList)
            {
                group.divider?.Unparent();
                group.title?.Unparent();
                group.Dispose();
            }
            groupList.Clear();
            itemCount = 0;
        }

        private void AddItemDivider(Item item)
        {
            if (item == null || item.divider != null || string.IsNullOrEmpty(itemDividerURL))
            {
                return;
            }
            string url = (IsHighContrast && highContrastItemDividerURL != null) ? highContrastItemDividerURL : itemDividerURL;
            item.divider = CreateDivider(url, itemDividerSize, itemDividerPosY, out item.dividerContent);
            item.divider.PositionX = GetElementPositionX(item.divider, item.rect.X + item.rect.W + GetRestOffset(item));
        }

        private void AddGroupDivider(Group group)
        {
            if (group == null || group.divider != null || string.IsNullOrEmpty(groupDividerURL))
            {
                return;
            }
            string url = (IsHighContrast && highContrastGroupDividerURL != null) ? highContrastGroupDividerURL : groupDividerURL;
            group.divider = CreateDivider(url, groupDividerSize, groupDividerPosY, out group.dividerContent);
            group.divider.PositionX = GetElementPositionX(group.divider, group.EndPos + groupSpace / 2f);
        }

        /// <summary>A divider (a reused one, or a new one) with its image, in the item group.</summary>
        private View CreateDivider(string url, Size size, float posY, out ImageView content)
        {
            View divider = GetRecycleDivider();
            if (divider == null)
            {
                divider = new View { Name = "Divider", PositionUsesPivotPoint = false, ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft };
                divider.Add(new ImageView { Name = "DividerContent", PositionUsesPivotPoint = false, ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft });
                itemGroup.Add(divider);
            }
            content = divider.GetChildAt(0) as ImageView;
            if (size != null)
            {
                divider.Size = new Size(size.Width, size.Height, 0);
                content.Size = new Size(size.Width, size.Height, 0);
            }
            content.ResourceUrl = url;
            divider.PositionY = posY;
            return divider;
        }

        /// <summary>Whether the group has a divider after it.</summary>
        private bool IsGroupDividerRight(int groupIndex)
        {
            return GetGroup(groupIndex)?.divider != null || (!string.IsNullOrEmpty(groupDividerURL) && groupIndex < GetGroupCount() - 1);
        }

        /// <summary>The group grew by the width: the groups after it move along, and the item group grows.</summary>
        private void AdjustGroupLayout(Group group, float addedWidth)
        {
            group.rect.W += addedWidth;
            ShiftRightGroups(group.index, addedWidth);
            SetItemGroupSize();
        }

        /// <summary>The item group spans all groups, with the list's paddings.</summary>
        private void SetItemGroupSize()
        {
            Group last = groupList.LastOrDefault();
            itemGroupRect.W = last == null ? 0 : last.EndPos + listRightPadding;
            itemGroupRect.H = SizeHeight;
            itemGroup.Size = new Size(itemGroupRect.W, itemGroupRect.H, 0);
        }

        private void AdjustItemGroupPosition()
        {
            itemGroup.PositionX = GetViewPositionX(itemGroup, itemGroupRect.X);
            itemGroup.PositionY = itemGroupRect.Y;
        }

        /// <summary>Inserts a new item at the index of the group, moving the items after it.</summary>
        private void CommonInsert(int groupIndex, int itemIndex)
        {
            Group group = GetGroup(groupIndex);
            if (group == null)
            {
                return;
            }
            Size size = itemBridge.GetNormalSize(groupIndex, itemIndex);
            AddItemToLast(size.Width, size.Height, groupIndex, false);
            Item newItem = group.LastItem;
            group.RemoveItem(newItem);
            group.ItemList.Insert(itemIndex, newItem);
            int spacing = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
            float x = itemIndex > 0 ? group.GetItem(itemIndex - 1).rect.X + group.GetItem(itemIndex - 1).rect.W + spacing : group.rect.X;
            for (int i = itemIndex; i < group.ItemCount; i++)
            {
                Item item = group.GetItem(i);
                item.index = i;
                item.rect.X = x;
                x += item.rect.W + spacing;
                if (item.itemView is Control control)
                {
                    control.VoiceIndex.IndexOfYAxis = i;
                }
            }
            if (curFocusGroupIndex == groupIndex && curFocusItemIndex >= itemIndex)
            {
                curFocusItemIndex++;
                tagFocusItemIndex = curFocusItemIndex;
            }
        }

        #endregion

        #region Places

        /// <summary>The group, or null when the index is out of range.</summary>
        private Group GetGroup(int groupIndex)
        {
            return IsGroupIndexValid(groupIndex) ? groupList[groupIndex] : null;
        }

        /// <summary>The item, or null when an index is out of range.</summary>
        private Item GetItem(int groupIndex, int itemIndex)
        {
            return GetGroup(groupIndex)?.GetItem(itemIndex);
        }

        /// <summary>The item before, also across groups; null for the first.</summary>
        private Item GetPrevItem(int groupIndex, int itemIndex)
        {
            if (itemIndex > 0)
            {
                return GetItem(groupIndex, itemIndex - 1);
            }
            for (int g = groupIndex - 1; g >= 0; g--)
            {
                Item last = GetGroup(g)?.LastItem;
                if (last != null)
                {
                    return last;
                }
            }
            return null;
        }

        /// <summary>The item after, also across groups; null for the last.</summary>
        private Item GetNextItem(int groupIndex, int itemIndex)
        {
            Group group = GetGroup(groupIndex);
            if (group != null && itemIndex < group.LastItemIndex)
            {
                return group.GetItem(itemIndex + 1);
            }
            for (int g = groupIndex + 1; g < GetGroupCount(); g++)
            {
                Item first = GetGroup(g).GetItem(0);
                if (first != null)
                {
                    return first;
                }
            }
            return null;
        }

        /// <summary>The item's place in the whole list (0 for the first item of the first group).</summary>
        private int GetIndexOfItem(int groupIndex, int itemIndex)
        {
            int index = 0;
            for (int g = 0; g < groupIndex && g < GetGroupCount(); g++)
            {
                index += GetGroup(g).ItemCount;
            }
            return index + itemIndex;
        }

        /// <summary>The group and item of the nth item of the list (1 for the first); the last item when n is beyond.</summary>
        private void GetNthItemIndex(int n, out int groupIndex, out int itemIndex)
        {
            groupIndex = 0;
            itemIndex = 0;
            int remaining = n - 1;
            for (int g = 0; g < GetGroupCount(); g++)
            {
                Group group = GetGroup(g);
                if (group.ItemCount == 0)
                {
                    continue;
                }
                groupIndex = g;
                if (remaining < group.ItemCount)
                {
                    itemIndex = Math.Max(remaining, 0);
                    return;
                }
                itemIndex = group.LastItemIndex;
                remaining -= group.ItemCount;
            }
        }

        /// <summary>Whether the move from one item to the other goes left (to an earlier item).</summary>
        private bool IsFocusToLeft(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            return toGroupIndex < fromGroupIndex || (toGroupIndex == fromGroupIndex && toItemIndex < fromItemIndex);
        }

        /// <summary>Whether the list has the focus (or the fake focus).</summary>
        private bool HasFocused()
        {
            return HasFocus() || hasFakeFocus;
        }

        /// <summary>How much bigger the item is when focused than normally, or null for no item.</summary>
        private Size GetEnlargeSize(int groupIndex, int itemIndex)
        {
            if (itemBridge == null || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return null;
            }
            Size normal = itemBridge.GetNormalSize(groupIndex, itemIndex);
            Size focused = itemBridge.GetFocusedSize(groupIndex, itemIndex);
            return new Size(focused.Width - normal.Width, focused.Height - normal.Height, 0);
        }

        /// <summary>The scale of the item when focused: its focused size over its normal size.</summary>
        private Vector3 GetFocusScale(int groupIndex, int itemIndex)
        {
            if (itemBridge == null || !IsItemIndexValid(groupIndex, itemIndex))
            {
                return new Vector3(1.0f, 1.0f, 1.0f);
            }
            Size normal = itemBridge.GetNormalSize(groupIndex, itemIndex);
            Size focused = itemBridge.GetFocusedSize(groupIndex, itemIndex);
            float sx = normal.Width > 0 ? focused.Width / normal.Width : 1.0f;
            float sy = normal.Height > 0 ? focused.Height / normal.Height : 1.0f;
            return new Vector3(sx, sy, 1.0f);
        }

        /// <summary>
        /// How far the items after the focused item move aside for it: its enlargement and the focus
        /// offset. None while the list is not focused.
        /// </summary>
        private float GetPositionMoveOffset(int groupIndex, int itemIndex)
        {
            if (CurrentState == States.Normal || (hasFixArea && groupIndex == 0))
            {
                return 0.0f;
            }
            return (GetEnlargeSize(groupIndex, itemIndex)?.Width ?? 0.0f) + (focusOffset - itemSpace);
        }

        /// <summary>The offset of the item from its place for the current focus: half the move for the focused item, all of it after it.</summary>
        private float GetRestOffset(Item item)
        {
            if (CurrentState == States.Normal)
            {
                return 0.0f;
            }
            float offset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);
            if (item.groupIndex == curFocusGroupIndex && item.index == curFocusItemIndex)
            {
                return offset / 2.0f;
            }
            return IsFocusToLeft(curFocusGroupIndex, curFocusItemIndex, item.groupIndex, item.index) ? 0.0f : offset;
        }

        /// <summary>The X of an element in the item group: mirrored in the group in right-to-left layouts.</summary>
        private float GetElementPositionX(View view, float x)
        {
            return MirrorX(view, x, IsRTL);
        }

        /// <summary>The X in right-to-left layouts: mirrored in the view's parent (the item group).</summary>
        internal static float MirrorX(View view, float x, bool isRTL)
        {
            return isRTL ? (view?.Parent?.SizeWidth ?? 0) - x - (view?.SizeWidth ?? 0) : x;
        }

        /// <summary>The X of a view in its parent: mirrored in the parent in right-to-left layouts.</summary>
        private float GetViewPositionX(View view, float x)
        {
            if (!IsRTL || view == null)
            {
                return x;
            }
            float parentWidth = view.Parent?.SizeWidth ?? 0;
            return parentWidth - view.SizeWidth - x;
        }

        /// <summary>Places every loaded element for the current focus (items after it moved aside).</summary>
        private void AdjustElementsPosition(bool bAni)
        {
            SetItemGroupSize();
            AdjustItemGroupPosition();
            if (CurrentState != States.Normal && IsItemIndexValid(curFocusGroupIndex, curFocusItemIndex))
            {
                MoveLeftItems(curFocusGroupIndex, curFocusItemIndex, 0, bAni);
                MoveRightItems(curFocusGroupIndex, curFocusItemIndex, GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex), bAni);
            }
            else
            {
                foreach (Group group in groupList)
                {
                    foreach (Item item in group.ItemList)
                    {
                        item.ResetItemPosition(0, bAni && isAnimationEnable, IsRTL);
                    }
                    PlaceGroupDecorations(group, 0, bAni);
                }
            }
        }

        /// <summary>
        /// Moves the focused item by half the offset and the items after it (with their dividers,
        /// the group titles and dividers) by the offset.
        /// </summary>
        private void MoveRightItems(int groupIndex, int itemIndex, float offset, bool bAni = true)
        {
            bool animate = bAni && isAnimationEnable;
            for (int g = Math.Max(groupIndex, 0); g < GetGroupCount(); g++)
            {
                Group group = GetGroup(g);
                int start = (g == groupIndex) ? itemIndex : 0;
                for (int i = Math.Max(start, 0); i < group.ItemCount; i++)
                {
                    Item item = group.GetItem(i);
                    bool focused = (g == groupIndex && i == itemIndex);
                    item.ResetItemPosition(focused ? offset / 2.0f : offset, animate, IsRTL);
                    if (focused && item.divider != null)
                    {
                        item.divider.PositionX = GetElementPositionX(item.divider, item.rect.X + item.rect.W + offset);
                    }
                }
                PlaceGroupDecorations(group, g == groupIndex ? 0 : offset, animate, offset);
            }
        }

        /// <summary>Moves the items before the focused item by the offset.</summary>
        private void MoveLeftItems(int groupIndex, int itemIndex, float offset, bool bAni = true)
        {
            bool animate = bAni && isAnimationEnable;
            for (int g = 0; g <= groupIndex && g < GetGroupCount(); g++)
            {
                Group group = GetGroup(g);
                int end = (g == groupIndex) ? itemIndex : group.ItemCount;
                for (int i = 0; i < end; i++)
                {
                    group.GetItem(i).ResetItemPosition(offset, animate, IsRTL);
                }
                if (g < groupIndex)
                {
                    PlaceGroupDecorations(group, offset, animate);
                }
            }
        }

        /// <summary>Places the group's title (moved by titleOffset) and divider (moved by dividerOffset).</summary>
        private void PlaceGroupDecorations(Group group, float titleOffset, bool bAni, float? dividerOffset = null)
        {
            group.ResetTitlePosition(titleOffset, bAni, IsRTL);
            if (group.divider != null)
            {
                group.divider.PositionX = GetElementPositionX(group.divider, group.EndPos + groupSpace / 2f + (dividerOffset ?? titleOffset));
            }
        }

        /// <summary>Lays the list out again for a layout direction.</summary>
        private void LayoutContents(bool isRTL)
        {
            IsRTL = isRTL;
            AdjustElementsPosition(false);
        }

        #endregion

        #region Focus

        /// <summary>
        /// The focus moves from one item to another: the old one shrinks and the items go back, the new
        /// one grows and the items after it move aside, and the list tells of the change. While moving,
        /// the moved item takes the new place.
        /// </summary>
        private void HandleFocusChange(int fromGroupIndex, int fromItemIndex, int toGroupIndex, int toItemIndex)
        {
            if (CurrentState == States.Moving && fromGroupIndex == toGroupIndex && fromItemIndex != toItemIndex)
            {
                MoveHeldItem(fromGroupIndex, fromItemIndex, toItemIndex);
                return;
            }

            Item from = GetItem(fromGroupIndex, fromItemIndex);
            if (from != null && from.itemPosXAni != null)
            {
                from.itemPosXAni.Duration = focusOutDuration;
                from.itemPosXAni.DefaultAlphaFunction = focusOutAlphaFunction;
            }
            if (fromGroupIndex != toGroupIndex || fromItemIndex != toItemIndex)
            {
                ScaleItem(fromGroupIndex, fromItemIndex, false, isAnimationEnable);
            }

            SetCurFocusIndex(toGroupIndex, toItemIndex);
            Item to = GetItem(toGroupIndex, toItemIndex);
            if (to != null && to.itemPosXAni != null)
            {
                to.itemPosXAni.Duration = focusInDuration;
                to.itemPosXAni.DefaultAlphaFunction = focusInAlphaFunction;
            }

            MoveLeftItems(toGroupIndex, toItemIndex, 0, isAnimationEnable);
            MoveRightItems(toGroupIndex, toItemIndex, GetPositionMoveOffset(toGroupIndex, toItemIndex), isAnimationEnable);
            ScaleItem(toGroupIndex, toItemIndex, true, isAnimationEnable);

            SendListEvent(ListEventType.ListItemFocusChanged, toGroupIndex, toItemIndex, fromGroupIndex, fromItemIndex);
            SetScrollBar();
            UpdateMovingIndicator();
            ResetRemindTimer();
        }

        /// <summary>Moves the held item (moving mode) to another index of its group, the item there taking its old place.</summary>
        private void MoveHeldItem(int groupIndex, int fromItemIndex, int toItemIndex)
        {
            Group group = GetGroup(groupIndex);
            Item from = group.GetItem(fromItemIndex);
            Item to = group.GetItem(toItemIndex);
            if (from == null || to == null)
            {
                return;
            }
            int spacing = (hasFixArea && groupIndex == 0) ? fixAreaItemSpace : itemSpace;
            Item left = fromItemIndex < toItemIndex ? from : to;
            Item right = fromItemIndex < toItemIndex ? to : from;
            float start = left.rect.X;

            (from.itemView, to.itemView) = (to.itemView, from.itemView);
            (from.rect.W, to.rect.W) = (to.rect.W, from.rect.W);
            (from.IsScaled, to.IsScaled) = (to.IsScaled, from.IsScaled);
            left.rect.X = start;
            right.rect.X = start + left.rect.W + spacing;
            foreach (Item item in new[] { from, to })
            {
                if (item.itemView != null)
                {
                    viewItemMap[item.itemView] = item;
                    loadedItemSet.Add(item);
                    if (item.itemView is Control control)
                    {
                        control.VoiceIndex.IndexOfYAxis = item.index;
                    }
                }
                else
                {
                    loadedItemSet.Remove(item);
                }
            }
            itemBridge.SwapGroupData(groupIndex, fromItemIndex, toItemIndex);
            SetCurFocusIndex(groupIndex, toItemIndex);
            AdjustElementsPosition(isAnimationEnable);
            UpdateMovingIndicator();
        }

        /// <summary>
        /// Grows the item to its focused size (scaleUp) or back to its normal size, and tells the
        /// bridge that the item got or lost the focus.
        /// </summary>
        private void ScaleItem(int groupIndex, int itemIndex, bool scaleUp, bool bAni, bool bJump = false)
        {
            Item item = GetItem(groupIndex, itemIndex);
            if (item == null)
            {
                return;
            }
            item.IsScaled = scaleUp;
            View view = item.itemView;
            itemBridge?.FocusChange(groupIndex, itemIndex, view, scaleUp, CurrentState == States.Select);
            if (view == null)
            {
                return;
            }
            Vector3 scale = scaleUp ? GetFocusScale(groupIndex, itemIndex) : new Vector3(1.0f, 1.0f, 1.0f);
            EventHandler handler = scaleUp ? item.scaleUpHandler : item.scaleDnHandler;
            item.scaleAni?.Stop();
            if (bAni && isAnimationEnable)
            {
                var ani = new Animation(scaleUp ? focusInDuration : focusOutDuration)
                {
                    DefaultAlphaFunction = scaleUp ? focusInAlphaFunction : focusOutAlphaFunction,
                };
                ani.AnimateTo(view, "Scale", scale);
                ani.Finished += handler;
                ani.Finished += OnItemScaleFinished;
                item.scaleAni = ani;
                animationQueue.Enqueue(ani);
                ani.Play();
            }
            else
            {
                view.Scale = scale;
                handler?.Invoke(view, EventArgs.Empty);
            }
        }

        private void OnItemScaleFinished(object sender, EventArgs e)
        {
            // Finished animations leave the queue in the order they were played.
            while (animationQueue.Count > 0 && animationQueue.Peek().State == Animation.States.Stopped)
            {
                animationQueue.Dequeue().Dispose();
            }
        }

        /// <summary>Callback of the FocusLost event: the focused item shrinks and the list goes back to Normal.</summary>
        protected virtual void OnFocusLost(object sourceObj, EventArgs args)
        {
            if (CurrentState == States.Normal)
            {
                return;
            }
            if (CurrentState == States.Moving)
            {
                CancelMoveMode();
            }
            StopRemindAni();
            StopRemindTimer();
            ScaleItem(curFocusGroupIndex, curFocusItemIndex, false, isAnimationEnable);
            CurrentState = States.Normal;
            AdjustElementsPosition(isAnimationEnable);
            oldFocusGroupIndex = curFocusGroupIndex;
            oldFocusItemIndex = curFocusItemIndex;
            if (isFlagFocusInScrollBarEnable)
            {
                HideScrollBar(true);
            }
            UpdateMovingIndicator();
        }

        /// <summary>Tells the listeners of the list's event.</summary>
        private void SendListEvent(ListEventType type, int param0, int param1, int param2 = 0, int param3 = 0)
        {
            LinearEventHandlers?.Invoke(this, new ListEventArgs { EventType = type, param = new[] { param0, param1, param2, param3 } });
        }

        /// <summary>The list scrolls to the position: the item group's place follows, and the listeners are told.</summary>
        private void NotifyScrollState(float destX)
        {
            itemGroupRect.X = destX;
            SendListEvent(ListEventType.Scrolled, curFocusGroupIndex, curFocusItemIndex, (int)destX);
        }

        private void OnScrollAniFinished(object sender, EventArgs e)
        {
            UpdateLoadedItems(null, true);
            SetScrollBar();
            SendListEvent(ListEventType.ScrollFinished, curFocusGroupIndex, curFocusItemIndex, (int)itemGroupRect.X);
        }

        private void OnJumpFocusAniFinished(object sender, EventArgs e)
        {
            Item target = jumpToItem;
            if (target == null)
            {
                return;
            }
            MoveRightItems(target.groupIndex, target.index, GetPositionMoveOffset(target.groupIndex, target.index), false);
            ScaleItem(target.groupIndex, target.index, true, isAnimationEnable);
        }

        private void OnItemAniFinished(object sender, EventArgs e)
        {
            SendListEvent(ListEventType.ItemFocusInEnd, curFocusGroupIndex, curFocusItemIndex);
        }

        private void OnBounceAniFinished(object sender, EventArgs e)
        {
            // The bounced elements go back to their places.
            AdjustElementsPosition(isAnimationEnable);
        }

        /// <summary>Stops the animations of the mask (ANI_* bits) with the end action.</summary>
        private void StopAnimation(int mask, Animation.EndActions action)
        {
            var players = new (int bit, AnimationPlayer player)[]
            {
                (ANI_SCROLL, scrollAni), (ANI_BOUNCE, bounceAni), (ANI_REMIND, remindAni), (ANI_FLOATING, floatingAni),
                (ANI_FLOATING, leadFloatingAni), (ANI_JUMP_FOCUS, jumpFocusAni), (ANI_APPEAR, appearAnimation),
                (ANI_APPEAR, ambientAppearAnimation), (ANI_DELETE, deleteAnimation), (ANI_CANCEL_MOVING, cancelMovingAni),
            };
            foreach (var (bit, player) in players)
            {
                if ((mask & bit) != 0 && player != null && player.State == AnimationPlayer.States.Playing)
                {
                    player.Stop(action);
                }
            }
            if ((mask & ANI_ITEMS) != 0)
            {
                foreach (Animation ani in animationQueue)
                {
                    if (ani.State == Animation.States.Playing)
                    {
                        ani.Stop(action);
                    }
                }
            }
        }

        #endregion

        #region Selection, moving, reminder

        private void PlayPressFeedbackAni()
        {
            Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (!StatePressFeedbackEnable || !isAnimationEnable || item?.itemView == null)
            {
                return;
            }
            Vector3 focusScale = item.IsScaled ? GetFocusScale(item.groupIndex, item.index) : new Vector3(1.0f, 1.0f, 1.0f);
            pressFeedbackAni.Stop(AnimationPlayer.EndActions.StopFinal);
            pressFeedbackAni.Clear();
            pressFeedbackAni.AnimateTo(item.itemView, "Scale", new Vector3(focusScale.X * 0.93f, focusScale.Y * 0.93f, 1.0f), 0, Constants.DURATION_PRESS, AnimationCurve.Basic);
            pressFeedbackAni.AnimateTo(item.itemView, "Scale", focusScale, Constants.DURATION_PRESS, Constants.DURATION_PRESS + Constants.DURATION_RELEASE, AnimationCurve.Basic);
            pressFeedbackAni.Play();
        }

        /// <summary>The focused item was selected (by touch): it plays the press feedback and the list tells of the selection.</summary>
        private void PlaySelectAni(bool bSendEvent)
        {
            PlayPressFeedbackAni();
            if (bSendEvent)
            {
                SendListEvent(ListEventType.ItemSelected, curFocusGroupIndex, curFocusItemIndex);
            }
        }

        /// <summary>Moving mode (StateMoveEnable) starts or ends for the focused item.</summary>
        private void OnMoveStateChange()
        {
            if (isMoveEnabled && (CurrentState == States.Focused || HasFocused()))
            {
                originalGroupIndex = curFocusGroupIndex;
                originalItemIndex = curFocusItemIndex;
                originalItemGroupPosX = itemGroupRect.X;
                CurrentState = States.Moving;
                UpdateMovingIndicator();
            }
            else if (!isMoveEnabled && CurrentState == States.Moving)
            {
                CurrentState = States.Focused;
                RemoveMovingIndicator();
                StopFloatingAni();
                SendListEvent(ListEventType.ItemMoved, curFocusGroupIndex, curFocusItemIndex, originalGroupIndex, originalItemIndex);
            }
        }

        private void RemoveMovingIndicator()
        {
            leftArrow?.Hide();
            rightArrow?.Hide();
        }

        private void StopFloatingAni()
        {
            leadFloatingAni?.Stop(AnimationPlayer.EndActions.StopFinal);
            floatingAni?.Stop(AnimationPlayer.EndActions.StopFinal);
        }

        private void OnLeadFloatingAniFinished(object sender, EventArgs e)
        {
        }

        private void OnFloatingAniFinished(object sender, EventArgs e)
        {
        }

        private void OnCancelMovingAniFinished(object sender, EventArgs e)
        {
            itemGroupRect.X = originalItemGroupPosX;
            UpdateLoadedItems(null, true);
        }

        /// <summary>The item added at the index becomes the focus and is held for moving (add to home).</summary>
        private void EnableToHomeMoving(int groupIndex, int itemIndex)
        {
            Load();
            AdjustElementsPosition(false);
            SetCurFocusIndex(groupIndex, itemIndex);
            tagFocusGroupIndex = groupIndex;
            tagFocusItemIndex = itemIndex;
            CurrentState = States.Focused;
            ScaleItem(groupIndex, itemIndex, true, isAnimationEnable);
            StateMoveEnable = true;
            if (!isMoveEnabled)
            {
                OnMoveStateChange();
            }
            toHomeAnimation.Clear();
            Item item = GetItem(groupIndex, itemIndex);
            if (item?.itemView != null)
            {
                item.itemView.Opacity = 0.0f;
                toHomeAnimation.AnimateTo(item.itemView, "Opacity", 1.0f);
                toHomeAnimation.Play();
            }
        }

        /// <summary>Inserts the item at the index and holds it for moving (insert to home).</summary>
        private void InsertToHome(int groupIndex, int itemIndex)
        {
            if (CurrentState == States.Moving || !IsGroupIndexValid(groupIndex))
            {
                return;
            }
            CommonInsert(groupIndex, itemIndex);
            SetItemGroupSize();
            EnableToHomeMoving(groupIndex, itemIndex);
        }

        private void OnToHomeAnimationFinished(object sender, EventArgs e)
        {
            UpdateMovingIndicator();
        }

        /// <summary>The view kept from a deleted item fades and shrinks away.</summary>
        private void PlayDeleteAnimation()
        {
            deleteAnimation.Clear();
            if (deleteAniView == null)
            {
                return;
            }
            deleteAnimation.AnimateTo(deleteAniView, "Opacity", 0.0f);
            deleteAnimation.AnimateTo(deleteAniView, "Scale", new Vector3(Constants.SCALE_SHRINK, Constants.SCALE_SHRINK, 1.0f));
            deleteAnimation.Play();
            AdjustElementsPosition(isAnimationEnable);
        }

        private void StopDeleteAni()
        {
            if (deleteAnimation != null && deleteAnimation.State == AnimationPlayer.States.Playing)
            {
                deleteAnimation.Stop(AnimationPlayer.EndActions.StopFinal);
                OnDeleteAnimationFinished(deleteAnimation, EventArgs.Empty);
            }
        }

        private void OnDeleteAnimationFinished(object sender, EventArgs e)
        {
            if (deleteAniView != null)
            {
                View view = deleteAniView;
                deleteAniView = null;
                view.Opacity = 1.0f;
                view.Scale = new Vector3(1.0f, 1.0f, 1.0f);
                if (deleteViewType < viewTypeCount)
                {
                    view.Hide();
                    recycledViews[deleteViewType].Add(view);
                }
                else
                {
                    view.Unparent();
                }
            }
            Load();
            if (IsItemIndexValid(deleteNextGroupIndex, deleteNextItemIndex) && HasFocused())
            {
                ScaleItem(deleteNextGroupIndex, deleteNextItemIndex, true, isAnimationEnable);
            }
        }

        /// <summary>The items fade and slide in (Appear) or out (Disappear) by the offset.</summary>
        private void PlayParallaxMotion(ParallaxMotionType type, float offset)
        {
            StopAnimation(ANI_APPEAR, Animation.EndActions.StopFinal);
            parallaxAnimation.Stop(AnimationPlayer.EndActions.StopFinal);
            parallaxAnimation.Clear();
            parallaxType = type;
            foreach (Item item in loadedItemSet)
            {
                if (item.itemView == null)
                {
                    continue;
                }
                float rest = GetElementPositionX(item.itemView, item.rect.X + GetRestOffset(item));
                if (type == ParallaxMotionType.Appear)
                {
                    item.itemView.Opacity = 0.0f;
                    item.itemView.PositionX = rest + offset;
                    parallaxAnimation.AnimateTo(item.itemView, "PositionX", rest);
                    parallaxAnimation.AnimateTo(item.itemView, "Opacity", 1.0f);
                }
                else
                {
                    parallaxAnimation.AnimateTo(item.itemView, "PositionX", rest + offset);
                    parallaxAnimation.AnimateTo(item.itemView, "Opacity", 0.0f);
                }
            }
            parallaxAnimation.Play();
        }

        private ParallaxMotionType? parallaxType;

        private bool IsParallaxMotionPlaying(ParallaxMotionType type)
        {
            return parallaxAnimation != null && parallaxAnimation.State == AnimationPlayer.States.Playing && parallaxType == type;
        }

        private void OnParallaxAnimationFinished(object sender, EventArgs e)
        {
            parallaxType = null;
        }

        private void OnAppearAnimationFinished(object sender, EventArgs e)
        {
            isAppearAnimationPlayed = false;
        }

        /// <summary>The reminder waits for the focus to rest on an item (RemindLeadTime) again.</summary>
        private void ResetRemindTimer()
        {
            StopRemindTimer();
            if (remindTimer != null && HasFocused() && CurrentState == States.Focused)
            {
                remindTimer.Start();
            }
        }

        private void StopRemindTimer()
        {
            remindTimer?.Stop();
            loopRemindTimer?.Stop();
        }

        private void StopRemindAni()
        {
            if (remindAni != null && remindAni.State == AnimationPlayer.States.Playing)
            {
                remindAni.Stop(AnimationPlayer.EndActions.StopFinal);
            }
        }

        /// <summary>The focus rested long enough: the focused item breathes once, and then at every loop interval.</summary>
        private bool OnReminderTimer(object source, Timer.TickEventArgs e)
        {
            PlayRemindAni();
            loopRemindTimer?.Start();
            return false;
        }

        private bool OnLoopReminderTimer(object source, Timer.TickEventArgs e)
        {
            PlayRemindAni();
            return true;
        }

        /// <summary>The focused item breathes: it grows a little past its focused size and back.</summary>
        private void PlayRemindAni()
        {
            Item item = GetItem(curFocusGroupIndex, curFocusItemIndex);
            if (item?.itemView == null || CurrentState != States.Focused)
            {
                return;
            }
            Vector3 scale = GetFocusScale(item.groupIndex, item.index);
            remindViewPosY = item.itemView.PositionY;
            remindAni.Clear();
            remindAni.AnimateTo(item.itemView, "Scale", new Vector3(scale.X * 1.03f, scale.Y * 1.03f, 1.0f), 0, remindBreathOutDuration, AnimationCurve.BreathOut);
            remindAni.AnimateTo(item.itemView, "Scale", scale, remindBreathOutDuration, remindBreathOutDuration + remindBreathInDuration, AnimationCurve.BreathIn);
            remindAni.Play();
        }

        private void OnRemindAniFinished(object sender, EventArgs e)
        {
        }

        private void OnScrollBarOpacityAniFinished(object sender, EventArgs e)
        {
        }

        #endregion

        #region Touch

        /// <summary>A tap on an item's view focuses that item and selects it.</summary>
        private void OnItemTapGestureDetected(object source, TapGestureDetector.DetectedEventArgs e)
        {
            if (e.View != null && viewItemMap.TryGetValue(e.View, out Item item))
            {
                SetFocusTo(item.groupIndex, item.index, true);
                Select();
            }
        }

        /// <summary>A horizontal drag scrolls the list by its displacement, within its ends.</summary>
        private void OnPanGestureDetected(object source, PanGestureDetector.DetectedEventArgs e)
        {
            if (e.PanGesture.State != Gesture.StateType.Continuing && e.PanGesture.State != Gesture.StateType.Finished)
            {
                return;
            }
            float min = Math.Min(0.0f, scrollArea.SizeWidth - itemGroupRect.W);
            float x = Math.Clamp(itemGroupRect.X + (IsRTL ? -e.PanGesture.Displacement.X : e.PanGesture.Displacement.X), min, 0.0f);
            NotifyScrollState(x);
            AdjustItemGroupPosition();
            UpdateLoadedItems(null, e.PanGesture.State == Gesture.StateType.Finished);
        }

        #endregion
    }
}
