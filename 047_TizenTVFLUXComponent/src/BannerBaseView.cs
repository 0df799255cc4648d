/*
 * Shows a horizontal banner of three slots (left, center and right) inside a centred flex layout,
 * with the focused item in the center slot and its wrap-around neighbours at the sides. AddItem,
 * RemoveItem, MoveFocus and the FocusedItemIndex setter end by calling UpdateItemIndex, which
 * derives the neighbour indexes and passes them to UpdateItemGroup to refill the slots. When
 * itemListBuffer holds entries, the side slots take items from it where it has the index. If it is
 * also no longer than itemList, the center slot cross-fades between two stacked layers with a
 * six-player highlight animation. The focus and normal animations get their targets only when
 * UpdateLayout runs with a positive size, because UpdateLayout sizes every slot and item and then
 * rebuilds those animations.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using static Tizen.NUI.Animation;

namespace Tizen.TV.FLUX.Component
{
    internal class BannerBaseView : Component
    {
        /// <summary>
        /// Indexes into bannerItemGroup, itemFocusedAni and itemNormalAni. CreateBannerItemGroup
        /// adds the slots to the flex layout in this same order, so Left is element 0 and Right is
        /// element 2.
        /// </summary>
        private enum ItemPos : int
        {
            Left = 0,
            Center,
            Right,
        }

        /// <summary>
        /// A slot container holding up to two stacked layers, each found by the child name it is
        /// given on assignment. The center slot uses both layers for cross-fades; the side slots
        /// use only TopItem.
        /// </summary>
        private class BannerBaseItem : Component
        {
            const string TOPITEM_NAME = "TopItem";
            const string BOTTOMITEM_NAME = "BottomItem";

            /// <summary>
            /// Reading returns the child named TopItem, or null when there is none. Assigning
            /// renames and adds the item without removing an existing top layer, so callers clear
            /// the slot or call RemoveTopItem first.
            /// </summary>
            public ComponentBase TopItem
            {
                get
                {
                    return GetTopItem();
                }
                set
                {
                    SetTopItem(value);
                }
            }

            public ComponentBase BottomItem
            {
                get
                {
                    return GetBottomItem();
                }
                set
                {
                    SetBottomItem(value);
                }
            }

            public BannerBaseItem() {}

            /// <summary>
            /// Empties both layers and any other children of the slot. UpdateItemGroup uses it to
            /// clear the side slots before refilling them.
            /// </summary>
            public void RemoveItem()
            {
                RemoveAllItems();
            }

            /// <summary>
            /// Does nothing when no top layer is present, so it can be called on an empty slot.
            /// </summary>
            public void RemoveTopItem()
            {
                if (FindChildByName(TOPITEM_NAME) != null)
                {
                    Remove(FindChildByName(TOPITEM_NAME));
                }
            }

            public void RemoveBottomItem()
            {
                if (FindChildByName(BOTTOMITEM_NAME) != null)
                {
                    Remove(FindChildByName(BOTTOMITEM_NAME));
                }
            }

            protected override void Dispose(DisposeTypes type)
            {
                if (disposed)
                {
                    return;
                }

                base.Dispose(type);
            }

            /// <summary>
            /// Overwrites the item's own Name, which is what lets GetTopItem look it up by name
            /// later.
            /// </summary>
            private void SetTopItem(ComponentBase item)
            {
                item.Name = TOPITEM_NAME;
                Add(item);
                Tizen.Log.Info("TV.FLUX.Component", "this.Name = " + this.Name + ", item.Name = " + item.Name);
            }

            /// <summary>
            /// The is-check keeps a same-named child that is not a ComponentBase from being
            /// returned; such a child yields null.
            /// </summary>
            private ComponentBase GetTopItem()
            {
                ComponentBase ret = null;

                if (FindChildByName(TOPITEM_NAME) != null && FindChildByName(TOPITEM_NAME) is ComponentBase)
                {
                    ret = FindChildByName(TOPITEM_NAME) as ComponentBase;
                }

                return ret;
            }

            /// <summary>
            /// Same naming scheme as SetTopItem, using the bottom layer name.
            /// </summary>
            private void SetBottomItem(ComponentBase item)
            {
                item.Name = BOTTOMITEM_NAME;
                Add(item);
                Tizen.Log.Fatal("TV.FLUX.Component", "this.Name = " + this.Name + ", item.Name = " + item.Name);
            }

            private ComponentBase GetBottomItem()
            {
                ComponentBase ret = null;

                if (FindChildByName(BOTTOMITEM_NAME) != null && FindChildByName(BOTTOMITEM_NAME) is ComponentBase)
                {
                    ret = FindChildByName(BOTTOMITEM_NAME) as ComponentBase;
                }

                return ret;
            }

            /// <summary>
            /// The count is read once before the loop and child 0 is removed on each pass, because
            /// each removal shrinks ChildCount and shifts the remaining children down. Indexing by
            /// i would skip every other child. Example: three children take three passes, each
            /// removing the current first child.
            /// </summary>
            private void RemoveAllItems()
            {
                uint count = ChildCount;

                Tizen.Log.Info("TV.FLUX.Component", "this.Name = " + this.Name + ", child count = " + count);
                for (uint i = 0; i < count; i++)
                {
                    Remove(GetChildAt(0));
                }
            }
        }  // end of class BannerBaseItem

        /// <summary>
        /// The items in focus order. focusedItemIndex points into this list, and the center slot is
        /// filled from it.
        /// </summary>
        private List<ComponentBase> itemList = null;
        /// <summary>
        /// Items for the side slots: a side slot takes the buffer entry at its index when the
        /// buffer is long enough, otherwise the itemList entry. A non-empty buffer also switches
        /// the center slot to the cross-fading path in UpdateItemGroup.
        /// </summary>
        private List<ComponentBase> itemListBuffer = null;
        
        /// <summary>
        /// Index into itemList of the item shown in the center slot. UpdateItemIndex clamps it to
        /// the last item, and resets it to 0 when at most one item exists.
        /// </summary>
        private uint focusedItemIndex = 0;
        private bool enableLoopScroll = false;
        private const int SCALE_ANIMATION_DURATION = 300;
        private bool enableGeneralHighlightScaleAnimation = false;
        /// <summary>
        /// Requested item width in layout units; 0 means ItemRealWidth derives the width from the
        /// UI area and margins.
        /// </summary>
        private uint bannerItemWidth = 0;
        /// <summary>
        /// Width-to-height ratio, read only by ItemRealHeight; values at or below 1e-05 give a
        /// height of 0.
        /// </summary>
        private float itemAspectRatio = 0f;

        /// <summary>
        /// Horizontal flex container that parents the three slots.
        /// </summary>
        private Layout rootLayout = null;
        /// <summary>
        /// Left, center and right slots, indexed by ItemPos.
        /// </summary>
        private BannerBaseItem[] bannerItemGroup = null;
        private const int GROUP_ITEM_COUNT = 3;

        /// <summary>
        /// One 300 ms animation per slot for the focused look and one for the unfocused look.
        /// UpdateAnimationData rebuilds them, and SetFocusedAnimation or SetNormalAnimation plays
        /// them.
        /// </summary>
        private Animation[] itemFocusedAni = null;
        private Animation[] itemNormalAni = null;
        
        /// <summary>
        /// Center-anchored container, sized to the UI area width by UpdateLayout, that carries the
        /// left and right scroll shadows at its edges.
        /// </summary>
        private FluxView scrollShadowRootView = null;
        private ScrollShadow leftScrollShadow = null;
        private ScrollShadow rightScrollShadow = null;

        // animation for general highlight
        private AnimationPlayer[] itemGeneralHighlightAni = null;
        /// <summary>
        /// Six players: index 0 moves, 1 fades and 4 scales the outgoing center item; index 2
        /// fades, 3 moves and 5 scales the incoming one.
        /// </summary>
        private const int ANIMATION_COUNT = 6;
        /// <summary>
        /// Horizontal offsets in layout units at which the incoming center item starts and to which
        /// the outgoing one moves: 32 with the scale animation enabled, 4 without.
        /// </summary>
        private const int OFFSET_32 = 32;
        private const int OFFSET_4 = 4;
        /// <summary>
        /// Player lengths and timing arguments, in milliseconds, for the highlight animation.
        /// </summary>
        private const int ANIMATION_DURATION_833 = 833;
        private const int ANIMATION_DURATION_500 = 500;
        private const int ANIMATION_DURATION_67 = 67;
        private const int ANIMATION_DURATION_900 = 900;

        /// <summary>
        /// All child views and animations are built here, so every slot and animation array exists
        /// before any public member is used.
        /// </summary>
        public BannerBaseView()
        {
            Initialize();
        }

        /// <summary>
        /// Update the layout.
        /// </summary>
        public override void UpdateLayout()
        {
            // Without a positive size no slot can be placed, so the previous layout is kept.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // Slots and items share one pixel width, taken from bannerItemWidth or, when that is
            // 0, from the UI area minus margins.
            int itemWidthPixel = ItemRealWidth(bannerItemWidth);

            Tizen.Log.Info("Banner", "------------------------, width = " + Size2D.Width + ", height = " + Size2D.Height + ", itemWidthPixel = " + itemWidthPixel);

            rootLayout.Size2D = new Size2D(Size2D.Width, Size2D.Height);

            // The shadow container spans the UI area width rather than the view width, so the
            // shadows sit at the edges of the UI area while the height follows the view.
            scrollShadowRootView.Size2D = new Size2D(DisplayMetrics.Instance.UnitToPixel(PolicyManager.Instance.UIAreaUnitSize.Width), Size2D.Height);

            for (int i = 0; i < GROUP_ITEM_COUNT; i++)
            {
                bannerItemGroup[i].Size2D = new Size2D(itemWidthPixel, Size2D.Height);
            }

            // Every item, shown or not, is sized now so it already fits a slot when
            // UpdateItemGroup places it.
            int count = itemList.Count;

            for (int i = 0; i < count; i++)
            {
                itemList[i].Size2D = new Size2D(itemWidthPixel, Size2D.Height);
                itemList[i].UpdateLayout();
            }

            // Buffer items get the same size, so they match the main items when shown in the side
            // slots.
            count = itemListBuffer.Count;
            for (int i = 0; i < count; i++)
            {
                itemListBuffer[i].Size2D = new Size2D(itemWidthPixel, Size2D.Height);
                itemListBuffer[i].UpdateLayout();
            }

            // The flex layout runs first; UpdateAnimationData then overwrites each slot's X and
            // rebuilds the focus animations from the new width and gap.
            rootLayout.UpdateLayout();
            UpdateAnimationData(itemWidthPixel);
        }

        /// <summary>
        /// Add item.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public void AddItem(Component item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "add item, item.Name = " + item.Name);
            // InitItem resets opacity, scale and offset so the item enters fully visible at its
            // original scale. After appending, the slots are refilled at the current focus.
            InitItem(item);
            itemList.Add(item);

            UpdateItemIndex("Right");
        }

        /// <summary>
        /// Remove item.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveItem(Component item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "remove item, item.Name = " + item.Name);
            // A missing item leaves the list unchanged, but the slots are still refilled. If the
            // focused index now lies past the end, UpdateItemIndex moves it to the last item.
            itemList.Remove(item);

            UpdateItemIndex("Right");
        }

        /// <summary>
        /// Add item buffer.
        /// </summary>
        /// <param name="item">The item to be added to buffer.</param>
        public void AddItemBuffer(Component item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "add item buffer, item.Name = " + item.Name);
            // Only prepares and stores the item; the slots are not refreshed until the next
            // UpdateItemIndex call.
            InitItem(item);
            itemListBuffer.Add(item);
        }

        /// <summary>
        /// Remove item buffer.
        /// </summary>
        /// <param name="item">The item to be removed from buffer.</param>
        public void RemoveItemBuffer(Component item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "remove item buffer, item.Name = " + item.Name);
            itemListBuffer.Remove(item);

            // The slots are refilled only when the removed item is currently the top layer of a
            // side slot, since only side slots show buffer entries.
            if (bannerItemGroup[(int)ItemPos.Left].TopItem == item || item == bannerItemGroup[(int)ItemPos.Right].TopItem)
            {
                UpdateItemIndex("Right");
            }
        }

        /// <summary>
        /// Add item.
        /// </summary>
        /// <param name="item">The item to be added.</param>
        public void AddItem(ComponentBase item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "add item, item.Name = " + item.Name);
            // Same steps as the Component overload.
            InitItem(item);
            itemList.Add(item);

            UpdateItemIndex("Right");
        }

        /// <summary>
        /// Remove item.
        /// </summary>
        /// <param name="item">The item to be removed.</param>
        public void RemoveItem(ComponentBase item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "remove item, item.Name = " + item.Name);
            itemList.Remove(item);

            UpdateItemIndex("Right");
        }

        /// <summary>
        /// Add item buffer.
        /// </summary>
        /// <param name="item">The item to be added to buffer.</param>
        public void AddItemBuffer(ComponentBase item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "add item buffer, item.Name = " + item.Name);
            InitItem(item);
            itemListBuffer.Add(item);
        }

        /// <summary>
        /// Remove item buffer.
        /// </summary>
        /// <param name="item">The item to be removed from buffer.</param>
        public void RemoveItemBuffer(ComponentBase item)
        {
            Tizen.Log.Info("TV.FLUX.Component", "remove item buffer, item.Name = " + item.Name);
            itemListBuffer.Remove(item);

            if (bannerItemGroup[(int)ItemPos.Left].TopItem == item || item == bannerItemGroup[(int)ItemPos.Right].TopItem)
            {
                UpdateItemIndex("Right");
            }
        }

        /// <summary>
        /// Move focus.
        /// </summary>
        /// <param name="direction">The direction to move the focus.</param>
        public void MoveFocus(string direction)
        {
            // Example with four items: focus 0 and Left gives 3, and UpdateItemIndex then shows
            // items 2, 3 and 0. Focus 3 and Right gives 0.
            int itemCount = itemList.Count;

            Tizen.Log.Info("TV.FLUX.Component", "direction = " + direction + ", itemCount = " + itemCount);
            // With zero or one item there is nothing to move to, so no sound plays and the slots
            // stay as they are.
            if (itemCount <= 1)
            {
                return;
            }

            AudioFeedback.Instance.Play(AudioFeedback.Pattern.MoveNavigation);

            if (direction == "Left")
            {
                // With two items, either direction toggles between 0 and 1. An index outside 0 and
                // 1 is left unchanged here and clamped later by UpdateItemIndex.
                if (itemCount == 2)
                {
                    if (focusedItemIndex == 1)
                    {
                        focusedItemIndex = 0;
                    }
                    else if (focusedItemIndex == 0)
                    {
                        focusedItemIndex = 1;
                    }
                }
                else if (focusedItemIndex == 0)
                {
                    // Moving left from the first item wraps to the last.
                    focusedItemIndex = (uint)itemCount - 1;
                }
                else
                {
                    focusedItemIndex--;
                }
            }
            else if (direction == "Right")
            {
                if (itemCount == 2)
                {
                    if (focusedItemIndex == 0)
                    {
                        focusedItemIndex = 1;
                    }
                    else if (focusedItemIndex == 1)
                    {
                        focusedItemIndex = 0;
                    }
                }
                else if ((int)focusedItemIndex == itemCount - 1)
                {
                    focusedItemIndex = 0;
                }
                else
                {
                    focusedItemIndex++;
                }
            }

            // Any other direction string leaves the index unchanged but still refreshes the slots.
            UpdateItemIndex(direction);
        }

        /// <summary>
        /// Set focused animation.
        /// </summary>
        public void SetFocusedAnimation()
        {
            // Stops a running unfocused animation in each slot before starting the focused one, so
            // the two never drive the same property at once. The sides move outward and the center
            // scales up.
            for (int i = 0; i < GROUP_ITEM_COUNT; i++)
            {
                Tizen.Log.Info("TV.FLUX.Component", "i = " + i + ", x = " + bannerItemGroup[i].Position2D.X + ", y = " + bannerItemGroup[i].Position2D.Y);
                if (itemNormalAni[i] != null && itemNormalAni[i].State == States.Playing)
                {
                    itemNormalAni[i].Stop();
                }

                itemFocusedAni[i].Play();
            }
        }

        /// <summary>
        /// Set normal animation.
        /// </summary>
        public void SetNormalAnimation()
        {
            // Mirror of SetFocusedAnimation: returns the sides to their resting X and the center
            // to its original scale.
            for (int i = 0; i < GROUP_ITEM_COUNT; i++)
            {
                if (itemFocusedAni[i] != null && itemFocusedAni[i].State == States.Playing)
                {
                    itemFocusedAni[i].Stop();
                }

                itemNormalAni[i].Play();
            }
        }

        /// <summary>
        /// Gets or sets whether the loop scroll is enabled.
        /// </summary>
        public bool EnableLoopScroll
        {
            get
            {
                return enableLoopScroll;
            }
            set
            {
                enableLoopScroll = value;
            }
        }

        /// <summary>
        /// Gets number of item.
        /// </summary>
        public int ItemCount
        {
            get
            {
                // Counts itemList only; buffer entries are not included.
                return itemList.Count;
            }
        }

        /// <summary>
        /// Gets or sets the index of the focused item.
        /// </summary>
        public uint FocusedItemIndex
        {
            get
            {
                return focusedItemIndex;
            }

            set
            {
                // Assigning the current value does nothing. A new value is not range-checked here;
                // UpdateItemIndex clamps it, and the center change is animated as a rightward
                // move.
                if (focusedItemIndex != value)
                {
                    focusedItemIndex = value;
                    UpdateItemIndex("Right");
                }
            }
        }

        /// <summary>
        /// Gets or sets the width of an item.
        /// </summary>
        public uint ItemWidth
        {
            get
            {
                // Reports the effective width. Because the pixel width is converted back to units,
                // a stored 0 reads back as the derived width rather than 0.
                return (uint)DisplayMetrics.Instance.PixelToUnit(ItemRealWidth(bannerItemWidth));
            }
            set
            {
                // Only stored; it takes effect at the next UpdateLayout.
                bannerItemWidth = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal gap between items in a banner.
        /// </summary>
        public uint ItemGap
        {
            get
            {
                // The gap is kept in units on the layout parameters; UpdateAnimationData converts
                // it to pixels.
                return (uint)rootLayout.LayoutParam.ItemGap;
            }
            set
            {
                // Re-runs the flex layout at once. The slot positions and focus animations that
                // depend on the gap are recomputed only by UpdateLayout.
                if (rootLayout.LayoutParam.ItemGap != value)
                {
                    rootLayout.LayoutParam.ItemGap = (int)value;
                    rootLayout.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Gets or sets the aspect ratio of an item.
        /// </summary>
        public float ItemAspectRatio
        {
            get
            {
                return itemAspectRatio;
            }

            set
            {
                // Only stored; ItemRealHeight reads it on demand.
                itemAspectRatio = value;
                Tizen.Log.Info("TV.FLUX.Component", "itemAspectRatio = " + itemAspectRatio);
            }
        }

        /// <summary>
        /// Gets or sets the focused in/out effect of an item.
        /// </summary>
        public bool EnableGeneralHighlightScaleAnimation
        {
            get
            {
                return enableGeneralHighlightScaleAnimation;
            }
            set
            {
                // UpdateItemGroup reads this to choose the incoming item's starting offset.
                // PlayGeneralHighlightAnimation reads it to choose between the 32-unit path with
                // scale players and the 4-unit path without them.
                enableGeneralHighlightScaleAnimation = value;
            }
        }

        /// <summary>
        /// Dispose this object
        /// </summary>
        /// <param name="type">Select "Dispose Type" </param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            // Only an explicit dispose releases the owned views, animations and lists; in either
            // case the base class is disposed afterwards. The shadows are destroyed before their
            // container.
            if (type == DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView<ScrollShadow>(ref leftScrollShadow);
                DestroyUtility.DestroyView<ScrollShadow>(ref rightScrollShadow);
                DestroyUtility.DestroyView<FluxView>(ref scrollShadowRootView);

                DestroyUtility.DestroyAnimationArray<Tizen.NUI.Animation>(ref itemNormalAni);
                DestroyUtility.DestroyAnimationArray<Tizen.NUI.Animation>(ref itemFocusedAni);
                DestroyUtility.DestroyViewArray<BannerBaseItem>(ref bannerItemGroup);

                DestroyUtility.DestroyViewList<ComponentBase>(ref itemList);
                DestroyUtility.DestroyViewList<ComponentBase>(ref itemListBuffer);

                DestroyUtility.DestroyAnimationPlayerArray(ref itemGeneralHighlightAni);
                DestroyUtility.DestroyView<Layout>(ref rootLayout);

                // The null-conditional calls tolerate a list that is already null at this point.
                itemList?.Clear();
                itemList = null;

                itemListBuffer?.Clear();
                itemListBuffer = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Gets the width of an item.
        /// </summary>
        /// <param>Source Item width</param>
        /// <return>Destination Item width</return>
        protected virtual int ItemRealWidth(uint ItemWidth)
        {
            int realWidth = 0;
            // A nonzero width is a unit value converted to pixels. Otherwise the width fills the
            // UI area less the left and right margins: a UI area converting to 1920 px with
            // margins of 80 each gives 1760. Because the method is virtual, an override changes
            // the width used by UpdateLayout, ItemWidth and ItemRealHeight alike.
            if (ItemWidth != 0)
            {
                realWidth = DisplayMetrics.Instance.UnitToPixel((int)ItemWidth);
            }
            else
            {
                int uiareaWidth = PolicyManager.Instance.UIAreaUnitSize.Width;
                int uiareaHeight = PolicyManager.Instance.UIAreaUnitSize.Height;
                int leftMargin = (int)(PolicyManager.Instance.Margin[(int)PolicyManager.MarginPosition.Left]);
                int rightMargin = (int)(PolicyManager.Instance.Margin[(int)PolicyManager.MarginPosition.Right]);

                realWidth = DisplayMetrics.Instance.UnitToPixel(uiareaWidth) - leftMargin - rightMargin;
                Tizen.Log.Info("Banner",  "uiareaWidth = " + uiareaWidth + ", uiareaHeight = " + uiareaHeight + ", leftMargin = " + leftMargin + ", rightMargin = " + rightMargin);
            }

            return realWidth;
        }

        internal int ItemRealHeight()
        {
            int itemHeight = 0;
            // The threshold avoids dividing by a zero or negative ratio; such ratios give 0.
            // Example: a 1600 px width with ratio 2.0 gives 800, and the cast truncates any
            // fraction.
            if (itemAspectRatio > 1e-05f)
            {
                int itemRealWidth = ItemRealWidth(bannerItemWidth);
                itemHeight = (int)(itemRealWidth / itemAspectRatio);
                Tizen.Log.Info("TV.FLUX.Component", "itemRealWidth = " + itemRealWidth + ", itemHeight = " + itemHeight);
            }

            return itemHeight;
        }

        private void InitItem(ComponentBase item)
        {
            // Puts the item in its resting state: full opacity, original scale and no horizontal
            // offset. These are the values the highlight animation ends on.
            if (item != null)
            {
                item.Opacity = 1.0f;
                item.Scale = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 0.0f);
                item.UnitPosition.X = 0;
            }
        }

        private void Initialize()
        {
            itemList = new List<ComponentBase>();
            itemListBuffer = new List<ComponentBase>();
            focusedItemIndex = 0;
            enableLoopScroll = false;
            enableGeneralHighlightScaleAnimation = false;

            // Order matters: the slots are added to rootLayout and the shadows to
            // scrollShadowRootView, so each container must exist before its children are created.
            CreateRootLayout();
            CreateBannerItemGroup();
            CreateFocuseChangeAnimation();
            CreateScrollShadowRootView();
            CreateLeftScrollShadow();
            CreateRightScrollShadow();
            CreateGeneralHighlightAnimation();
        }

        /// <summary>
        /// Create root layout.
        /// </summary>
        private void CreateRootLayout()
        {
            // Flex row named after this method. Rearranging is off so the slots stay in Left,
            // Center, Right order.
            rootLayout = new Layout(LayoutTypes.FlexH);
            rootLayout.Name = nameof(CreateRootLayout);
            rootLayout.LayoutParam.Rearrange = RearrangeRules.Off; // do NOT change variable's position on layout.
            rootLayout.LayoutParam.Align = Aligns.Center;
            Add(rootLayout);
        }

        /// <summary>
        /// Create banner item group.
        /// </summary>
        private void CreateBannerItemGroup()
        {
            bannerItemGroup = new BannerBaseItem[GROUP_ITEM_COUNT];
            for (int i = 0; i < GROUP_ITEM_COUNT; i++)
            {
                bannerItemGroup[i] = new BannerBaseItem();
                bannerItemGroup[i].Name = "BannerItem_" + i;
                // The Reserved policy leaves sizing to UpdateLayout, which sets each slot's width
                // and height explicitly.
                bannerItemGroup[i].LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
                bannerItemGroup[i].LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

                // Custom properties shall be applied to BannerItem that the user inserted,
                // so that the BannerItem is added into the root layout.
                rootLayout.Add(bannerItemGroup[i]);
            }
        }

        /// <summary>
        /// Create scroll shadow root view.
        /// This will be used to set vertical align of left and right shadows.
        /// </summary>
        private void CreateScrollShadowRootView()
        {
            // A centred pivot and parent origin keep the container centred in the view whatever
            // its width, so the shadows pinned to its edges line up with the banner.
            scrollShadowRootView = new FluxView();
            scrollShadowRootView.PivotPoint = PivotPoint.Center;
            scrollShadowRootView.ParentOrigin = ParentOrigin.Center;
            scrollShadowRootView.PositionUsesPivotPoint = true;
            scrollShadowRootView.RaiseToTop();
            Add(scrollShadowRootView);
        }

        /// <summary>
        /// Create left scroll shadow.
        /// </summary>
        private void CreateLeftScrollShadow()
        {
            // Ten units wide and full container height, pinned by its center-left point to the
            // container's left edge. The right shadow mirrors this at the right edge.
            leftScrollShadow = new ScrollShadow("Left");
            leftScrollShadow.Name = "LeftScrollShadow";
            leftScrollShadow.HeightResizePolicy = ResizePolicyType.FillToParent;
            leftScrollShadow.UnitSizeWidth = 10;
            leftScrollShadow.PivotPoint = PivotPoint.CenterLeft;
            leftScrollShadow.ParentOrigin = ParentOrigin.CenterLeft;
            leftScrollShadow.PositionUsesPivotPoint = true;

            scrollShadowRootView.Add(leftScrollShadow);
        }

        /// <summary>
        /// Create right scroll shadow.
        /// </summary>
        private void CreateRightScrollShadow()
        {
            rightScrollShadow = new ScrollShadow("Right");
            rightScrollShadow.Name = "RightScrollShadow";
            rightScrollShadow.HeightResizePolicy = ResizePolicyType.FillToParent;
            rightScrollShadow.UnitSizeWidth = 10;
            rightScrollShadow.PivotPoint = PivotPoint.CenterRight;
            rightScrollShadow.ParentOrigin = ParentOrigin.CenterRight;
            rightScrollShadow.PositionUsesPivotPoint = true;

            scrollShadowRootView.Add(rightScrollShadow);
        }

        /// <summary>
        /// Update item index.
        /// </summary>
        /// <param name="direction">The direction to show more items.</param>
        private void UpdateItemIndex(string direction)
        {
            // Derives which items sit left, center and right from focusedItemIndex, with -1
            // marking an empty side slot.
            int itemCount = itemList.Count;
            Tizen.Log.Info("Banner", "itemCount = " + itemCount + ", focusedItemIndex = " + focusedItemIndex);

            if (itemCount < 0)
            {
                return;
            }

            // An index past the end, for example after a removal or a setter call, is pulled back
            // to the last item.
            if (itemCount > 1 && focusedItemIndex > itemCount - 1)
            {
                focusedItemIndex = (uint)(itemCount - 1);
            }

            int leftIndex = -1;
            int centerIndex = (int)focusedItemIndex;
            int rightIndex = -1;
            // One item or none: only the center is filled, from index 0.
            if (itemCount <= 1)
            {
                focusedItemIndex = 0;
                centerIndex = 0;
            }
            else if (itemCount == 2)
            {
                // With two items only one side is filled, so the single other item is never placed
                // in both side slots. Focus 0 shows item 1 on the right; focus 1 shows item 0 on
                // the left.
                if (focusedItemIndex == 0)
                {
                    rightIndex = itemCount - 1;
                }
                else if (focusedItemIndex == itemCount - 1)
                {
                    leftIndex = 0;
                }
            }
            else
            {
                // Three or more items wrap at both ends. Example with five items: focus 0 gives 4,
                // 0, 1; focus 4 gives 3, 4, 0; focus 2 gives 1, 2, 3.
                if (focusedItemIndex == 0)
                {
                    leftIndex = itemCount - 1;
                    rightIndex = (int)focusedItemIndex + 1;
                }
                else if (focusedItemIndex == itemCount - 1)
                {
                    leftIndex = (int)focusedItemIndex - 1;
                    rightIndex = 0;
                }
                else
                {
                    leftIndex = (int)focusedItemIndex - 1;
                    rightIndex = (int)focusedItemIndex + 1;
                }
            }

            UpdateItemGroup(leftIndex, centerIndex, rightIndex, direction);
        }

        /// <summary>
        /// Update item group.
        /// </summary>
        /// <param name="leftIndex">The index of the left item.</param>
        /// <param name="centerIndex">The index of the center item.</param>
        /// <param name="rightIndex">The index of the right item.</param>
        /// <param name="direction">The direction to show more items.</param>

        private void UpdateItemGroup(int leftIndex, int centerIndex, int rightIndex, string direction)
        {


            // Side slots are emptied on every call and rebuilt below; indexes 0 and 2 are the Left
            // and Right positions.
            bannerItemGroup[0].RemoveItem();
            bannerItemGroup[2].RemoveItem();

            Tizen.Log.Info("Banner", "leftIndex:" + leftIndex + "centerIndex:" + centerIndex + "rightIndex:" + rightIndex);
            Tizen.Log.Info("Banner", "itemList count:" + itemList.Count + "itemListBuffer count:" + itemListBuffer.Count);

            // With no items, the center is cleared and the buffer is emptied as well.
            if (itemList.Count <= 0)
            {
                bannerItemGroup[(int)ItemPos.Center].RemoveItem();
                itemListBuffer.Clear();
                Tizen.Log.Info("Banner", "itemList count == 0");
                return;
            }

            // Side slots prefer the buffer entry at the same index; the fallback to itemList
            // happens at the end of this method.
            if (leftIndex >= 0)
            {
                if (itemListBuffer.Count > leftIndex)
                {
                    bannerItemGroup[(int)ItemPos.Left].TopItem = itemListBuffer[leftIndex];
                }
            }

            if (rightIndex >= 0)
            {
                if (itemListBuffer.Count > rightIndex)
                {
                    bannerItemGroup[(int)ItemPos.Right].TopItem = itemListBuffer[rightIndex];
                }
            }

            // The cross-fade path needs a non-empty buffer no longer than itemList and a valid
            // center index. Otherwise the center item is swapped in directly in the branch below.
            if (itemListBuffer.Count > 0 && itemListBuffer.Count <= itemList.Count && itemList.Count > centerIndex)
            {
                // While focused, the center keeps the enlarged scale the focused animation would
                // have left.
                if (State.CurrentState.Contains(StateUtility.Focused))
                {
                    bannerItemGroup[(int)ItemPos.Center].Scale = new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, 0.0f);
                }

                if (bannerItemGroup[(int)ItemPos.Center].BottomItem != null)
                {
                    Tizen.Log.Info("Banner","BottomItem.Opacity:" + bannerItemGroup[(int)ItemPos.Center].BottomItem.Opacity);
                }
                if (bannerItemGroup[(int)ItemPos.Center].TopItem != null)
                {
                    Tizen.Log.Info("Banner", "TopItem.Opacity:" + bannerItemGroup[(int)ItemPos.Center].TopItem.Opacity);
                }                
                // The two layers take turns. A TopItem at exactly full opacity counts as the
                // visible layer, so the new item goes into the bottom layer. In any other case,
                // including no TopItem, it goes into the top layer.
                if (bannerItemGroup[(int)ItemPos.Center].TopItem != null && bannerItemGroup[(int)ItemPos.Center].TopItem.Opacity == 1.0f)
                {
                    Tizen.Log.Info("Banner", "set bottom item  ");
                    bannerItemGroup[(int)ItemPos.Center].RemoveBottomItem();
                    // The bottom layer is emptied first because assigning BottomItem does not
                    // remove an existing one.
                    bannerItemGroup[(int)ItemPos.Center].BottomItem = itemList[centerIndex];

                    if ((bannerItemGroup[(int)ItemPos.Center].BottomItem != null) && (bannerItemGroup[(int)ItemPos.Center].BottomItem.UnitPosition != null))
                    {
                        // The incoming item starts offset toward the side it arrives from: to the
                        // right for Right, to the left otherwise. The offset is 32 units with the
                        // scale animation and 4 without.
                        if (direction == "Right")
                        {
                            if (enableGeneralHighlightScaleAnimation)
                            {
                                bannerItemGroup[(int)ItemPos.Center].BottomItem.UnitPosition.X = OFFSET_32;
                            }
                            else
                            {
                                bannerItemGroup[(int)ItemPos.Center].BottomItem.UnitPosition.X = OFFSET_4;
                            }
                        }
                        else  // Left
                        {
                            if (enableGeneralHighlightScaleAnimation)
                            {
                                bannerItemGroup[(int)ItemPos.Center].BottomItem.UnitPosition.X = -OFFSET_32;
                            }
                            else 
                            {
                                bannerItemGroup[(int)ItemPos.Center].BottomItem.UnitPosition.X = -OFFSET_4;
                            }
                        }

                        // Starts invisible so the highlight animation can fade it in.
                        bannerItemGroup[(int)ItemPos.Center].BottomItem.Opacity = 0.0f;

                        // The previous top layer is the outgoing item here.
                        PlayGeneralHighlightAnimation(bannerItemGroup[(int)ItemPos.Center].TopItem, bannerItemGroup[(int)ItemPos.Center].BottomItem, direction);
                    }
                }
                else
                {
                    
                    Tizen.Log.Info("TV.FLUX.Component", "set top item ");
                    // Mirror of the branch above with the layers swapped: the old bottom layer
                    // fades out and the new top layer fades in.
                    bannerItemGroup[(int)ItemPos.Center].RemoveTopItem();
                    bannerItemGroup[(int)ItemPos.Center].TopItem = itemList[centerIndex];

                    if ((bannerItemGroup[(int)ItemPos.Center].TopItem != null) && (bannerItemGroup[(int)ItemPos.Center].TopItem.UnitPosition != null))
                    {
                        if (direction == "Right")
                        {
                            if (enableGeneralHighlightScaleAnimation)
                            {
                                bannerItemGroup[(int)ItemPos.Center].TopItem.UnitPosition.X = OFFSET_32;
                            }
                            else
                            {
                                bannerItemGroup[(int)ItemPos.Center].TopItem.UnitPosition.X = OFFSET_4;
                            }
                        }
                        else  // Left
                        {
                            if (enableGeneralHighlightScaleAnimation)
                            {
                                bannerItemGroup[(int)ItemPos.Center].TopItem.UnitPosition.X = -OFFSET_32;
                            }
                            else
                            {
                                bannerItemGroup[(int)ItemPos.Center].TopItem.UnitPosition.X = -OFFSET_4;
                            }
                        }

                        bannerItemGroup[(int)ItemPos.Center].TopItem.Opacity = 0.0f;

                        // If the bottom layer is null, PlayGeneralHighlightAnimation snaps the top
                        // layer to full opacity and offset 0 instead of animating.
                        PlayGeneralHighlightAnimation(bannerItemGroup[(int)ItemPos.Center].BottomItem, bannerItemGroup[(int)ItemPos.Center].TopItem, direction);

                    }
                }
            }
            else if (itemList.Count > centerIndex)
            {
                // Without the cross-fade, the slot is cleared and the item is placed as the top
                // layer at offset 0, with no animation.
                bannerItemGroup[(int)ItemPos.Center].RemoveItem();
                ComponentBase item = itemList[centerIndex];
                if (item != null)
                {
                    bannerItemGroup[(int)ItemPos.Center].TopItem = item;

                    if (bannerItemGroup[(int)ItemPos.Center].TopItem != null)
                    {
                        bannerItemGroup[(int)ItemPos.Center].TopItem.UnitPosition.X = 0;
                    }
                }
            }

            // Fallback for side slots the buffer could not fill: the itemList entry at the same
            // index is used.
            if (leftIndex >= 0 && itemList.Count > leftIndex)
            {
                if (itemListBuffer.Count <= leftIndex)
                {
                    bannerItemGroup[(int)ItemPos.Left].TopItem= itemList[leftIndex];
                }
            }

            if (rightIndex >= 0 && itemList.Count > rightIndex)
            {
                if (itemListBuffer.Count <= rightIndex)
                {
                    bannerItemGroup[(int)ItemPos.Right].TopItem = itemList[rightIndex];
                }
            }
        }

        /// <summary>
        /// Create animation for focus changed. 
        /// </summary>
        private void CreateFocuseChangeAnimation()
        {
            // Animations are created empty; UpdateAnimationData adds their targets once the view
            // has a size.
            itemFocusedAni = new Animation[GROUP_ITEM_COUNT];
            itemNormalAni = new Animation[GROUP_ITEM_COUNT];

            for (int i = 0; i < GROUP_ITEM_COUNT; i++)
            {
                itemFocusedAni[i] = new Animation(SCALE_ANIMATION_DURATION);
                itemNormalAni[i] = new Animation(SCALE_ANIMATION_DURATION);
            }
        }

        /// <summary>
        /// Update animation data.
        /// </summary>
        /// <param name="itemWidth">The item width to be updated.</param>
        private void UpdateAnimationData(int itemWidth)
        {
            // The gap is a unit value, converted so that all positions are in pixels.
            int itemGap = DisplayMetrics.Instance.UnitToPixel(rootLayout.LayoutParam.ItemGap);
            Tizen.Log.Info("TV.FLUX.Component", "itemWidth = " + itemWidth + ", itemGapPixel = " + itemGap);

            // Each side slot sits one gap away from the centred item. Example: view width 1920,
            // item 1600 and gap 20 give (1920 - 1600 - 40) / 2 = 140. The left slot then spans
            // -1460 to 140, the center 160 to 1760, and the right slot starts at 1920 - 140 =
            // 1780.
            int posXLeft = (Size2D.Width - itemWidth - itemGap * 2) / 2 - itemWidth;
            int posXRight = Size2D.Width - (Size2D.Width - itemWidth - itemGap * 2) / 2;
            // Half the width the center slot gains when scaled to SCALE_FOCUS_IN; the side slots
            // move out by this much while focused. Example: if the focus scale were 0.1 above the
            // original, a 1600 px item would give 80.
            int offset = (int)((float)itemWidth * (Constant.SCALE_FOCUS_IN - Constant.SCALE_ORIGINAL) / 2);    // shift to compensate focus scale
            Tizen.Log.Info("TV.FLUX.Component", "-------------------------------------------------------, leftposX = " + posXLeft + ", rightPosX = " + posXRight + ", offset = " + offset);

            // ANI for left item of banner item group
            itemFocusedAni[(int)ItemPos.Left].Clear();
            // Each animation is cleared before AnimateTo, so repeated layouts replace targets
            // instead of adding to them.
            itemFocusedAni[(int)ItemPos.Left].AnimateTo(bannerItemGroup[(int)ItemPos.Left], "PositionX", posXLeft - offset);
            itemNormalAni[(int)ItemPos.Left].Clear();
            itemNormalAni[(int)ItemPos.Left].AnimateTo(bannerItemGroup[(int)ItemPos.Left], "PositionX", posXLeft);

            // ANI for right item of banner item group
            itemFocusedAni[(int)ItemPos.Right].Clear();
            itemFocusedAni[(int)ItemPos.Right].AnimateTo(bannerItemGroup[(int)ItemPos.Right], "PositionX", posXRight + offset);
            itemNormalAni[(int)ItemPos.Right].Clear();
            itemNormalAni[(int)ItemPos.Right].AnimateTo(bannerItemGroup[(int)ItemPos.Right], "PositionX", posXRight);

            // ANI for center item of banner item group
            itemFocusedAni[(int)ItemPos.Center].Clear();
            itemFocusedAni[(int)ItemPos.Center].AnimateTo(bannerItemGroup[(int)ItemPos.Center], "Scale", new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, 0.0f));
            itemNormalAni[(int)ItemPos.Center].Clear();
            itemNormalAni[(int)ItemPos.Center].AnimateTo(bannerItemGroup[(int)ItemPos.Center], "Scale", new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 0.0f));

            // Current positions and scale are set to the end state of whichever animation matches
            // the present focus, so a relayout needs no animation.
            if (State.CurrentState.Contains(StateUtility.Focused))
            {
                bannerItemGroup[(int)ItemPos.Left].Position2D.X = posXLeft - offset;
                bannerItemGroup[(int)ItemPos.Right].Position2D.X = posXRight + offset;
                bannerItemGroup[(int)ItemPos.Center].Scale = new Vector3(Constant.SCALE_FOCUS_IN, Constant.SCALE_FOCUS_IN, 0.0f);
            }
            else
            {
                bannerItemGroup[(int)ItemPos.Left].Position2D.X = posXLeft;
                bannerItemGroup[(int)ItemPos.Right].Position2D.X = posXRight;
                bannerItemGroup[(int)ItemPos.Center].Scale = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 0.0f);
            }

            // The center slot is centred and does not move with focus; it only scales.
            bannerItemGroup[(int)ItemPos.Center].Position2D.X = (Size2D.Width - itemWidth) / 2;
            Tizen.Log.Info("TV.FLUX.Component", "bannerItemGroup[(int)ItemPos.Left].Position2D.X = " + bannerItemGroup[(int)ItemPos.Left].Position2D.X + ", bannerItemGroup[(int)ItemPos.Right].Position2D.X = " + bannerItemGroup[(int)ItemPos.Right].Position2D.X);
        }

        /// <summary>
        /// Create animation for general highlight. 
        /// </summary>
        private void CreateGeneralHighlightAnimation()
        {
            Tizen.Log.Fatal("TV.FLUX.Component", "CreateGeneralHighlightAnimation");

            // The outgoing move and scale players run 833 ms, the outgoing fade 500 ms, and the
            // three incoming players 900 ms.
            itemGeneralHighlightAni = new AnimationPlayer[ANIMATION_COUNT];
            itemGeneralHighlightAni[0] = new AnimationPlayer(ANIMATION_DURATION_833, AnimatorTypes.NUIAnimator);
            itemGeneralHighlightAni[1] = new AnimationPlayer(ANIMATION_DURATION_500, AnimatorTypes.NUIAnimator);
            itemGeneralHighlightAni[2] = new AnimationPlayer(ANIMATION_DURATION_900, AnimatorTypes.NUIAnimator);
            itemGeneralHighlightAni[3] = new AnimationPlayer(ANIMATION_DURATION_900, AnimatorTypes.NUIAnimator);
            itemGeneralHighlightAni[4] = new AnimationPlayer(ANIMATION_DURATION_833, AnimatorTypes.NUIAnimator);
            itemGeneralHighlightAni[5] = new AnimationPlayer(ANIMATION_DURATION_900, AnimatorTypes.NUIAnimator);
        }

        /// <summary>
        /// Cross-fades the center slot. The first argument moves out and fades; the second fades in
        /// and returns to offset 0.
        /// </summary>
        private void PlayGeneralHighlightAnimation(ComponentBase BottomItem, ComponentBase TopItem, string direction)
        {
            Tizen.Log.Info("TV.FLUX.Component", "PlayGeneralHighlightAnimation ");

            // Without an incoming item there is nothing to show.
            if (TopItem == null)
            {
                Tizen.Log.Info("TV.FLUX.Component", "TopItem is null ");
                return;
            }

            // Without an outgoing item, the incoming one is set to its final opacity and offset at
            // once, skipping the animation.
            if (BottomItem == null)
            {
                Tizen.Log.Info("TV.FLUX.Component", "BottomItem is null ");
                TopItem.Opacity = 1.0f;
                TopItem.UnitPosition.X = 0;
                return;
            }

            // All six players are cleared so that targets from the previous call, such as scale
            // targets left on players 4 and 5, do not replay.
            for (int i = 0; i < ANIMATION_COUNT; i ++)
            {
                itemGeneralHighlightAni[i].Clear();
            }

            if (enableGeneralHighlightScaleAnimation)
            {
                // The outgoing item leaves toward the side opposite the arrival: to the right for
                // Left, to the left otherwise.
                if (direction == "Left")
                {
                    itemGeneralHighlightAni[0].AnimateTo(BottomItem, "PositionX", DisplayMetrics.Instance.UnitToPixel(OFFSET_32), AnimationCurves.SinInOut);
                }
                else
                {
                    itemGeneralHighlightAni[0].AnimateTo(BottomItem, "PositionX", DisplayMetrics.Instance.UnitToPixel(-OFFSET_32), AnimationCurves.SinInOut);
                }

                itemGeneralHighlightAni[1].AnimateTo(BottomItem, "Opacity", 0.0f, AnimationCurves.SinInOut);

                // Players 2 and 3 reverse the starting state UpdateItemGroup gave the incoming
                // item: opacity goes from 0 back to 1 and the side offset back to 0.
                itemGeneralHighlightAni[2].AnimateTo(TopItem, "Opacity", 1.0f, ANIMATION_DURATION_67, ANIMATION_DURATION_900, AnimationCurves.SinInOut);
                itemGeneralHighlightAni[3].AnimateTo(TopItem, "PositionX", DisplayMetrics.Instance.UnitToPixel(0), ANIMATION_DURATION_67, ANIMATION_DURATION_900, AnimationCurves.SinInOut);

                // Only this path animates the items' own scale; both items return to
                // SCALE_ORIGINAL.
                itemGeneralHighlightAni[4].AnimateTo(BottomItem, "Scale", new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 0.0f), AnimationCurves.SinInOut);
                itemGeneralHighlightAni[5].AnimateTo(TopItem, "Scale", new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 0.0f), ANIMATION_DURATION_67, ANIMATION_DURATION_900, AnimationCurves.SinInOut);
            }
            else
            {
                // Same sequence with the 4-unit offset and no scale players; players 4 and 5 stay
                // empty after the clear above.
                if (direction == "Left")
                {
                    itemGeneralHighlightAni[0].AnimateTo(BottomItem, "PositionX", DisplayMetrics.Instance.UnitToPixel(OFFSET_4), AnimationCurves.SinInOut);
                }
                else
                {
                    itemGeneralHighlightAni[0].AnimateTo(BottomItem, "PositionX", DisplayMetrics.Instance.UnitToPixel(-OFFSET_4), AnimationCurves.SinInOut);
                }

                itemGeneralHighlightAni[1].AnimateTo(BottomItem, "Opacity", 0.0f, AnimationCurves.SinInOut);

                itemGeneralHighlightAni[2].AnimateTo(TopItem, "Opacity", 1.0f, ANIMATION_DURATION_67, ANIMATION_DURATION_900, AnimationCurves.SinInOut);
                itemGeneralHighlightAni[3].AnimateTo(TopItem, "PositionX", DisplayMetrics.Instance.UnitToPixel(0), ANIMATION_DURATION_67, ANIMATION_DURATION_900, AnimationCurves.SinInOut);
            }

            // Every player is started, including those left empty by the 4-unit path.
            for (int i = 0; i < ANIMATION_COUNT; i ++)
            {
                if (itemGeneralHighlightAni[i] != null)
                {
                    itemGeneralHighlightAni[i].Play();
                }
            }
        }
    }
}
