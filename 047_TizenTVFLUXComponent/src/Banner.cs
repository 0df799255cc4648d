/*
 * Drives a horizontally scrolling banner. Items given to AddItem go into a BasicBannerBridge, and
 * Initialize builds a BannerView over that bridge and places it in the preset's "BannerView"
 * layout. Left/Right key presses, auto-scroll timer ticks and writes to FocusedItemIndex all move
 * the view's focus, copy the view's FocusedIndex into the optional "Pagination" element, and raise
 * FocusChangedEvent with that index. UpdateLayout derives the item size from a user width or from
 * the banner width, stores it in the bridge, and positions the optional "ADText" box.
 * GetHeightByWidth adds up the view, ad row and pagination heights.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Banner
    /// </summary>
    /// <code>
    /// // generate Banner
    /// Banner UX_Banner = new Banner();
    /// this.Add(UX_Banner);
    ///
    /// Button UX_Button_0 = new Button();
    /// Button UX_Button_1 = new Button();
    /// Button UX_Button_2 = new Button();
    /// Button UX_Button_3 = new Button();
    /// Button UX_Button_4 = new Button();
    /// Button UX_Button_5 = new Button();
    /// Button UX_Button_6 = new Button();
    /// Button UX_Button_7 = new Button();
    /// UX_Banner.AddItem(UX_Button_0);
    /// UX_Banner.AddItem(UX_Button_1);
    /// UX_Banner.AddItem(UX_Button_2);
    /// UX_Banner.AddItem(UX_Button_3);
    /// UX_Banner.AddItem(UX_Button_4);
    /// UX_Banner.AddItem(UX_Button_5);
    /// UX_Banner.AddItem(UX_Button_6);
    /// UX_Banner.AddItem(UX_Button_7);
    /// </code>
    public class Banner : Component
    {
        /// <summary>
        /// Reaches the timer only through SetAutoScrollTimer; the tick handler also reads it and
        /// stops repeating once it is cleared.
        /// </summary>
        private bool enableAutoScroll;
        /// <summary>
        /// Created the first time SetAutoScrollTimer runs with auto-scroll enabled, and null until
        /// then.
        /// </summary>
        private global::Tizen.NUI.Timer autoScrollTimer;
        /// <summary>
        /// Backing delegate for FocusChangedEvent; SendFocusChangedEvent invokes it with the view's
        /// FocusedIndex.
        /// </summary>
        private EventHandler<int> focusChangedEventHandler;
        /// <summary>
        /// -1 means no user width, and UpdateLayout then derives the width from Size2D; a positive
        /// value is in units and is converted to pixels there.
        /// </summary>
        private int userDefineSize = -1;
        /// <summary>
        /// Tick interval in milliseconds, used when the timer is created and pushed into an
        /// existing timer by the setter.
        /// </summary>
        private uint autoScrollTimerInterval = 3000;
        /// <summary>
        /// Holds the items and the item size, and is shared with basicBannerView, which is built
        /// over it.
        /// </summary>
        private readonly BasicBannerBridge basicBannerBridge = new BasicBannerBridge();
        private BannerView basicBannerView = null;

        /// <summary>
        /// Banner constructor
        /// </summary>
        /// <param name="preset">preset</param>
        public Banner(string preset = "P_Banner_01") : base(preset)
        {
            // Runs after the base constructor has applied the preset, so GetElement can look up
            // the preset's elements; throws ArgumentNullException when the preset has no
            // "BannerView" layout.
            Initialize();
        }

        /// <summary>
        /// Add banner item in banner
        /// </summary>
        /// <param name="item">Component</param>
        /// <returns>void</returns>
        public void AddItem(Component item)
        {
            // Items are made non-focusable so key focus stays on the Banner itself, which handles
            // Left/Right and moves the highlight inside the view.
            item.Focusable = false;
            // Only the bridge changes here; Pagination.TotalStep is refreshed from the bridge
            // count in UpdateLayout.
            basicBannerBridge.AddItem(item);
        }

        /// <summary>
        /// Removes item from Banner with given component index
        /// </summary>
        /// <param name="item">Component</param>
        /// <returns>void</returns>
        public void RemoveItem(Component item)
        {
            if (basicBannerView == null)
            {
                return;
            }

            // Only an item already wrapped by the view (its parent is a BannerItem) is removed,
            // and the wrapper's ItemIndex tells the view which slot to drop; any other item is
            // left untouched in the bridge.
            if (item.GetParent() is BannerItem itemParent)
            {
                basicBannerBridge.RemoveItem(item);
                basicBannerView.RemoveItem(itemParent.ItemIndex);
            }
        }

        /// <summary>
        /// Add banner item into the item buffer
        /// </summary>
        /// <code>
        /// // genertate Banner
        /// Banner UX_Banner = new Banner();
        ///
        /// UX_Banner.AddItemBuffer(UX_Button_0);
        /// UX_Banner.AddItemBuffer(UX_Button_1);
        /// UX_Banner.AddItemBuffer(UX_Button_2);
        /// UX_Banner.AddItemBuffer(UX_Button_3);
        /// UX_Banner.AddItemBuffer(UX_Button_4);
        /// UX_Banner.AddItemBuffer(UX_Button_5);
        /// UX_Banner.AddItemBuffer(UX_Button_6);
        /// UX_Banner.AddItemBuffer(UX_Button_7);
        /// </code>
        /// <param name="item">Component which need to add into buffer.</param>
        /// <returns>void</returns>
        public void AddItemBuffer(Component item)
        {
            return;
        }

        /// <summary>
        /// Removes item with given component index from the item buffer.
        /// </summary>
        /// <param name="item">Component which need to remove from the buffer</param>
        /// <returns>void</returns>
        public void RemoveItemBuffer(Component item)
        {
            return;
        }

        /// <summary>
        /// FocusChangedEvent
        /// </summary>
        public event EventHandler<int> FocusChangedEvent
        {
            add
            {
                focusChangedEventHandler += value;
            }
            remove
            {
                focusChangedEventHandler -= value;
            }
        }

        /// <summary>
        /// FocusedItemScaleFactor
        /// </summary>
        public float FocusedItemScaleFactor
        {
            set
            {
                // Forwarded to the view; while there is no view, writes are dropped and reads give
                // 0.
                if (basicBannerView != null)
                {
                    basicBannerView.FocusedItemScaleFactor = value;
                    return;
                }
                return;
            }
            get
            {
                if (basicBannerView != null)
                {
                    return basicBannerView.FocusedItemScaleFactor;
                }

                return 0.0f;
            }
        }

        /// <summary>
        /// EnableLoopScroll
        /// </summary>
        public bool EnableLoopScroll
        {
            get; set;
        }

        /// <summary>
        /// FocusedItemIndex
        /// </summary>
        public uint FocusedItemIndex
        {
            set
            {
                // The comparison is against a nullable int, so with no view it is false and the
                // null check below skips the rest.
                if (value == basicBannerView?.FocusedIndex)
                {
                    return;
                }

                if (basicBannerView != null)
                {
                    // FocusedIndex is read back after the assignment, so the event fires only if
                    // the index the view actually kept differs from the old one.
                    int prevIndex = basicBannerView.FocusedIndex;
                    basicBannerView.FocusedIndex = (int)value;
                    // Relayout so the new focus position is drawn right away.
                    basicBannerView.UpdateLayout();

                    if (GetElement("Pagination") is Pagination pagination)
                    {
                        pagination.CurrentStep = basicBannerView.FocusedIndex;
                    }

                    if (basicBannerView.FocusedIndex != prevIndex)
                    {
                        SendFocusChangedEvent();
                    }
                }
            }
            get
            {
                return (uint)basicBannerView?.FocusedIndex;
            }
        }

        /// <summary>
        /// ItemWidth
        /// </summary>
        public uint ItemWidth
        {
            set
            {
                // Stored even without a view so UpdateLayout can use it later; writing 0 makes
                // UpdateLayout fall back to the derived width, because only positive values count.
                // Before any write, the getter returns -1 cast to uint.
                userDefineSize = (int)value;
                if (basicBannerView != null)
                {
                    basicBannerView.BannerItemWidth = userDefineSize;
                }
            }

            get
            {
                return (uint)userDefineSize;
            }
        }

        /// <summary>
        /// ItemGap
        /// </summary>
        public uint ItemGap
        {
            set
            {
                if (basicBannerView != null)
                {
                    // Not stored anywhere when the view is null, so such a write is lost.
                    basicBannerView.ItemGap = (int)value;
                }
            }
            get
            {
                return (uint)basicBannerView?.ItemGap;
            }
        }

        /// <summary>
        /// EnableAutoScroll
        /// </summary>
        public bool EnableAutoScroll
        {
            set
            {
                // The equality check stops repeated writes of the same value from calling
                // SetAutoScrollTimer again.
                if (enableAutoScroll != value)
                {
                    enableAutoScroll = value;
                    SetAutoScrollTimer();
                }
            }
            get
            {
                return enableAutoScroll;
            }
        }

        /// <summary>
        /// AutoScrollTimerInterval
        /// </summary>
        public uint AutoScrollTimerInterval
        {
            set
            {
                // Stored first so a timer created later picks it up. With no timer,
                // SetAutoScrollTimer creates one only if auto-scroll is enabled and does nothing
                // otherwise.
                autoScrollTimerInterval = value;
                if (autoScrollTimer != null)
                {
                    // An existing timer takes the new interval in place, without being recreated.
                    autoScrollTimer.Interval = autoScrollTimerInterval;
                }
                else
                {
                    SetAutoScrollTimer();
                }
            }
            get
            {
                return autoScrollTimerInterval;
            }
        }

        /// <summary>
        /// ItemAspectRatio
        /// </summary>
        public float ItemAspectRatio
        {
            get
            {
                if (basicBannerView != null)
                {
                    return basicBannerView.ItemAspectRatio;
                }

                return 0.0f;
            }
            set
            {
                if (basicBannerView != null)
                {
                    basicBannerView.ItemAspectRatio = value;
                }
            }
        }

        /// <summary>
        /// EnableGeneralHighlightScaleAnimation
        /// </summary>
        public bool EnableGeneralHighlightScaleAnimation
        {
            get; set;
        }

        /// <summary>
        /// UpdateLayout
        /// </summary>
        /// <return>void</return>
        public override void UpdateLayout()
        {
            if (basicBannerView == null)
            {
                return;
            }

            // Skipped only when both dimensions are non-positive; a size of 0 by 100 still goes on
            // to layout.
            if (Size2D.Width <= 0 && Size2D.Height <= 0)
            {
                return;
            }

            base.UpdateLayout();

            int itemWidth = 0;
            // A positive user width wins; otherwise the width is the banner width minus the policy
            // margin on both sides. For example, width 1920 and Margin.X 96 give 1920 - 192 = 1728
            // pixels.
            if (userDefineSize > 0)
            {
                itemWidth = DisplayMetrics.Instance.UnitToPixel(userDefineSize);
            }
            else
            {
                itemWidth = Size2D.Width - (int)(PolicyManager.Instance.Margin.X * 2.0f);
            }

            // Clamp so an item is never wider than the banner; a user width that converts to 2000
            // px in a 1920 px banner becomes 1920.
            if (itemWidth > Size2D.Width)
            {
                itemWidth = Size2D.Width;
            }

            // The bridge's ItemSize is replaced, and the view flagged with ItemSizeChanged, only
            // when width or UnitSize.Height really differs, so repeated layouts at the same size
            // raise no flag.
            if (itemWidth != basicBannerBridge.ItemSize.Width || UnitSize.Height != basicBannerBridge.ItemSize.Height)
            {
                basicBannerView.ItemSizeChanged = true;
                basicBannerBridge.ItemSize = new global::Tizen.NUI.Size2D(itemWidth, UnitSize.Height);
            }

            // The view follows the banner's height-by-width mode before laying itself out.
            basicBannerView.LayoutParam.EnableGetHeightByWidth = this.LayoutParam.EnableGetHeightByWidth;
            basicBannerView.UpdateLayout();

            if (GetElement("Pagination") is Pagination pagination)
            {
                // The total comes from the bridge count, which includes items added by AddItem
                // since the last layout.
                pagination.TotalStep = basicBannerBridge.GetItemCount();
                pagination.CurrentStep = basicBannerView.FocusedIndex;
            }

            if (GetElement("ADText") is TextBox textBox)
            {
                if (GetElement("ADLayout") is Layout adLayout)
                {
                    // The ad row is hidden when the text is null, empty or only whitespace.
                    if (textBox.Text == null || textBox.Text.Trim().Length == 0)
                    {
                        adLayout.Hide();
                    }
                    else
                    {
                        adLayout.Show();
                    }
                }

                // The text box is pinned to the top and shifted by half the gap between item width
                // and banner width so it lines up with the item's edge. With item 1728 in banner
                // 1920, marginPixel is (1728 - 1920) / 2 = -96, so LTR gives X = 96 from the left,
                // and RTL gives X = -96 from the right edge, which is 96 inward.
                textBox.Position2D.Y = 0;
                textBox.PositionUsesPivotPoint = true;
                int marginPixel = (basicBannerBridge.ItemSize.Width - Size2D.Width) / 2;
                if (SystemProperty.Instance.UIDirection == UIDirection.Ltr)
                {
                    textBox.ParentOrigin = global::Tizen.NUI.ParentOrigin.TopLeft;
                    textBox.PivotPoint = global::Tizen.NUI.ParentOrigin.TopLeft;
                    textBox.Position2D.X = marginPixel * -1;
                }
                else
                {
                    textBox.ParentOrigin = global::Tizen.NUI.ParentOrigin.TopRight;
                    textBox.PivotPoint = global::Tizen.NUI.ParentOrigin.TopRight;
                    textBox.Position2D.X = marginPixel;
                }
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        protected override void Dispose(global::Tizen.NUI.DisposeTypes type)
        {
            // A second Dispose call returns at once.
            if (disposed)
            {
                return;
            }

            // Only explicit disposal releases the timer, handlers, view and bridge; other disposal
            // types go straight to the base.
            if (type == global::Tizen.NUI.DisposeTypes.Explicit)
            {
                if (autoScrollTimer != null)
                {
                    // The tick handler is detached first so OnAutoScrollTimerTick can no longer
                    // run during teardown.
                    autoScrollTimer.Tick -= OnAutoScrollTimerTick;
                    DestroyUtility.DestroyTimer(ref autoScrollTimer);
                }

                KeyEvent -= OnKeyEvent;
                FocusGained -= OnFocusGained;
                FocusLost -= OnFocusLost;

                DestroyUtility.DestroyView(ref basicBannerView);
                basicBannerBridge.Clear();
            }

            base.Dispose(type);
        }

        private void Initialize()
        {
            Name = "Banner";
            // Focusable so the banner itself receives the Left/Right keys and the focus events
            // subscribed below.
            Focusable = true;

            KeyEvent += OnKeyEvent;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;

            enableAutoScroll = false;

            // If the preset has an "ADText" TextBox, the view is given it as well; otherwise the
            // view is built over the bridge alone.
            TextBox textBox = GetElement("ADText") as TextBox;
            if (textBox == null)
            {
                basicBannerView = new BannerView(basicBannerBridge);
            }
            else
            {
                basicBannerView = new BannerView(basicBannerBridge, textBox);
            }

            if (GetElement("BannerView") is Layout layout)
            {
                basicBannerView.Name = "buttonBannerView";
                // UnitSize is zeroed and both resize policies are set to MatchParent, so the view
                // takes its size from the host layout.
                basicBannerView.UnitSize = new UnitSize(0, 0);
                basicBannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                basicBannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
                layout.Add(basicBannerView);
            }
            else
            {
                throw new ArgumentNullException(" BannerViewLayout is null. please check banner style ...");
            }
        }

        private bool OnKeyEvent(object sender, global::Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            // Only Left/Right key-down is handled, and it returns true even with no view, so the
            // key is consumed; every other key returns false and passes on.
            if (e.Key.State == global::Tizen.NUI.Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {
                    if (basicBannerView != null)
                    {
                        // Unlike the FocusedItemIndex setter, this path raises the event on every
                        // press without checking whether the index changed.
                        basicBannerView.MoveFocus(e.Key.KeyPressedName);

                        if (GetElement("Pagination") is Pagination pagination)
                        {
                            pagination.CurrentStep = basicBannerView.FocusedIndex;
                        }

                        SendFocusChangedEvent();
                    }
                    return true;
                }
            }

            return false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            if (basicBannerView != null)
            {
                // Called on both gain and loss; it only starts or stops the timer according to
                // enableAutoScroll, so focus changes alone never toggle auto-scroll.
                SetAutoScrollTimer();
                // Plays the focused-item animation on the item that currently holds the view's
                // focus.
                basicBannerView.AddFocusedAnimation(basicBannerView.FocusedIndex, true);
                basicBannerView.PlayFocusedAnimation();
            }
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            if (basicBannerView != null)
            {
                SetAutoScrollTimer();
                // Mirror of OnFocusGained: plays the unfocused animation on the same index.
                basicBannerView.AddUnFocusedAnimation(basicBannerView.FocusedIndex, false);
                basicBannerView.PlayUnFocusedAnimation();
            }
        }

        /// <summary>
        /// Creates the timer on first enable with the current interval and starts it; when
        /// auto-scroll is disabled, it stops an existing timer. The timer itself is destroyed only
        /// by Dispose.
        /// </summary>
        private void SetAutoScrollTimer()
        {
            if (enableAutoScroll)
            {
                if (autoScrollTimer == null)
                {
                    autoScrollTimer = new global::Tizen.NUI.Timer(autoScrollTimerInterval);
                    autoScrollTimer.Tick += OnAutoScrollTimerTick;
                }

                autoScrollTimer?.Start();
            }
            else
            {
                autoScrollTimer?.Stop();
            }
        }

        /// <summary>
        /// Returning true keeps the NUI timer repeating; false ends it, which happens once the view
        /// is gone or auto-scroll has been cleared.
        /// </summary>
        private bool OnAutoScrollTimerTick(object source, EventArgs e)
        {
            if (basicBannerView == null)
            {
                return false;
            }

            if (enableAutoScroll)
            {
                // With fewer than two items there is nothing to rotate, but true is still returned
                // so ticking continues in case items are added.
                if (basicBannerBridge.GetItemCount() >= 2)
                {
                    // Always steps right; what happens after the last item is up to
                    // BannerView.MoveFocus.
                    basicBannerView.MoveFocus("Right");
                    Pagination pagination = elements[elementName["Pagination"]] as Pagination;
                    if (pagination != null)
                    {
                        pagination.CurrentStep = basicBannerView.FocusedIndex;
                    }
                    SendFocusChangedEvent();
                }
                return true;
            }

            return false;
        }

        private void SendFocusChangedEvent()
        {
            if (basicBannerView == null)
            {
                return;
            }

            if (focusChangedEventHandler != null)
            {
                // Sends the view's current index, not the one before the move.
                focusChangedEventHandler(this, basicBannerView.FocusedIndex);
            }
        }

        /// <summary>
        /// Also resizes the "BannerView" layout as a side effect, switching its height policy to
        /// Reserved and giving it the computed unit height.
        /// </summary>
        internal override int GetHeightByWidth()
        {
            if (basicBannerView == null)
            {
                return 0;
            }

            int adHeight = 0;
            int paginationHeight = 0;
            int gap = 0;

            // Item height plus 4 pixels scaled by the display factor, converted to units; with
            // ItemRealHeight 600 and ScaleFactor 1.5 that is 606 pixels before conversion.
            int bannerViewHeight = DisplayMetrics.Instance.PixelToUnit(basicBannerView.ItemRealHeight() + (int)(4.0f * DisplayMetrics.Instance.ScaleFactor));
            if (GetElement("BannerView") is Layout layout)
            {
                layout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
                layout.UnitSizeHeight = bannerViewHeight;
            }

            if (GetElement("RootLayout") is Layout tempLayout)
            {
                // The root layout's gap is counted twice, once above and once below the ad row.
                gap = tempLayout.LayoutParam.ItemGap;
            }

            // Any missing element contributes 0; the ad row's height counts even when UpdateLayout
            // has hidden it.
            if (GetElement("ADLayout") is Component component)
            {
                adHeight = component.UnitSizeHeight;
            }

            if (GetElement("Pagination") is Pagination pagination)
            {
                paginationHeight = pagination.UnitSizeHeight;
            }

            // Units are summed, then converted to pixels; view 300, gap 10, ad 40 and pagination
            // 20 give 300 + 10 + 40 + 10 + 20 = 380 units.
            int totalHeight = DisplayMetrics.Instance.UnitToPixel(bannerViewHeight + gap + adHeight + gap + paginationHeight);

            return totalHeight;
        }
    }
}
