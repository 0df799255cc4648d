using System;
using System.Linq;
using Com.Quavilor.TV.NotificationApp.Models;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Com.Quavilor.TV.NotificationApp.UI.Components;

namespace Com.Quavilor.TV.NotificationApp.UI
{
    /// <summary>
    /// Contains widgets that will be placed in the contentArea of the banner
    /// </summary>
    public class BannerContent: IDisposable
    {
        public Layout RootLayout { get; set; }
        public ImageBox Thumbnail { get; set; }
        public TextBox TitleText { get; set; }
        public TextBox DescriptionText { get; set; }
        public TextBox Timestamp { get; set; }
        public ProgressBarStack ProgressBar { get; set; }
        public TextBox ProgressSubText { get; set; }
        public ButtonBasicText[] Buttons { get; set; }

        /// <summary>
        /// Index of the Focused Button. if there is no button, return -1
        /// </summary>
        /// <returns>
        /// Index of focused button in the List, if no, return -1
        /// </returns>
        /// <value>
        /// return default value(0) if non of the buttons are focused
        /// </value>
        public int FocusedOrDefaultButtonIndex
        {
            get
            {
                // With no buttons the result is -1; when buttons exist but none has focus the
                // result is 0, so a caller always gets a valid index to focus.
                if (Buttons == null || Buttons.Length == 0)
                    return -1;
                for (int i = 0; i < Buttons.Length; i++)
                {
                    if (Buttons[i].HasFocus()) return i;
                }
                return 0;
            }
        }
        /// <summary>
        /// Banner Content View Type of the notification which was used in #Create process
        /// </summary>
        /// <value>
        /// See <see cref="Models.BannerViewType"/>
        /// </value>
        public BannerViewType BannerType { get; private set; } = BannerViewType.Undefined;
        public RichVideo Video { get; set; }

        public Layout richLayout;
        public Layout textLayout;
        public Layout progressLayout;
        public Layout buttonLayout;
        public event Action<int> ButtonClick;
        public event Action<string> ButtonFocused;

        public BannerContent(Layout bgFlexVLayout)
        {
            // The root layout is required at construction because every Create path adds its area
            // layouts to it directly.
            RootLayout = bgFlexVLayout ?? throw new ArgumentNullException("argument is null");
        }

        ///<Summary>
        /// IDisposable
        ///</Summary>
        public void Dispose()
        {
            // Buttons are cleared first so their key and focus handlers are detached before the
            // widgets are disposed.
            ClearButtons();
            ClearAll();
            // After Dispose the root layout is null, so any later Create, Update or UpdateLayout
            // call on this instance would fail on it.
            RootLayout?.UnparentAndDispose();
            RootLayout = null;
        }

        /// <summary>
        /// Prepares banner content widgets. Widgets are defined according to the 
        /// notification information or an update event message.
        /// </summary>
        /// <param name="notification">
        /// An instance of <see cref="NotificationInfo"/> used to create a new banner
        /// </param>
        public void Create(NotificationInfo notification)
        {
            if (notification == null)
                return;

            // Leftover children from an earlier Create are removed so that areas are not added to
            // the root a second time.
            if (this.RootLayout.ChildCount != 0) this.ClearAll();

            BannerViewType type = notification.BannerType;
            // BannerType is recorded before the area builders run, because CreateThumbnail and
            // CreateVideo refuse to build anything unless it is already Rich.
            BannerType = type;

            switch (type)
            {
                case BannerViewType.Progress:
                    this.CreateProgressContents(notification);
                    break;
                case BannerViewType.Rich:
                    this.CreateRichContents(notification);
                    break;
                case BannerViewType.Basic:
                default:
                    this.CreateBasicContents(notification);
                    break;
            }

            // Markup is turned off only for the one app ID checked in IsMarkupText; the
            // description always follows the title's setting.
            this.TitleText.EnableMarkup = IsMarkupText(notification.AppID);
            this.DescriptionText.EnableMarkup = this.TitleText.EnableMarkup;
        }

        /// <summary>
        /// If the view type has been changed, recreates banner contents. If not, replaces the child contents only.
        /// </summary>
        /// <param name="notification">An instance of a Notification model</param>
        /// <param name="updateLayoutNeeded">
        /// If the layout size must be changed, it wolud be set as true. When this variable is set as true, <see cref="LayoutUpdater.UpdateLayout()"/> 
        /// must be called to update UI size according to the changed layout size.
        /// </param>
        public void Update(NotificationInfo notification, out bool updateLayoutNeeded)
        {
            updateLayoutNeeded = false;
            if (notification == null)
            {
                NotiLogger.Info("notification is null");
                return;
            }

            //If the BannerType has been changed, re-create the banner content widgets.
            if (notification.BannerType != BannerType)
            {
                // ClearAll drops the timestamp, so whether one existed is captured first and it is
                // rebuilt after Create.
                var hasTimestamp = Timestamp != null;

                this.ClearAll();
                this.Create(notification);

                //Update the timestamp
                if (hasTimestamp)
                    this.CreateTimestamp(notification.CreateTime);

                // A type change rebuilds every area, so the caller always has to run a layout
                // pass.
                updateLayoutNeeded = true;
                return;
            }

            // BannerType has not been changed, so do not need to re-create layout and there are widgets to re-create.
            if (ProgressBar != null)
            {
                NotiLogger.Info("updateProgress");
                this.UpdateProgressBar(notification.CurrentProgressValue, notification.MaxProgressValue);
            }
            if (Thumbnail != null)
            {
                this.UpdateThumbnail(notification.ThumbnailPath);
            }
            // Title and description are rewritten only when the text differs, and only those
            // changes ask for a layout pass because they can alter the height.
            if (TitleText == null || TitleText.Text != notification.TitleText)
            {
                this.UpdateTitleText(notification.TitleText);
                updateLayoutNeeded = true;
            }
            if (DescriptionText == null || DescriptionText.Text != notification.DescriptionText)
            {
                this.UpdateDescriptionText(notification.DescriptionText);
                updateLayoutNeeded = true;
            }
            if (Timestamp != null)
            {
                this.UpdateTimestamp(notification.CreateTime);
            }
        }

        /// <summary>
        /// Clears all banner widgets. It is used in display notification contents or new contents from the notification event.
        /// </summary>
        public void ClearAll()
        {
            // Buttons and their layout go first, then widgets, then area layouts; BannerType is
            // reset to Undefined so the next Update will always recreate.
            this.ClearButtons();
            if (TitleText != null)
            {
                TitleText.UnparentAndDispose();
                TitleText = null;
            }
            if (DescriptionText != null)
            {
                DescriptionText.UnparentAndDispose();
                DescriptionText = null;
            }
            if (Thumbnail != null)
            {
                Thumbnail.UnparentAndDispose();
                Thumbnail = null;
            }
            if (Video != null)
            {
                Video.UnparentAndDispose();
                Video = null;
            }
            if (ProgressBar != null)
            {
                ProgressBar.UnparentAndDispose();
                ProgressBar = null;
            }
            if (Timestamp != null)
            {
                Timestamp.UnparentAndDispose();
                Timestamp = null;
            }
            if (richLayout != null)
            {
                richLayout.UnparentAndDispose();
                richLayout = null;
            }
            if (textLayout != null)
            {
                textLayout.UnparentAndDispose();
                textLayout = null;
            }
            if (ProgressSubText != null)
            {
                ProgressSubText.UnparentAndDispose();
                ProgressSubText = null;
            }
            if (progressLayout != null)
            {
                progressLayout.UnparentAndDispose();
                progressLayout = null;
            }
            BannerType = BannerViewType.Undefined;
        }

        /// <summary>
        /// Prepares video widgets.
        /// </summary>
        /// <param name="notification">
        /// An instance of <see cref="NotificationInfo"/> which a video belongs to.
        /// </param>
        public void CreateVideo(NotificationInfo notification)
        {
            if (notification == null || notification.VideoInfo == null)
            {
                return;
            }

            // A video belongs only to a Rich banner, so Create must have set BannerType before
            // this is called.
            if (BannerType != BannerViewType.Rich)
            {
                NotiLogger.Warn("trying to create a thumbnail on " + BannerType.ToString());
                return;
            }

            if(richLayout == null)
            {
                CreateRichLayout();
            }

            Video = new RichVideo(notification.VideoInfo)
            {
                Name = "video",
                ThumbnailUrl = notification.ThumbnailPath,
                UnitSize = new UnitSize(44, 25)
            };
            richLayout.Add(Video);
            // The layout is refreshed before Start so the video has its final size when playback
            // begins.
            richLayout.UpdateLayout();

            Video.Start();
        }

        /// <summary>
        /// Prepares thumbnail widgets.
        /// </summary>
        /// <param name="imagePath">
        /// A full image file path.
        /// </param>
        /// <value>
        /// It will be ignored if imagePath is null or <see cref="String.Empty"/>.
        /// </value>
        public void CreateThumbnail(string imagePath)
        {
            // A thumbnail belongs only to a Rich banner; blank, empty or whitespace paths are
            // rejected before the rich area is made.
            if (BannerType != BannerViewType.Rich)
            {
                NotiLogger.Warn("trying to create a thumbnail on " + BannerType.ToString());
                return;
            }
            if (String.IsNullOrEmpty(imagePath) || String.IsNullOrWhiteSpace(imagePath))
            {
                NotiLogger.Warn("Invalid url");
                return;
            }

            if (this.richLayout == null)
            {
                this.CreateRichLayout();
            }

            Thumbnail = new ImageBox()
            {
                Name = "thumbnail",
                UnitSize = new UnitSize(44, 25),
                ResourceUrl = imagePath,
                ScaleType = ImageBox.ScaleTypes.CropToFit,
            };
            this.richLayout.Add(Thumbnail);
        }

        /// <summary>
        /// Updates thumbnail image url.
        /// </summary>
        /// <param name="imagePath">
        /// A full image file path.
        /// </param>
        /// <value>
        /// It will be ignored if imagePath is null or it is the same with current image path.
        /// </value>
        public void UpdateThumbnail(string imagePath)
        {
            // A Rich banner without a thumbnail gets one built now, which again ignores blank
            // paths.
            if (BannerType == BannerViewType.Rich && Thumbnail == null)
            {
                this.CreateThumbnail(imagePath);
            }
            else if (String.IsNullOrEmpty(imagePath))
            {
                Thumbnail.ResourceUrl = imagePath;
                if (this.richLayout != null && this.richLayout.Visibility)
                {
                    this.richLayout.Hide();
                }
            }
            else
            {
                Thumbnail.ResourceUrl = imagePath;
                if (this.richLayout != null && !this.richLayout.Visibility)
                {
                    this.richLayout.Show();
                }
            }
        }

        /// <summary>
        /// Prepares title text widgets.
        /// </summary>
        /// <param name="title">
        /// A title of notification
        /// </param>
        /// <value>
        /// If it is null or <see cref="String.Empty"/>, the text widget 
        /// would be made as invisible.
        /// </value>
        public void CreateTitleText(string title)
        {
            if (textLayout == null)
                CreateTextLayout();

            if (TitleText == null)
            {
                TitleText = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "Title",
                    UnitSize = new UnitSize(44, 5),
                    PointSize = Constant.T24,
                    OverflowOption = OverflowOption.MultiLineAuto,
                    ThemeTextColorPreset = "CP_Info1100",
                    TextWeight = "QuavilorOneUI_600",
                    VerticalAlign = VerticalAlignment.Center
                };
                textLayout.Add(TitleText);
            }

            // Create and Update call each other, but the recursion ends because TitleText is set
            // before this call and the Update branch is taken.
            UpdateTitleText(title);
        }

        /// <summary>
        /// Updates title text.
        /// </summary>
        /// <param name="title">
        /// A title of notification
        /// </param>
        /// <value>
        /// If it is null or <see cref="String.Empty"/>,
        /// the text widget would be made as invisible.
        /// </value>
        public void UpdateTitleText(string title)
        {
            if (TitleText == null)
            {
                CreateTitleText(title);
            }
            else
            {
                // Blank titles hide the widget but the text is still assigned, so a later
                // non-blank update shows it again.
                if (String.IsNullOrEmpty(title) || String.IsNullOrWhiteSpace(title))
                {
                    TitleText.Hide();
                }
                else if (!TitleText.Visibility)
                {
                    TitleText.Show();
                }
                TitleText.Text = title;
            }
        }

        /// <summary>
        /// Prepares detail text widgets.
        /// </summary>
        /// <param name="description">
        /// A detail description of notification
        /// </param>
        /// <value>
        /// If it is null or <see cref="String.Empty"/>,
        /// the text widget would be made as invisible.
        /// </value>
        public void CreateDescriptionText(string description)
        {
            if (textLayout == null)
                CreateTextLayout();

            if (DescriptionText == null)
            {
                DescriptionText = new TextBox("C_TextBoxMultiLine_01")
                {
                    Name = "Description",
                    UnitSize = new UnitSize(44, 5),
                    PointSize = Constant.T24,
                    OverflowOption = OverflowOption.MultiLineAuto,
                    ThemeTextColorPreset = "CP_Info1100",
                    TextWeight = "QuavilorOneUI_400",
                    VerticalAlign = VerticalAlignment.Center
                };
                textLayout.Add(DescriptionText);
            }

            // Unlike the title, the description is never hidden when blank; the text is only
            // assigned.
            DescriptionText.Text = description;
        }

        /// <summary>
        /// Updates detail description.
        /// </summary>
        /// <param name="description">
        /// A detail description of notification
        /// </param>
        /// <value>
        /// If it is null or <see cref="String.Empty"/>,
        /// the text widget would be made as invisible.
        /// </value>
        public void UpdateDescriptionText(string description)
        {
            if (DescriptionText == null)
            {
                CreateDescriptionText(description);
            }
            else
                DescriptionText.Text = description;
        }

        /// <summary>
        /// Prepares Timestamp
        /// </summary>
        /// <param name="ticks">
        /// Create time of notification in ticks
        /// </param>
        /// <value>
        /// Wrong value could be printed if created time is incorrect
        /// </value>
        public void CreateTimestamp(long ticks)
        {
            if (textLayout == null)
                CreateTextLayout();

            if (Timestamp == null)
            {
                Timestamp = new TextBox("C_TextBoxSingleLine_01")
                {
                    Name = "Timestamp",
                    UnitSize = new UnitSize(44, 5),
                    PointSize = Constant.T24,
                    OverflowOption = OverflowOption.MultiLineAuto,
                    ThemeTextColorPreset = "CP_Point3100",
                    TextWeight = "QuavilorOneUI_600"
                };
                textLayout.Add(Timestamp);
            }
            // The timestamp text is set in UpdateTimestamp, where an empty formatted result hides
            // the widget.
            this.UpdateTimestamp(ticks);
        }

        /// <summary>
        /// Updates Timestamp
        /// </summary>
        /// <param name="ticks">
        /// Create time of notification in ticks
        /// </param>
        /// <value>
        /// Wrong value could be printed if created time is incorrect.
        /// Text show is set as false if create time cannot be converted.
        /// </value>
        public void UpdateTimestamp(long ticks)
        {
            if (Timestamp == null)
                CreateTimestamp(ticks);
            else
            {
                // A tick value that GetTimestampString turns into an empty string hides the
                // timestamp instead of showing blank space.
                Timestamp.Text = Style.GetTimestampString(ticks);
                if(Timestamp.Text == String.Empty)
                {
                    Timestamp.Hide();
                }
                else
                {
                    Timestamp.Show();
                }
            }
        }

        /// <summary>
        /// Prepares progress bar widgets.
        /// </summary>
        /// <param name="current">
        /// Current progress value. (0 ~ max)
        /// </param>
        /// <param name="max">
        /// Maximum progress value. (min ~ ...)
        /// </param>
        public void CreateProgressBar(int current, int max)
        {
            if (progressLayout == null)
                CreateProgressLayout();

            if (ProgressBar == null)
            {
                ProgressBar = new ProgressBarStack("C_ProgressBarStack_01")
                {
                    UnitSize = new UnitSize(44, 1),
                    MinValue = 0
                };
                progressLayout.Add(ProgressBar);
            }
            if (ProgressSubText == null)
            {
                ProgressSubText = new TextBox("C_TextBoxSingleLine_01")
                {
                    UnitSize = new UnitSize(44, 4),
                    PointSize = Constant.T20,
                    ThemeTextColorPreset = "CP_Info1100",
                    TextWeight = "QuavilorOneUI_400",
                    VerticalAlign = VerticalAlignment.Center,
                    HorizontalAlign = HorizontalAlignment.End
                };
                progressLayout.Add(ProgressSubText);
            }

            // Both widgets exist at this point, so UpdateProgressBar goes straight to setting
            // values.
            this.UpdateProgressBar(current, max);
        }

        /// <summary>
        /// Updates progress bar widgets.
        /// </summary>
        /// <param name="current">
        /// Current progress value. (0 ~ max)
        /// </param>
        /// <param name="max">
        /// Maximum progress value. (min ~ ...)
        /// </param>
        public void UpdateProgressBar(int current, int max)
        {
            // If either progress widget is missing both are built; CreateProgressBar calls back
            // here once and then the assignments below run a second time with the same values.
            if (ProgressBar == null || this.ProgressSubText == null)
            {
                CreateProgressBar(current, max);
            }
            // MaxValue is set before CurrentValue so the current value is judged against the new
            // maximum, and the sub text reads like "3/10" for current 3 and max 10.
            ProgressBar.MaxValue = max;
            ProgressBar.CurrentValue = current;
            ProgressSubText.Text = String.Format("{0}/{1}", current, max);

            ProgressBar.UpdateLayout();
        }

        private void CreateBasicContents(NotificationInfo notification)
        {
            CreateTitleText(notification.TitleText);
            CreateDescriptionText(notification.DescriptionText);
            CreateButton(notification);

            // Area layouts are added to the root only after their children are created; the add
            // order fixes the vertical order on screen.
            RootLayout.Add(textLayout);
            RootLayout.Add(buttonLayout);
        }

        /// <summary>
        /// Calls UpdateLayout of RootLayout
        /// </summary>
        internal void UpdateLayout()
        {
            RootLayout.UpdateLayout();
        }

        private void CreateRichContents(NotificationInfo notification)
        {
            if (notification.IsVideoNotification)
            {
                // In portrait on that device a video banner falls back to a Basic layout, while
                // BannerType stays Rich as set by Create.
                if(SystemConfig.IsTheSeroAndPortrait)
                {
                    NotiLogger.Error("Video is not supported in The Sero");
                    this.CreateBasicContents(notification);
                    return;
                }

                //Notification Center Check
                if ((ViewManager.Instance.GetView("NotiCenterHome")) != null)
                {
                    NotiLogger.Info("Video can not be provided in case of NotiCenter state");
                    CreateThumbnail(notification.ThumbnailPath);
                }
                else
                {
                    CreateVideo(notification);
                }
            }
            else
                CreateThumbnail(notification.ThumbnailPath);

            CreateTitleText(notification.TitleText);
            CreateDescriptionText(notification.DescriptionText);
            CreateButton(notification);
            // The rich area can be absent when the thumbnail path was blank or the video info was
            // missing, so it is added only if one was built.
            if (richLayout != null)
                RootLayout.Add(richLayout);
            RootLayout.Add(textLayout);
            RootLayout.Add(buttonLayout);
        }

        private void CreateProgressContents(NotificationInfo notification)
        {
            CreateTitleText(notification.TitleText);
            CreateDescriptionText(notification.DescriptionText);
            CreateProgressBar(notification.CurrentProgressValue, notification.MaxProgressValue);
            CreateButton(notification);

            RootLayout.Add(textLayout);
            RootLayout.Add(progressLayout);
            RootLayout.Add(buttonLayout);
        }

        private void CreateButton(NotificationInfo notification)
        {
            //if the Buttons group has not been instantiated, instantiate it.
            if (buttonLayout == null)
                this.CreateButtonLayout();
            // The array is sized only when absent; callers clear buttons first when the count
            // changes so its length matches ButtonNum.
            if (Buttons == null)
                Buttons = new ButtonBasicText[notification.ButtonNum];

            for (int i = 0; i < notification.ButtonNum; i++)
            {
                Buttons[i] = new ButtonBasicText("C_ButtonBasicText_01")
                {
                    Focusable = true,
                    Text = notification.GetButtonText(i),
                    UnitSize = new UnitSize(44, 9),
                    MaximumUnitSize = new UnitSize(44, 9),
                    LayoutParam = { Priority = (GravityPriorityValue)4 }
                };
                // Handlers are attached once per button here and detached in ClearButtons;
                // text-only updates never re-register them.
                Buttons[i].KeyEvent += OnButtonClicked;
                Buttons[i].FocusGained += OnButtonFocused;
                buttonLayout.Add(Buttons[i]);
            }
        }

        private void UpdateButton(NotificationInfo notification)
        {
            if (Buttons == null)
            {
                this.CreateButton(notification);
                return;
            }
            // A different button count rebuilds every button and the button layout, which
            // ClearButtons disposes.
            if (Buttons.Length != notification.ButtonNum)
            {
                ClearButtons();
                CreateButton(notification);
                return;
            }

            //If the number of buttons is same, update just text.
            //(@Note It would not call events again. 
            //The event register process should be done in the first Create process)
            for (int i = 0; i < notification.ButtonNum; i++)
            {
                Buttons[i].Text = notification.GetButtonText(i);
            }
        }

        /// <summary>
        /// Creates Rich Area Layout
        /// </summary>
        private void CreateRichLayout()
        {
            richLayout = new Layout(LayoutTypes.FlexVertical)
            {
                Name = "richLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.UnitFill,
                    HeightResizePolicy = ResizePolicyTypes.ChildMatch,
                    Padding = { Bottom = 2 },
                    ItemGap = 0
                },
            };
        }

        /// <summary>
        /// Creates Text Area Layout
        /// </summary>
        private void CreateTextLayout()
        {
            textLayout = new Layout(LayoutTypes.FlexVertical)
            {
                Name = "textLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.UnitFill,
                    HeightResizePolicy = ResizePolicyTypes.ChildMatch,
                    Padding = { Bottom = 2 },
                    ItemGap = 0
                },
            };
        }
        /// <summary>
        /// Creates Progress Area Layout
        /// </summary>
        private void CreateProgressLayout()
        {
            progressLayout = new Layout(LayoutTypes.FlexVertical)
            {
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.UnitFill,
                    HeightResizePolicy = ResizePolicyTypes.ChildMatch,
                    Padding = { Bottom = 1 },
                    ItemGap = 1
                },
            };
        }
        /// <summary>
        /// Creates Button Area Layout
        /// </summary>
        private void CreateButtonLayout()
        {
            this.buttonLayout = new Layout(LayoutTypes.FlexVertical)
            {
                Name = "buttonLayout",
                LayoutParam =
                {
                    WidthResizePolicy = ResizePolicyTypes.UnitFill,
                    HeightResizePolicy = ResizePolicyTypes.ChildMatch,
                    ItemGap = 1
                },
            };
        }

        private void ClearButtons()
        {
            if (Buttons == null) return;
            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].KeyEvent -= OnButtonClicked;
                Buttons[i].FocusGained -= OnButtonFocused;
                Buttons[i].UnparentAndDispose();
            }
            Buttons = null;
            if (this.buttonLayout != null)
            {
                this.buttonLayout.UnparentAndDispose();
                this.buttonLayout = null;
            }
        }

        private int GetButtonIndex(ButtonBasicText button)
        {
            if (button == null || Buttons == null)
                return -1;

            for (int i = 0; i < Buttons.Length; i++)
            {
                // Buttons are matched by view ID rather than reference, so the index reported is
                // the button's position in the array.
                if (Buttons[i].ID == button.ID)
                {
                    return i;
                }
            }

            return -1;
        }

        private bool OnButtonClicked(object source, View.KeyEventArgs e)
        {
            // Only the press half of a key event counts, so one click fires ButtonClick once and
            // not again on release.
            if (!e.IsPressed()) return false;
            if (ButtonClick != null && source is ButtonBasicText _button)
            {
                var index = GetButtonIndex(_button);
                // A button that is not in the current array is reported as unhandled so the key
                // event can continue on.
                if (index == -1)
                {
                    NotiLogger.Error("Failed to get the index of clicked button");
                    return false;
                }
                NotiLogger.Info("Clicked Button " + index.ToString());
                ButtonClick?.Invoke(index);
                return true;
            }

            return false;
        }

        private void OnButtonFocused(object sender, EventArgs e)
        {
            if (sender is ButtonBasicText _button)
            {
                ButtonFocused?.Invoke(_button.Text);
            }
        }

        /// <returns>
        /// It returns true if the notification is not from cal's.
        /// </returns>
        private bool IsMarkupText(string appId)
        {
            // Only this calendar alert app ID gets plain text; every other app's text is rendered
            // as markup.
            if (appId == "com.quavilor.calendar-account-manager.alert")
            {
                return false;
            }
            return true;
        }
    }
}
