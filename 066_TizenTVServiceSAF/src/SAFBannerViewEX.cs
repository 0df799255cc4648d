/*
 * Builds a horizontal ad banner carousel with a pagination strip and a "sponsored" label on top of
 * it, and reports ad interactions back to an ADWrapper. The constructor creates the wrapper and
 * the BannerViewModel, subscribes OnUpdateBanner to the model's update event, and then renders the
 * banner, the pagination and the label in that order, because the pagination reads its count from
 * the banner's bridge. When the model reloads, OnUpdateBanner refills the bridge, resets focus,
 * pagination and scroll interval, and sends an impression. Key presses drive focus moves and
 * clicks. Focus changes send impressions, start a two-second hover report and switch auto-scroll
 * and the label on or off.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI.Constants;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.Applications;
using Tizen.TV.System;
using Tizen.TV.NUI;
using Tizen.TV.Service.Settings;
using Tizen.TV.Service.Seal;

namespace Tizen.TV.Service.SAF
{
    /// <summary>
    /// Banner View
    /// </summary>
    public class SAFBannerViewEX : View
    {
        private Banner banner;
        private Pagination pagination;
        private ADWrapper adWrapper;
        private BannerViewModel viewModel;
        private SAFTextLabel sponsored;

        /// <summary>
        /// Interval in milliseconds; a hover report is sent once the same item has kept focus for
        /// this long.
        /// </summary>
        private Timer hoverTimer = new Timer(2000);

        /// <summary>
        /// No ad is requested here; the banner shows the model's single default item until
        /// RequestAD is called and the model raises its update event.
        /// </summary>
        public SAFBannerViewEX(string panelName, string id, string defaultImageUrl = "")
        {            
            this.adWrapper = new ADWrapper(panelName, id);
            this.viewModel = new BannerViewModel(this.adWrapper,defaultImageUrl);
            this.viewModel.UpdateBannerEvent += OnUpdateBanner;
            RenderBanner();
            RenderPagination();
            RenderSponsored();
        }

        /// <summary>
        /// Get Banner List
        /// </summary>
        /// <returns></returns>
        public Banner GetList()
        {
            return this.banner;
        }

        public bool IsContainVideo()
        {
            return adWrapper.IsContainVideo();
        }

        public string GetVideoUrl()
        {
            return adWrapper.GetVideoUrl();
        }

        public string GetVideoImageUrl()
        {
            return adWrapper.GetVideoImageUrl();
        }

        private void RenderBanner()
        {
            SAFLogger.Log("");
            this.banner = new Banner("C_Banner");
            this.banner.Name = "BannerView";

            // Shifts the item list down by 2.5% of the item height (402 * 0.025 = 10.05), while
            // the banner itself is moved up by the same amount a few lines below.
            this.banner.ListPositionY = SAFBannerCommonDefines.BANNER_ITEM_H * 0.025f;
            this.banner.TextSpacing = 0f;
            this.banner.BackgroundColor = new Color(1, 1, 1, 0);
            this.banner.NormalItemSpacing = 2;
            this.banner.FocusItemSpacing = 2;
            this.banner.FocusItemScaleFactor = 1.05f;

            this.banner.Size2D = new Size2D(SAFBannerCommonDefines.SCREEN_W, SAFBannerCommonDefines.BANNER_AREA_H);
            this.banner.PositionUsesPivotPoint = true;
            this.banner.PivotPoint = PivotPoint.TopLeft;
            this.banner.ParentOrigin = ParentOrigin.TopLeft;
            // The negative Y offset cancels the ListPositionY shift, so the items stay at the top
            // while the banner gains room for the focus scale of 1.05.
            this.banner.Position = new Position(0, -SAFBannerCommonDefines.BANNER_ITEM_H * 0.025f,0);

            this.banner.EnableAutoScroll = true;
            // Default rotation time in milliseconds; OnUpdateBanner replaces it with the first
            // item's rotationInterval when that parses as an unsigned number.
            this.banner.ScrollTimeInterval = 5000;
            this.banner.EnableLoop = true;
            this.banner.EnableMask = false;
            Add(banner);

            // The bridge starts from the model's current list, which at this point holds the
            // single default item created by the view model's constructor.
            BannerBridge aBanner = new BannerBridge(this.viewModel.DataList);
            this.banner.SetBridge(aBanner);
            this.banner.SetFoucsItemIndex(0, 0);
            this.banner.KeyEvent += OnKeyEvent;
            this.banner.BannerEvent += OnBannerEvent;

            this.banner.FocusGained += OnBannerFocusGained;
            this.banner.FocusLost += OnBannerFocusLost;

            this.banner.Focusable = true;
            if (this.viewModel.DataList != null && this.viewModel.DataList[0] != null)
            {
                BannerModel data = this.viewModel.DataList[0] as BannerModel;
            }
        }

        private void RenderPagination()
        {
            SAFLogger.Log("");
            this.pagination = new Pagination("C_Pagination_WhiteMedium");
            this.pagination.BackgroundColor = Color.Transparent;
            this.pagination.Size2D = new Size2D(SAFBannerCommonDefines.BANNER_PAGINATION_W, SAFBannerCommonDefines.BANNER_PAGINATION_H);
            this.pagination.Position = new Position(SAFBannerCommonDefines.BANNER_PAGINATION_X, SAFBannerCommonDefines.BANNER_PAGINATION_Y, 0);

            if(this.banner.GetBridge() != null)
            {
                // Reads the count from the bridge, so this method has to run after RenderBanner
                // has set the bridge.
                this.pagination.IndicatorCount = this.banner.GetBridge().GetItemCount(0);
            }
            else
            {
                SAFLogger.Log("banner bridge is null!!");
            }
            this.pagination.FocusedIndicatorIndex = 0;
            Add(this.pagination);
        }


        /// <summary>
        /// Render a text label - repositioned on focus when banner item is changed
        /// </summary>        
        private void RenderSponsored()
        {
            SAFLogger.Log("");
            this.sponsored = new SAFTextLabel();
            this.sponsored.ParentOrigin = ParentOrigin.TopLeft;

            // The label text comes from the configuration key AD_MONIKER; if that value is null or
            // empty, a fixed string ID is used instead.
            this.sponsored.Text = SealVconf.GetVconfString(SAFBannerCommonDefines.AD_MONIKER);
            if(string.IsNullOrEmpty(this.sponsored.Text))
            {
                this.sponsored.Text = "TV_SID_AD_AGENT_SPONSORED";
            }

            this.sponsored.Position = new Position(SAFBannerCommonDefines.BANNER_SPONSORED_X, SAFBannerCommonDefines.BANNER_SPONSORED_Y, 0);
            this.sponsored.Size2D = new Size2D(SAFBannerCommonDefines.BANNER_SPONSORED_W, SAFBannerCommonDefines.BANNER_SPONSORED_H);
            this.sponsored.PointSize = 16f;
            this.sponsored.TextColor = Color.White;
            this.sponsored.FontFamily = "QuavilorOneUI_600";

            this.sponsored.HorizontalAlignment = HorizontalAlignment.End;
            this.sponsored.VerticalAlignment = VerticalAlignment.Center;
            this.sponsored.SetOutLine(SAFUtility.Hex2Color(0x223036, 0.25f), -1);
            Add(this.sponsored);
        }

        /// <summary>
        /// Request AD
        /// </summary>
        public void RequestAD()
        {
            SAFLogger.Log("");
            this.adWrapper?.RequestAD();
        }

        /// <summary>
        /// Close AD
        /// </summary>
        public void CloseAD()
        {
            SAFLogger.Log("");
            this.adWrapper?.CloseAD();
        } 

        /// <summary>
        /// Handles key-down events only: Left and Right move focus, and Return clicks the focused
        /// ad. A key release, or any other key, returns false so the event can go on to other
        /// handlers.
        /// </summary>
        private bool OnKeyEvent(object source, KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                if (e.Key.KeyPressedName == "Left")
                {
                    if (this.banner != null)
                    {
                        SAFLogger.Log("Left");
                        this.banner.MoveFocus(Tizen.TV.NUI.Direction.Left);
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Right")
                {                    
                    if (this.banner != null)
                    {
                        SAFLogger.Log("Right");
                        this.banner.MoveFocus(Tizen.TV.NUI.Direction.Right);
                        return true;
                    }
                }
                else if (e.Key.KeyPressedName == "Return")
                {                    
                    // Both indices start at -1, so if the banner or its bridge is missing, nothing
                    // is clicked and the key is still reported as handled.
                    int groupIndex = -1;
                    int itemIndex = -1;
                    if (this.banner != null && this.banner.GetBridge() != null)
                    {
                        this.banner.GetFocusItemIndex(out groupIndex, out itemIndex);
                        // A negative item index means no item holds focus, so no click is sent.
                        if (itemIndex < 0)
                        {
                            return true;
                        }
                        //go AD page
                        BannerModel data = this.banner.GetBridge().GetData(itemIndex, 0) as BannerModel;
                        if (data != null)
                        {
                            if (this.adWrapper != null)
                            {
                                this.adWrapper.ClickAD(data.adid, data.cid);
                            }
                        }
                    }

                    // Return is always consumed, whether or not a click was sent.
                    return true;
                }
            }

            return false;   //Event is not consumned by onKeyEvent
        }


        /// <summary>
        /// On FocusChange, the code reads param[2] and param[3] as the group and item index of the
        /// newly focused item and param[1] as the previous item index; Click events are ignored
        /// here.
        /// </summary>
        private void OnBannerEvent(object o, Banner.BannerEventArgs e)
        {
            switch (e.EventType)
            {
                case Banner.BannerEventType.FocusChange:
                    SAFLogger.Log("FocusChange, index = " + e.param[0] + "," + e.param[1] + "," + e.param[2] + "," + e.param[3]);
                    {
                        if (null != this.pagination)
                        {
                            // A negative index means nothing is focused, so the pagination, the
                            // impression and the hover timer are all left alone.
                            if(e.param[2] < 0 || e.param[3] < 0)
                            {
                                return;
                            }
                            // Guards against an item index beyond the indicator count, for example
                            // index 3 while only 3 indicators exist.
                            if (e.param[3] < this.pagination.IndicatorCount)
                            {
                                this.pagination.FocusedIndicatorIndex = e.param[3];
                            }

                            if(this.banner != null && this.banner.GetBridge() != null)
                            {
                                BannerModel data = this.banner.GetBridge().GetData(e.param[3], 0) as BannerModel;
                                if(data != null)
                                {
                                    // An impression is sent only when the item index actually
                                    // changed, for example from 0 to 1 but not from 1 to 1.
                                    if(e.param[1] != e.param[3])    //from itemIndex to itemIndex not use
                                    {
                                        if(this.adWrapper != null)
                                        {
                                            this.adWrapper.ImpressionAD(data.adid, data.cid);
                                        }
                                        
                                    }
                                }

                                // The hover report runs only while the banner itself has focus, so
                                // automatic scrolling while unfocused never starts the timer.
                                if (this.banner.HasFocus() == true)
                                {
                                    StartHoverTimer(e.param[3]);

                                }

                            }
                        }
                    }
                    break;
                case Banner.BannerEventType.Click:
                    break;
            }
        }

        /// <summary>
        /// With focus, auto-scroll stops (UpdateAutoScroll turns it off whatever the argument) and
        /// the sponsored label is hidden.
        /// </summary>
        private void OnBannerFocusGained(object source, EventArgs e)
        {
            SAFLogger.Log("");
            UpdateAutoScroll(false);
            if(this.sponsored)
            {
                this.sponsored.Hide();
            }
            PlayTTS();            
        }

        /// <summary>
        /// The timer is stopped first so that no hover report fires after focus has left the
        /// banner.
        /// </summary>
        private void OnBannerFocusLost(object source, EventArgs e)
        {
            SAFLogger.Log("");
            StopHoverTimer();
            UpdateAutoScroll(true);
            // The label returns only when the bridge holds at least one item.
            if(this.sponsored != null && this.banner != null && this.banner.GetBridge() != null && (this.banner.GetBridge().GetItemCount(0) > 0))
            {
                this.sponsored.Show();
            }
        } 

        /// <summary>
        /// Rebuilds the banner from the model's current DataList: it clears the bridge, adds each
        /// item, puts focus back on item 0, resets the pagination and sends an impression for the
        /// focused item.
        /// </summary>
        private void OnUpdateBanner()
        {
            SAFLogger.Log("");

            if ((this.banner != null) && (this.banner.GetBridge() != null))
            {
                int count = this.banner.GetBridge().GetItemCount(0);
                SAFLogger.Log("this.banner.GetBridge().GetItemCount(0) = " + count);
                if (count > 0)
                {
                    // Every existing item is removed before the new ones are added, so repeated
                    // updates do not pile up duplicates.
                    this.banner.GetBridge().RemoveItems(0, count);
                }
                if (this.viewModel != null && this.viewModel.DataList != null)
                {
                    if(this.viewModel.DataList.Count > 0)
                    {
                        SAFLogger.Log("this.viewModel.DataList.Count = " + this.viewModel.DataList.Count);
                        // The foreach casts each element to BannerModel, so the list may hold only
                        // BannerModel instances (or null).
                        foreach (BannerModel data in this.viewModel.DataList)
                        {
                            this.banner.GetBridge().Add(data);
                        }

                        this.banner.SetFoucsItemIndex(0, 0);

                        if (this.viewModel.DataList[0] != null)
                        {
                            BannerModel data = this.viewModel.DataList[0] as BannerModel;
                            if (data != null)
                            {
                                try
                                {
                                    // UInt32.Parse throws on a null, empty or non-numeric value;
                                    // the catch below only logs it, so the previous interval stays
                                    // in place. For example, "8000" sets 8000 ms, while "abc"
                                    // leaves 5000.
                                    this.banner.ScrollTimeInterval = UInt32.Parse(data.rotationInterval);
                                }
                                catch (Exception e)
                                {
                                    SAFLogger.Log("Set interval Exception : " + e.Message);
                                }
                            }
                        }
                    }
                }

                SAFLogger.Log("this.banner.GetBridge().GetItemCount(0) = " + this.banner.GetBridge().GetItemCount(0));
                if (this.pagination != null)
                {
                    // The count is read back from the bridge after the refill, so the indicators
                    // match the items actually added.
                    this.pagination.IndicatorCount = this.banner.GetBridge().GetItemCount(0);
                    this.pagination.FocusedIndicatorIndex = 0;
                }

                int currentGroupIndex = -1;
                int currentItemIndex = -1;
                // Focus was set to item 0 above, so this normally sends an impression for the
                // first item.
                this.banner.GetFocusItemIndex(out currentGroupIndex, out currentItemIndex);
                if (currentItemIndex >= 0)
                {
                    BannerModel data = this.banner.GetBridge().GetData(currentItemIndex, 0) as BannerModel;
                    if (data != null)
                    {
                        this.adWrapper?.ImpressionAD(data.adid, data.cid);
                    }
                }
                // The label is shown only while the banner is unfocused, matching the focus
                // handlers, which hide it on focus.
                if (this.sponsored != null && this.viewModel != null && this.viewModel.DataList?.Count > 0 && !this.banner.HasFocus())
                {
                    this.sponsored.Show();
                }
                PlayTTS();
            } 

        }

        /// <summary>
        /// Detaches every handler from the old banner before disposing it, so the old view raises
        /// no events into this object; RenderBanner then builds a fresh banner with a new bridge
        /// over the model's current list.
        /// </summary>
        private void OnRerenderBanner()
        {
            SAFLogger.Log("");
            if (this.banner != null)
            {
                this.banner.KeyEvent -= OnKeyEvent;
                this.banner.BannerEvent -= OnBannerEvent;
                this.banner.FocusGained -= OnBannerFocusGained;
                this.banner.FocusLost -= OnBannerFocusLost;

                this.banner.GetParent()?.Remove(this.banner);
                this.banner.Dispose();
                this.banner = null;
            }
            RenderBanner();
        }

        /// <summary>
        /// Speech plays only while the banner has focus.
        /// </summary>
        private void PlayTTS()
        {
            if (this.banner.HasFocus() == true)
            {
                string tts = "";
                tts = "SAF banner tts";
                TtsWrapper.GetInstance().Play(tts, false);
            }
        }

        /// <summary>
        /// Restarts the two-second countdown for the newly focused item; the item is looked up
        /// again when the timer fires.
        /// </summary>
        private void StartHoverTimer(int itemIndex)
        {
            SAFLogger.Log("");
            // Stopping first also removes the Tick handler, so the handler is never subscribed
            // twice and only one report fires per countdown.
            StopHoverTimer();
            if (this.hoverTimer != null)
            {
                this.hoverTimer.Tick += HoverTimerTick;
                this.hoverTimer.Start();
            }
        }

        private void StopHoverTimer()
        {
            SAFLogger.Log("");
            if (this.hoverTimer != null)
            {
                this.hoverTimer.Tick -= HoverTimerTick;
                this.hoverTimer.Stop();
            }
        }

        /// <summary>
        /// Reads the focus index at the moment of firing and sends a hover report only for an index
        /// inside the bridge's item count.
        /// </summary>
        bool HoverTimerTick(object source, EventArgs e)
        {
            int currentGroupIndex = -1;
            int currentItemIndex = -1;

            banner.GetFocusItemIndex(out currentGroupIndex, out currentItemIndex);
            if (currentItemIndex >= 0)
            {
                if(banner.GetBridge()!= null)
                {
                    if(currentItemIndex < banner.GetBridge().GetItemCount(0))
                    {
                        BannerModel data = banner.GetBridge().GetData(currentItemIndex, 0) as BannerModel;
                        if (data != null)
                        {
                            adWrapper?.HoverAD(data.adid, data.cid);
                        }
                    }
                }
            }

            // Returning false ends the NUI timer after this tick, so each countdown sends at most
            // one hover report.
            return false;
        }

        /// <summary>
        /// The argument takes effect only while the banner is unfocused; a focused banner always
        /// has auto-scroll turned off.
        /// </summary>
        public void UpdateAutoScroll(bool bScroll = false)
        {
            SAFLogger.Log("bScroll = " +bScroll);
            if(this.banner != null)
            {
                if (this.banner.HasFocus() == true)
                {
                    this.banner.EnableAutoScroll = false;
                }
                else
                {
                    this.banner.EnableAutoScroll = bScroll;
                }
            }
        }

        /// <summary>
        /// Banner Bridge
        /// </summary>
        private class BannerBridge : BannerViewBridge
        {
            /// <summary>
            /// Adapts the list of BannerModel objects to the banner control: each item gets an
            /// ItemView, and all items share the same fixed item size.
            /// </summary>
            public BannerBridge(List<object> objects) : base(objects)
            {
            }

            /// <summary>
            /// Builds a fresh ItemView each time the control asks for a view; the group index is
            /// ignored because only group 0 is used.
            /// </summary>
            public override View GetItemView(int groupIndex, int itemIndex)
            {
                var data = GetData(itemIndex);
                return new ItemView(data, itemIndex);
            }

            public override Size GetNormalSize(int groupIndex, int itemIndex)
            {
                return new Size(SAFBannerCommonDefines.BANNER_ITEM_W, SAFBannerCommonDefines.BANNER_ITEM_H, 0);
            }

            /// <summary>
            /// Reuses an existing view for different data; a view that is not an ItemView is
            /// skipped.
            /// </summary>
            public override void UpdateItem(int groupIndex, int itemIndex, View view)
            {
                var data = GetData(itemIndex);
                ItemView myItem = view as ItemView;
                myItem?.UpdateItem(data);
            }

            /// <summary>
            /// Focus Change
            /// </summary>
            /// <param name="groupIndex"></param>
            /// <param name="itemIndex"></param>
            /// <param name="view"></param>
            /// <param name="flagFocused"></param>
            public override void FocusChange(int groupIndex, int itemIndex, View view, bool flagFocused,
                bool bSelected = false)
            {
                // Only the visual focused state changes here; ad reporting is handled in
                // OnBannerEvent.
                ItemView indexItem = view as ItemView;
                if (indexItem != null)
                {
                    indexItem.StateFocused = flagFocused;
                }
            }

            /// <summary>
            /// Unloading disposes the view explicitly, so the control has to request a new one
            /// through GetItemView afterwards.
            /// </summary>
            public override void UnloadItem(int groupIndex, int itemIndex, View view)
            {
                ItemView myItem = view as ItemView;
                myItem?.UnloadItem();
            }
        }

        private class ItemView : ImageItem
        {
            /// <summary>
            /// Loads the image straight away when data is given; with null data the item stays
            /// empty and only a log line is written.
            /// </summary>
            public ItemView(object data, int itemIndex) : base("C_ImageItem_WhiteSingleline02")
            {
                if (data != null)
                {
                    LoadItem(data);
                }
                else
                {
                    SAFLogger.Log("data is null!");
                }
            }

            /// <summary>
        /// Load the item
        /// </summary>
            private void LoadItem(object data)
            {
                BannerModel item = data as BannerModel;
                if (item != null)
                {
                    // Clearing the URL before setting it forces the image to load again even when
                    // the new URL equals the old one.
                    this.MainImageURL = "";
                    this.MainImageURL = item.imageurl;
                }
            }

            /// <summary>
        /// Unload the item
        /// </summary>
            public void UnloadItem()
            {
                // After this call the view is disposed and must not be used again.
                Dispose(DisposeTypes.Explicit);
            }

            /// <summary>
        /// Update the item
        /// </summary>
            public void UpdateItem(object data)
            {
                BannerModel item = data as BannerModel;
                if (item != null)
                {
                    this.MainImageURL = "";
                    this.MainImageURL = item.imageurl;
                }
            }
        }
    }
}
