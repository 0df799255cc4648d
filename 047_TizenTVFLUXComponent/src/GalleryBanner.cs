/*
 * Provides a gallery-style banner. Its items come from a caller-supplied BannerBridge and are
 * shown by a GalleryBannerView placed in the style's "BannerView" layout. Key, focus and size
 * events on the banner are forwarded to that view. Left and Right move or release focus, Return
 * raises ItemPressedEvent with the focused index, and focus changes play the view's animations
 * when it reports them ready. Each UpdateLayout picks an item gap from GalleryBannerItemGap by
 * column count, passes size changes on as a NeedUpdate flag, lays out the view and syncs
 * pagination.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.Uix.Tts;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Banner Component
    /// </summary>
    /// <remarks>
    /// Banner는 Bridge Class를 사용하여 Data를 제어한다.
    /// 
    /// <example>
    /// Bridge Class Extended 예제
    ///  <code>
    ///  class TestBanner : BannerBridge
    ///   {
    ///       private List<TestData> dataList = null;
    ///       public TestBanner()
    ///       {
    ///           
    ///       }
    ///       public override void BindBannerItem(int index, BannerItem bannerItem)
    ///       {
    ///           bannerItem = new TestBannerItem(dataList[index]);
    ///       }
    ///       public override int GetItemCount()
    ///       {
    ///           return dataList.Count;
    ///       }
    ///  }
    ///  </code>
    /// </example>
    /// <example>
    /// Banner Create 예제
    /// <code>
    /// TestBanner testBanner = new TestBanner();
    /// GalleryBanner banner = new GalleryBanner(testBanner);
    /// </code>
    /// </example>
    /// </remarks>
    public class GalleryBanner : Component
    {
        /// <summary>
        /// The delegate behind ItemPressedEvent; it stays null until someone subscribes.
        /// </summary>
        private EventHandler<int> itemPressedEventHandler;
        /// <summary>
        /// Read on every UpdateLayout through CalculateItemGap, so a changed value, or a replaced
        /// object, applies on the next layout.
        /// </summary>
        private GalleryBannerItemGap itemGap = new GalleryBannerItemGap();
        /// <summary>
        /// The unit size seen by the previous UpdateLayout. It starts at 0 x 0, so the first layout
        /// with a real size always marks the view for update.
        /// </summary>
        private UnitSize preStateSize = new UnitSize(0, 0);

        private GalleryBannerView galleryBannerView = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="bridge">Bridge Class for data binding</param>
        /// <param name="preset">preset of the style</param>
        /// <exception>
        /// Triggers when the bridge passed in the parameter is null
        /// </exception>
        /// <exception>
        /// Triggers when the banner view layout is not found in the style
        /// </exception>
        public GalleryBanner(BannerBridge bridge, string preset = "P_GalleryBanner_01") : base(preset, null)
        {
            // Initialize throws ArgumentNullException when the style has no "BannerView" layout.
            Initialize(bridge);
        }

        /// <summary>
        /// ItemGap
        /// </summary>
        public GalleryBannerItemGap ItemGap
        {
            get
            {
                return itemGap;
            }
            set
            {
                itemGap = value;
            }
        }

        /// <summary>
        /// ItemPressedEvent
        /// </summary>
        public event EventHandler<int> ItemPressedEvent
        {
            add
            {
                itemPressedEventHandler += value;
            }
            remove
            {
                itemPressedEventHandler -= value;
            }
        }

        /// <summary>
        /// Currently focused item'index
        /// </summary>
        public uint FocusedItemIndex
        {
            get
            {
                int? focusedIndex = galleryBannerView?.FocusedIndex;
                return (uint)focusedIndex.Value;
            }
            set
            {
                // With no view, or an index equal to the current one, nothing changes and no
                // relayout happens.
                if(galleryBannerView == null || value ==galleryBannerView.FocusedIndex)
                {
                    return;
                }

                galleryBannerView.FocusedIndex = (int)value;
                // Only the view is laid out again, not the whole banner, before pagination follows
                // the new index.
                galleryBannerView.UpdateLayout();
                Pagination pagination = GetElement("Pagination") as Pagination;
                if (pagination != null)
                {
                    pagination.CurrentStep = galleryBannerView.FocusedIndex;
                }
            }
        }

        /// <summary>
        /// 선택된 Item 크기 변경 비율
        /// </summary>
        public float FocusedItemScaleFactor
        {
            get
            {
                if (galleryBannerView != null)
                {
                    return galleryBannerView.FocusedItemScaleFactor;
                }

                // 0.0 stands in when no view exists, and the setter then ignores the value.
                return 0.0f;
            }
            set
            {                
                if (galleryBannerView != null)
                {
                    galleryBannerView.FocusedItemScaleFactor = value;
                }
            }
        }

        /// <summary>
        /// 지정된 위치의 배너 아이템 조회
        /// </summary>
        /// <param name="index">아이템 위치</param>
        /// <returns>배너 아이템</returns>
        public BannerItem GetBannerItem(int index)
        {
            if (galleryBannerView == null)
            {
                return null;
            }

            return galleryBannerView.GetBannerItem(index);
        }
        
        private void GalleryBannerSizeChanged(object sender, FluxView.SizeChangedEventArgs e)
        {
            // Every size change re-runs the full banner layout.
            UpdateLayout();
        }

        /// <summary>
        /// 지정된 인덱스로 이동 시 애니메이션 적용하여 갱신
        /// </summary>
        public void UpdateWithAnimation()
        {
            if (galleryBannerView == null)
                return;

            // Both flags are set before the layout, so the view reloads with animation even when
            // the size is unchanged.
            galleryBannerView.IsReloadAnimationRequired = true;
            galleryBannerView.NeedUpdate = true;
            UpdateLayout();
        }

        /// <summary>
        /// Arrange all elements in the banner
        /// </summary>
        public override void UpdateLayout()
        {
            if (galleryBannerView == null)
            {
                return;
            }

            // Layout is skipped only when both dimensions are non-positive; a banner with a width
            // but zero height is still laid out.
            if (Size2D.Width <= 0 && Size2D.Height <= 0)
            {
                return;
            }

            base.UpdateLayout();

            // NeedUpdate is raised only when the unit size differs from the previous pass, and the
            // new size is then stored for the next comparison.
            if (UnitSize.Width != preStateSize.Width || UnitSize.Height != preStateSize.Height)
            {
                galleryBannerView.NeedUpdate = true;
                preStateSize.Width = UnitSize.Width;
                preStateSize.Height = UnitSize.Height;
            }

            // The gap is recomputed on every pass, so a change in column count takes effect on the
            // next layout.
            galleryBannerView.bannerViewitemGap = CalculateItemGap();
            galleryBannerView.UpdateLayout();

            Pagination pagination = GetElement("Pagination") as Pagination;

            if (pagination != null)
            {
                pagination.TotalStep = galleryBannerView.ItemCount;
                pagination.CurrentStep = galleryBannerView.FocusedItemIndex;
            }
        }

        /// <summary>
        /// Gallery banner dispose
        /// </summary>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // The view is disposed first, then the event handlers added in Initialize are
                // detached.
                Utility.Dispose(this, galleryBannerView);
                this.KeyEvent -= GalleryBannerKeyEvent;
                this.FocusGained -= OnFocusGained;
                this.FocusLost -= OnFocusLost;
                SizeChanged -= GalleryBannerSizeChanged;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Load Default Attribute
        /// </summary>
        private void Initialize(BannerBridge bridge)
        {
            // Focusable lets the banner take key focus, which it needs to receive the arrow and
            // Return keys.
            this.Focusable = true;

            Layout layout = GetElement("BannerView") as Layout;
            if (layout != null)
            {
                galleryBannerView = new GalleryBannerView(bridge);
                galleryBannerView.UnitSize = new UnitSize(0, 0);

                galleryBannerView.bannerViewitemGap = CalculateItemGap();
                galleryBannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                galleryBannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;

                galleryBannerView.bannerViewitemGap = CalculateItemGap();

                layout.Add(galleryBannerView);
            }
            else
            {
                throw new ArgumentNullException(" GalleryBannerView is null. please check banner style ...");
            }

            // Handlers are attached only after the view exists. A missing layout throws before any
            // of them is attached.
            KeyEvent += GalleryBannerKeyEvent;
            FocusGained += OnFocusGained;
            FocusLost += OnFocusLost;
            SizeChanged += GalleryBannerSizeChanged;
        }

        /// <summary>
        /// Maps the policy column count to one of the six gaps: 24 or fewer give A, 25 to 29 give
        /// B, 30 gives C, 31 to 34 give D, 35 to 38 give E, and 39 to 44 give F. For example, 32
        /// columns give D, 20 by default.
        /// </summary>
        private int CalculateItemGap()
        {
            int newgap = 0;
            if (PolicyManager.Instance.ColumnCount <= 24)
            {
                newgap = itemGap.A;
            }
            else if (PolicyManager.Instance.ColumnCount > 24 && PolicyManager.Instance.ColumnCount < 30)
            {
                newgap = itemGap.B;
            }
            else if (PolicyManager.Instance.ColumnCount == 30)
            {
                newgap = itemGap.C;
            }
            else if (PolicyManager.Instance.ColumnCount > 30 && PolicyManager.Instance.ColumnCount <= 34)
            {
                newgap = itemGap.D;
            }
            else if (PolicyManager.Instance.ColumnCount > 34 && PolicyManager.Instance.ColumnCount <= 38)
            {
                newgap = itemGap.E;
            }
            else if (PolicyManager.Instance.ColumnCount > 38 && PolicyManager.Instance.ColumnCount <= 44)
            {
                newgap = itemGap.F;
            }
            // Column counts above 44 match no branch and give a gap of 0.
            return newgap;
        }

        /// <summary>
        /// key event
        /// </summary>
        private bool GalleryBannerKeyEvent(object source, View.KeyEventArgs e)
        {
            if (galleryBannerView == null)
            {
                return false;
            }

            // Left and Right are consumed on both press and release. Presses move focus and update
            // pagination, while releases go to ReleasedKey.
            if (e.Key.KeyPressedName == "Left" || e.Key.KeyPressedName == "Right")
            {
                if (e.Key.State == Key.StateType.Down)
                {
                    galleryBannerView.MoveFocus(e.Key.KeyPressedName);
                    Pagination pagination = GetElement("Pagination") as Pagination;
                    if (pagination != null)
                    {
                        pagination.CurrentStep = galleryBannerView.FocusedItemIndex;
                    }
                    return true;
                }
                else
                {
                    galleryBannerView.ReleasedKey(e.Key.KeyPressedName);
                    return true;
                }
            }
            else
            {
                // Return raises ItemPressedEvent on key-down but still returns false, so the key
                // is not marked as consumed.
                if (e.Key.State == Key.StateType.Down && e.Key.KeyPressedName == "Return")
                {
                    SendItemPressedEvent();
                }
            }
            return false;
        }

        private void OnFocusGained(object sender, EventArgs e)
        {
            if (galleryBannerView != null)
            {
                // The animation plays only when the view reports it ready for the focused index.
                // True is passed on focus gain and false on loss.
                if (galleryBannerView.IsFocusedAnimatorReady(galleryBannerView.FocusedItemIndex, true))
                {
                    galleryBannerView.PlayFocusedAnimation();
                }
            }
        }

        private void OnFocusLost(object sender, EventArgs e)
        {
            if (galleryBannerView != null)
            {
                if (galleryBannerView.IsUnfocusedAnimatorReady(galleryBannerView.FocusedItemIndex, false))
                {
                    galleryBannerView.PlayUnFocusedAnimation();
                }
            }
        }

        private void SendItemPressedEvent()
        {
            // The event is raised only when there are subscribers. Each handler receives the
            // banner as sender and the view's focused item index.
            if (itemPressedEventHandler != null)
            {
                itemPressedEventHandler(this, galleryBannerView.FocusedItemIndex);
            }
        }
    }

    /// <summary>
    /// Holds six item gaps, chosen by column-count range in GalleryBanner's CalculateItemGap. The
    /// defaults run from 5 to 30 in steps of 5.
    /// </summary>
    public class GalleryBannerItemGap
    {
        private int a = 5;
        private int b = 10;
        private int c = 15;
        private int d = 20;
        private int e = 25;
        private int f = 30;

        public GalleryBannerItemGap()
        {

        }

        public int A
        {
            get => a;
            set
            {
                // A negative value is clamped to 0, so setting A to -3 stores 0. Every other
                // setter here clamps the same way.
                if (value < 0)
                {
                    a = 0;
                }
                else
                {
                    a = value;
                }
            }
        }

        public int B
        {
            get => b;
            set
            {
                if (value < 0)
                {
                    b = 0;
                }
                else
                {
                    b = value;
                }
            }
        }

        public int C
        {
            get => c;
            set
            {
                if (value < 0)
                {
                    c = 0;
                }
                else
                {
                    c = value;
                }
            }
        }

        public int D
        {
            get => d;
            set
            {
                if (value < 0)
                {
                    d = 0;
                }
                else
                {
                    d = value;
                }
            }
        }

        public int E
        {
            get => e;
            set
            {
                if (value < 0)
                {
                    e = 0;
                }
                else
                {
                    e = value;
                }
            }
        }

        public int F
        {
            get => f;
            set
            {
                if (value < 0)
                {
                    f = 0;
                }
                else
                {
                    f = value;
                }
            }
        }
    }
}
