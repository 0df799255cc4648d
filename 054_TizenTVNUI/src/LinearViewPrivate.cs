#define TV_NUI_INFO

using System;
using System.ComponentModel;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.Constants;
using Tizen.NUI.Binding;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// This is LinearView class, support group and it can be scrollable.
    /// We can use it for some groups of item, for each group can contain some items.
    /// And for group, they can have their title, for item, they can can own divider.
    /// </summary>
    public partial class LinearView : Control
    {
        #region Protected variables
        // data structures
        protected List<Group> groupList = null;
        protected LinearBridge itemBridge = null;

        // views
        protected View scrollArea;                  // the clipping view, all child of it in normal state is visible.

        // For reusing, the FocusGroup contains all added title views and item views.
        // And for mixing state, the number of FocusedGroup's direct child is 1, containing all expand group.
        // For scaling state, the number of FocusedGroup's direct child is 1, containing all scaled item.
        // For fading state, the number of FocusedGroup's direct child is 1 or 2, containing the enlarged items.
        protected View itemGroup;                   // the item group contains the more info subgroup
        protected Rect itemGroupRect;               // the item group area

        // size-position-attributes
        protected int groupSpace = 0;                 // the space between groups
        protected int itemSpace = 0;                  // the space between items
        protected int fixAreaItemSpace = 0;           // the space between items of the first group.
        protected int itemTopPad = 0;                 // the space between the scroll view top and item
        // pad attributes
        protected int listLeftPadding = 0;
        protected int listRightPadding = 0;

        // divider attributes
        protected string groupDividerURL = null;
        protected string highContrastGroupDividerURL = null;
        protected Size groupDividerSize;
        protected float groupDividerPosY = 0;
        protected string itemDividerURL = null;
        protected string highContrastItemDividerURL = null;
        protected Size itemDividerSize;
        protected float itemDividerPosY = 0;
        private bool isLastItemdividerEnable = true;

        /// <summary>
        /// Gets or sets the number of items preloaded in front of the visible area.
        /// </summary>
        public int PreloadFrontItemSize { get; set; }
        /// <summary>
        /// Gets or sets the number of items preloaded behind the visible area.
        /// </summary>
        public int PreloadBackItemSize { get; set; }
        /// <summary>
        /// Gets or sets a value that can enable/disable circular list on the left side.
        /// </summary>
        public bool StateLeftCircularEnable { get; set; }
        /// <summary>
        /// Gets or sets a value that can enable/disable circular list on the right side.
        /// </summary>
        public bool StateRightCircularEnable { get; set; }
        /// <summary>
        /// Gets or sets a value that can enable/disable bounce back when lose focus, default is true.
        /// </summary>
        public bool StateBounceBackEnable { get; set; }
        /// <summary>
        /// Gets or sets a value that can enable/disable last item divider.
        /// </summary>
        public bool StateLastItemDividerEnable
        {
            get
            {
                return isLastItemdividerEnable;
            }
            set
            {
                isLastItemdividerEnable = value;
                // Setting the value always re-applies the divider, even when it is unchanged.
                ToggleLastItemDivider(isLastItemdividerEnable);
            }
        }

        /// <summary>
        /// Gets or sets the time of scroll animation
        /// </summary>
        protected int scrollAniDuration = 0;
        /// <summary>
        /// Gets or sets the time of item animation, such as scale and fading animation
        /// </summary>
        protected int itemAniDuration = 0;
        /// <summary>
        /// Gets or sets the delay of recover title animation
        /// </summary>
        protected int bounceAniDelay = 0;
        /// <summary>
        /// Gets or sets the duration of recover title animation
        /// </summary>
        protected int bounceAniDuration = 0;
        /// <summary>
        /// Gets or sets the duration of floating animation
        /// </summary>
        protected int floatingAniDuration = 0;
        /// <summary>
        /// Gets or sets the interval of reminding animation
        /// </summary>
        protected uint remindTimerInterval = 0;
        /// <summary>
        /// Gets or sets the duration of each breath-out reminding animation
        /// </summary>
        protected int remindBreathOutDuration = 0;
        /// <summary>
        /// Gets or sets the duration of each breath-in reminding animation
        /// </summary>
        protected int remindBreathInDuration = 0;
        /// <summary>
        /// Gets or sets the duration of time interval between two reminding gradient animations
        /// </summary>
        protected int remindIntervalDuration = 0;

        // arrow attributes
        protected string leftArrowURL = null;
        protected string rightArrowURL = null;
        protected string highContrastLeftArrowURL = null;
        protected string highContrastRightArrowURL = null;
        protected ImageView leftArrow;
        protected ImageView rightArrow;
        protected View movingIndicator;

        // focus attributes
        protected int curFocusGroupIndex;
        protected int curFocusItemIndex;
        protected int tagFocusGroupIndex;
        protected int tagFocusItemIndex;
        protected Item curFocusItem;
        protected float focusRangeWidth;
        protected Rect scrollRange;
        protected float focusOffset;
        protected int clipOffset;

        // loading and recycling attributes
        protected HashSet<Item> loadedItemSet;
        protected Range loadedItemsRange;
        protected List<View>[] recycledViews;
        protected int viewTypeCount;
        protected List<View> recycledDividers;
        protected float originalItemGroupPosX;
        protected int originalGroupIndex;
        protected int originalItemIndex;

        private int oldFocusGroupIndex;
        private int oldFocusItemIndex;
        private bool isMoveEnabled;
        private bool isDisposed;
        private int pressCount;
        private bool isFlagShoveItemEnable;
        private bool isFlagFocusInScrollBarEnable;
        private bool isBreathAniEnable;
        private bool isBounceAniEnable;
        private bool isAnimationEnable;
        private bool isBouncePlaying;
        private bool hasFakeFocus;
        private bool isFakeFocusEnable;
        private bool isAppearAnimationPlayed;
        private TitleAnimationType titleAnimationType;
        private float appearOffset;
        private View leftIndicator;
        private View rightIndicator;

        // animations
        private AnimationPlayer scrollAni;
        private Animation itemAni;
        private AnimationPlayer bounceAni;
        private AnimationPlayer remindAni;
        private AnimationPlayer leadFloatingAni;
        private AnimationPlayer floatingAni;
        private AnimationPlayer scrollBarOpacityAni;
        private AnimationPlayer jumpFocusAni;
        private AnimationPlayer cancelMovingAni;
        private AnimationPlayer appearAnimation;
        private AnimationPlayer ambientAppearAnimation;
        private AnimationPlayer pressFeedbackAni;
        private AnimationPlayer indicatorAni;
        private AnimationPlayer deleteAnimation;
        private AnimationPlayer toHomeAnimation;
        private AnimationPlayer addItemAnimation;
        private AnimationPlayer parallaxAnimation;
        private ParallaxMotionType animationType;
        private int focusInDuration;
        private int focusOutDuration;
        private AlphaFunction focusInAlphaFunction;
        private AlphaFunction focusOutAlphaFunction;
        private Queue<Animation> animationQueue;

        // scroll bar attributes
        private uint scrollBarTimerInterval;
        private int scrollBarOpacityAniDuration;
        private ScrollBar scrollBar;
        private Timer scrollBarTimer;
        private int jumpFocusAniDuration;
        private int cancelMovingAniDuration;

        // delete attributes
        private int deleteNextGroupIndex;
        private int deleteNextItemIndex;
        private View deleteAniView;
        private int deleteViewType;

        private EventHandler<ListEventArgs> LinearEventHandlers;
        private Timer remindTimer;
        private Timer loopRemindTimer;
        private States currentState;
        private Item jumpToItem;
        private int itemCount;
        private float remindViewPosY;
        private PanGestureDetector panGestureDetector;
        private TapGestureDetector itemTapDetector;
        private Dictionary<View, Item> viewItemMap;

        /// <summary>
        /// Gets the current state of LinearView.
        /// </summary>
        public States CurrentState
        {
            get
            {
                return currentState;
            }
            internal set
            {
                // ListStateChanged is sent only on a real change, carrying the current focus
                // indices, so setting the same state twice raises no event.
                if (currentState != value)
                {
                    currentState = value;
                    SendListEvent(ListEventType.ListStateChanged, curFocusGroupIndex, curFocusItemIndex, 0, 0);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that can enable/disable select.
        /// </summary>
        public bool StateSelectEnable { get; set; }

        /// <summary>
        /// Gets or sets a value that can enable/disable page animation.
        /// Disabling page animation means that it's single step movement.
        /// </summary>
        public bool StateMoveEnable
        {
            get
            {
                return isMoveEnabled;
            }
            set
            {
                TNLog.I($"[Name : {Name}] CurrentState = {CurrentState}, value = {value}");
                if (isMoveEnabled != value)
                {
                    isMoveEnabled = value;
                    // While a jump focus is pending, the flag is stored but OnMoveStateChange is
                    // not called, so nothing reacts to this change even after the jump ends.
                    if (jumpToItem == null)
                    {
                        OnMoveStateChange();
                    }
                }
            }
        }
        /// <summary>
        /// Gets or sets the bounce back offsets between items, default is 0.3.
        /// For example, the direction is from left to right:
        /// 0----------1----------||--2---------3
        /// 0 and 1 are the item indexes.
        /// The bounce back starts from "||" to "2", that is a: (2 - ||);
        /// If the bounce back offset is 0.0f, then the "||" and "2" are at same position.
        /// if it is 0.5f, then the "||" starts from the middle of 0 and 1;
        /// If it is 1.0f, then the "||" acts as same as select item.
        /// </summary>
        public float BounceBackOffset { get; set; } = 0.3f;
        /// <summary>
        /// Gets or sets the move offset between focused and unfocused status, default is 0.0f.
        /// For example, the direction is from left to right:
        /// 0----------1----------||--2---------3
        /// 0 and 1 are the item indexes.
        /// The bounce back starts from b to "2"; b = moveOffsetOfPanGesture * (itemGroupRect.width - scrollRange.width)
        /// that is a: 2 - ||, b: (2 - ||) + moveOffsetOfPanGesture;
        /// If the bounce back offset is 0.0f, then the "||" and "2" are at same position.
        /// if it is 0.5f, then the "||" starts from the middle of 0 and 1;
        /// If it is 1.0f, then the "||" acts as same as select item.
        /// </summary>
        public float MoveOffset { get; set; } = 0.5f;
        /// <summary>
        /// Gets or sets the move offset between focused and unfocused status, default is 0.0f.
        /// For example, the direction is from left to right:
        ///(GroupIndex,Item index)
        /// 0----------1------------(i-1)----------(i)----------(i+1)---------(i+2)
        /// 0, 1,i-1,i,i+1 are item indexes.
        /// for example, the current index is i.
        /// if it is 0.0f, then floating is closed and last item 0 is invisible between 0 and i
        /// if it is 1.0f, floating is closed and last item 0 is visible between 0 and i.
        /// if it is 0.5f, then floating is opend, and there is 0.5f interval between the start
        /// point of item i and last element(last item 0). 
        /// </summary>
        public float FloatingOffset { get; set; } = 0.0f;

        private bool hasFixArea = false;

        /// <summary>
        /// Gets or sets a value that can enable/disable focus range, default is 0.
        /// </summary>
        public float FocusRangeWidth
        {
            get
            {
                return focusRangeWidth;
            }

            set
            {
                // only support fixed area now.
                focusRangeWidth = value;
                // The scroll range is the scroll area inset by the focus range on both sides. For
                // example, a 1920-wide area with a focus range of 100 gives a range starting at X
                // 100 with width 1720. This reads scrollArea, so it must be set after scrollArea
                // exists. A focus range over half the area width gives a negative width.
                scrollRange = new Rect(focusRangeWidth, 0, scrollArea.SizeWidth - focusRangeWidth * 2, scrollArea.SizeHeight);
            }
        }

        /// <summary>
        /// Gets or sets a value that can enable/disable fake focus, default is false.
        /// If fake focus is enbaled, the first scrolling (both move and first jump focus) will have focus will be in
        /// UnfocusState. Playing attributes, such as scale up speed, will change begin here. Only first scrolling will have fake focus.
        /// </summary>
        public bool StateFakeFocusEnable
        {
            get
            {
                return hasFakeFocus;
            }
            set
            {
                // The focus gain or loss handler runs before hasFakeFocus is updated, so during
                // the call it still sees the old value.
                if (hasFakeFocus != value)
                {
                    if (value)
                    {
                        OnFocusGained(this, null);
                    }
                    else
                    {
                        OnFocusLost(this, null);
                    }
                    // Setting the same value again does nothing, so the focus handlers run once
                    // per real change.
                    hasFakeFocus = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value which indicates whether animation is enabled, default is true.
        /// If animation is disabled, all attributesise and positions can only be updated from focused-state scroll,
        /// cannot from same direction scroll.
        /// </summary>
        public bool StateAnimationEnable
        {
            get
            {
                return isAnimationEnable;
            }
            set
            {
                if (isAnimationEnable != value)
                {
                    isAnimationEnable = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that can enable/disable press feedback, default is true.
        /// If we use LinearView.Attributes to set this kind of state, the value is from UIConfig; If not,
        /// it will be true.
        /// </summary>
        public bool StatePressFeedbackEnable { get; set; } = Tizen.TV.UIFW.UIConfig.Feature.IsFeatureEnabled("tizen.org/feature/button/pressfeedback");

        /// <summary>
        /// Gets or sets a value  which indicates the appear animation type of item.
        /// </summary>
        public AppearAnimationType AppearAnimation { get; set; } = AppearAnimationType.DoNothing;

        private bool isClippingEnable = false;
        /// <summary>
        /// Gets or sets a value that can enable/disable clip the overflow child
        /// </summary>
        public bool StateClipEnable
        {
            get
            {
                return isClippingEnable;
            }
            set
            {
                if (value != isClippingEnable)
                {
                    isClippingEnable = value;
                    if (scrollArea != null)
                    {
                        scrollArea.ClippingMode = isClippingEnable ? ClippingModeType.ClipToBoundingBox : ClippingModeType.Disabled;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets a value that can enable/disable focus a header.
        /// </summary>
        public bool HeaderEnableState {
            get
            {
                return isHeaderEnable;
            }
            set
            {
                if(isHeaderEnable != value)
                {
                    isHeaderEnable = value;
                    // When the header becomes focusable while focus sits on (0,0) and another
                    // group exists, focus moves on to group 1. Only the index changes;
                    // curFocusItem and curFocusItemIndex are left as they are.
                    if(value && curFocusGroupIndex == 0 && curFocusItemIndex == 0 && GetGroupCount() > 1)
                    {
                        curFocusGroupIndex = 1;
                    }
                }
            }
        } 

        private bool isHeaderEnable = false;
        #endregion

        /// <summary>
        /// Default constructor. Creates and initializes a new instance of the LinearView class.
        /// Applies default attribute.
        /// </summary>
        public LinearView()
        {
            TNLog.I($"[Name : {Name}] ====================================");
            ApplyAttributes(new Attributes());

            Initialize();
        }

        /// <summary>
        /// Constructor for creating instance of object with Attributes.
        /// </summary>
        /// <param name="attrs">The attributes</param>
        /// <param name="name"> The instance name of Component </param>
        public LinearView(Attributes attrs, string name = null)
            : base(attrs, name)
        {
            ApplyAttributes(attrs);

            Initialize();
        }

        /// <summary>
        /// Constructor for creating instance of object set with Attributes and SetBridge method.
        /// </summary>
        /// <param name="attrs">The attributes</param>
        /// <param name="bridge">The bridge used to interact between data source and component</param>
        /// <param name="name">The instance name of Component </param>
        /// <exception cref="ArgumentNullException">if bridge argument is null</exception>
        public LinearView(Attributes attrs, LinearBridge bridge, string name = null)
            : base(attrs, name)
        {
            ApplyAttributes(attrs);

            Initialize();
            SetBridge(bridge);
        }

        /// <summary>
        /// Constructor for creating instance of object set with Attributes and SetBridge method.
        /// </summary>
        /// <param name="style">the style of the LinearView, this style need be configured in LinearViewStyle.xaml</param>
        /// <param name="name">The instance name of Component </param>
        public LinearView(string style, string name = null) : base(style, name) 
        {
            if (StyleSet.GetAttribute(style) is Attributes attrs)
            {
                ApplyAttributes(attrs);

                Initialize();
            }
        }

        /// <summary>
        /// set the data bridge of LinearView.
        /// If there is other data on focused state, it will do nothing but update the data on the scene.
        /// </summary>
        /// <param name="bridge">The bridge used to interact between data source and component</param>
        /// <exception cref="ArgumentNullException">if bridge argument is null</exception>
        public void SetBridge(LinearBridge bridge)
        {
            TNLog.I($"[Name : {Name}] bridge = {bridge}");
            // The old bridge is unsubscribed and the view reset before the new bridge is stored,
            // so the old source's change events cannot act on the new data. A null bridge still
            // clears the old one before the exception is thrown.
            if (itemBridge != null)
            {
                itemBridge.DataChangeEvent -= OnDataChange;
                ResetLinearView();
            }

            // add new observer to new model
            itemBridge = bridge ?? throw new ArgumentNullException("[Invalid argument]Bridge is null.");
            itemBridge.DataChangeEvent += OnDataChange;

            // Without attributes, for example when the style constructor found none, the bridge is
            // kept and subscribed but nothing is laid out or loaded.
            if (attrs == null)
            {
                TNLog.I($"[Name : {Name}] List not initialized");
                return;
            }

            // An empty bridge leaves the view without loaded items, and the state is not touched.
            if (bridge.GetGroupCount() == 0)
            {
                return;
            }

            RequestLayout();

            // init views
            SetViewTypeCount(itemBridge.GetItemTypeCount());
            InitLoad();

            // When the view was already focused or moving, the state is dropped to Normal and
            // focus is re-gained, so the new data gets a fresh focus pass. Going through Normal
            // also raises a ListStateChanged event.
            if (CurrentState == States.Focused || CurrentState == States.Moving)
            {
                CurrentState = States.Normal;
                OnFocusGained(this, null);
            }
        }

        /// <summary>
        /// Get the data bridge of LinearView.
        /// </summary>
        /// <returns>LinearBridge</returns>
        public LinearBridge GetBridge()
        {
            return itemBridge;
        }

        /// <summary>
        /// Move highlight focus to target direction
        /// </summary>
        /// <param name="keyName">The Key Name indicates the direction to move</param>
        public void MoveFocus(string keyName)
        {
            TNLog.I($"[Name : {Name}]  Key : {keyName} IsFocused : {HasFocused()}");
            // A pending jumpToItem means a jump-focus animation is in flight, and key moves are
            // ignored until it clears.
            if (jumpToItem != null)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when jump focus animation.");
                return;
            }

            if (isAppearAnimationPlayed)
            {
                TNLog.I($"[Name : {Name}]Ignore move focus when appearAnimation.");
                return;
            }

            if (parallaxAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}]Ignore move focus when parallaxAnimation.");
                return;
            }

            if (deleteAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when deleteAnimation.");
                return;
            }

            if (toHomeAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when toHomeAnimation.");
                return;
            }

            // do not move back the scroll for fixed area for now
            if (hasFixArea && scrollAni.State == AnimationPlayer.States.Playing && tagFocusGroupIndex == 1 && tagFocusItemIndex == 0)
            {
                TNLog.I($"[Name : {Name}] hasFixArea : {hasFixArea} scrollAni is playing : {scrollAni.State}");
                return;
            }

            // Only counted once every guard above has passed, so key presses dropped during jump,
            // appear, parallax, delete or to-home animations never reach the counter.
            pressCount++;

            // Left and Right are swapped before the state check so all later focus logic can treat
            // the list as left-to-right, whatever the layout direction.
            if (IsRTL)
            {
                if (keyName == "Left")
                {
                    keyName = "Right";
                }
                else if (keyName == "Right")
                {
                    keyName = "Left";
                }
            }

            if (CurrentState == States.Focused || CurrentState == States.Moving)
            {
                // The move starts from the target index (tagFocus...), not the current one, so a
                // key pressed while a scroll is still running chains on from where that scroll is
                // heading.
                MoveFocus(keyName, tagFocusGroupIndex, tagFocusItemIndex);
            }
            else
            {
                TNLog.I($"[Name : {Name}] CurrentState : {CurrentState} IsFocused : {HasFocused()}");
            }
        }

        /// <summary>
        /// Attach group title to group
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <param name="title">The title view to add</param>
        /// <exception cref="ArgumentException">if the group index is invalid</exception>
        public void AttachGroupTitle(int groupIndex, View title)
        {
            if (!IsGroupIndexValid(groupIndex))
            {
                throw new ArgumentException("Invalid group index.");
            }

            if (title == null)
            {
                TNLog.I($"[Name : {Name}] group title view is null");
                return;
            }

            Group group = GetGroup(groupIndex);
            if (group != null)
            {
                // A title that is already attached is detached from its parent before the new one
                // is added, so replacing a title leaves no orphan view in the scene.
                if (group.Title != null && (group.Title).GetParent() != null)
                {
                    (group.Title).GetParent().Remove(group.Title);
                }

                group.Title = title;
                title.PositionUsesPivotPoint = true;
                itemGroup.Add(title);

                // title is non-null at this point, so only the type test matters.
                if (title != null && title is TextLabel)
                {
                    (title as TextLabel).MatchSystemLanguageDirection = true;
                }

                group.ResetTitlePosition(0, false, IsRTL);
                // A new title animation is created on every attach, so an attach replaces any
                // animation held from a previous title.
                group.titlePosXAni = new Animation(BASIC_DURATION)
                {
                    DefaultAlphaFunction = new AlphaFunction(Constants.CURVE_BASIC_V1, Constants.CURVE_BASIC_V2),
                };
                group.titleFocusAni = new Animation();
            }
        }

        /// <summary>
        /// Get group title by group index.
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <returns>The group title view, null if no title is attached.</returns>
        public View GetGroupTitle(int groupIndex)
        {
            View title = null;
            Group group = GetGroup(groupIndex);
            if (group != null)
            {
                title = group.Title;
            }

            return title;
        }

        /// <summary>
        /// Attach scroll bar to LinearView.
        /// </summary>
        /// <param name="scrollBar">The scroll bar to attach</param>
        public void AttachScrollBar(ScrollBar scrollBar)
        {
            this.scrollBar = scrollBar;
            // The range is zeroed when a bar is attached, and InitScrollBar still runs when the
            // bar is null.
            if (scrollBar != null)
            {
                scrollBar.MinValue = 0;
                scrollBar.MaxValue = 0;
                scrollBar.CurrentValue = 0;
            }

            InitScrollBar();
        }

        /// <summary>
        /// Get total group count with title.
        /// </summary>
        /// <returns>total group count with title</returns>
        public int GetGroupCount()
        {
            // This throws if groupList is null, whereas IsGroupIndexValid copes with null.
            return groupList.Count;
        }

        /// <summary>
        /// Get total item count of specific group.
        /// </summary>
        /// <param name="groupIndex">group where need to get</param>
        /// <returns>total item count in group</returns>
        public int GetItemCount(int groupIndex = 0)
        {
            if (!IsGroupIndexValid(groupIndex))
            {
                // An invalid index returns INVALID_COUNT instead of throwing, so callers must
                // check the result before using it as a count.
                return INVALID_COUNT;
            }

            Group group = GetGroup(groupIndex);

            return group.ItemCount;
        }

        /// <summary>
        /// Whether the item is first item of list.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <returns>True, if the item index is 0.</returns>
        public bool IsFirst(int groupIndex, int itemIndex)
        {
            return groupIndex == 0 && itemIndex == 0;
        }

        /// <summary>
        /// Whether the item is last item of list.
        /// </summary>
        /// <param name="groupIndex">group index</param>
        /// <param name="itemIndex">item index</param>
        /// <returns>True, if the item is last item of list.</returns>
        public bool IsLast(int groupIndex, int itemIndex)
        {
            // An empty list gives a last group index of -1, and the LastItemIndex read then
            // depends on GetGroup(-1) returning a group.
            int lastGroupIndex = groupList.Count - 1;
            int lastItemIndex = GetGroup(lastGroupIndex).LastItemIndex;
            return groupIndex == lastGroupIndex && itemIndex == lastItemIndex;
        }
        
        /// <summary>
        /// Set the current focus index to other group and item.
        /// If any animation about the old focus index is playing, they will be canceled right now.
        /// And the item will lost all status changes or decorators' changes.
        /// And the focused index is changed to new index.
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <param name="itemIndex">The index of the specific item</param>
        /// <exception cref="ArgumentException">If the index is invalid </exception>
        public void SetCurFocusIndex(int groupIndex, int itemIndex)
        {
            TNLog.I($"[Name : {Name}] groupIndex = {groupIndex}, ItemIndex = {itemIndex},curFocusGroup = {curFocusGroupIndex}, curFocusItem = {curFocusItemIndex}");

            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                throw new ArgumentException("Group index or item index is invalid");
            }

            // Only indices and the item are swapped here. No animation or view is touched, and the
            // previous indices are kept in oldFocus... .
            oldFocusGroupIndex = curFocusGroupIndex;
            oldFocusItemIndex = curFocusItemIndex;
            curFocusGroupIndex = groupIndex;
            curFocusItemIndex = itemIndex;
            curFocusItem = GetGroup(groupIndex).GetItem(itemIndex);
        }

        /// <summary>
        /// Get the current focus index of group and item
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <param name="itemIndex">The index of the specific item</param>
        public void GetFocusItemIndex(out int groupIndex, out int itemIndex)
        {
            groupIndex = curFocusGroupIndex;
            itemIndex = curFocusItemIndex;
        }

        /// <summary>
        /// Check whether the group index is valid
        /// </summary>
        /// <param name="groupIndex">input group index which need been checked</param>
        /// <returns>True if the group index is valid</returns>
        public bool IsGroupIndexValid(int groupIndex)
        {
            return groupIndex >= 0 && groupList != null && groupIndex < groupList.Count;
        }

        /// <summary>
        /// Check whether the item index is valid
        /// </summary>
        /// <param name="groupIndex">input group index which need been checked</param>
        /// <param name="itemIndex">input item index which need been checked</param>
        /// <returns>True if the item index is valid</returns>
        public bool IsItemIndexValid(int groupIndex, int itemIndex)
        {
            if (!IsGroupIndexValid(groupIndex))
            {
                return false;
            }
            Group group = GetGroup(groupIndex);

            // An item index is valid only when the group is valid, its ItemList is non-null, and
            // the index is in [0, ItemCount).
            return itemIndex >= 0 && group.ItemList != null && itemIndex < group.ItemCount;
        }

        /// <summary>
        /// Check whether the current state is enlarge
        /// </summary>
        /// <returns>True if the current state is enlarge</returns>
        public bool IsEnlargeState()
        {
            // Every state other than Normal, including Moving, counts as enlarged.
            return CurrentState != States.Normal;
        }

        /// <summary>
        /// Check whether the current focus is on the first item of list
        /// </summary>
        /// <returns>True if the current focus is on the first item</returns>
        public bool IsFocusInFirstItem()
        {
            return curFocusGroupIndex == 0 && curFocusItemIndex == 0;
        }

        /// <summary>
        /// Get the screen position of the Item.
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <param name="itemIndex">The index of the specific item</param>
        /// <returns>The screen position for the specific item</returns>
        /// <exception cref="ArgumentException">if the item index is invalid</exception>
        public Position2D GetItemScreenPosition(int groupIndex, int itemIndex)
        {
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                throw new ArgumentException("Group index or item index is invalid");
            }

            Item item = GetItem(groupIndex, itemIndex);
            if (item == null)
            {
                throw new ArgumentException("Current item doesn't exist!");
            }

            // The offset is measured at the current focus, not at the requested item. It is used
            // below to shift items that lie to the right of the focus.
            float itemOffset = GetPositionMoveOffset(curFocusGroupIndex, curFocusItemIndex);

            Position2D viewScreenPosition = (Position2D)scrollArea.ScreenPosition;
            TNLog.I($"[Name : {Name}] groupIndex = {groupIndex}, ItemIndex = {itemIndex},ScreenPosition.X = {ScreenPosition.X}, ScreenPosition.Y = {ScreenPosition.Y}");
            Position2D itemScreenPosition = new Position2D();
            float itemGroupPosX = itemGroupRect.X;

            bool bLeft = IsFocusToLeft(curFocusGroupIndex, curFocusItemIndex, groupIndex, itemIndex);
            if (HasFocused())
            {
                bool isCurrentDirectionToLeft = bLeft;
                // For the focused item itself, when it sits at or past the left edge of the group
                // (X less than EPSINON), the scroll is worked out as if moving left.
                if (curFocusGroupIndex == groupIndex && curFocusItemIndex == itemIndex)
                {
                    if (item.rect.X + itemGroupRect.X < EPSINON)
                    {
                        isCurrentDirectionToLeft = true;
                    }
                }

                Position newPos = new Position(0, 0, 0);
                // When focused, the scroll position that focusing this item would cause is
                // predicted, so the result reflects the settled layout rather than the mid-scroll
                // one.
                IsNeedScroll(isCurrentDirectionToLeft, groupIndex, itemIndex, out newPos, false);

                itemGroupPosX = newPos.X;
            }
            else
            {
                itemGroupPosX = itemGroupRect.X;
            }

            itemGroupPosX = GetViewPositionX(itemGroup, itemGroupPosX);

            float distance = 0;
            // Items right of the focus are shifted by the full move offset, and the focused item
            // by half. For example, an offset of 40 gives 40 or 20.
            if (!bLeft)
            {
                if (curFocusGroupIndex == groupIndex && curFocusItemIndex == itemIndex)
                {
                    distance = itemOffset / 2;
                }
                else
                {
                    distance = itemOffset;
                }
            }

            // In right-to-left layouts X is mirrored inside the group: group width, minus item
            // width, minus the left-to-right X. For example, with W 1000, item width 200 and X
            // plus distance 100, X is 700.
            itemScreenPosition.X = (int)((IsRTL ? itemGroupRect.W - item.rect.W - (item.rect.X + distance) :(item.rect.X + distance)) + itemGroupPosX);
                itemScreenPosition.Y = (int)(item.rect.Y + itemGroupRect.Y);

            return viewScreenPosition + itemScreenPosition;
        }
       
        /// <summary>
        /// Event is emitted when current linear view's state has changed.
        /// </summary>
        public event EventHandler<ListEventArgs> LinearViewEvent
        {
            add
            {
                LinearEventHandlers += value;
            }
            remove
            {
                LinearEventHandlers -= value;
            }
        }

        /// <summary>
        /// Set focus on item of the specific group and item position.
        /// Current model may contain maxmum 3 group. It won't store too many item at the same time.
        /// So there is a method to find the item before search. This method can find next item, previous item, same group first item,
        /// same item in other groups, like 0,1 01-0,0 00-1,0(01-1,0) or 0,0|0,1 and 0,0|1,0.
        /// If there is no those situation, it will not search the whole data to find
        ///  the special position item. Then should reset whole linearview.
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <param name="itemIndex">The index of the specific item</param>
        /// <param name="bAni">Whether have move animation or not</param>
        /// <exception cref="ArgumentException"> throws exception if the groupIndex or itemIndex is invalid</exception>
        public void SetFocusTo(int groupIndex, int itemIndex, bool bAni = true)
        {
            TNLog.I($"[Name : {Name}] groupIndex = {groupIndex}, itemIndex = {itemIndex}.");
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                throw new ArgumentException("Group index or item index is invalid");
            }

            if (isAppearAnimationPlayed)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when appearAnimation.");
                return;
            }

            if (deleteAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when deleteAnimation.");
                return;
            }

            if (toHomeAnimation.State == AnimationPlayer.States.Playing)
            {
                TNLog.I($"[Name : {Name}] Ignore move focus when toHomeAnimation.");
                return;
            }

            // A jump is refused while Moving. The other guards mirror MoveFocus, except that a
            // running parallax animation does not block a jump.
            if (CurrentState == States.Moving)
            {
                TNLog.I($"[Name : {Name}] Ignore jump focus when moving.");
                return;
            }

            MoveFocusTo(groupIndex, itemIndex, bAni, 1);
        }

        /// <summary>
        /// Jump focus to next page, for example, at item(0,0) if move to next page, then it will move to item(6,0)
        /// if group size is 20 and it stays at middle of list, and if space is enough.
        /// </summary>
        public void MoveRightPage()
        {
            PageMove(true);
        }

        /// <summary>
        /// Jump focus to previous page, for example, at item(8,0) if move to previous page, then it will move to item(2,0)
        /// if group size is 20 and it stays at middle of list, and if space is enough.
        /// </summary>
        public void MoveLeftPage()
        {
            PageMove(false);
        }

        /// <summary>
        /// Jump focus to first item of list directly.
        /// </summary>
        public void MoveToFirst()
        {
            // With a fixed area, group 0 is the fixed area. Focus already there stays put, and
            // otherwise the first item is (1,0).
            if (hasFixArea && curFocusGroupIndex == 0)
            {
                TNLog.I($"[Name : {Name}] Fixed area don't support jump focus.");
                return;
            }
            if (hasFixArea)
            {
                //move to ItemList
                SetFocusTo(1, 0, true);
            }
            else
            {
                //move to whole list
                SetFocusTo(0, 0, true);
            }
        }

        /// <summary>
        /// Jump focus to last item of list directly.
        /// </summary>
        public void MoveToLast()
        {
            // If the list has no groups, this asks for group -1 and relies on GetGroup returning
            // null.
            Group group = GetGroup(GetGroupCount() - 1);
            if (group != null)
            {
                SetFocusTo(group.index, group.LastItemIndex, true);
            }
        }

        /// <summary>
        /// Update the item.
        /// If the item is in viewport, it will trigger renew the item on linearview.
        /// Current model may contain maxmum 3 group. It won't store too many item at the same time.
        /// So it will find the item before search. This method can find next item, previous item, same group first item,
        /// same item in other group, like 0,1 01-0,0 00-1,0 or 0,0|0,1 and 0,0|1,0.
        /// If there is no those situation, it will not search the whole data to update the special item.
        /// </summary>
        /// <param name="groupIndex">The index of the specific group</param>
        /// <param name="itemIndex">The index of the specific item</param>
        /// <exception cref="ArgumentException">If the group index or item index is invalid</exception>
        public void UpdateItem(int groupIndex, int itemIndex)
        {
            if (!IsItemIndexValid(groupIndex, itemIndex))
            {
                throw new ArgumentException("Group index or item index is invalid");
            }
            Item item = GetItem(groupIndex, itemIndex);
            // The item is refreshed only if it is currently loaded. Items outside the loaded set
            // are left untouched.
            foreach (Item inuseItem in loadedItemSet)
            {
                if (item != null && inuseItem == item)
                {
                    itemBridge.UpdateItem(groupIndex, itemIndex, item.itemView);
                }
            }
        }

        /// <summary>
        /// Update the all items.
        /// </summary>
        public void UpdateAllItems()
        {
            // Without a bridge there is no source to refresh from, so nothing happens.
            if (itemBridge != null)
            {
                foreach (Item inuseItem in loadedItemSet)
                {
                    if (inuseItem != null)
                    {
                        itemBridge.UpdateItem(inuseItem.groupIndex, inuseItem.index, inuseItem.itemView);
                    }
                }
            }
        }
    }
}
