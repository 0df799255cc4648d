/*
 * Scrolls one content view along one axis inside a clipped area. The constructor nests an inner
 * root inside a clipping layer and adds a scroll bar beside it; every added child goes into that
 * root, and its first child is the scrolled content. UpdateLayout sizes the clip area and the
 * content, then brings the focused view or the last requested view back on screen. OnKey moves
 * focus with arrow keys and works out how far to shift the content, and OffsetContent applies the
 * shift with or without animation. After each shift ShowScrollBar updates the bar and starts a
 * timer that hides it again.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// @if OLD_DOC
    /// @addtogroup CAPI_TIZEN_TV_FLUX_COMPONENT_SCROLLABLEVIEW_MODULE
    /// @{
    /// @endif

    // ScrollView includes basic scroll scenario.
    /// @if OLD_DOC
    /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
    /// @{
    /// @endif
    /// @brief ScrollView class is basic class of scrollable component.
    /// @since_tizen 9.0
    public class ScrollView : Component
    {
        /// <summary>
        /// Orientation token compared with the constructor argument. Any value other than
        /// HORIZONTAL gets the vertical scroll bar and the vertical branches of the layout and
        /// scroll maths.
        /// </summary>
        internal static readonly string HORIZONTAL = "Horizontal";

        internal static readonly string VERTICAL = "Vertical";

        /// <summary>
        /// Fixed at construction. It decides which axis the content is stretched on, which arrow
        /// keys are handled and which position OffsetContent animates.
        /// </summary>
        private readonly string orientation;
        /// <summary>
        /// Outer layer that clips to its bounds. UpdateLayout can grow it past this view by the
        /// clipping padding, so content may show outside the view's own rectangle.
        /// </summary>
        private ComponentBase clipRoot;
        /// <summary>
        /// Holds the scrolled content as its first child. UpdateLayout shifts it forward by the
        /// padding so it stays lined up with this view while clipRoot grows.
        /// </summary>
        private ComponentBase root;

        /// <summary>
        /// When true, UpdateLayout widens the clip area on both sides to the UI area width and
        /// ignores the horizontal parts of ClippingOffset.
        /// </summary>
        private bool expandClippingWidthToUIArea = false;

        private Extents clippingOffset = null;

        /// <summary>
        /// Lives in clipRoot next to root, so it is clipped with the content but does not move when
        /// the content is offset.
        /// </summary>
        private ScrollBar scrollBar;

        /// <summary>
        /// Last view brought on screen by key navigation or RequestChildOnScreen. UpdateLayout
        /// targets it again when focus is not inside the content.
        /// </summary>
        private FluxView currentRequestView = null;

        /// <summary>
        /// Created lazily by OffsetContent and reused. A running animation is stopped at its final
        /// values before a new shift is measured or applied.
        /// </summary>
        private FluxAnimationPlayer scrollAni;

        /// <summary>
        /// Key into MotionSpec.specTable, which gives the timing and curve of animated scrolls.
        /// </summary>
        private MotionTypes motionType = MotionTypes.Scroll_04;

        // This property contains current scroll bar visibility status.
        private bool scrollbarVisiblity = false;

        // Scroll bar display timer
        private Timer scrollBarShowTimer;

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        /// @brief Constructor of ScrollView.
        /// @since_tizen 9.0
        /// @param [in] type The direction of scrolling.(Horizontal or Vertical)
        public ScrollView(string type)
        {
            orientation = type;

            // Fills this view and clips its children. Its position and size are recomputed in
            // UpdateLayout from the clipping padding.
            clipRoot = new ComponentBase()
            {
                Name = "RootForClip",
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                ClippingMode = ClippingModeType.ClipToBoundingBox
            };
            // base.Add is needed here because this class's Add puts children into root, which is
            // still null at this point, so the child would not be added.
            base.Add(clipRoot);

            root = new ComponentBase()
            {
                Name = "Root",
            };
            // root is a child of clipRoot, so content added later is clipped by clipRoot's bounds.
            clipRoot.Add(root);

            if (type == HORIZONTAL)
            {
                // A horizontal bar sits at the bottom centre and keeps that position whatever the
                // UI direction.
                scrollBar = new ScrollBar("C_ScrollBarH_01")
                {
                    Name = "ScrollBar",
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.BottomCenter,
                    PositionUsesPivotPoint = true
                };
            }
            else
            {
                scrollBar = new ScrollBar("C_ScrollBarV_01")
                {
                    Name = "ScrollBar",
                    PositionUsesPivotPoint = true
                };
                // A vertical bar sits on the right edge, or on the left edge in right-to-left
                // layouts. OnUIDirectionChagned repeats the same choice when the direction changes
                // later.
                if (FeatureManager.CurrentUIDirection == UIDirection.RightToLeft)
                {
                    scrollBar.ParentOrigin = ParentOrigin.CenterLeft;
                    scrollBar.PivotPoint = PivotPoint.CenterLeft;
                }
                else
                {
                    scrollBar.ParentOrigin = ParentOrigin.CenterRight;
                    scrollBar.PivotPoint = PivotPoint.CenterRight;
                }
            }
            clipRoot.Add(scrollBar);

            // Keeps the vertical bar on the correct side after the UI direction changes at run
            // time.
            UIDirectionChangedEvent += OnUIDirectionChagned;
        }
        /// @}

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        /// @brief To get or to set the property to control clipping with UI Area.
        /// @since_tizen 9.0
        public bool ExpandClippingWidthToUIArea
        {
            get { return expandClippingWidthToUIArea; }
            // Read only inside UpdateLayout, so a new value takes effect on the next UpdateLayout
            // call.
            set { expandClippingWidthToUIArea = value; }
        }
        /// @}

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        /// @brief To get or to set the property to determine clipping offset.
        /// @since_tizen 9.0
        public Extents ClippingOffset
        {
            get { return clippingOffset; }
            // Null means no extra clipping. Start, Top, End and Bottom are read only inside
            // UpdateLayout.
            set { clippingOffset = value; }
        }
        /// @}

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        ///
        /// @brief To get or to set the property to display scroll bar.
        ///
        /// @since_tizen 9.0
        ///
        /// If this property value is true, the scroll barwill displayed.
        public bool ScrollBarEnabled { get; set; } = true;

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        ///
        /// @brief To get or to set the property of scroll motion speed.
        ///
        /// @since_tizen 9.0
        ///
        /// The property can be assigned one of the MotionTypes enum.
        public string MotionType
        {
            get
            {
                return motionType.ToString();
            }
            set
            {
                // Matches MotionTypes names ignoring case. A string that cannot be parsed throws
                // InvalidOperationException.
                if (!Enum.TryParse(value, true, out motionType))
                    throw new InvalidOperationException(value + " is not supported motion type");
            }
        }
        /// @}

        /// @cond PRIVATE
        public override void Add(View child)
        {
            // Every child goes into root rather than into this view, so the first child added
            // becomes the scrolled content. When root is null the child is not added anywhere.
            if (root != null)
            {
                root.Add(child);
            }
        }
        /// @endcond

        /// @cond PRIVATE
        public override void Remove(View child)
        {
            // Mirrors Add. The child is removed from root when root exists; otherwise removal goes
            // to the base view.
            if (root != null)
            {
                root.Remove(child);
            }
            else
            {
                base.Remove(child);
            }
        }
        /// @endcond

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        ///
        /// @brief Force Layout Update and check clipping area.
        ///
        /// @since_tizen 9.0
        ///
        /// You can call this api when you want to refresh ui immediately.
        public override void UpdateLayout()
        {
            // Base layout runs first so SizeWidth and SizeHeight are final before the clip area is
            // derived from them.
            base.UpdateLayout();
            Log.Fatal("TV.FLUX.Component", $"[{this.Name}] ExpandClippingWidthToUIArea:{ExpandClippingWidthToUIArea} ClippingOffset: {ClippingOffset?.Start}, {ClippingOffset?.Top} {ClippingOffset?.End}* {ClippingOffset?.Bottom} UnitSizeWidth: {this.UnitSizeWidth}");
            Vector4 padding = null;
            // The Vector4 holds padding as left, top, right, bottom, and clipRoot and root below
            // read it in that order.
            if (ExpandClippingWidthToUIArea)
            {
                // Splits the spare UI-area width evenly on both sides. For example, a UI area of
                // 1920 px and a view 1000 px wide give 460 px per side.
                float extendWidth = (DisplayMetrics.Instance.UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width) - SizeWidth) / 2;
                if (ClippingOffset == null)
                {
                    padding = new Vector4(extendWidth, 0, extendWidth, 0);
                }
                else
                {
                    padding = new Vector4(extendWidth, ClippingOffset.Top, extendWidth, ClippingOffset.Bottom);
                }
            }
            else if (ClippingOffset != null)
            {
                padding = new Vector4(ClippingOffset.Start, ClippingOffset.Top, ClippingOffset.End, ClippingOffset.Bottom);
            }
            else
                padding = Vector4.Zero;

            // clipRoot moves back by the left and top padding and grows by both sides. root then
            // moves forward by the same amounts, so the content stays at this view's origin. With
            // 460 px per side, clipRoot X is -460 and 1920 wide, and root X is 460 inside it.
            clipRoot.PositionX = 0 - padding[0];
            clipRoot.PositionY = 0 - padding[1];
            clipRoot.SizeWidth = SizeWidth + padding[0] + padding[2];
            clipRoot.SizeHeight = SizeHeight + padding[1] + padding[3];

            root.UnitSize = this.UnitSize;
            root.PositionX = padding[0];
            root.PositionY = padding[1];
            // Only the first child of root is treated as content. A content that is not a
            // ComponentBase is skipped here, but OnKey still reads it.
            ComponentBase content = root.GetChildAt(0) as ComponentBase;
            if (content != null)
            {
                // The content's cross-axis size is set to this view's size, so it can only
                // overflow along the scroll axis.
                if (orientation == HORIZONTAL)
                {
                    content.SizeHeight = this.SizeHeight;
                }
                else
                {
                    content.SizeWidth = this.SizeWidth;
                }
                // The content is laid out before any child positions are measured for scrolling.
                content.UpdateLayout();

                /// re-layout
                FluxView focusedView = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView() as FluxView;
                // A focused view inside the content wins. Next comes the last requested view. Only
                // when there is neither is the content clamped.
                if (ScrollableUtil.IsDescendant(content, focusedView))
                    RequestChildOnScreen(focusedView);
                else if (currentRequestView != null)
                    RequestChildOnScreen(currentRequestView);
                else
                {
                    // Positive offset means a blank gap below the content. For example, with
                    // height 500, content 800 and PositionY -400, the offset is 100 and PositionY
                    // becomes -300. With content 300 and PositionY -50, the offset of 250 would
                    // push it below 0, so it is capped and PositionY becomes 0.
                    float offset = SizeHeight - content.SizeHeight - content.PositionY;
                    if (offset > 0)
                    {
                        if (content.PositionY + offset > 0)
                            offset = 0 - content.PositionY;
                        content.PositionY += offset;
                    }
                }
            }

            // The bar is one unit thick across the scroll axis and as long as this view along it.
            if (scrollBar != null)
            {
                if (orientation == HORIZONTAL)
                    scrollBar.UnitSize = new UnitSize(this.UnitSizeWidth, 1);
                else
                    scrollBar.UnitSize = new UnitSize(1, this.UnitSizeHeight);
                ShowScrollBar();
            }
        }
        /// @}

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        ///
        /// @brief Implementation of the KeyEvent method
        ///
        /// @details This method disables the functionality of the KeyEvents done by Tizen.NUI.BaseComponents.View.
        /// @details Please use OnKey methods instead. This will filter KeyEvents belongs to the BasicView.
        ///
        /// @since_tizen 9.0
        public override bool OnKey(Tizen.NUI.Key key)
        {
            // Only key-down arrow presses are handled. Key-up events and all other keys return
            // false so they reach other handlers.
            if (key.State == Key.StateType.Down)
            {
                switch (key.KeyPressedName)
                {
                    case "Up":
                    case "Down":
                    case "Left":
                    case "Right":
                        View content = root.GetChildAt(0);
                        if (content == null)
                            return false;
                        // Arrows across the scroll axis return false, so a parent can move focus
                        // that way.
                        if (orientation == HORIZONTAL)
                        {
                            if (key.KeyPressedName == "Up" || key.KeyPressedName == "Down")
                                return false;
                        }
                        else
                        {
                            if (key.KeyPressedName == "Left" || key.KeyPressedName == "Right")
                                return false;
                        }

                        View currentFocused = Tizen.NUI.FocusManager.Instance.GetCurrentFocusView();
                        // Asks the focus algorithm for the next view in the arrow's direction. A
                        // result outside the content counts as none, so the content scrolls and
                        // focus stays where it is.
                        View nextFocused = AutoFocusAlgorithm.Instance.GetNextFocusableView(currentFocused, null, ScrollableUtil.GetFocusDirection(key.KeyPressedName));
                        Log.Fatal("TV.FLUX.Component", $"----------->>> CurrentFocused:[{currentFocused?.ID}]{currentFocused?.Name}  nextFocused: [{nextFocused?.ID}]{nextFocused?.Name}");
                        if (!ScrollableUtil.IsDescendant(content, nextFocused))
                        {
                            nextFocused = null;
                        }

                        // Stops a running scroll at its end values, so the positions measured next
                        // are the settled ones.
                        if (scrollAni != null && scrollAni.State == FluxAnimationPlayer.States.Playing)
                            scrollAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);

                        Vector2 scrollAmount = Vector2.Zero;

                        if (nextFocused != null)
                        {
                            // Focus moves before the scroll amount is computed, so the measurement
                            // uses the newly focused view.
                            Tizen.NUI.FocusManager.Instance.SetCurrentFocusView(nextFocused);

                            // Layout padding is copied into Extents with a ushort cast per side;
                            // content that is not a Layout gets empty extents.
                            // GetChildOnScreenScrollAmount uses these values only for horizontal
                            // scrolling.
                            Extents padding = new Extents();
                            if (content is Layout layoutContent)
                            {
                                padding.Start = (ushort)layoutContent.LayoutParam.Padding.Left;
                                padding.End = (ushort)layoutContent.LayoutParam.Padding.Right;
                                padding.Top = (ushort)layoutContent.LayoutParam.Padding.Top;
                                padding.Bottom = (ushort)layoutContent.LayoutParam.Padding.Bottom;
                            }
                            // Records the target so a later UpdateLayout can bring it back on
                            // screen.
                            currentRequestView = GetShouldOnScreenView(nextFocused);
                            scrollAmount = GetChildOnScreenScrollAmount(content as FluxView, padding, currentRequestView);
                        }
                        else
                        {
                            // With no focus target inside the content, a subclass may supply a
                            // plain scroll step. The base GetScrollAmount returns null, so the key
                            // is not consumed.
                            scrollAmount = GetScrollAmount(key.KeyPressedName, content);
                            if ((object)scrollAmount == null)
                                return false;
                        }
                        Log.Fatal("TV.FLUX.Component", $"--------------------------------->>> scrollAmount:{scrollAmount[0]},{scrollAmount[1]}");
                        // Key scrolls are always animated. The key counts as handled even when the
                        // computed amount is zero.
                        OffsetContent(content as FluxView, scrollAmount, true);
                        ShowScrollBar();
                        return true;
                }
            }
            return false;
        }
        /// @}

        /// @if OLD_DOC
        /// @addtogroup FLUX_COMPONENT_SCROLLVIEW
        /// @{
        /// @endif
        /// @cond PRIVATE
        public void RequestChildOnScreen(FluxView child, bool flagMotion = false)
        {
            Log.Fatal("TV.FLUX.Component", $"child:{child?.Name} {child?.ID}");
            // Nothing to do without a child, root or content.
            if (child == null || root == null || root.GetChildCount() == 0)
                return;
            View content = root.GetChildAt(0);
            // Views outside the content are ignored and do not change currentRequestView.
            if (!ScrollableUtil.IsDescendant(content, child))
                return;

            // May swap an item for its enclosing ListH, so the whole row is brought on screen.
            currentRequestView = GetShouldOnScreenView(child);
            Extents padding = new Extents();
            if (content is Layout layoutContent)
            {
                padding.Start = (ushort)layoutContent.LayoutParam.Padding.Left;
                padding.End = (ushort)layoutContent.LayoutParam.Padding.Right;
                padding.Top = (ushort)layoutContent.LayoutParam.Padding.Top;
                padding.Bottom = (ushort)layoutContent.LayoutParam.Padding.Bottom;
            }
            Vector2 scrollAmount = Vector2.Zero;
            scrollAmount = GetChildOnScreenScrollAmount(content as FluxView, padding, currentRequestView);
            // Shifts only when some movement is needed. flagMotion defaults to false, so the calls
            // from UpdateLayout jump without animation.
            if (!scrollAmount[0].Equals(0) || !scrollAmount[1].Equals(0))
            {
                OffsetContent(content as FluxView, scrollAmount, flagMotion);
                ShowScrollBar();
            }
        }
        /// @endcond

        /// @if OLD_DOC
        /// This method calc. scrollAmount value considering aligh in relative position of focused and request view.
        /// @endif
        private FluxView GetShouldOnScreenView(View view)
        {
            if ( view == null)
                return null;
            // A view that is not a FluxView gives null, which makes GetChildOnScreenScrollAmount
            // return zero.
            FluxView fluxChild = view as FluxView;
            ScrollableBase scrollableParent = fluxChild?.GetParent() as ScrollableBase;
            // For an item whose parent is a ScrollableBase, walks up from that parent to root. It
            // returns the first ListH found, or the item itself when there is none.
            if (scrollableParent != null)
            {
                Container decentSearch = scrollableParent.GetParent();
                while (decentSearch != null && decentSearch != root)
                {
                    if (decentSearch is ListH listH)
                        return listH;
                    decentSearch = decentSearch.GetParent();
                }
            }
            return fluxChild;
        }

        /// @cond PRIVATE
        /// @if OLD_DOC
        /// This method get contents position and 'child' position. And check it in 'content'
        /// @endif
        private Vector2 GetChildOnScreenScrollAmount(FluxView content, Extents rootPadding, FluxView child)
        {
            // The result is added to the content position. It stays zero when content or child is
            // null.
            Vector2 ret = new Vector2(0, 0);
            if (content == null || child == null)
                return ret;
            // The visible area is in this view's coordinates. Padding, converted from units to
            // pixels, shrinks it only in the horizontal case.
            Rectangle area = new Rectangle(0, 0, (int)SizeWidth, (int)SizeHeight);
            if (orientation == HORIZONTAL)
            {
                area.X += DisplayMetrics.Instance.UnitToPixel(rootPadding.Start);
                area.Y += DisplayMetrics.Instance.UnitToPixel(rootPadding.Top);
                area.Width -= DisplayMetrics.Instance.UnitToPixel(rootPadding.Start + rootPadding.End);
                area.Height -= DisplayMetrics.Instance.UnitToPixel(rootPadding.Top + rootPadding.Bottom);
            }

            // parentPos is a zero vector, so the surface edges are exactly the area edges.
            Vector2 parentPos = new Vector2();
            int contentSurfaceX = (int)parentPos.X + area.X;
            int contentSurfaceY = (int)parentPos.Y + area.Y;
            int contentSurfaceX2 = (int)parentPos.X + area.Right();
            int contentSurfaceY2 = (int)parentPos.Y + area.Bottom();
            Log.Fatal("TV.FLUX.Component", $"----------->>> parentPos:{parentPos.X},{parentPos.Y} => {contentSurfaceX},{contentSurfaceY},{contentSurfaceX2},{contentSurfaceY2}");

            // The child's position is measured relative to this view, so it already includes the
            // current content offset.
            Vector2 childPos = ScrollableUtil.GetRelatePosition(this, child);
            int childX = (int)childPos.X;
            int childY = (int)childPos.Y;
            int childX2 = (int)(childPos.X + child.SizeWidth);
            int childY2 = (int)(childPos.Y + child.SizeHeight);
            Log.Fatal("TV.FLUX.Component", $"----------->>>[{child.ID}]{child.Name} childPos:{childPos.X},{childPos.Y} => {childX},{childY},{childX2},{childY2}");

            int offsetX = 0;
            int offsetY = 0;
            if (orientation == HORIZONTAL)
            {
                // offsetLeft is negative when the child starts left of the area, and offsetRight
                // is positive when it ends past the right edge. The Min keeps a child wider than
                // the area from losing its left edge. For example, an area of 0..1000 and a child
                // at 900..1100 give -100, which puts the child at 800..1000. A child at 900..2200
                // gives -900, which puts its left edge at 0.
                int offsetLeft = Math.Min(0, childX - contentSurfaceX);
                int offsetRight = Math.Max(0, childX2 - contentSurfaceX2);
                offsetX = offsetLeft != 0 ? offsetLeft : Math.Min(childX - contentSurfaceX, offsetRight);
                ret.X = 0 - offsetX;
            }
            else
            {
                // contentPosY is the content's top relative to this view, and childPosY is the
                // child's top inside the content.
                int contentPosY = (int)ScrollableUtil.GetRelatePosition(this, content).Y;
                int childPosY = (int)ScrollableUtil.GetRelatePosition(content, child).Y;
                // The child's bottom lies within the first screenful of content, so the content
                // scrolls back to the top.
                bool isFirstPage = childPosY + child.SizeHeight < area.Bottom();
                // area.Top() is 0 in the vertical case. The test is therefore whether the child
                // starts within the last view-height of content; if so, the content bottom is
                // aligned with the view bottom.
                bool isLastPage = childPosY > content.SizeHeight - (SizeHeight - area.Top());
                Log.Fatal("TV.FLUX.Component", $"----------->>>childPosY:{childPosY} child.SizeHeight:{child.SizeHeight} content.SizeHeight:{content.SizeHeight} isFirstPage:{isFirstPage} isLastPage:{isLastPage}");
                if (isFirstPage)
                {
                    ret.Y = 0 - content.PositionY;
                }
                else if (isLastPage)
                {
                    ret.Y = SizeHeight - content.SizeHeight - content.PositionY;
                }
                else
                {
                    // Otherwise the surface shrinks to a band the child's height, centred in the
                    // area. For example, with height 600, a child 100 high at Y 600 and PositionY
                    // -300, the band is 250..350. The result is -350, giving PositionY -650 with
                    // the child at 250..350.
                    int offsetItem = (int)((area.Height - child.SizeHeight) / 2);
                    contentSurfaceY += offsetItem;
                    contentSurfaceY2 -= offsetItem;

                    int offsetTop = Math.Min(0, childY - contentSurfaceY);
                    int offsetBottom = Math.Max(0, childY2 - contentSurfaceY2);
                    offsetY = offsetTop != 0 ? offsetTop : Math.Min(childY - contentSurfaceY, offsetBottom);
                    ret.Y = 0 - offsetY;
                    Log.Fatal("TV.FLUX.Component", $"----------->>> content.PositionY:{content.PositionY} contentPosY:{contentPosY} ret.Y:{ret.Y} content.SizeHeight:{content.SizeHeight} SizeHeight: {SizeHeight}");
                    // Keeps the content bottom from rising above this view's bottom after
                    // centring.
                    if (contentPosY + ret.Y + content.SizeHeight < SizeHeight) /// prevent blank space
                        ret.Y = SizeHeight - content.SizeHeight - content.PositionY;
                    // Keeps the content top from moving below this view's top.
                    if (content.PositionY + ret.Y > 0)
                        ret.Y = 0 - (content.PositionY) ;
                }
            }
            Log.Fatal("TV.FLUX.Component", $"----------->>> ret.X:{ret.X} ret.Y:{ret.Y}");
            return ret;
        }
        /// @endcond

        /// @cond PRIVATE
        /// @if OLD_DOC
        /// If the 'flagAni' is true, This method make animation from content.PositionX to content.PositionX + scrollAmount[0].
        /// If the 'flagAni' is false, This method calc. content.PositionX by content.PositionX + scrollAmount[0].
        /// @endif
        private void OffsetContent(FluxView content, Vector2 scrollAmount, bool flagAni)
        {
            // Null content, null amount or a zero amount leaves everything as it is.
            if (content == null || (object)scrollAmount == null || scrollAmount.Equals(Vector2.Zero))
                return;
            if (scrollAni == null)
            {
                // Undefined is only the initial type. Each animated scroll takes its timing from
                // the motionType spec.
                scrollAni = new FluxAnimationPlayer(MotionTypes.Undefined);
            }
            else if (scrollAni.State == FluxAnimationPlayer.States.Playing)
            {
                scrollAni.Stop(FluxAnimationPlayer.EndActions.StopFinal);
            }
            if (flagAni)
            {
                // Clears earlier targets so only this shift is played.
                scrollAni.Clear();
                Log.Info("TV.FLUX.Component", $"MotionType : {motionType}");
                MotionSpec spec;
                // When motionType has no spec, nothing is queued and Play runs an empty animation.
                if (MotionSpec.specTable.TryGetValue(motionType, out spec))
                {
                    // Only the scroll axis is animated; a cross-axis component is ignored.
                    if (!scrollAmount[0].Equals(0) && orientation == HORIZONTAL)
                    {
                        scrollAni.AnimateTo(content, "PositionX", content.PositionX + scrollAmount[0], spec.StartTime, spec.EndTime, spec.Curve);
                    }
                    if (!scrollAmount[1].Equals(0) && orientation == VERTICAL)
                    {
                        scrollAni.AnimateTo(content, "PositionY", content.PositionY + scrollAmount[1], spec.StartTime, spec.EndTime, spec.Curve);
                    }
                }
                scrollAni.Play();
            }
            else
            {
                // Without animation, both components are applied at once.
                content.PositionX += scrollAmount[0];
                content.PositionY += scrollAmount[1];
            }
        }
        /// @endcond

        /// @if OLD_DOC
        /// If the scroll bar is visible, You can set visible status to invisible in some direction.
        /// @endif
        private void ShowScrollBar()
        {
            if (scrollBar == null)
                return;
            // A disabled bar is hidden through opacity only and keeps its place in the tree.
            if (!ScrollBarEnabled)
            {
                scrollBar.Opacity = 0;
            }
            else
            {
                View content = root.GetChildAt(0);
                if (content == null)
                    return;
                Log.Fatal("TV.FLUX.Component", $"----------->>> content Size:{content.SizeWidth}*{content.SizeHeight}  Size: {SizeWidth}*{SizeHeight}");

                if (orientation == HORIZONTAL)
                {
                    // Content that fits along the scroll axis hides the bar and returns early
                    // without starting the hide timer.
                    if (content.SizeWidth < SizeWidth || content.SizeWidth.Equals(SizeWidth))
                    {
                        scrollBar.Opacity = 0;
                        return;
                    }
                }
                else
                {
                    if (content.SizeHeight < SizeHeight || content.SizeHeight.Equals(SizeHeight))
                    {
                        scrollBar.Opacity = 0;
                        return;
                    }
                }

                // The appear animation plays only when the bar is not already showing, so repeated
                // scrolls do not restart it.
                if (scrollbarVisiblity == false)
                {
                    scrollBar.RaiseToTop();
                    scrollBar.ShowWithAppearAnimation();
                }

                if (orientation == HORIZONTAL)
                {
                    scrollBar.MinValue = 0;
                    // The range runs from 0 to the overflow in pixels. The current value is the
                    // absolute content offset, capped at the maximum. For example, content 2000
                    // wide in a view 600 wide gives a maximum of 1400.
                    scrollBar.MaxValue = (uint)(content.SizeWidth - SizeWidth);

                    uint currentValue = (uint)Math.Abs(content.PositionX);
                    if (currentValue > scrollBar.MaxValue)
                        currentValue = scrollBar.MaxValue;
                    scrollBar.CurrentValue = currentValue;
                    // Thumb length is the bar length times the visible fraction. A 600 px bar over
                    // 600 of 2000 gives 180 px, converted to units.
                    scrollBar.ScrollSize = new UnitSize(DisplayMetrics.Instance.PixelToUnit((int)(scrollBar.SizeWidth * SizeWidth / content.SizeWidth)), 1);
                }
                else
                {
                    scrollBar.MinValue = 0;
                    scrollBar.MaxValue = (uint)(content.SizeHeight - SizeHeight);

                    uint currentValue = (uint)Math.Abs(content.PositionY);
                    if (currentValue > scrollBar.MaxValue)
                        currentValue = scrollBar.MaxValue;
                    scrollBar.CurrentValue = currentValue;
                    scrollBar.ScrollSize = new UnitSize(1, DisplayMetrics.Instance.PixelToUnit((int)(scrollBar.SizeHeight * SizeHeight / content.SizeHeight)));
                }

                // Created once with a 1200 ms interval. Every later show reuses the same timer.
                if (scrollBarShowTimer == null)
                {
                    scrollBarShowTimer = new Timer(1200);
                    scrollBarShowTimer.Tick += OnShowTimerTick;
                }

                // Started on each visible show, so the bar hides after the most recent scroll.
                scrollBarShowTimer.Start();
                scrollbarVisiblity = true;
            }
        }

        /// <summary>
        /// Fades the bar out and marks it hidden, so the next ShowScrollBar plays the appear
        /// animation again. Returning false ends the timer after this tick.
        /// </summary>
        private bool OnShowTimerTick(object source, EventArgs e)
        {
            if (scrollBar != null)
            {
                scrollBar.HideWithDisappearAnimation();
                scrollbarVisiblity = false;
            }
            return false;
        }

        /// @cond PRIVATE
        /// @if OLD_DOC
        /// UIDirectionChanged event handler callback method.
        /// @endif
        private void OnUIDirectionChagned(object sender, DirectionChangedEventArgs e)
        {
            // Mirrors the constructor: the vertical bar sits on the left in right-to-left layouts.
            // A horizontal bar keeps its bottom-centre position.
            if (e.ParentUIDirection == UIDirection.RightToLeft)
            {
                if (scrollBar != null && orientation != HORIZONTAL)
                {
                    scrollBar.ParentOrigin = ParentOrigin.CenterLeft;
                    scrollBar.PivotPoint = PivotPoint.CenterLeft;
                }
            }
            else
            {
                if (scrollBar != null && orientation != HORIZONTAL)
                {
                    scrollBar.ParentOrigin = ParentOrigin.CenterRight;
                    scrollBar.PivotPoint = PivotPoint.CenterRight;
                }
            }
        }
        /// @endcond

        /// @cond PRIVATE
        /// @if OLD_DOC
        /// Get 'view' element amount by 'direction' from current scroll position.
        /// If the elements amount is zero, This method should return null.
        /// @endif
        protected virtual Vector2 GetScrollAmount(string direction, View content)
        {
            // Base step is null, meaning nothing to scroll. A subclass returns the amount to add
            // to the content position for an arrow key that finds no focus target.
            return null;
        }
        /// @endcond

        /// @cond PRIVATE
        /// @if OLD_DOC
        /// The Dispose method which is called by the both Dispose(). First is called by the user and the other is called by the finalizer.
        /// @endif
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call returns at once.
            if (disposed)
            {
                return;
            }

            // Owned objects are freed only on an explicit Dispose. The tick handler is removed
            // before the timer is destroyed, so it cannot fire on a destroyed bar.
            if (type == DisposeTypes.Explicit)
            {
                if (scrollBarShowTimer != null)
                {
                    scrollBarShowTimer.Tick -= OnShowTimerTick;
                    DestroyUtility.DestroyTimer<Timer>(ref scrollBarShowTimer);
                }

                DestroyUtility.DestroyFluxAnimationPlayer<FluxAnimationPlayer>(ref scrollAni);

                // The bar and root are destroyed before clipRoot, which contains them.
                DestroyUtility.DestroyView<ScrollBar>(ref scrollBar);
                DestroyUtility.DestroyView<ComponentBase>(ref root);
                DestroyUtility.DestroyView<ComponentBase>(ref clipRoot);
            }

            // Base disposal runs last, after this class's own objects are freed.
            base.Dispose(type);
        }
        /// @endcond
    }
    /// @}
    /// @if OLD_DOC
    /// @}
    /// @endif
}
