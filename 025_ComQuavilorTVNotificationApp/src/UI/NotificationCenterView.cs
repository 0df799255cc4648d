/*
 * Builds the notification center panel as nested layouts: a background image, then a padded layer
 * with a header drawn over a body. The body shows either a list of notification banners or a "no
 * notifications" message with a close button. The list is fed through a bridge that keeps
 * notifications in group 0, newest first. Every add, update or delete goes through the bridge and
 * then OnCountChanged, which updates the header count, switches the body between list and empty
 * state, and restores focus. Each list item draws focus on its banner buttons itself and passes
 * button focus to its neighbour items through the static CurrentView.
 */
using LaunchPadLib;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Tizen.NUI;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.Models;
using Com.Quavilor.TV.NotificationApp.Voice;
using NotificationAppTextResources;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// A vertical linear layout of 78 by 111 units. Only one of the list area and the
    /// no-notification area exists at a time, and OnCountChanged switches between them. Public
    /// members handle the data and focus; private members build and tear down the views.
    /// </summary>
    class NotificationCenterView : Layout
    {

        private Layout mainLayout;
        private ImageBox bgImage;
        public NotificationCenterHeader header;
        private Layout bodyLayout;
        private Layout listAreaLayout;
        private Layout noNotificationLayout;
        private ListV notiList;
        private ButtonBasicText closeButton;
        private TextBox noNotificationText;
        private Layout closeButtonLayout;
        /// <summary>
        /// Stays true until the close button has been announced once with the full "no
        /// notifications" voice guide. ShowNoNotification and Dispose set it back to true, so the
        /// full message plays again the next time the empty page gets focus.
        /// </summary>
        private bool firstEnterIntoCloseButton = true;
        /// <summary>
        /// Hand-off flag between list items. An item sets it when Up leaves its first button, so
        /// that the previous item highlights its last button on FocusGained instead of its first.
        /// Only the item classes read or clear it, through CurrentView.
        /// </summary>
        private bool flagLastButtonInListItemShouldBeFocused = false;

        FluxAnimation disappearAni;
        FluxAnimation appearAni;

        /// <summary>
        /// Set to the most recently constructed view and cleared only when that same view is
        /// disposed. The nested item class uses it to reach the bridge, the item count and the
        /// hand-off flag.
        /// </summary>
        private static NotificationCenterView CurrentView { get; set; }

        /// <summary>
        /// Forwards handlers straight to the header's event. The header must exist, so subscribing
        /// after Dispose has set it to null throws NullReferenceException.
        /// </summary>
        public event Action OnDeleteAllButtonClick
        {
            add
            {
                header.DeleteIconClick += value;
            }
            remove
            {
                header.DeleteIconClick -= value;
            }
        }


        public event Action OnSettingButtonClick
        {
            add
            {
                header.SettingIconClick += value;
            }
            remove
            {
                header.SettingIconClick -= value;
            }
        }

        /// <summary>
        /// Raised by any key press on the close button of the empty page. See
        /// OnReturnButtonKeyEvent.
        /// </summary>
        public event Action OnReturnButtonClick;

        /// <summary>
        /// Only the background and the header/body frame are built here. The list or empty-state
        /// area is created later, when SetNotificationList or AddItem supplies data.
        /// </summary>
        public NotificationCenterView()
        : base(LayoutTypes.VerticalLinear)
        {
            UnitSize = new UnitSize(78, 111);

            bgImage = new ImageBox()
            {
                SynchronousLoading = true,
                ResourceUrl = Resource.BannerBG,
            };
            Add(bgImage);

            mainLayout = new Layout(LayoutTypes.Absolute);
            mainLayout.LayoutParam.Padding.Bottom = 2;
            mainLayout.LayoutParam.Padding.Top = 2;
            mainLayout.LayoutParam.Padding.Right = 2;
            mainLayout.LayoutParam.Padding.Left = 2;
            mainLayout.LayoutParam.ItemGap = 0;
            Add(mainLayout);

            header = new NotificationCenterHeader()
            {
                UnitSizeHeight = 16,
            };
            header.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            // The delete-all icon starts hidden here. Nothing in this class shows it again.
            header.deleteAllIcon.Hide();
            mainLayout.Add(header);


            bodyLayout = new Layout(LayoutTypes.VerticalLinear);
            bodyLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            bodyLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.SizeRelative;
            mainLayout.Add(bodyLayout);

            // mainLayout is absolute, so header and body overlap. Raising the header after the
            // body was added keeps it drawn above the body.
            header.RaiseToTop();

            // A newer view replaces this one as CurrentView, even if this one is still alive.
            CurrentView = this;
        }

        protected override void Dispose(DisposeTypes type)
        {
            // IDs are compared so that disposing an older view does not clear the pointer to a
            // newer live one.
            if (CurrentView != null && CurrentView.ID == this.ID)
            {
                CurrentView = null;
            }
            header?.UnparentAndDispose();
            header = null;

            notiList?.UnparentAndDispose();
            notiList = null;

            noNotificationText?.UnparentAndDispose();
            noNotificationText = null;

            closeButton?.UnparentAndDispose();
            closeButton = null;

            closeButtonLayout?.UnparentAndDispose();
            closeButtonLayout = null;

            noNotificationLayout?.UnparentAndDispose();
            noNotificationLayout = null;

            bodyLayout?.UnparentAndDispose();
            bodyLayout = null;
            listAreaLayout?.UnparentAndDispose();
            listAreaLayout = null;
            // Reset so that a reused state starts with the full close-button announcement again.
            firstEnterIntoCloseButton = true;

            bgImage?.UnparentAndDispose();
            bgImage = null;

            mainLayout?.UnparentAndDispose();
            mainLayout = null;

            if (appearAni != null)
            {
                appearAni.Dispose();
                appearAni = null;
            }
            if (disappearAni != null)
            {
                disappearAni.Dispose();
                disappearAni = null;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Returns the count last pushed into the header by OnCountChanged, not a live bridge
        /// count. After Dispose it returns 0.
        /// </summary>
        public int ItemCount
        {
            get { return header == null ? 0 : header.NotificationCount; }
        }

        /// <summary>
        /// Null when no list exists or when the list holds a bridge of another type. Callers must
        /// check it before use.
        /// </summary>
        NotificationListBridge Bridge
        {
            get
            {
                if (notiList?.GetBridge() is NotificationListBridge bridge)
                    return bridge;
                return null;
            }
        }

        /// <summary>
        /// False when no list has been created, for example while the empty page is shown.
        /// </summary>
        bool IsListVisible
        {
            get
            {
                if (notiList == null)
                    return false;
                return notiList.Visibility;
            }
        }

        /// <summary>
        /// Holds the callbacks collected by Disappear. OnDisappearAniFinished runs them once and
        /// then clears them.
        /// </summary>
        public Action OnAnimationFinishedAction
        {
            get;
            private set;
        }

        /// <summary>
        /// A null list is ignored entirely. An empty list skips list creation and goes to
        /// OnCountChanged(0), which shows the empty page.
        /// </summary>
        public void SetNotificationList(List<NotificationInfo> value)
        {
            if (value == null)
                return;
            if (value.Count != 0)
            {
                // Replaces any existing list. The given list is sorted in place and becomes the
                // bridge's own data.
                CreateListArea(value);
                UpdateLayout();
            }
            OnCountChanged(value.Count);
        }

        public List<NotificationInfo> GetNotificationList()
        {
            if (Bridge != null)
            {
                return Bridge.NotificationList;
            }
            return null;
        }

        /// <summary>
        /// Creates an empty list area when none exists, so the first item can arrive while the
        /// empty page is showing. OnCountChanged then removes that page.
        /// </summary>
        public void AddItem(NotificationInfo info)
        {
            if (notiList == null || this.Bridge == null)
            {
                CreateListArea(new List<NotificationInfo>());
                UpdateLayout();
            }
            if (this.Bridge == null)
                return;
            // AddData updates in place when the UniqueId already exists. The count below is
            // therefore unchanged for duplicates.
            this.Bridge.AddData(info);
            OnCountChanged(this.Bridge.GetItemCount(0));
        }

        /// <summary>
        /// Upserts one notification and moves it to the top. Example: list [A,B,C] and an update of
        /// C (index 2): C is removed, giving [A,B], then reinserted at the front, giving [C,A,B].
        /// </summary>
        public void UpdateItem(NotificationInfo info)
        {
            NotiLogger.Info("update. noti : " + info.UniqueId);
            // With no list yet, the update is treated as a new item.
            if (notiList == null)
            {
                this.AddItem(info);
                return;
            }

            if (this.Bridge == null)
                return;

            int index = this.Bridge.FindIndex(info.UniqueId);
            NotiLogger.Info("returned index : " + index);
            if (index == -1)
            {
                AddItem(info);
                return;
            }

            // An item already at the top is replaced where it is, with no remove/insert pair.
            if (index == 0)
            {
                this.Bridge.UpdateData(index, info);
                return;
            }

            // The count is not recomputed here, because one removal followed by one insertion
            // leaves it the same.
            this.Bridge.RemoveData(index, 1);
            this.Bridge.AddData(info);
        }

        /// <summary>
        /// Unknown IDs are logged and ignored. Otherwise the count refresh may switch to the empty
        /// page once the last item is gone.
        /// </summary>
        public void DeleteItem(int uniqueID)
        {
            if (this.Bridge == null)
                return;

            int index = this.Bridge.FindIndex(uniqueID);
            NotiLogger.Info("remove at " + index);
            if (index == -1)
            {
                return;
            }

            this.Bridge.RemoveData(index, 1);
            OnCountChanged(Bridge.GetItemCount(0));
        }

        /// <summary>
        /// Calls OnCountChanged(0) even without a bridge, so the header shows 0 and the empty page
        /// replaces the list in every case.
        /// </summary>
        public void DeleteAll()
        {
            this.Bridge?.RemoveAll();
            OnCountChanged(0);
        }

        /// <summary>
        /// Chooses the focus target in priority order: first list item, then close button, then
        /// settings icon. Nothing moves while a popup is open.
        /// </summary>
        public void SetFocus()
        {
            // 0. Currently Popup is focused.
            NotiLogger.Info("SetFocus");
            if (NotificationApp.Instance.IsPopupOn)
            {
                NotiLogger.Error("Failed to set the focus since Popup is above the notificationCenter");
                return;
            }

            // 1. Set focus to the first notification
            if (IsListVisible)
            {
                notiList.GetFocusedItemIndex(out int groupID, out int itemID);
                NotiLogger.Info($"{groupID} {itemID}");
                // An item that already has focus is left as it is. Only when nothing in the list
                // is focused does it scroll back to and focus group 0, item 0.
                if ((itemID == -1) && (ItemCount > 0))
                {
                    notiList.ScrollTo(0, 0);
                    notiList.SetFocusTo(0, 0);
                }
            }

            // 2. Set focus to the close button if the no-notification result page is being displayed
            else if (closeButton != null && noNotificationLayout != null && noNotificationLayout.Visibility)
            {
                FocusManager.Instance.SetCurrentFocusView(closeButton);
            }

            // 3. Set focus to the setting button as a last resort
            else if (header != null && header.settingIcon != null)
            {
                FocusManager.Instance.SetCurrentFocusView(header.settingIcon);
            }
            else
            {
                NotiLogger.Error("currently no item to be focused");
            }
        }

        #region Animation
        /// <summary>
        /// The animation is built once and reused. Opacity rises to 1 in the 0–200 window and scale
        /// springs to 1 in the 0–500 window.
        /// </summary>
        public void Appear()
        {
            if (appearAni == null)
            {
                appearAni = new FluxAnimation();
                appearAni.AnimateTo(this, "Opacity", 1.0f, 0, 200, Style.GetAlphaFunction(AnimationStyle.Basic));
                appearAni.AnimateTo(this, "Scale", new Size(1f, 1f, 1f), 0, 500, Style.GetAlphaFunction(AnimationStyle.Elastic));
            }
            // The start values are set before Play, so each appearance starts from half opacity
            // and 90% scale, whatever the previous state was.
            Opacity = 0.5f;
            Scale = new Vector3(0.9f, 0.9f, 0.9f);
            appearAni.Play();
        }

        /// <summary>
        /// Clears focus first so no item or button keeps it while fading. A new animation is built
        /// on every call: opacity goes to 0 and scale to 0.95.
        /// </summary>
        public void Disappear(Action callback = null)
        {
            FocusManager.Instance.ClearFocus();
            disappearAni = new FluxAnimation();
            disappearAni.AnimateTo(this, "Opacity", 0.0f, 0, 200, Style.GetAlphaFunction(AnimationStyle.Basic));
            disappearAni.AnimateTo(this, "Scale", new Size(0.95f, 0.95f, 0.95f), 0, 500, Style.GetAlphaFunction(AnimationStyle.Out));
            disappearAni.Finished += OnDisappearAniFinished;
            if (callback != null)
            {
                // Callbacks add up. Two calls before the animation finishes run both callbacks
                // once when it ends.
                OnAnimationFinishedAction += callback;
            }
            disappearAni.Play();
        }

        /// <summary>
        /// Invokes and then nulls the collected callbacks, so each one runs only once.
        /// </summary>
        private void OnDisappearAniFinished(object sender, EventArgs e)
        {
            OnAnimationFinishedAction?.Invoke();
            OnAnimationFinishedAction = null;
        }
        #endregion Animation

        /// <summary>
        /// Tears down the list before building the empty page, so the two areas never coexist in
        /// bodyLayout.
        /// </summary>
        private void ShowNoNotification()
        {
            NotiLogger.Info("Show");
            RemoveNotificationList();
            firstEnterIntoCloseButton = true;
            CreateNoNotificationArea();
            UpdateLayout();
        }

        /// <summary>
        /// Disposes the list, which also drops the bridge. Bridge then returns null until
        /// CreateListArea runs again.
        /// </summary>
        private void RemoveNotificationList()
        {
            if (notiList != null)
            {
                notiList.UnparentAndDispose();
                notiList = null;
            }
            if (listAreaLayout != null)
            {
                listAreaLayout.UnparentAndDispose();
                listAreaLayout = null;
            }
        }

        /// <summary>
        /// Disposes the close button, text and empty-page layout, the inverse of
        /// CreateNoNotificationArea. It is called on every non-zero count, so it must tolerate
        /// nulls.
        /// </summary>
        private void RemoveNoNotifications()
        {
            if (closeButton != null)
            {
                closeButton.UnparentAndDispose();
                closeButton = null;
            }

            if (noNotificationText != null)
            {
                noNotificationText.UnparentAndDispose();
                noNotificationText = null;
            }

            if (noNotificationLayout != null)
            {
                noNotificationLayout.UnparentAndDispose();
                noNotificationLayout = null;
            }
        }

        /// <summary>
        /// Any previous list is disposed first, so the bridge always wraps exactly the list passed
        /// here. The theme ID selects the list style, and the row gap of 1 leaves room between
        /// banners.
        /// </summary>
        private void CreateListArea(List<NotificationInfo> notifications)
        {
            const string POPUPLIST_THEME_ID = "P_ListV_01";
            if (notiList != null)
            {
                notiList?.UnparentAndDispose();
                notiList = null;
            }
            if (notiList == null)
            {
                notiList = new ListV(POPUPLIST_THEME_ID)
                {
                    Padding = new Extents(0, 0, 0, 0),
                    Focusable = true,
                    AutoFocusEnabled = true,
                };
                notiList.ColumnGap = 0;
                notiList.RowGap = 1;
                notiList.GroupGap = 0;
                notiList.TitleGap = 0;
                notiList.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                notiList.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                bodyLayout.Add(notiList);
                // Sorting uses NotificationInfo's own comparison. Later AddData calls insert at
                // index 0 without re-sorting.
                notifications.Sort();

                NotificationListBridge bridge = new NotificationListBridge(notifications);
                notiList.SetBridge(bridge);
                // Focus is set on the first row when the list is built. SetFocus handles focus
                // afterwards.
                notiList.SetFocusTo(0, 0);
                notiList.BounceBackEnabled = false;
                notiList.PushedBackEnabled = false;
                notiList.PressFeedbackEnabled = false;
                notiList.RemindEnabled = false;
            }
        }

        /// <summary>
        /// Idempotent: when the layout already exists, the existing text and button are kept.
        /// </summary>
        private void CreateNoNotificationArea()
        {
            if (noNotificationLayout != null)
                return;
            noNotificationLayout = new Layout(LayoutTypes.Absolute);
            noNotificationLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            noNotificationLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
            // The 71-unit item gap separates the message text from the bottom-aligned close-button
            // row.
            noNotificationLayout.LayoutParam.ItemGap = 71;
            noNotificationLayout.LayoutParam.Padding.Top = 3;
            noNotificationLayout.LayoutParam.Padding.Left = 5;
            noNotificationLayout.LayoutParam.Padding.Right = 5;
            noNotificationLayout.LayoutParam.Padding.Bottom = 3;
            bodyLayout.Add(noNotificationLayout);

            noNotificationText = new TextBox("C_TextBoxSingleLine_01")
            {
                Text = NotificationAppTextResources.Resources.TV_SID_THERE_NO_NOTIFICATIONS,
                UnitSize = new UnitSize(64, 5),
                PointSize = Constant.T24,
                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = "QuavilorOneUI_400",
                OverflowOption = OverflowOption.Ellipsis,
            };
            noNotificationText.VerticalAlign = VerticalAlignment.Center;

            closeButtonLayout = new Layout(LayoutTypes.Absolute)
            {
                UnitSizeHeight = 9,
            };
            closeButtonLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
            closeButtonLayout.LayoutParam.Align = Aligns.Bottom;
            closeButtonLayout.LayoutParam.ItemGap = 0;

            closeButton = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = new UnitSize(39, 9),
                Text = NotificationAppTextResources.Resources.COM_SID_CLOSE,
            };
            // The close button reacts through its key handler instead of a click event, and speaks
            // through its focus handler.
            closeButton.KeyEvent += OnReturnButtonKeyEvent;
            closeButton.FocusGained += OnReturnButtonFocusGained;
            closeButtonLayout.Add(closeButton);

            noNotificationLayout.Add(noNotificationText);
            noNotificationLayout.Add(closeButtonLayout);
        }

        /// <summary>
        /// With TTS on, the first announcement (first entry into the center, or first focus since
        /// the empty page was shown) reads "no notifications" plus the button label. Later ones
        /// read the label only. With TTS off, only the app-wide first-entry flag is cleared.
        /// </summary>
        private void OnReturnButtonFocusGained(object sender, EventArgs e)
        {
            if (SystemConfig.IsTTSON)
            {
                string buttonTTSText = closeButton.Text + "," + NotificationAppTextResources.Resources.TV_SID_BUTTON;

                if (AppStatus.IsFirstEnterIntoNotificationCenter || firstEnterIntoCloseButton)
                {
                    TtsHelper.Instance.PlayVoiceGuide(NotificationAppTextResources.Resources.TV_SID_THERE_NO_NOTIFICATIONS + "," + buttonTTSText);
                    AppStatus.IsFirstEnterIntoNotificationCenter = false;
                    firstEnterIntoCloseButton = false;
                }
                else
                {
                    TtsHelper.Instance.PlayVoiceGuide(buttonTTSText);
                }
            }
            else
            {
                if (AppStatus.IsFirstEnterIntoNotificationCenter)
                {
                    AppStatus.IsFirstEnterIntoNotificationCenter = false;
                }
            }
        }

        /// <summary>
        /// The single place where the count, the visible area and the focus recovery are kept in
        /// sync. It dereferences header without a check, so it must not run after Dispose.
        /// </summary>
        void OnCountChanged(int count)
        {
            header.NotificationCount = count;
            if (count == 0)
            {
                ShowNoNotification();
            }
            else
            {
                RemoveNoNotifications();
            }
            // Focus is recovered only while the notification center is the current view and
            // nothing holds focus, for example after the focused item was deleted.
            if (ViewManager.Instance.Current == ViewManager.Instance.NotiCenter)
            {
                if (FocusManager.Instance.GetCurrentFocusView() == null)
                    SetFocus();
            }
        }

        /// <summary>
        /// Fires OnReturnButtonClick for any key in the pressed state, not only Enter, and consumes
        /// it. Releases are passed on.
        /// </summary>
        private Boolean OnReturnButtonKeyEvent(object source, Tizen.NUI.BaseComponents.View.KeyEventArgs e)
        {
            if (e.IsPressed())
            {
                OnReturnButtonClick?.Invoke();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Adapts a list of groups to ListV. This view only ever fills group 0, and every add,
        /// remove and update acts on mDatas[0].
        /// </summary>
        public class NotificationListBridge : Bridge
        {
            /// <summary>
            /// The outer list holds groups and the inner lists hold items. The list-based
            /// constructor wraps one list as group 0.
            /// </summary>
            private List<List<NotificationInfo>> mDatas;

            public List<NotificationInfo> NotificationList
            {
                get
                {
                    return mDatas[0];
                }
            }

            public NotificationListBridge(List<List<NotificationInfo>> datas)
            {
                mDatas = datas;
            }

            public NotificationListBridge(List<NotificationInfo> datas)
            {
                mDatas = new List<List<NotificationInfo>>();
                mDatas.Add(datas);
            }

            /// <summary>
            /// Upserts by UniqueId. A new item goes to index 0 so that the newest appears at the
            /// top, and ListV is told about exactly one inserted row.
            /// </summary>
            public void AddData(NotificationInfo data)
            {
                int index = FindIndex(data.UniqueId);
                NotiLogger.Info("add");
                if (index != -1)
                {
                    UpdateData(index, data);
                    return;
                }
                mDatas[0].Insert(0, data);
                NotifyDataInserted(0, 0, 1);
            }

            /// <summary>
            /// Rejects ranges that fall outside group 0. Example: with 3 items, (2,1) gives 2+1=3,
            /// which is not above 3, so it is removed; (3,1) gives 4 &gt; 3 and is ignored.
            /// </summary>
            public void RemoveData(int fromIndex, int removeNum)
            {
                if (fromIndex < 0 || fromIndex + removeNum > this.GetItemCount(0))
                {
                    NotiLogger.Info("return");
                    return;
                }

                NotiLogger.Info("remove");
                mDatas[0].RemoveRange(fromIndex, removeNum);
                NotifyDataRemoved(0, fromIndex, removeNum);
            }

            /// <summary>
            /// A full reset instead of a ranged removal, so ListV rebuilds from an empty group.
            /// </summary>
            public void RemoveAll()
            {
                mDatas[0].Clear();
                NotifyDataReset();
            }

            /// <summary>
            /// Out-of-range indices are ignored. Otherwise one row is replaced and only that row is
            /// rebound.
            /// </summary>
            public void UpdateData(int index, NotificationInfo data)
            {
                if (index < 0 || index >= this.GetItemCount(0))
                    return;

                mDatas[0][index] = data;
                NotiLogger.Info("notify " + index);
                NotifyDataChanged(0, index, 1);
            }

            /// <summary>
            /// Linear scan of group 0 that logs every entry it visits. It returns the first match,
            /// or -1 when there is none.
            /// </summary>
            public int FindIndex(int uniqueId)
            {
                for (int i = 0; i < mDatas[0].Count; i++)
                {
                    NotiLogger.Info($"mDatas[0][{i}] = {mDatas[0][i].UniqueId}/{mDatas[0][i].TitleText}");
                    if (mDatas[0][i].UniqueId == uniqueId)
                    {
                        return i;
                    }
                }

                return -1;
            }

            /// <summary>
            /// Clears the old outer list before swapping in the new one, so anyone still holding
            /// the old list sees it empty.
            /// </summary>
            public void ResetData(List<List<NotificationInfo>> datas)
            {
                mDatas.Clear();
                mDatas = datas;
                NotifyDataReset();
            }

            /// <summary>
            /// The same item type is returned whatever viewType is given. ListV may recycle these
            /// items through OnBindItemView.
            /// </summary>
            public override Component OnCreateItemView(string viewType)
            {
                NotiLogger.Info("CreateItemView : " + viewType);
                // Create a new itemView
                return new NotiCenterItem();
            }

            /// <summary>
            /// Rebinding rebuilds the item's banner from the data at that position. Any other
            /// component type is a programming error and throws.
            /// </summary>
            public override void OnBindItemView(Component itemView, int groupIndex, int itemIndex)
            {
                NotiLogger.Info($"OnBindItemView... groupIndex: {groupIndex}, itemIndex: {itemIndex}");

                if (itemView is NotiCenterItem item)
                {
                    item.Bind(mDatas[groupIndex][itemIndex]);
                    return;
                }
                throw new InvalidCastException($"the type of item is invalid ({itemView.GetType()})");
            }

            /// <summary>
            /// Disposes an item when ListV discards it. That Dispose also destroys its banner and
            /// divider.
            /// </summary>
            public override void OnDestroyItemView(Component tile)
            {
                NotiLogger.Info($"OnDestroyViewHolder... viewID: {tile?.ID}");
                if (tile != null)
                {
                    tile.Dispose();
                }
            }

            public override int GetGroupCount()
            {
                return mDatas.Count;
            }

            public override int GetItemCount(int groupIndex)
            {
                return mDatas[groupIndex].Count;
            }

            /// <summary>
            /// With the single group used here, it returns null, so no group title is requested.
            /// </summary>
            public override string GetTitleText(int groupIndex)
            {
                //If group-gap is set to 0, the group-title never show eventhough mDatas has more than 2 sets of data.
                if (mDatas.Count <= 1)
                    return null;

                return "Group" + groupIndex;
            }


            /// <summary>
            /// One list row: a banner plus a thin divider under it. Its buttons are made
            /// non-focusable. The row itself takes focus and moves a drawn "fake" highlight across
            /// the banner's buttons with Up and Down.
            /// </summary>
            public class NotiCenterItem : Component
            {
                private const int NotAvailable = -1;

                public BannerGUI banner;
                public NotificationInfo notification;
                /// <summary>
                /// Created once per item and kept across rebinds. CreateBanner re-adds and
                /// repositions it each time.
                /// </summary>
                public Component divider = new Component();

                /// <summary>
                /// Index of the highlighted banner button, or NotAvailable (-1) when none is
                /// highlighted.
                /// </summary>
                private int focusedButtonIndex = -1;
                private bool isFocused = false;
                /// <summary>
                /// True until the first button highlight after entering the row, which speaks the
                /// full notification instead of only the button label.
                /// </summary>
                private bool isFirstEnteredIntoBanner = true;

                /// <summary>
                /// The setter draws the change: focus-out on the old button, focus-in and voice
                /// guide on the new one. Without a banner, content or button array, it does nothing
                /// and the stored index stays unchanged.
                /// </summary>
                private int FocusedButtonIndex
                {
                    get
                    {
                        return focusedButtonIndex;
                    }
                    set
                    {
                        if ((banner != null) && banner.content != null && banner.content.Buttons != null)
                        {
                            NotiLogger.Info($"current : {focusedButtonIndex} value: {value}");
                            if (focusedButtonIndex != NotAvailable)
                            {
                                ButtonBasicText oldButton = banner.content.Buttons[FocusedButtonIndex];
                                FakeMotionHelper.FocusOut(oldButton);
                            }

                            focusedButtonIndex = value;
                            if (value != NotAvailable)
                            {
                                ButtonBasicText newButton = banner.content.Buttons[focusedButtonIndex];
                                FakeMotionHelper.FocusIn(newButton);
                                OnButtonFocused(newButton.Text);
                            }
                        }
                    }
                }

                /// <summary>
                /// Both branches end with a fresh banner. A recycled item drops its old banner,
                /// handlers and highlight before it shows the new data.
                /// </summary>
                public void Bind(NotificationInfo noti)
                {
                    this.notification = noti;

                    if (banner == null)
                    {
                        NotiLogger.Info("Create Banner");
                        CreateBanner(noti);
                    }
                    else
                    {
                        NotiLogger.Info("Update Banner");
                        this.DestroyBanner();
                        CreateBanner(noti);
                    }
                }

                public override void UpdateLayout()
                {
                    if (banner != null)
                    {
                        banner.UpdateLayout();
                        this.UnitSize = banner.UnitSize; // Component.UpdateLayout() calculates the BoundingBoxes. 
                        base.UpdateLayout();            // It doesn't use the height of UnitSize.
                    }
                }

                /// <summary>
                /// The banner is destroyed before base disposal, so its handlers are removed while
                /// the component is still valid.
                /// </summary>
                protected override void Dispose(Tizen.NUI.DisposeTypes type)
                {
                    DestroyBanner();
                    divider?.UnparentAndDispose();
                    divider = null;
                    base.Dispose(type);
                }

                /// <summary>
                /// The focus flags are reset even when there is no banner, so a later CreateBanner
                /// starts from an unfocused, first-entry state.
                /// </summary>
                public void DestroyBanner()
                {
                    isFocused = false;
                    isFirstEnteredIntoBanner = true;

                    if (banner == null)
                        return;

                    banner.UnparentAndDispose();
                    banner = null;

                    DeInitializeFakeInteraction();
                }

                /// <summary>
                /// The order matters. UpdateLayout sizes the item to the banner before the
                /// divider's position is computed from the item's width and height.
                /// </summary>
                private void CreateBanner(NotificationInfo noti)
                {
                    NotiLogger.Info("Create Banner");
                    this.isFirstEnteredIntoBanner = true;
                    this.banner = new BannerGUI(noti);

                    //widget timestamp creation for banner gui
                    this.banner.content.CreateTimestamp(noti.CreateTime);

                    this.Add(banner);
                    UpdateLayout();

                    this.divider.UnitSizeWidth = 64;
                    this.divider.SizeHeight = 1;
                    this.divider.BackgroundColor = Utility.Hex2Color(0xD8D8D8, 0.2f);
                    this.Add(divider);
                    // Centres the 64-unit divider horizontally and puts it at the item's bottom
                    // edge. Example: with an item 70 units wide, x = (70-64)/2 = 3.
                    this.divider.UnitPosition = new UnitPosition((this.UnitSizeWidth - divider.UnitSizeWidth) / 2, this.UnitSizeHeight);

                    InitializeFakeInteraction();
                }

                #region FakeProcedure
                /// <summary>
                /// Buttons lose focusability so the focus system stops at the row. The row's key
                /// handler then drives the highlight. DeInitializeFakeInteraction removes these
                /// same handlers, which prevents duplicate subscriptions on rebind.
                /// </summary>
                private void InitializeFakeInteraction()
                {
                    this.Focusable = true;
                    this.FocusGained += OnNotiCenterItemFocusGained;
                    this.FocusLost += OnNotiCenterItemFocusLost;
                    this.KeyEvent += OnNotiCenterItemKeyEvent;
                    foreach (ButtonBasicText button in banner.content.Buttons)
                    {
                        button.Focusable = false;
                    }
                }

                private void DeInitializeFakeInteraction()
                {
                    FocusedButtonIndex = NotAvailable;

                    this.FocusGained -= OnNotiCenterItemFocusGained;
                    this.FocusLost -= OnNotiCenterItemFocusLost;
                    this.KeyEvent -= OnNotiCenterItemKeyEvent;
                }

                /// <summary>
                /// Only Down key states are handled while the row holds focus. Returning false lets
                /// ListV move focus between rows. Returning true keeps the key inside this row.
                /// </summary>
                private bool OnNotiCenterItemKeyEvent(object source, KeyEventArgs e)
                {
                    if (!isFocused)
                    {
                        return false;
                    }

                    bool returnValue = false;
                    if (e.Key.State == Key.StateType.Down)
                    {
                        switch (e.Key.KeyPressedName)
                        {
                            case "Up":
                                {
                                    // Up from the first button leaves the row. On the topmost row
                                    // the flag is cleared. On any other row it is set, so that the
                                    // row above highlights its last button.
                                    if (FocusedButtonIndex == 0)
                                    {
                                        if (NotificationCenterView.CurrentView.Bridge.FindIndex(notification.UniqueId) == 0)
                                        {
                                            NotificationCenterView.CurrentView.flagLastButtonInListItemShouldBeFocused = false;
                                            returnValue = false;
                                            break; //handle it by Elm
                                        }

                                        NotificationCenterView.CurrentView.flagLastButtonInListItemShouldBeFocused = true;
                                    }
                                    else
                                    {
                                        // When no button is highlighted, Up is still consumed
                                        // without changing anything.
                                        if (FocusedButtonIndex != NotAvailable)
                                            --FocusedButtonIndex;

                                        returnValue = true;
                                        NotiLogger.Info("changed focused button index" + FocusedButtonIndex);
                                    }
                                }
                                break;
                            case "Down":
                                {
                                    // The local is true when the last button is highlighted. Down
                                    // then passes to ListV with the flag cleared, so the next row
                                    // starts at its first button. Example: with 3 buttons, index 1
                                    // goes to 2, and index 2 leaves the row.
                                    var isNextButtonFocusable = FocusedButtonIndex == banner.content.Buttons.Length - 1;

                                    if (isNextButtonFocusable)
                                    {
                                        NotificationCenterView.CurrentView.flagLastButtonInListItemShouldBeFocused = false;
                                        break;
                                    }

                                    if (FocusedButtonIndex != NotAvailable)
                                        ++FocusedButtonIndex;

                                    returnValue = !isNextButtonFocusable;
                                }
                                break;
                            // Activates the highlighted button and then clears the highlight. Up
                            // and Down do not move NotAvailable, so no button is highlighted again
                            // until the row loses and regains focus.
                            case "Return":
                                {
                                    // 1. Find focused button
                                    if (FocusedButtonIndex != NotAvailable)
                                    {
                                        NotiLogger.Info($"{FocusedButtonIndex} button clicked");
                                        OnButtonClicked(FocusedButtonIndex);
                                        FakeMotionHelper.FocusOut(banner.content.Buttons[FocusedButtonIndex]);
                                        this.FocusedButtonIndex = NotAvailable;
                                        returnValue = true;
                                    }
                                }
                                break;
                        }
                    }

                    return returnValue;
                }


                /// <summary>
                /// Clears the highlight and sets the first-entry flag back, so the next entry into
                /// this row speaks the full notification again.
                /// </summary>
                private void OnNotiCenterItemFocusLost(object sender, EventArgs e)
                {
                    NotiLogger.Info("NotiCenterItem FocusLost");
                    this.isFocused = false;

                    if (FocusedButtonIndex != NotAvailable)
                    {
                        FakeMotionHelper.FocusOut(banner.content.Buttons[FocusedButtonIndex]);
                        FocusedButtonIndex = NotAvailable;
                    }

                    isFirstEnteredIntoBanner = true;
                }

                /// <summary>
                /// The hand-off flag decides where the highlight lands: the last button when
                /// arriving by Up from the row below, otherwise the first. The flag is consumed
                /// here.
                /// </summary>
                private void OnNotiCenterItemFocusGained(object sender, EventArgs e)
                {
                    NotiLogger.Info("NotiCenterItem FocusGained");
                    this.isFocused = true;

                    if (NotificationCenterView.CurrentView.flagLastButtonInListItemShouldBeFocused)
                    {
                        FocusedButtonIndex = banner.content.Buttons.Length - 1;
                        NotificationCenterView.CurrentView.flagLastButtonInListItemShouldBeFocused = false;
                    }
                    else
                    {
                        FocusedButtonIndex = 0;
                    }

                    // The setter call above has already spoken the first-entry message, because
                    // that message is built before the flag changes.
                    isFirstEnteredIntoBanner = false;
                }

                private bool IsValidButtonIndex(int index)
                {
                    if (banner == null || banner.content == null || banner.content.Buttons == null || banner.content.Buttons.Length == 0)
                    {
                        return false;
                    }

                    return index >= 0 && index < banner.content.Buttons.Length;
                }

                /// <summary>
                /// The app first performs the button's action, with "center" as the source. The
                /// notification is then deleted, unless that button's extra data carries the
                /// remind-requested key, in which case it stays in the list.
                /// </summary>
                private void OnButtonClicked(int index)
                {
                    NotificationApp.Instance.PerformNotificationButtonPressedAction(notification, index, "center");

                    // A null anywhere in the chain gives null, which is not equal to true, so such
                    // buttons fall through to the delete.
                    if (notification?.GetBtnAction(index)?.ExtraData?.TryGet("KEY_NOTIFICATION_REMIND_REQUESTED", out string val) == true)
                    {
                        NotiLogger.Info("HiddenByUser, DisableAutoDelete");
                        return;
                    }
                    NotificationDataController.Instance.Delete(notification.AppID, notification.UniqueId);
                }

                /// <summary>
                /// Speaks before the first-entry flags are cleared, so GetVoiceGuideMessage still
                /// sees them as first-entry.
                /// </summary>
                private void OnButtonFocused(String buttonText)
                {
                    if (SystemConfig.IsTTSON)
                    {
                        TtsHelper.Instance.PlayVoiceGuide(GetVoiceGuideMessage(FocusedButtonIndex));
                    }
                    if (AppStatus.IsFirstEnterIntoNotificationCenter)
                    {
                        AppStatus.IsFirstEnterIntoNotificationCenter = false;
                    }

                    if (this.isFirstEnteredIntoBanner)
                    {
                        this.isFirstEnteredIntoBanner = false;
                    }
                }

                /// <summary>
                /// On the first highlight in a row, it speaks the full notification text, with an
                /// intro and the item count on the very first entry into the center. Later
                /// highlights speak only "label, button".
                /// </summary>
                private string GetVoiceGuideMessage(int focusedButtonIndex)
                {
                    string voiceGuideMessage;

                    if (isFirstEnteredIntoBanner)
                    {
                        string exceptionalPart = null;
                        string commonPart = TtsHelper.BuildVoiceText(this.notification, focusedButtonIndex);

                        if (AppStatus.IsFirstEnterIntoNotificationCenter && NotificationCenterView.CurrentView != null)
                        {
                            NotiLogger.Info("first entered into NotificationCenter.");
                            string popupCountMessage = string.Format(Resources.COM_SID_POPUP_WIDGET_SHOW_GUIDE, NotificationCenterView.CurrentView.ItemCount);
                            exceptionalPart = Resources.COM_SID_VOICE_NOTIFICATION + "," + popupCountMessage;
                        }

                        // When there is no intro, exceptionalPart is null. C# concatenation treats
                        // null as empty, so the message then starts with a comma.
                        voiceGuideMessage = exceptionalPart + "," + commonPart;
                    }
                    else
                    {
                        // Reads the label of the button at the given index, which must be a valid
                        // index into Buttons.
                        voiceGuideMessage = banner.content.Buttons[focusedButtonIndex].Text + "," + Resources.TV_SID_BUTTON;
                    }


                    return voiceGuideMessage;
                }
                #endregion FakeProcedure
            }
        }
    }
}
