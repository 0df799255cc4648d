/*
 * Shows a horizontal, wrapping carousel of button items with one centred, focused item and a
 * pagination indicator. ButtonBanner collects the caller's components in a private bridge.
 * ButtonBannerView asks that bridge to bind them into at most 20 BannerItem slots, kept in a
 * linked list in left-to-right order around the focused index. Left and Right presses go through
 * MoveFocus, which chains three animations: unfocus, then a slide that recycles slots passing one
 * end onto the other, then focus. The slots are rebuilt whenever the bridge's item count no longer
 * matches the count they were built for.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Banner Component
    /// </summary>
    public class ButtonBanner : BannerBase
    {
        /// <summary>
        /// Holds the components given to AddItem. The view reaches them only through this bridge,
        /// so every add and remove must go through it.
        /// </summary>
        private ButtonBannerBridge buttonBannerBridge = null;
        private ButtonBannerView buttonBannerView = null;

        /// <summary>
        /// Constructorr
        /// </summary>
        /// <param name="preset">preset of the style</param>
        public ButtonBanner(string preset = "P_ButtonBanner_01"):base(preset)
        {
            // Initialize throws ArgumentNullException when the preset's style has no Layout
            // element named "BannerView", so construction fails instead of producing a banner
            // without a view.
            Initialize();
        }

         /// <summary>
        ///  Add BannerItem
        /// </summary>
        /// <param name="item">BannerItem</param>
        public override void AddItem(ComponentBase item)
        {
            // Components that do not implement IBannerItem are ignored without error; RemoveItem
            // makes no such check.
            if (item as IBannerItem != null)
            {
                IBannerItem bannerItem = ((IBannerItem)item);
                bannerItem.GetButton();
                // This only appends to the bridge list. The view sees the new count and rebuilds
                // its slots on its next UpdateLayout or MoveFocus.
                buttonBannerBridge.AddItem(item);

                Pagination pagination = GetElement("Pagination") as Pagination;

                if (pagination != null)
                {
                    // Pagination is refreshed from the bridge count and the view's focused index.
                    // A style without a Pagination element simply skips this.
                    pagination.TotalStep = buttonBannerBridge.GetItemCount();
                    pagination.CurrentStep = buttonBannerView.FocusedIndex;
                }
            }
        }

        /// <summary>
        /// Remove BannerItem
        /// </summary>
        /// <param name="item">ButtonBannerItem</param>
        public override void RemoveItem(ComponentBase item)
        {            
            // Removal also only edits the bridge list. A slot still showing the removed component
            // keeps it until the view unbinds that slot during its next rebuild.
            buttonBannerBridge.RemoveItem(item);

            Pagination pagination = GetElement("Pagination") as Pagination;

            if (pagination != null)
            {
                pagination.TotalStep = buttonBannerBridge.GetItemCount();
                pagination.CurrentStep = buttonBannerView.FocusedIndex;
            }            
        }

        /// <summary>
        /// button banner dispose
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            // A repeated Dispose returns here, so the view is destroyed at most once.
            if (disposed)
            {
                return;
            }

            // The child view and the bridge are released only on explicit disposal; the base class
            // is disposed in both cases.
            if (type == DisposeTypes.Explicit)
            {
                DestroyUtility.DestroyView(ref buttonBannerView);
                buttonBannerBridge = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// A/D Text of ButtonBanner
        /// </summary>
        public string ADText
        {
            get
            {
                // Returns null when the style has no TextBox named "AD"; the setter likewise does
                // nothing then.
                return (GetElement("AD") as TextBox)?.Text;
            }
            set
            {
                TextBox textBox = GetElement("AD") as TextBox;
                if (textBox != null)
                {
                    textBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Arrange all elements in the banner
        /// </summary>
        public override void UpdateLayout()
        {
            // The item width is the banner's pixel width minus the policy margin on both sides.
            // For example, a width of 1920 with a margin X of 80 gives 1920 - 160 = 1760, paired
            // with the banner's unit height.
            int itemWidth = (int) (this.Size2D.Width - PolicyManager.Instance.Margin.X * 2);
            // The bridge size must be set before the view's UpdateLayout, because a rebuild there
            // binds slots, and BindBannerItem sizes each slot from ItemSize.
            this.buttonBannerBridge.ItemSize = new Size2D(itemWidth, this.UnitSize.Height);
            this.buttonBannerView.UnitSize = this.UnitSize;           
            this.buttonBannerView.UpdateLayout();
            base.UpdateLayout();
        }

        /// <summary>
        /// key event
        /// </summary>
        protected override bool BannerKeyEvent(object sender, View.KeyEventArgs e)
        {
            // Only key-down is handled; key-up for any key falls through to false.
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
                {   
                    // Left and Right are reported as consumed even when this check fails, so these
                    // keys never move focus out of the banner.
                    if (this.buttonBannerView)
                    {
                        // FocusedIndex changes inside MoveFocus before its animations run, so
                        // pagination moves at once. When MoveFocus drops a press because an
                        // animation is playing, the index and the pagination stay as they were.
                        this.buttonBannerView.MoveFocus(e.Key.KeyPressedName);
                        Pagination pagination = GetElement("Pagination") as Pagination;

                        if (pagination != null)
                        {
                            pagination.CurrentStep = buttonBannerView.FocusedIndex;
                        }
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Load Default Attribute
        /// </summary>
        private void Initialize()
        {
            // Focusable lets the banner take key focus, so it can receive the arrow keys handled
            // in BannerKeyEvent.
            this.Focusable = true;

            buttonBannerBridge = new ButtonBannerBridge();
            // The view's constructor throws on a null bridge, so the bridge is created first. The
            // view also builds its initial slots here, and there are none because the bridge is
            // still empty.
            buttonBannerView = new ButtonBannerView(buttonBannerBridge);
            buttonBannerView.Name = "ButtonBannerView";
            // A placeholder unit size; UpdateLayout later copies the banner's own UnitSize onto
            // the view.
            buttonBannerView.UnitSize = new UnitSize(1, 1);
            buttonBannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            buttonBannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

            Layout layout = GetElement("BannerView") as Layout;
            if (layout != null)
            {
                layout.Add(buttonBannerView);
            }
            else
            {
                // The view has already been created when this throws.
                throw new ArgumentNullException(" BannerViewLayout is null. please check banner style ...");
            }
        }

        /// <summary>
        /// Adapts a plain list of components to BannerBridge. Binding puts the component at an
        /// index into a slot. Unbinding takes out whichever component the boundItems map recorded
        /// for that slot.
        /// </summary>
        private class ButtonBannerBridge : BannerBridge
        {
            /// <summary>
            /// ItemSize starts at 0 x 0, so any slot bound before the first UpdateLayout gets a
            /// zero size.
            /// </summary>
            private Size2D itemSize = new Size2D(0, 0);
            private List<ComponentBase> itemList = new List<ComponentBase>();
            private Dictionary<BannerItem, ComponentBase> boundItems = new Dictionary<BannerItem, ComponentBase>();

            public Size2D ItemSize
            {
                get
                {
                    return itemSize;
                }
                set
                {
                    itemSize = value;
                }
            }

            public override void BindBannerItem(int index, BannerItem BannerItem)
            {
                BannerItem.Name = " [ " + index.ToString() + " ]";
                // The size is scaled by the display's ScaleFactor. For example, an ItemSize of
                // 1760 x 10 at a scale of 1.5 becomes 2640 x 15.
                BannerItem.Size2D = new Size2D((int) (itemSize.Width * DisplayMetrics.Instance.ScaleFactor), (int) (itemSize.Height * DisplayMetrics.Instance.ScaleFactor));
                // The index must be below itemList.Count, or the list indexer throws
                // ArgumentOutOfRangeException. The view asks only for indices below GetItemCount.
                BannerItem.Add(itemList[index]);
                // The indexer overwrites any earlier entry for the same slot, so rebinding a slot
                // replaces its record.
                boundItems[BannerItem] = itemList[index];
            }

            public override int GetItemCount()
            {
                return itemList.Count;
            }

            public override void UnbindBannerItem(int index, BannerItem BannerItem)
            {
                // The component recorded at bind time is removed, so the slot is cleared correctly
                // even if itemList has changed since.
                ComponentBase boundItem;
                // A slot with no record is left alone, so unbinding the same slot twice does
                // nothing the second time.
                if (boundItems.TryGetValue(BannerItem, out boundItem))
                {
                    BannerItem.Remove(boundItem);
                    boundItems.Remove(BannerItem);
                }
            }

            public void AddItem(ComponentBase item)
            {
                itemList.Add(item);
            }

            public void RemoveItem(ComponentBase item)
            {
                // List.Remove drops only the first matching entry and ignores components that are
                // not in the list.
                itemList.Remove(item);
            }

            /// <summary>
            /// These focus callbacks do nothing here. The focused look comes from the view changing
            /// button states instead.
            /// </summary>
            public override void FocusGainedBannerItem(int index, BannerItem bannerItem)
            {
            }

            public override void FocusLostBannerItem(int index, BannerItem bannerItem)
            {
            }
        }
    }

    /// <summary>
    /// Banner View Component
    /// </summary>
    internal class ButtonBannerView : Component
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public ButtonBannerView() : base()
        {
            // Passing null makes Initialize throw ArgumentNullException, so a usable view needs
            // the constructor that takes a bridge.
            Initialize(null);
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bridge">Bridge Class for data binding</param>
        public ButtonBannerView(BannerBridge bridge) : base()
        {
            Initialize(bridge);
        }

        /// <summary>
        ///  Currently index of focused item
        /// </summary>
        public int FocusedIndex
        {
            get
            {
                // The bridge index of the focused item, from 0 to count - 1. It changes as soon as
                // MoveFocus accepts a key, before the animations finish.
                return focusedIndex;
            }
        }

        public override void UpdateLayout()
        {
            // Slots are rebuilt whenever the bridge count differs from the count they were built
            // for, so items added or removed after the first layout are reflected.
            if(totalItemCount != this.bannerViewbridge.GetItemCount())
            {
                // Each slot is unbound before it is disposed, so the bridge removes its recorded
                // component from the slot first.
                foreach (BannerItem item in this.bannerViewitemList)
                {
                    this.bannerViewbridge.UnbindBannerItem(item.ItemIndex, item);
                    Utility.Dispose(this, item);
                }
                this.bannerViewitemList.Clear();
                // Pending slide tweens are cleared because they target the slots just disposed.
                MoveAnimator?.Clear();
                // Any change in count resets focus to index 0, and the rebuild places slot 0 in
                // the middle of the list.
                focusedIndex = 0;
                InitializeItemPosition();
            }
            
            SetItemPosition(focusedIndex);

            Component currentFocusedButton = null;

            foreach (BannerItem item in this.bannerViewitemList)
            {
                if (item.ItemIndex == focusedIndex)
                {
                    // The focused slot's button is set to Normal here. NormalFocused is applied
                    // only after a slide, in MoveAnimator_Finished.
                    currentFocusedButton = item.GetButton() as Component;

                    if (currentFocusedButton != null)
                    {
                        currentFocusedButton.ChangeState(StateUtility.Normal);
                    }
                }
            }
        }

        /// <summary>
        /// Caps the number of slots. With more items than this, a window of 20 slots is kept and
        /// recycled as focus moves.
        /// </summary>
        private const int MAX_ITEM_BUFFER = 20;
        /// <summary>
        /// MoveFocus chains UnFocusAnimator, then MoveAnimator, then FocusAnimator, each built with
        /// one of these durations.
        /// </summary>
        private const int MOVE_DURATION_TIME = 833;
        private const int FOCUS_DURATION_TIME = 100;
        private const int UNFOCUS_DURATION_TIME = 10;
        private const float SCALE_FOCUS_IN = 1.045f;
        private const int FOCUSED_OFFSET = 5;
        /// <summary>
        /// Slack in units around the view's edges in MoveItem. Slots within it are animated; the
        /// others are moved at once.
        /// </summary>
        private const int VISIBLE_MARGIN = 11;
        private readonly AlphaFunction BANNER_MOVE_CURVE = new AlphaFunction(Constant.CURVE_BASIC_V1, Constant.CURVE_BASIC_V2);
        private readonly Vector3 BANNER_FOCUSED_SCALE = new Vector3(SCALE_FOCUS_IN, SCALE_FOCUS_IN, Constant.SCALE_ORIGINAL);
        private readonly Vector3 BANNER_UNFOCUSED_SCALE = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL);

        /// <summary>
        /// Slots in left-to-right order. Each slot's ItemIndex names the bridge item it shows, so
        /// list order and index order differ once the list wraps, for example 3, 4, 0, 1, 2.
        /// </summary>
        private LinkedList<BannerItem> bannerViewitemList = new LinkedList<BannerItem>();

        private BannerBridge bannerViewbridge = null;
        /// <summary>
        /// The slide offset and direction that MoveFocus stores and UnFocusAnimator_Finished reads,
        /// carrying the move across the animation callback.
        /// </summary>
        private int moveOffset = 0;
        private string moveDirection = null;
        /// <summary>
        /// The gap in units that SetItemPosition and MoveItem leave between neighbouring slots.
        /// </summary>
        private int itemGap = 1;
        private int focusedIndex = 0;
        /// <summary>
        /// The count the slots were built for. It is compared with the bridge count to detect items
        /// added or removed since then.
        /// </summary>
        private int totalItemCount = 0;
        /// <summary>
        /// The first slot's X and the last slot's right edge from the latest SetItemPosition.
        /// MoveItem uses them as recycling bounds and does not update them itself.
        /// </summary>
        private int firstItemPositionX = 0;
        private int lastItemPositionX = 0;

        private FluxAnimation MoveAnimator = new FluxAnimation(MOVE_DURATION_TIME);
        private FluxAnimation FocusAnimator = new FluxAnimation(FOCUS_DURATION_TIME);
        private FluxAnimation UnFocusAnimator = new FluxAnimation(UNFOCUS_DURATION_TIME);

        /// <summary>
        /// Move index
        /// </summary>
        /// <param name="direction">"Left" or "Right"</param>
        public void MoveFocus(string direction)
        {
            // A press during any of the three animations is dropped, so the unfocus-move-focus
            // chain is never restarted midway.
            if (IsPlaying())
            {
                return;
            }

            if (UnFocusAnimator == null)
            {
                return;
            }

            // A rebuild here resets focusedIndex to 0 before this press is applied.
            if (totalItemCount != this.bannerViewbridge.GetItemCount())
            {
                UpdateLayout();
            }

            int pastIndex = focusedIndex;
            int offset = 0;

            UnFocusAnimator?.Clear();

            // With zero or one item there is nothing to scroll, and the method returns before any
            // animation starts.
            if (totalItemCount <= 1)
            {
                return;
            }

            // The index wraps at both ends. With 5 items, Left from 0 gives 4 and Right from 4
            // gives 0.
            if (direction == "Left")
            {
                focusedIndex--;

                if (focusedIndex < 0)
                {
                    focusedIndex = totalItemCount - 1;
                }
            }
            else if (direction == "Right")
            {
                focusedIndex++;

                if (focusedIndex >= totalItemCount)
                {
                    focusedIndex = 0;
                }
            }

            if (pastIndex != focusedIndex)
            {
                Component pastFocusedButton = null;

                foreach (BannerItem item in this.bannerViewitemList)
                {
                    if (item.ItemIndex == this.focusedIndex)
                    {
                        // The offset in units brings the new focused slot's centre to the view's
                        // centre. With a view width of 20 and a slot at X 18 of width 10, it is 10
                        // - 23 = -13, so a Right press slides every slot 13 units left.
                        offset += this.UnitSize.Width / 2 - (item.UnitPosition.X + item.UnitSize.Width/ 2);
                    }

                    if (item.ItemIndex == pastIndex)
                    {
                        pastFocusedButton = item.GetButton() as Component;

                        if (pastFocusedButton != null)
                        {
                            // The old focused button returns to Normal right away, before the
                            // unfocus animation plays.
                            pastFocusedButton.ChangeState(StateUtility.Normal);
                        }
                    }
                }

                moveOffset = offset;
                moveDirection = direction;
            }

            // When this animation finishes, UnFocusAnimator_Finished runs MoveItem and starts the
            // slide.
            UnFocusAnimator.Play();
        }

        /// <summary>
        /// button banner view dispose
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                foreach (BannerItem item in this.bannerViewitemList)
                {
                    Utility.Dispose(this, item);
                }

                this.bannerViewitemList.Clear();
                this.bannerViewitemList = null;
                // The Finished handlers are detached before the animators go, because the
                // callbacks walk the slot list, which has just been set to null.
                MoveAnimator.Finished -= MoveAnimator_Finished;
                UnFocusAnimator.Finished -= UnFocusAnimator_Finished;

                DestroyUtility.DestroyAnimation(ref MoveAnimator);
                DestroyUtility.DestroyAnimation(ref FocusAnimator);
                DestroyUtility.DestroyAnimation(ref UnFocusAnimator);
                
                this.bannerViewbridge = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Load Default Attribute
        /// </summary>
        private void Initialize(BannerBridge bridge)
        {
            if (bridge == null)
            {
                // Every constructor reaches this check, so a view never exists without a bridge.
                throw new ArgumentNullException(" Banner bridge is NULL !!!");
            }

            this.bannerViewbridge = bridge;
            this.focusedIndex = 0;

            // These two handlers link the chain: the end of the unfocus step starts the slide, and
            // the end of the slide applies focus.
            UnFocusAnimator.Finished += UnFocusAnimator_Finished;
            MoveAnimator.Finished += MoveAnimator_Finished;

            InitializeItemPosition();
        }

        private bool IsPlaying()
        {
            bool isPlaying = false;

            // The null-conditional comparisons give false for an animator that has been released,
            // so after disposal the view reports that nothing is playing.
            isPlaying |= MoveAnimator?.State == Animation.States.Playing;
            isPlaying |= FocusAnimator?.State == Animation.States.Playing;
            isPlaying |= UnFocusAnimator?.State == Animation.States.Playing;

            return isPlaying;
        }

        private void InitializeItemPosition()
        {
            totalItemCount = this.bannerViewbridge.GetItemCount();
            // The loop places index 0 first, then on each step appends the next index on the right
            // and, if room remains, prepends one counted back from the end. With 5 items the order
            // is 3, 4, 0, 1, 2. With 2 items it is 0, 1. With 25 items the 20-slot cap gives 16 to
            // 24 followed by 0 to 10. With no items, no slot is made.
            int itemCount = totalItemCount > MAX_ITEM_BUFFER ? MAX_ITEM_BUFFER:totalItemCount;
            int addCompletedCount = 0;

            for (int index = 0; index < itemCount; index++)
            {
                if (index == 0)
                {
                    this.bannerViewitemList.AddLast(CreateItem(0, 0));
                    addCompletedCount = addCompletedCount + 1;
                }
                else
                {
                    if(addCompletedCount < itemCount) {
                        this.bannerViewitemList.AddLast(CreateItem(0, index));
                        addCompletedCount = addCompletedCount + 1;

                        if (addCompletedCount < itemCount)
                        {
                            // Passing the total and a negative step binds totalItemCount - index,
                            // the index-th item from the end; for example, 5 - 1 = 4.
                            this.bannerViewitemList.AddFirst(CreateItem(totalItemCount, index * -1));
                            addCompletedCount = addCompletedCount + 1;
                        }
                    }
                }

                // The loop stops as soon as the list holds itemCount slots, so no step overfills
                // it.
                if (addCompletedCount >= itemCount)
                {
                    break;
                }
            }
        }
        
        private BannerItem CreateItem(int maxItemCount, int index)
        {
            BannerItem bannerItem = new BannerItem();

            bannerItem.UnitPosition = new UnitPosition(0, 0);
            bannerItem.UnitSize = new UnitSize(0, 0);
            // The slot is bound to maxItemCount + index before that value is stored as its
            // ItemIndex. Its position and size start at zero until SetItemPosition places it.
            this.bannerViewbridge.BindBannerItem(maxItemCount + index, bannerItem);
            bannerItem.ItemIndex = maxItemCount + index;
            this.Add(bannerItem);

            return bannerItem;
        }      
        
        /// <summary>
        /// Lays slots out left to right, then shifts them all so the slot showing lastIndex sits
        /// about at the centre. It also records the outer bounds used for recycling in MoveItem.
        /// </summary>
        private void SetItemPosition(int lastIndex)
        {
            int pastItemPositionX = 0;
            int offset = 0;

            FocusAnimator?.Clear();
            UnFocusAnimator?.Clear();

            foreach (BannerItem item in this.bannerViewitemList)
            {
                // The first slot starts at 0, and each later one starts one gap after the previous
                // slot's end. A slot also starts at 0, with no gap, whenever the running end is 0.
                if (pastItemPositionX == 0)
                {
                    item.UnitPosition.X = pastItemPositionX;
                }
                else
                {
                    item.UnitPosition.X = pastItemPositionX + itemGap;
                }

                item.UnitSize.Height = DisplayMetrics.Instance.PixelToUnit(this.Size2D.Height);

                pastItemPositionX = item.UnitPosition.X + item.UnitSize.Width;

                if(item.ItemIndex == lastIndex)
                {
                    // For a view width of 20, a slot width of 10 and a gap of 1, the order 3, 4,
                    // 0, 1, 2 is placed at 0, 11, 22, 33, 44. For lastIndex 0 this gives an offset
                    // of 10 - 27 + 1 = -16.
                    offset = this.UnitSize.Width / 2 - (item.UnitPosition.X + item.UnitSize.Width / 2) + 1;
                }

                // The height that UpdateLayout sees is the view's unit height; the pixel-derived
                // height set above is overwritten first.
                item.UnitSize.Height = this.UnitSize.Height;
                item.UpdateLayout();
            }

            bool isFirst = true;

            foreach (BannerItem item in this.bannerViewitemList)
            {
                // Every slot shifts by offset + 1. In the example this gives -15, -4, 7, 18, 29,
                // so firstItemPositionX becomes -15 and lastItemPositionX becomes 39.
                item.UnitPosition.X += offset + 1;
                lastItemPositionX = item.UnitPosition.X + item.UnitSize.Width;
                if (isFirst)
                {
                    firstItemPositionX = item.UnitPosition.X;
                    isFirst = false;
                }

            }

            FocusAnimator?.Play();
        }

        private void UnFocusAnimator_Finished(object sender, EventArgs e)
        {
            // Runs the slide that MoveFocus computed, once the unfocus step has ended.
            MoveItem(moveOffset, moveDirection);
            MoveAnimator?.Play();
        }
       
        private void MoveAnimator_Finished(object sender, EventArgs e)
        {
            FocusAnimator?.Clear();

            Component currentFocusedButton = null;

            foreach (BannerItem item in this.bannerViewitemList)
            {
                if (item.ItemIndex == focusedIndex)
                {
                    currentFocusedButton = item.GetButton() as Component;

                    if (currentFocusedButton != null)
                    {
                        // Only after the slide finishes does the new focused slot's button get
                        // NormalFocused; MoveFocus already set the old one to Normal.
                        currentFocusedButton.ChangeState(StateUtility.NormalFocused);
                    }
                }
            }

            FocusAnimator?.Play();

            return;
        }      

        /// <summary>
        /// Slides every slot by offset. Slots that pass the recorded bounds are recycled to the
        /// opposite end with the next wrapped index, so at most 20 slots can cover any number of
        /// items.
        /// </summary>
        private void MoveItem(int offset, string direction)
        {
            LinkedList<BannerItem> removeItemArray = new LinkedList<BannerItem>();

            MoveAnimator?.Clear();
            foreach (BannerItem item in this.bannerViewitemList)
            {
                int moveResultPosition = item.UnitPosition.X + offset;

                if (direction == "Left")
                {
                    // A Left press slides slots rightward, and a slot whose new X passes
                    // lastItemPositionX is recycled onto the left end.
                    if (moveResultPosition > this.lastItemPositionX)
                    {
                        removeItemArray.AddLast(item);
                    }
                    else
                    {
                        // Slots overlapping the view, widened by VISIBLE_MARGIN on each side, are
                        // animated to their new X; the others take it at once.
                        if(item.UnitPosition.X + item.UnitSize.Width + offset >= -VISIBLE_MARGIN && item.UnitPosition.X <= this.UnitSize.Width + item.UnitSize.Width + offset + VISIBLE_MARGIN)
                        {
                            MoveAnimator?.AnimateTo(item, "UnitPositionX", item.UnitPosition.X + offset, BANNER_MOVE_CURVE);
                        }
                        else
                        {
                            item.UnitPosition.X += offset;
                        }
                    }
                }
                else if (direction == "Right")
                {
                    // A Right press slides slots leftward, and a slot whose new X falls more than
                    // one slot width left of firstItemPositionX is recycled onto the right end.
                    if (moveResultPosition < this.firstItemPositionX - item.UnitSize.Width)
                    {
                        removeItemArray.AddLast(item);
                    }
                    else
                    {
                        if(item.UnitPosition.X + item.UnitSize.Width >= -VISIBLE_MARGIN && item.UnitPosition.X <= this.UnitSize.Width + item.UnitSize.Width - offset + VISIBLE_MARGIN)
                        {
                            MoveAnimator?.AnimateTo(item, "UnitPositionX", item.UnitPosition.X + offset, BANNER_MOVE_CURVE);
                        }
                        else
                        {
                            item.UnitPosition.X += offset;
                        }
                    }
                }
            }

            // Despite its name this holds an X position: the edge the next recycled slot is placed
            // against. The code treats 0 as not yet computed.
            int firstItemIndex = 0;

            foreach (BannerItem item in removeItemArray)
            {
                // The slot leaves the list first, so First and Last below are the remaining ends.
                this.bannerViewitemList.Remove(item);
                this.bannerViewbridge.UnbindBannerItem(item.ItemIndex, item);
                item.UpdateLayout();
                LinkedListNode<BannerItem> nodeForLast = this.bannerViewitemList.Last;
                BannerItem lastBannerItem = nodeForLast.Value;
                LinkedListNode<BannerItem> nodeForFirst = this.bannerViewitemList.First;
                BannerItem firstBannerItem = nodeForFirst.Value;
                int nextIndex = 0;

                if (direction == "Left")
                {
                    // The recycled slot shows the index just before the current leftmost slot,
                    // wrapping; with 5 items and 0 leftmost it gets 4.
                    nextIndex = firstBannerItem.ItemIndex - 1;
                    if (nextIndex < 0)
                    {
                        nextIndex = totalItemCount - 1;
                    }

                    this.bannerViewbridge.BindBannerItem(nextIndex, item);
                    item.UnitSize.Height = this.UnitSize.Height;
                    item.UpdateLayout();
                    item.ItemIndex = nextIndex;
                    item.UnitSize.Height = DisplayMetrics.Instance.PixelToUnit(this.Size2D.Height);
                    this.bannerViewitemList.AddFirst(item);

                    if (firstItemIndex == 0)
                    {
                        int nextItemPositionIndex = 0;

                        if((nextIndex + 1) > (totalItemCount - 1))
                        {
                            nextItemPositionIndex = 0;
                        }
                        else
                        {
                            nextItemPositionIndex = nextIndex + 1;
                        }
                        
                        // The anchor is the current X of the slot showing the following index,
                        // plus offset.
                        firstItemIndex = GetItemPositionX(nextItemPositionIndex) + offset;
                    }

                    // The slot is placed one gap plus its own width left of the anchor, and the
                    // next recycled slot chains leftward from here.
                    item.UnitPosition.X = firstItemIndex - item.UnitSize.Width - itemGap;
                    firstItemIndex = item.UnitPosition.X;

                    if (item.UnitPosition.X + offset > 0)
                    {
                        MoveAnimator?.AnimateTo(item, "UnitPositionX", item.UnitPosition.X + offset, BANNER_MOVE_CURVE);
                    }
                }
                else if (direction == "Right")
                {
                    // The recycled slot shows the index just after the current rightmost slot,
                    // wrapping; with 5 items and 4 rightmost it gets 0.
                    nextIndex = lastBannerItem.ItemIndex + 1;
                    if (nextIndex >= totalItemCount)
                    {
                        nextIndex = 0;
                    }
                    this.bannerViewbridge.BindBannerItem(nextIndex, item);
                    item.UnitSize.Height = this.UnitSize.Height;
                    item.UpdateLayout();
                    item.ItemIndex = nextIndex;
                    item.UnitSize.Height = DisplayMetrics.Instance.PixelToUnit(this.Size2D.Height);
                    this.bannerViewitemList.AddLast(item);

                    if (firstItemIndex == 0)
                    {
                        int nextItemPositionIndex = 0;
                        if ((nextIndex - 1) < 0)
                        {
                            nextItemPositionIndex = totalItemCount - 1;
                        }
                        else
                        {
                            nextItemPositionIndex = nextIndex - 1;
                        }

                        // The anchor is the right edge of the slot showing the previous index.
                        // Unlike the Left branch, no offset is added here.
                        firstItemIndex = GetItemPositionXAddSizeWidth(nextItemPositionIndex);
                    }

                    item.UnitPosition.X = firstItemIndex + itemGap;
                    firstItemIndex = item.UnitPosition.X + item.UnitSize.Width;

                    // The recycled slot is animated only if its target X starts inside the view
                    // width; otherwise it jumps straight there.
                    if (item.UnitPosition.X + offset < this.UnitSize.Width)
                    {
                        MoveAnimator?.AnimateTo(item, "UnitPositionX", item.UnitPosition.X + offset, BANNER_MOVE_CURVE);
                    }
                    else
                    {
                        item.UnitPosition.X += offset;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the right edge of the slot showing the given index, or 0 if none does. When
        /// several slots match, the last one in list order wins.
        /// </summary>
        private int GetItemPositionXAddSizeWidth(int index)
        {
            int itemPositionX = 0;
            foreach (BannerItem item in this.bannerViewitemList)
            {
                if (item.ItemIndex == index)
                {
                    itemPositionX = item.UnitPosition.X + item.UnitSize.Width;
                }
            }

            return itemPositionX;
        }

        /// <summary>
        /// Returns the X of the slot showing the given index, or 0 if none does. When several slots
        /// match, the last one in list order wins.
        /// </summary>
        private int GetItemPositionX(int index)
        {
            int itemPositionX = 0;
            foreach (BannerItem item in this.bannerViewitemList)
            {
                if (item.ItemIndex == index)
                {
                    itemPositionX = item.UnitPosition.X;
                }
            }

            return itemPositionX;
        }
    }
}
