/*
 * A focusable content tile shows a picture with an optional lock badge and a caption underneath,
 * and grows a white text panel with a title, two subtitles and a progress bar when it gets focus.
 * BindData pulls the element's strings and parses an airing window out of its UiExtension JSON
 * into fields, without touching the text boxes. OnFocused builds the panel on first use with
 * CreateTextTile, then UpdateTextTile pushes those stored fields into it. OnUnfocused fades the
 * panel out and brings the caption back. The state machine set up in the constructor applies the
 * normal and focused scales.
 */
using Tizen.NUI;
using Tizen.TV.FLUX.Component;


namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    using global::System.Collections.Generic;
    using Tizen.TV.Service.CoBA.Common;

    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using Tizen.TV.FLUX;
    using Tizen.TV.UIFW.UIConfig;

    internal class ContentImageView : TileView
    {
        /// <summary>
        /// Fed to the state machine in ContentImageViewState, so a focused tile grows by 20% in
        /// width and height while depth stays at 1.
        /// </summary>
        protected static readonly Vector3 SCALE_RATE_NORMAL = new Vector3(1.0f, 1.0f, 1.0f);
        protected static readonly Vector3 SCALE_RATE_FOCUS = new Vector3(1.2f, 1.2f, 1.0f);
        /// <summary>
        /// Applied only to the title and subtitle row, and only in OnFocused when GUIDef.ENLARGE_ON
        /// is set; otherwise those two views are reset to the normal scale.
        /// </summary>
        protected static readonly Vector3 ENLAGE_SCALE_RATE = new Vector3(1.08f, 1.08f, 1.0f);

        /// <summary>
        /// Target shape for ToObject on the element's UiExtension JSON, filled by property name.
        /// is_progress is kept as a string and compared with "1", and the three display times are
        /// strings that BindData parses as uint.
        /// </summary>
        internal class ContentPreviewUiExtension
        {
            public bool is_lock { get; set; }
            public string is_progress { get; set; }
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string display_current { get; set; }
            public string displayText { get; set; }
        }

        public class ContentDetail
        {
            public bool on_air { get; set; }
            public string season { get; set; }
            public string episode { get; set; }
            public string parental_rating { get; set; }
            public string price { get; set; }

            public string ch_name { get; set; }
        }

        /// <summary>
        /// textFlexV and subtextFlexH stay null until the first focus, because CreateTextTile
        /// builds them lazily.
        /// </summary>
        private Layout backgroundLayout = null;
        private Layout mainFlexV = null;
        private Layout textFlexV = null;
        private Layout subtextFlexH = null;

        protected EdenImageBox mainImage;
        protected Layout ImageBackground;
        /// <summary>
        /// The tile is 50 units wide and 28 + 12 = 40 units tall, counting the text panel that may
        /// not exist yet.
        /// </summary>
        private static int imageBoxHeight = 28;
        private static int textBoxHeight = 12;
        protected static int contentPreiveWidth = 50;

        private TextBox titleTextBox = null;
        private TextBox subtitleTextBox = null;
        private TextBox subtitleTextBox2 = null;
        private TextBox bottomTextBox = null;
        private string title = null;
        private string subtitle = null;
        private string subtitle2 = null;

        private InfoTray infotray = null;

        private Component componentView = null;
        ProgressBarWide progressBar = null;
        /// <summary>
        /// Written by uint.TryParse in BindData and read only by UpdateTextTile, and only while
        /// isProgress is true.
        /// </summary>
        uint displayFrom = 0;
        uint displayCurrent = 0;
        uint displayUntil = 0;
        bool isProgress = false;
        /// <summary>
        /// Holds a single entry, the lock icon, and is handed to the info tray as its resource
        /// list; DisposeItem empties it.
        /// </summary>
        List<string> imageUrlList = null;

        public ContentImageView() : base(null)
        {
            using (var time = new CheckTime("Create ContentImageView"))
            {
                this.Name = "ContentImageView";
                // Sized up front for image plus text, so the tile's footprint doesn't change when
                // the text panel is created on focus.
                this.UnitSize = new UnitSize(contentPreiveWidth, imageBoxHeight + textBoxHeight);
                this.PivotPoint = new Position(0.5f, 0.3f, 0.0f); // scale or rotate pivot point (default: Self's Center; 0.5/0.5/0.5)
                this.Focusable = true;

                //scaled view    
                backgroundLayout = new Layout(LayoutTypes.VerticalBoxLayout);
                backgroundLayout.Name = (nameof(backgroundLayout));
                backgroundLayout.UnitSize = new UnitSize(contentPreiveWidth, imageBoxHeight + textBoxHeight);
                this.Add(backgroundLayout);

                // main Layout
                mainFlexV = new Layout(LayoutTypes.LinearLayout);
                mainFlexV.Name = (nameof(mainFlexV));
                // No gap, so the text panel sits directly under the image once it is added to this
                // linear layout.
                mainFlexV.LayoutParam.ItemGap = 0;
                backgroundLayout.Add(mainFlexV);

                //ImageBackground
                {
                    ImageBackground = new Layout(LayoutTypes.VerticalBoxLayout);
                    ImageBackground.Name = (nameof(ImageBackground));
                    ImageBackground.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    ImageBackground.UnitSizeHeight = imageBoxHeight;
                    // The black fill shows wherever the image doesn't cover the 28-unit band.
                    ImageBackground.BackgroundColor = Color.Black;
                    mainFlexV.Add(ImageBackground);

                    mainImage = new EdenImageBox();
                    mainImage.Name = (nameof(mainImage));
                    mainImage.UnitSizeHeight = imageBoxHeight;
                    ImageBackground.Add(mainImage);

                    // Overlay container holding the info tray, so the badge draws over the image.
                    componentView = new Component();
                    componentView.Name = "AddtionalInfo";
                    ImageBackground.Add(componentView);

                    //InfoTray
                    infotray = new InfoTray("C_InfoTray_01");
                    infotray.Name = "infoTray";
                    infotray.UnitSize = new UnitSize(16, 4);
                    // With parent origin and pivot both at the top right, this offset puts the
                    // badge just inside the image's top-right corner.
                    infotray.UnitPosition = new UnitPosition(-1, 1);
                    infotray.ParentOrigin = ParentOrigin.TopRight;
                    infotray.PivotPoint = PivotPoint.TopRight;
                    infotray.PositionUsesPivotPoint = true;
                    componentView.Add(infotray);
                    // Starts hidden; BindData shows it only when is_lock is true.
                    infotray.Hide();

                    //textBox(unfocused)
                    bottomTextBox = new TextBox("C_TextBoxSingleLine_01");
                    bottomTextBox.Name = "unfocusedTextbox";
                    bottomTextBox.HorizontalAlign = HorizontalAlignment.Center;
                    bottomTextBox.Opacity = 0.2f;
                    bottomTextBox.ColorTheme = "FC_White05";
                    bottomTextBox.PointSize = Constant.T20;
                    bottomTextBox.UnitSizeHeight = 4;
                    bottomTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    bottomTextBox.UnitMargin = new Extents(0, 0, 1, 0);
                    // Anchoring the box's top centre to the bottom centre of the image band places
                    // the caption just below the image, with a 1-unit top margin.
                    bottomTextBox.ParentOrigin = ParentOrigin.BottomCenter;
                    bottomTextBox.PivotPoint = PivotPoint.TopCenter;
                    bottomTextBox.PositionUsesPivotPoint = true;
                    bottomTextBox.RaiseToTop();
                    ImageBackground.Add(bottomTextBox);
                    bottomTextBox.UpdateLayout();

                    imageUrlList = new List<string>();
                    imageUrlList.Add(GUIDef.CONTENT_TILE_LOCK);
                    infotray.ResourceUrlList = imageUrlList;
                }

                mainFlexV.UpdateLayout();
                backgroundLayout.UpdateLayout();
                this.UpdateLayout();

                // The scale properties are registered on the machine before it is assigned as
                // State.
                ContentImageViewState(this.stateMachine);
                this.State = this.stateMachine;
            }



        }

        /// <summary>
        /// Runs on every focus, but the null check on textFlexV means the panel is built only once.
        /// Until then titleTextBox, the subtitles, subtextFlexH and progressBar are null, so
        /// UpdateTextTile and the focus code must run after this.
        /// </summary>
        private void CreateTextTile()
        {
            using (var time = new CheckTime("Create CreateTextTile"))
            {
                if (textFlexV == null)
                {
                    textFlexV = new Layout(LayoutTypes.LinearLayout);
                    textFlexV.Name = (nameof(textFlexV));
                    textFlexV.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    textFlexV.UnitSizeHeight = textBoxHeight;
                    // Opaque white background for the panel.
                    textFlexV.BackgroundColor = Utility.Hex2Color(0xFFFFFFFF);
                    textFlexV.LayoutParam.Padding.Left = 3;
                    textFlexV.LayoutParam.Padding.Right = 3;
                    textFlexV.LayoutParam.Padding.Top = 1;
                    textFlexV.LayoutParam.ItemGap = 0;
                    mainFlexV.Add(textFlexV);

                    titleTextBox = new TextBox("C_TextBoxSingleLine_01");
                    titleTextBox.Name = "title";
                    titleTextBox.ThemeTextColorPreset = "CP_Info1100";
                    titleTextBox.HorizontalAlign = HorizontalAlignment.Begin;
                    titleTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    titleTextBox.PointSize = Constant.T24;
                    titleTextBox.UnitSizeHeight = 5;
                    titleTextBox.OverflowOption = 4;
                    textFlexV.Add(titleTextBox);


                    // Row holding the two subtitles side by side; UpdateTextTile changes their
                    // weights.
                    subtextFlexH = new Layout(LayoutTypes.HorizontalBoxLayout);
                    subtextFlexH.Name = (nameof(subtextFlexH));
                    subtextFlexH.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    subtextFlexH.UnitSizeHeight = 4;
                    subtextFlexH.LayoutParam.Weight = 1;
                    subtextFlexH.LayoutParam.Align = Aligns.HCenter;
                    subtextFlexH.LayoutParam.ItemGap = 1;
                    subtextFlexH.LayoutParam.Padding.Right = 0;
                    subtextFlexH.LayoutParam.Padding.Left = 0;
                    subtextFlexH.LayoutParam.Rearrange = RearrangeRules.NONE;
                    textFlexV.Add(subtextFlexH);

                    subtitleTextBox = new TextBox("C_TextBoxSingleLine_01");
                    subtitleTextBox.Name = "subtitle";
                    subtitleTextBox.HorizontalAlign = HorizontalAlignment.Begin;
                    subtitleTextBox.Opacity = 0.5f;
                    subtitleTextBox.ThemeTextColorPreset = "CP_Info180";
                    subtitleTextBox.PointSize = Constant.T20;
                    subtitleTextBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    // Both subtitles split the row's remaining width by weight, 5 and 5 to start
                    // with.
                    subtitleTextBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillRemainingToTotalWeightRatio;
                    subtitleTextBox.LayoutParam.Weight = 5;
                    subtextFlexH.Add(subtitleTextBox);

                    subtitleTextBox2 = new TextBox("C_TextBoxSingleLine_01");
                    subtitleTextBox2.Name = "subtitle2";
                    subtitleTextBox2.HorizontalAlign = HorizontalAlignment.End;
                    subtitleTextBox2.Opacity = 0.5f;
                    subtitleTextBox2.ThemeTextColorPreset = "CP_Info180";
                    subtitleTextBox2.PointSize = Constant.T20;
                    subtitleTextBox2.LayoutParam.Weight = 5;
                    subtitleTextBox2.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FillToParent;
                    subtitleTextBox2.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillRemainingToTotalWeightRatio;
                    subtextFlexH.Add(subtitleTextBox2);
                    subtextFlexH.UpdateLayout();


                    progressBar = new ProgressBarWide("C_ProgressBarWide_01");
                    progressBar.Name = "progressbar";
                    progressBar.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                    progressBar.UnitSizeHeight = 1;
                    textFlexV.Add(progressBar);

                    // Built invisible; OnFocused raises it to full opacity and OnUnfocused drops
                    // it back to 0.
                    textFlexV.Opacity = 0;
                    textFlexV.UpdateLayout();

                    mainFlexV.UpdateLayout();
                }
            }
        }


        /// <summary>
        /// Copies the title and subtitle strings saved by BindData into the text boxes and decides
        /// whether the progress bar shows. It reads the text boxes without null checks, so it
        /// relies on CreateTextTile having run first.
        /// </summary>
        private void UpdateTextTile()
        {

            this.titleTextBox.Text = this.title;
            this.subtitleTextBox.Text = this.subtitle;
            this.subtitleTextBox2.Text = this.subtitle2;

            if (isProgress)
            {
                uint progress = 0;
                // Progress is the elapsed share of the airing window, scaled to 0..100. For
                // example, from=1000, current=1300, until=2000 gives 300 / 1000 * 100 = 30. A
                // current time outside the window, or a window where until is not after from, is
                // marked with uint.MaxValue, which sends the bar to the hidden branch.
                progress = (displayUntil > displayFrom && displayCurrent >= displayFrom && displayCurrent <= displayUntil) ? (uint)((displayCurrent - displayFrom) * 1.0 / (displayUntil - displayFrom) * 100.0) : uint.MaxValue;
                // A uint is never below zero, so only the upper bound filters anything here.
                if (progress >= 0 && progress <= 100)
                {
                    progressBar.MinValue = 0;
                    progressBar.MaxValue = 100;
                    // The value here is between 0 and 100, so the cast to int keeps it unchanged.
                    progressBar.CurrentValue = (int)progress;
                    progressBar.Show();

                    FSLogger.Debug($"Show progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {progress}%");
                }
                else
                {
                    progressBar.Hide();

                    FSLogger.Debug($"Hide progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {progress}%");
                }
            }
            else
            {
                // With no valid progress data from BindData, the bar stays hidden even when the
                // tile is focused.
                progressBar.Hide();
            }

            // With no second subtitle, the first takes the whole row (weights 10 and 0); otherwise
            // they split it evenly (5 and 5).
            if (string.IsNullOrEmpty(subtitleTextBox2.Text))
            {
                subtitleTextBox.LayoutParam.Weight = 10;
                subtitleTextBox2.LayoutParam.Weight = 0;
            }
            else
            {
                subtitleTextBox.LayoutParam.Weight = 5;
                subtitleTextBox2.LayoutParam.Weight = 5;
            }

            subtextFlexH?.UpdateLayout();
            titleTextBox?.UpdateLayout();
            subtitleTextBox?.UpdateLayout();
            subtitleTextBox2?.UpdateLayout();

            this.UpdateLayout();
        }


        /// <summary>
        /// Registers the normal and focused states and gives each its scale, so focus changes drive
        /// the tile's size through the state machine.
        /// </summary>
        private void ContentImageViewState(StateMachine machine)
        {
            machine.AddStateProperty(this.NormalState);
            machine.AddStateProperty(this.NormalFocusedState);
            NormalState.SetPropertyValue("Scale", SCALE_RATE_NORMAL);
            NormalFocusedState.SetPropertyValue("Scale", SCALE_RATE_FOCUS);
        }


        /// <summary>
        /// Reports true whatever the base handler returns.
        /// </summary>
        public override bool OnSelected(TileViewModel tile)
        {
            base.OnSelected(tile);
            return true;
        }

        public override void OnFocused(TileViewModel tile, TtsPlayer.Mode ttsMode, int groupCount, TileViewModel groupTile = null, string buttonText = null)
        {
            // Build, then fill, then let the base class handle focus, so the panel already holds
            // current text when the focused state applies.
            CreateTextTile();
            UpdateTextTile();
            base.OnFocused(tile, ttsMode, groupCount, groupTile, buttonText);

            if (GUIDef.ENLARGE_ON)
            {
                subtextFlexH.Scale = ENLAGE_SCALE_RATE;
                titleTextBox.Scale = ENLAGE_SCALE_RATE;
            }
            else
            {
                subtextFlexH.Scale = SCALE_RATE_NORMAL;
                titleTextBox.Scale = SCALE_RATE_NORMAL;
            }
            this.titleTextBox.SetFocus();
            this.subtitleTextBox.SetFocus();
            this.subtitleTextBox2.SetFocus();
            // Shows the text panel and hides the caption while focused; OnUnfocused reverses both.
            textFlexV.Opacity = 1;

            bottomTextBox.Opacity = 0f;

            this.SetFocus();
        }

        /// <summary>
        /// The null check covers a tile that loses focus before ever being focused, when no text
        /// panel exists yet. bottomTextBox only gets its opacity back here, so a caption BindData
        /// hid stays hidden.
        /// </summary>
        public override void OnUnfocused(TileViewModel tile, bool selected = false)
        {
            base.OnUnfocused(tile, selected);
            if (textFlexV != null)
            {
                textFlexV.Opacity = 0;
                this.titleTextBox.KillFocus();
                this.subtitleTextBox.KillFocus();
                this.subtitleTextBox2.KillFocus();
            }

            bottomTextBox.Opacity = 0.2f;


            this.KillFocus();
        }

        public override void BindData(TileViewModel data)
        {
            using (var time = new CheckTime("BindData ContentImageView"))
            {
                base.BindData(data);
                // With no element or no UiExtension, uiext is null, and every later use goes
                // through ?. or a null-tolerant comparison, so binding still finishes.
                ContentPreviewUiExtension uiext = data.CurrentElement?.UiExtension?.ToObject<ContentPreviewUiExtension>();
                // The main picture comes from the element's FocusedIcon and is stretched to fill
                // the band.
                mainImage.SetImage(data.CurrentElement?.FocusedIcon, data.Tile, true);
                mainImage.ScaleType = ImageBox.ScaleTypes.ScaleToFill;

                // Only stored here. The text boxes pick these up at the next focus through
                // UpdateTextTile, so rebinding a tile that is already focused leaves its panel
                // text unchanged until focus comes again.
                title = data.CurrentElement?.Title;
                subtitle = data.CurrentElement?.Subtitle;
                subtitle2 = data.CurrentElement?.Subtitle2;

                // Progress is shown only when the flag is exactly the string "1" and a current
                // time is present. If any of the three times is null or not a plain unsigned
                // number, progress is turned off and the rest of the binding still runs.
                isProgress = (uiext?.is_progress == "1" && uiext?.display_current != null);
                if (isProgress)
                {
                    // Parsing stops at the first failure, and a failed TryParse writes 0 to its
                    // field. The fields may then hold partial values, but UpdateTextTile reads
                    // them only when isProgress stays true.
                    isProgress = uint.TryParse(uiext.display_from, out displayFrom)
                        && uint.TryParse(uiext.display_current, out displayCurrent)
                        && uint.TryParse(uiext.display_until, out displayUntil);
                }

                // The comparison with true treats a null uiext as not locked.
                if (uiext?.is_lock == true)
                {
                    infotray.Show();
                }
                else
                {
                    infotray.Hide();
                }

                // Any non-empty displayText becomes the caption under the image; empty or missing
                // text hides the caption.
                if (!string.IsNullOrEmpty(uiext?.displayText))
                {
                    bottomTextBox.Text = uiext.displayText;
                    bottomTextBox.Show();

                }
                else
                {
                    bottomTextBox.Hide();

                }

                mainImage.UpdateLayout();
                bottomTextBox.UpdateLayout();
                this.UpdateLayout();
            }
        }

        /// <summary>
        /// Empties and drops the lock-icon list, then hands each layout and component field by ref
        /// to the dispose helpers. Layouts go first, then the image, overlay, progress bar, badge
        /// and text boxes, and the base class tears down last.
        /// </summary>
        public override void DisposeItem()
        {
            imageUrlList.Clear();
            imageUrlList = null;

            DisposeAndEraseLayout(ref backgroundLayout);
            DisposeAndEraseLayout(ref mainFlexV);
            DisposeAndEraseLayout(ref textFlexV);
            DisposeAndEraseLayout(ref subtextFlexH);
            DisposeAndEraseLayout(ref ImageBackground);

            DisposeAndEraseComponent(ref mainImage);

            DisposeAndEraseComponent(ref componentView);

            DisposeAndEraseComponent(ref progressBar);

            DisposeAndEraseComponent(ref infotray);

            DisposeAndEraseComponent(ref titleTextBox);
            DisposeAndEraseComponent(ref subtitleTextBox);
            DisposeAndEraseComponent(ref subtitleTextBox2);
            DisposeAndEraseComponent(ref bottomTextBox);
            base.DisposeItem();
        }
    }
}
