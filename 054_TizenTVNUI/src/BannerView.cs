using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.ComponentModel;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Security;

using Tizen.NUI;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// Horizontal scrollable and rotatable banner.
    /// The items are arranged in a row. BannerView calls the item's getView method in the adapter to get the view to be displayed.
    /// Switch between items by calling either the <see cref="MoveFocus(Direction)"/> or <see cref="FocusItemIndex"/> method.
    /// </summary>
    /// <remarks>
    /// <example>
    /// For example:
    /// <code>
    /// // Banner can be used to select the favorite channels.
    /// Banner banner = new Banner(new Banner.Attributes()
    /// {
    ///   ItemSpacing = 2,
    ///   Loop = false
    /// });
    /// banner.BannerEvent += (sender, e) =>
    /// {
    ///   if (e.EventType == Banner.BannerEventType.ItemSelected)
    ///   {
    ///     int index = e.param;
    ///     var favorChannel = listFavoChannel[index];
    ///   }
    ///   else if (e.EventType == Banner.BannerEventType.FocusChange)
    ///   {
    ///     int index = e.param;
    ///     channelName.Text = listFavoChannel[index].Name;
    ///   }
    /// };
    /// banner.Bridge = new BannerBridge(listFavoChannel.Count,
    ///   onCreateItem: (int index, IView recyclableItem) =>
    /// {
    ///   // Called to create an item view.
    ///   if (recyclableItem == null)
    ///   {
    ///     Button b = new Button(new Button.Attributes(){
    ///       StyleName = "FavorChannelStyle"});
    ///     b.Content = listFavoChannel[index].Name;
    ///     return b;
    ///   }
    ///   else
    ///   {
    ///     Button b = recyclableItem as Button;
    ///     b.Content = listFavoChannel[index].Name;
    ///     return null;
    ///   }
    /// },
    ///   onItemNormalSize: (int index) =>
    /// {
    ///   // Called to obtain the preferred size of an item when the item isn't focused.
    ///   return new Size(476, 268);
    /// },
    ///   onFocusChange: (int index, IView view, bool hasFocus) =>
    /// {
    ///   // Called when an item is focused or focus is lost.
    ///   if (hasFocus)
    ///   {
    ///     // Item is gained focus.
    ///     Button b = view as Button;
    ///     // b.BackgroundImage = "res://Focus.png";
    ///   }
    ///   else
    ///   {
    ///     // Item is lost focus.
    ///     Button b = view as Button;
    ///     // b.BackgroundImage = "";
    ///   }
    /// });
    /// 
    /// banner.MoveFocus(Direction.Right);
    /// banner.MoveFocus(Direction.Right);
    /// banner.FocusItemIndex = 0;
    /// </code>
    /// </example>
    /// </remarks>
    /// <since_tizen> 5 </since_tizen>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [Obsolete("Please do not use! This will be deprecated! Please use Banner instead!")]
    public partial class BannerView : Control
    {
        /// <summary>
        /// The attributes of <see cref="BannerView"/>.
        /// </summary>
        public class Attributes : Control.Attributes
        {
            /// <summary>
            /// The gap between the left border of BannerView control and the left border of item group.
            /// The gap between the top border of BannerView control and the top border of item group.
            /// The argument has 4 float components.The format is as follows.Vector4(left, top, right, bottom,).
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public Vector4 Margin;

            /// <summary>
            /// The horizontal spacing between items (in pixels).
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public int? ItemSpacing;

            /// <summary>
            /// The time interval between two scrolls of items (in milliseconds).
            /// Setting it to 0 (zero) means autoscroll is not in use.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public uint ScrollTimeInterval;

            /// <summary>
            /// Whether banner view can loop between the first and the last items.
            /// If it's set to true, next after the last item is the first item and vice versa.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public bool? Loop;

            /// <summary>
            /// The definition of the animation when items are scrolling.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public AnimationAttributes ScrollAnimationAttrs;

            /// <summary>
            /// The scale factor on item when the item is getting focus.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public float FocusInScaleFactor;

            /// <summary>
            /// The definition of the animation when an item is getting focus.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public AnimationAttributes FocusInScaleAnimationAttrs;

            /// <summary>
            /// The definition of the animation when an item is losing focus.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public AnimationAttributes FocusOutScaleAnimationAttrs;

            /// <summary>
            /// The period to remind the user after the user changes the banner view focus (in milliseconds). 
            /// Setting it to 0(zero) means do not remind the user.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public uint RemindTimerInterval;

            /// <summary>
            /// The interval between two remindings (in milliseconds).
            /// Setting it to 0(zero) means do not loop reminding the user after the first reminding.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public uint LoopRemindTimerInterval;

            /// <summary>
            /// The duration for the breath-out animation (in milliseconds).
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public int RemindBreathOutDuration;

            /// <summary>
            /// The duration for the breath-in animation (in milliseconds).
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public int RemindBreathInDuration;

            /// <summary>
            /// The interval between the end of the breath-in animation and the beginning of the breath-out animation (in milliseconds).
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public int RemindIntervalDuration;

            /// <summary>
            /// Reminding first fires 15000 ms after a focus change, then every 5000 ms. One breath
            /// cycle is 500 ms in, 668 ms out and an 83 ms gap.
            /// </summary>
            public Attributes() : base()
            {
                RemindTimerInterval = 15000;
                LoopRemindTimerInterval = 5000;
                RemindBreathInDuration = 500;
                RemindBreathOutDuration = 668;
                RemindIntervalDuration = 83;
            }

            public Attributes(BannerView.Attributes attrs) : base(attrs)
            {
                // A null source leaves every field at its type default, so the remind intervals
                // are 0 and reminding stays off.
                if (attrs == null)
                {
                    return;
                }
                if (attrs.Margin != null)
                {
                    // Margin is copied component by component, not shared with the source.
                    Margin = new Vector4(attrs.Margin[0], attrs.Margin[1], attrs.Margin[2], attrs.Margin[3]);
                }
                ItemSpacing = attrs.ItemSpacing;
                ScrollTimeInterval = attrs.ScrollTimeInterval;
                Loop = attrs.Loop;
                FocusInScaleFactor = attrs.FocusInScaleFactor;
                if (attrs.ScrollAnimationAttrs != null)
                {
                    ScrollAnimationAttrs = attrs.ScrollAnimationAttrs.Clone();
                }
                if (attrs.FocusInScaleAnimationAttrs != null)
                {
                    FocusInScaleAnimationAttrs = attrs.FocusInScaleAnimationAttrs.Clone();
                    // The curve defaults, Elastic for focus-in and Out for focus-out, are applied
                    // only here, on the cloned attributes.
                    if (!FocusInScaleAnimationAttrs.CurveType.HasValue)
                    {
                        FocusInScaleAnimationAttrs.CurveType = AnimationCurve.Elastic;
                    }
                }
                if (attrs.FocusOutScaleAnimationAttrs != null)
                {
                    FocusOutScaleAnimationAttrs = attrs.FocusOutScaleAnimationAttrs.Clone();
                    if (!FocusOutScaleAnimationAttrs.CurveType.HasValue)
                    {
                        FocusOutScaleAnimationAttrs.CurveType = AnimationCurve.Out;
                    }
                }
                RemindTimerInterval = attrs.RemindTimerInterval;
                LoopRemindTimerInterval = attrs.LoopRemindTimerInterval;
                RemindBreathOutDuration = attrs.RemindBreathOutDuration;
                RemindBreathInDuration = attrs.RemindBreathInDuration;
                RemindIntervalDuration = attrs.RemindIntervalDuration;
            }

            public override Control.Attributes Clone()
            {
                // Cloning goes through the copy constructor, which also fills in the curve
                // defaults.
                return new Attributes(this);
            }
        }
        
        /// <summary>
        /// Constructs a new instance with <see cref="Attributes"/> argument.
        /// </summary>
        public BannerView(Attributes attrs = null) : base(attrs, "BannerView")
        {
            // Initialize creates itemGroup, which OnUpdate then positions and sizes.
            Initialize();
        }

        /// <summary>
        /// Constructs a new instance with a style name.
        /// </summary>
        public BannerView(string style) : base(style, "BannerView")
        {
            Initialize();
        }

        /// <summary>
        /// Gets the focused item index.
        /// Sets the focused item index.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int FocusItemIndex
        {
            get { return focusedItemIndex;  }
            set
            {
                TNLog.I($"[{Name}] Set focus from {focusedItemIndex} to {value}");   
                // Out-of-range values, including -1 on an empty list, are ignored.
                if (!IsValidItemIndex(value))
                {
                    return;
                }
                // When focused, the banner re-lays itself around the new index with no scroll
                // animation and raises FocusChange. When unfocused, only the index is stored, and
                // it is applied on the next OnFocusGained.
                if (IsFocused)
                {
                    SetFocus(value);
                }
                else
                {
                    focusedItemIndex = value;
                }
            }
        }

        /// <summary>
        /// Brings selection event into effect on the focused item.
        /// </summary>
        /// <remarks>
        /// This method raises <see cref="BannerView.ItemSelected"/> event.
        /// </remarks>
        /// <since_tizen> 5 </since_tizen>
        public void Select()
        {
            TNLog.I($"[{Name}] itemIndex: {focusedItemIndex}");
            // Selection needs the banner to hold key focus.
            if (!IsFocused)
            {
                TNLog.W("The BannerView is not current focused view.");
                return;
            }
            if (!IsValidItemIndex(focusedItemIndex))
            {
                TNLog.W("Current focused index is invalid!");
                return;
            }
            // While a selection animation plays, a further Return press raises no extra event.
            if (selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                TNLog.W("Already selected");
                return;
            }
            
            var item = itemList.ElementAt(focusedItemIndex);
            if (item.itemView == null)
            {
                return;
            }
            // Any focus-in scaling is cut short and the scale set directly, so the press always
            // starts from the full focus size.
            item.StopScaleAni();
            AudioFeedback.Instance.Play(AudioFeedback.Pattern.Select);
            float scaleFactor = 1.0f;
            Attributes attrs = this.attrs as Attributes;
            if (attrs != null)
            {
                scaleFactor = attrs.FocusInScaleFactor;
            }
            item.itemView.Scale = new Vector3(scaleFactor, scaleFactor, 1.0f);
            if (selectedAni == null)
            {
                selectedAni = new AnimationPlayer(581, AnimatorType.NUIAnimator)
                    { DefaultAnimationCurve = AnimationCurve.Basic };
            }
            selectedAni.Clear();
            // From 0 to 167 ms the item dims to 0.8 opacity and shrinks to 93%, then it recovers
            // by 581 ms. A scale factor of 1.2 dips to 1.116.
            selectedAni.AnimateTo(item.itemView, "Opacity", 0.8f, 0, 167);
            selectedAni.AnimateTo(item.itemView, "Scale", new Vector3(scaleFactor * 0.93f, scaleFactor * 0.93f, 1f), 0, 167);
            // --> back to normal state.
            selectedAni.AnimateTo(item.itemView, "Opacity", 1f, 167, 581);
            selectedAni.AnimateTo(item.itemView, "Scale", new Vector3(scaleFactor, scaleFactor, 1f), 167, 581);
            selectedAni.Play();
            // ItemSelected fires when the animation starts, not when it ends.
            BannerEventArgs args = new BannerEventArgs()
            {
                EventType = BannerEventType.ItemSelected
            };
            args.param[0] = focusedItemIndex;
            bannerEventHandlers?.Invoke(this, args);
        }

        /// <summary>
        /// Gets the count of the items.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public int NumOfItem
        {
            get { return itemList.Count; }
        }

        /// <summary>
        /// (Deprecated) Please use BannerBridge's constructor. Updates the view at the specific position.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public void UpdateItem(int itemIndex)
        {
            TNLog.I($"Update {itemIndex}");
            if (!IsValidItemIndex(itemIndex))
            {
                TNLog.W($"Index {itemIndex} out of range, item count: {itemList.Count}");
                return;
            }
            BannerItem item = itemList[itemIndex];
            // Items whose view has not been loaded are skipped. The bridge refreshes the existing
            // view in place.
            if (item.itemView != null)
            {
                bridge.UpdateItem(itemIndex, item.itemView);
            }
        }


        /// <summary>
        /// Occurs if focus is changed or an item is selected.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public event EventHandler<BannerEventArgs> BannerEvent
        {
            add
            {
                bannerEventHandlers += value;
            }

            remove
            {
                bannerEventHandlers -= value;
            }
        }

        /// <summary>
        /// The type of banner event.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public enum BannerEventType
        {
            /// <summary>
            /// Focus changed event.
            /// If an event type is this, then param[0] is previous focused item index, and param[1] is current focused item index.
            /// </summary>
            FocusChange = 0,
            /// <summary>
            /// Item selected event.
            /// If an event type is this, then param[0] is the selected item index.
            /// </summary>
            ItemSelected = 1,
        }

        /// <summary>
        /// The class of the banner event.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public class BannerEventArgs : EventArgs
        {
            /// <summary>
            /// Banner event type.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public BannerEventType EventType { get; set; }

            /// <summary>
            /// Event paramter.
            /// </summary>
            /// <since_tizen> 5 </since_tizen>
            public int[] param = new int[4];
        }

        private View itemGroup;
        private EventHandler<BannerEventArgs> bannerEventHandlers;
        private AnimationPlayer selectedAni;
        private Tizen.NUI.Timer remindTimer;
        private Tizen.NUI.Timer loopRemindTimer;
        private AnimationPlayer remindAni;
        private Vector4 margin = Vector4.Zero;
        private int spacing = 0;
        private Rect itemGroupRect = new Rect(0.0f, 0.0f, 0.0f, 0.0f);
        private BannerBridge bridge = null;
        private List<BannerItem> itemList = new List<BannerItem>();
        private int focusedItemIndex = 0;
        private int toFocusItemIndex = 0;
        private int itemGroupScrollDuration = 500;
        private AnimationPlayer itemGroupScrollAni = null;
        private Tizen.NUI.Timer scrollTimer = null;
        private bool flagLoop = true;
        private bool flagAutoScroll = true;

        /// <summary>
        /// Sets the property. This may lead to change the full state of the banner view.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public void SetBridge(BannerBridge bridge)
        {
            if (bridge == null)
            {
                return;
            }
            if (this.bridge != null)
            {
                this.bridge.DataChangeEvent -= OnDataChange;
                foreach (BannerItem oldItem in itemList)
                {
                    UnloadItem(oldItem);
                }
                itemList.Clear();
            }
            this.bridge = bridge;
            int count = (int)bridge.GetCount();
            BannerItem item = null;
            // Create all banner items
            TNLog.I($"[{Name}] BannerItem Count: { count}");
            // One BannerItem is created per data entry, sized from the bridge. X is left at 0
            // until ResetItemsPosX runs.
            for (int i = 0; i < count; ++i)
            {
                item = new BannerItem();
                itemList.Add(item);
                // Store banner item information.
                item.index = i;
                item.rect.Y = 0.0f;
                Size itemNormalSize = bridge.GetNormalSize(i);
                item.rect.Width = itemNormalSize.Width;
                item.rect.Height = itemNormalSize.Height;
            }

            // attrs is only set by OnUpdate. If the bridge arrives first, layout and loading wait
            // until OnUpdate.
            if (attrs != null)
            {
                ResetItemsPosX(focusedItemIndex);
                Load();
            }
            // Subscribing after the initial items are built lets later add, insert and remove
            // events adjust the list one change at a time.
            bridge.DataChangeEvent += OnDataChange;
        }

        /// <summary>
        /// Gets banner's bridge object.
        /// </summary>
        /// <returns>The <see cref="BannerBridge"/> object.</returns>
        /// <since_tizen> 5 </since_tizen>
        public BannerBridge GetBridge()
        {
            return bridge;
        }

        /// <summary>
        /// Moves the banner's focus to the adjacent item of the direction given.
        /// </summary>
        /// <remarks>
        /// If currently focused item is a first or last item, boundary is gone to specific direction,
        /// the banner will be looped and the focus will be moved to the last or first item.
        /// </remarks>
        /// <param name="direction">The direction to find with respect to the focused item.</param>
        /// <since_tizen> 5 </since_tizen>
        public void MoveFocus(Direction direction)
        {
            // With 0 or 1 items there is nowhere to move.
            if (NumOfItem <= 1)
            {
                return;
            }
            // Under RTL, higher indexes sit to the left. Swapping the keys makes a visual Left
            // press step to the next index.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                // Reverse direction logic
                if (Direction.Left == direction)
                {
                    direction = Direction.Right;
                }
                else if (Direction.Right == direction)
                {
                    direction = Direction.Left;
                }
            }

            if (Direction.Left == direction)
            {
                // This steps from toFocusItemIndex, the last index SetFocus accepted. It can
                // differ from focusedItemIndex if FocusItemIndex was set while unfocused.
                if (IsValidItemIndex((toFocusItemIndex - 1)))
                {
                    SetFocus(toFocusItemIndex - 1, direction);
                }
                else
                {
                    // At either end without looping, the key is ignored.
                    if (flagLoop)
                    {
                        SetFocus(itemList.Count - 1, direction);
                    }
                }
            }
            else if (Direction.Right == direction)
            {
                if (IsValidItemIndex((toFocusItemIndex + 1)))
                {
                    SetFocus(toFocusItemIndex + 1, direction);
                }
                else
                {
                    if (flagLoop)
                    {
                        SetFocus(0, direction);
                    }
                }
            }
        }

        /// <summary>
        /// Turn on/off the Auto scroll of banner.
        /// The user can set this property to enable/disable Auto-scroll.
        /// </summary>
        /// <since_tizen> 5 </since_tizen>
        public bool EnableAutoScroll
        {
            get
            {
                return flagAutoScroll;
            }
            set
            {
                flagAutoScroll = value;
                TNLog.I($"[{Name}] value: {value}");
                // scrollTimer exists only after OnUpdate with a nonzero ScrollTimeInterval. Before
                // that only the flag is stored.
                if (scrollTimer != null)
                {
                    if (value)
                    {
                        scrollTimer.Start();
                    }
                    else
                    {
                        scrollTimer.Stop();
                    }
                }
            }
        }

        /// <summary>
        /// @internal
        /// </summary>
        public override void OnFocusGained()
        {
            TNLog.I($">>>>>>>>> [{Name}] focusItemIndex: {focusedItemIndex}");
            // A negative index falls back to 0. SetFocus without a direction re-lays the items and
            // plays the focus-in scale.
            int focusIndex = (focusedItemIndex < 0) ? 0 : focusedItemIndex;
            SetFocus(focusIndex);
        }

        /// <summary>
        /// @internal
        /// </summary>
        public override void OnFocusLost()
        {
            TNLog.I($"[{Name}] <<<<<<<<<");
            // Reminders and running animations stop so that nothing pulses on an unfocused banner.
            if (remindTimer != null)
            {
                remindTimer.Stop();
            }
            if (loopRemindTimer != null)
            {
                loopRemindTimer.Stop();
            }
            if (remindAni != null && remindAni.State == AnimationPlayer.States.Playing)
            {
                remindAni.Stop(AnimationPlayer.EndActions.Cancel);
            }
            if (selectedAni != null && selectedAni.State == AnimationPlayer.States.Playing)
            {
                selectedAni.Stop(AnimationPlayer.EndActions.Cancel);
            }

            // The item is scaled back to normal and the bridge is told. focusedItemIndex is kept,
            // so focus returns to the same item, and no FocusChange event is raised.
            if (IsValidItemIndex(focusedItemIndex))
            {
                Attributes banner_attrs = attrs as Attributes;
                BannerItem item = itemList[focusedItemIndex];
                item.ScaleItem(new Vector3(1.0f, 1.0f, 1.0f),
                    (banner_attrs != null) ? banner_attrs.FocusOutScaleAnimationAttrs : null);
                bridge.FocusChange(focusedItemIndex, item.itemView, false);
            }
        }

        /// <summary>
        /// @internal
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }
            // Managed objects are released only on explicit disposal.
            if (type == DisposeTypes.Explicit)
            {
                //dispose managed resources
                if(bridge != null)
                {
                    bridge.DataChangeEvent -= OnDataChange;
                }
                UIDirectionChangedEvent -= OnUIDirectionChagned;
                // Handlers are detached before each timer or animation is stopped, so a late Tick
                // or Finished cannot run against released state.
                if (loopRemindTimer != null)
                {
                    loopRemindTimer.Tick -= OnLoopReminderTimer;
                    loopRemindTimer.Stop();
                    loopRemindTimer.Dispose();
                    loopRemindTimer = null;
                }
                if (remindTimer != null)
                {
                    remindTimer.Tick -= OnReminderTimer;
                    remindTimer.Stop();
                    remindTimer.Dispose();
                    remindTimer = null;
                }
                if (remindAni != null)
                {
                    remindAni.Finished -= OnRemindAniFinished;
                    remindAni.Stop(AnimationPlayer.EndActions.Cancel);
                    remindAni.Dispose();
                    remindAni = null;
                }
                if (scrollTimer != null)
                {
                    scrollTimer.Tick -= OnScrollTimerTick;
                    scrollTimer.Stop();
                    scrollTimer.Dispose();
                    scrollTimer = null;
                }
                if (itemGroupScrollAni != null)
                {
                    itemGroupScrollAni.Finished -= OnFocusMoveAniFinished;
                    itemGroupScrollAni.Stop(AnimationPlayer.EndActions.Cancel);
                    itemGroupScrollAni.Dispose();
                    itemGroupScrollAni = null;
                }
                // itemList is only filled through a bridge, so bridge is set whenever this loop
                // has items to unload.
                foreach (BannerItem item in itemList)
                {
                    UnloadItem(item);
                }

                if (itemGroup != null)
                {
                    // Remove component from container to un-parent the component and remove from children list.
                    Remove(itemGroup);
                    // Dispose the component.
                    itemGroup.Dispose();
                    itemGroup = null;
                }
            }
            //You must call base.Dispose(type) just before exit.
            base.Dispose(type);
        }

        /// <summary>
        /// @internal
        /// </summary>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.D($"[{Name}] Width: {SizeWidth} Height: {SizeHeight}");
            // Only the first update applies attributes. Later attribute changes have no effect.
            if (this.attrs == null)
            {
                this.attrs = attrs;
                Attributes attributes = attrs as BannerView.Attributes;
                if (attributes != null)
                {
                    if (attributes.Margin != null)
                    {
                        margin = attributes.Margin;
                        // The item group is the banner minus its margins. For example, 1920 wide
                        // with margin (40, 0, 40, 0) gives X 40 and width 1840.
                        itemGroupRect = new Rect(margin[0], margin[1],
                            SizeWidth - margin[0] - margin[2], SizeHeight - margin[1] - margin[3]);
                        itemGroup.PositionX = itemGroupRect.X;
                        itemGroup.PositionY = itemGroupRect.Y;
                        itemGroup.SizeWidth = itemGroupRect.Width;
                        itemGroup.SizeHeight = itemGroupRect.Height;
                    }
                    TNLog.D($"...margin:{margin[0]}, {margin[1]}, {margin[2]}, {margin[3]}");
                    if (attributes.ItemSpacing.HasValue)
                    {
                        spacing = attributes.ItemSpacing.Value;
                    }
                    // The scroll timer is created once and only for a nonzero interval. It is not
                    // started here; Load or SetFocus starts it.
                    if (this.scrollTimer == null)
                    {
                        if(attributes.ScrollTimeInterval != 0)
                        {
                            scrollTimer = new Tizen.NUI.Timer(attributes.ScrollTimeInterval);
                            scrollTimer.Tick += OnScrollTimerTick;
                        }
                    }
                    if (attributes.ScrollAnimationAttrs != null)
                    {
                        itemGroupScrollDuration = attributes.ScrollAnimationAttrs.Duration;
                    }
                    if (attributes.Loop.HasValue)
                    {
                        flagLoop = attributes.Loop.Value;
                    }
                    // This covers a bridge that was set before the attributes were available.
                    if (bridge != null)
                    {
                        ResetItemsPosX(focusedItemIndex);
                        Load();
                    }
                }
            }
        }

        private void Initialize()
        {
            // Items scrolled beyond the banner's bounds are clipped.
            ClippingMode = ClippingModeType.ClipToBoundingBox;
            itemGroup = new View()
            {
                Name = "ItemGroup",
                PositionUsesPivotPoint = true,
            };
            // Under RTL the group hangs from the right edge, so its PositionX holds negated
            // offsets.
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                itemGroup.ParentOrigin = Tizen.NUI.ParentOrigin.TopRight;
                itemGroup.PivotPoint = Tizen.NUI.PivotPoint.TopRight;
            }
            else
            {
                itemGroup.ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft;
                itemGroup.PivotPoint = Tizen.NUI.PivotPoint.TopLeft;
            }
            Add(itemGroup);
            itemGroupScrollAni = new AnimationPlayer(AnimatorType.NUIAnimator);
            // In loop mode, every finished scroll re-balances the items around the new focus.
            itemGroupScrollAni.Finished += OnFocusMoveAniFinished;
            UIDirectionChangedEvent += OnUIDirectionChagned;
        }


        public override bool OnKey(Key key)
        {
            // Only key-down is handled. The method always returns false, so the key is never
            // marked as consumed.
            if(key.State != Key.StateType.Down)
            {
                return false;
            }
            switch(key.KeyPressedName)
            {
                case "XF86ListHome":
                    // Home and End jump through FocusItemIndex, with no scroll animation.
                    FocusItemIndex = 0;
                    break;
                case "XF86ListEnd":
                    FocusItemIndex = itemList.Count - 1;
                    break;
                case "XF86UpPage":
                    break;
                case "XF86DownPage":
                    break;
                case "Return":
                    Select();
                    break;
                default:
                    // Do nothing.
                    break;
            }

            if(key.IsCtrlModifier())
            {
                // Ctrl with key codes 10 to 18 maps to indexes 0 to 8, so code 12 gives index 2.
                // Out-of-range results are ignored.
                if(key.KeyCode >= 10 && (key.KeyCode) <= 18) // 1 - 9
                {
                    int idx = key.KeyCode - 10;
                    FocusItemIndex = idx;
                }
            }
            return false;
        }

        private bool IsValidItemIndex(int index)
        {
            // On an empty list this is false for every index.
            return (index >= 0 && index < itemList.Count);
        }

        private void Load()
        {
            if (attrs == null)
            {
                return;
            }
            // An empty bridge returns before auto-scroll could start.
            if(bridge.GetCount() == 0)
            {
                return;
            }
            int count = itemList.Count;
            // Load item of the banner within current region.
            for (int i = 0; i < count; ++i)
            {
                LoadItem(itemList[i]);
            }
            // When focused, SetFocus lays the items out and also starts the scroll timer. When
            // unfocused, the timer is started directly.
            if (IsFocused)
            {
                SetFocus(focusedItemIndex);
            }
            else
            {
                if(flagAutoScroll)
                {
                    if(scrollTimer != null)
                    {
                        scrollTimer.Start();
                    }
                }
            }
        }
    }
}
