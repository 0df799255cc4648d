using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Log = Tizen.Log;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Header is a UI component that wraps texts,image icon and background as a set. Generally Header display window outside a OSD.
    /// </summary>
    /// <example>
    /// <code>
    /// Header header = new Header()
    /// </code>
    /// </example>
    public class Header : Component
    {
        private readonly string basePreset = "C_Header_01";
        private bool expandBgWidthToUIArea = true;

        /// <summary>
        /// Default Constructor
        /// </summary>
        public Header() : base("C_Header_01", null)
        {
            // The default constructor keeps the "C_Header_01" preset in basePreset.
            Initialize(basePreset);
        }

        /// <summary>
        /// Constructor with arguments
        /// </summary>
        /// <param name="preset">preset name</param>
        public Header(string preset = "C_Header_01") : base(preset, null)
        {
            // A preset passed in replaces the default preset name kept in basePreset.
            this.basePreset = preset;
            Initialize(preset);
        }

        /// <summary>
        /// Deprecated deprecated Deprecated since Tizen6.0 UX doesn't allow to set BackgorundImage in header.
        /// Therefore, if you set this, this will be not applied.
        /// But this method works before only 6.0(API 8.8.0)
        /// Set/Get BackgroundImage
        /// </summary>
        /// <example>
        /// <code>
        /// header.BackgroundImage = "images/tv_ui_title.png";
        /// </code>
        /// </example>
        [Obsolete("deprecated Deprecated since Tizen6.0 UX doesn't allow to set BackgorundImage in header." +
                  "Therefore, if you set this, this will be not applied." +
                  "But this method works before only 6.0(API 8.8.0)\\n" +
                  "ingroup Tizen.TV.FLUX.Component\\n" +
                  "brief Sets set the background image for header\\n" +
                  "since_tizen 6.0\\n" +
                  "version 1.1.4\\n" +
                  "privlevel platform\\n" +
                  "privilege")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public string BackgroundImage { get; set; }

        /// <summary>
        /// Deprecated deprecated Deprecated since Tizen6.0 UX doesn't allow to set Background type in header.
        /// Therefore, if you set this, this will be not applied.
        /// But this method works before only 6.0(API 8.8.0).
        /// Set/Get Background type
        /// </summary>
        /// <example>
        /// <code>
        /// OverlayBackgroundImage = true;
        /// </code>
        /// </example>
        [Obsolete("deprecated Deprecated since Tizen6.0 UX doesn't allow to set Background type in header." +
                  "Therefore, if you set this, this will be not applied." +
                  "But this method works before only 6.0(API 8.8.0)\\n" +
                  "ingroup Tizen.TV.FLUX.Component\\n" +
                  "brief Sets set the Header`s Background type\\n" +
                  "since_tizen 6.0\\n" +
                  "version 1.1.4\\n" +
                  "privlevel platform\\n" +
                  "privilege")]
        [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
        public bool OverlayBackgroundImage { get; set; }

        /// <summary>
        /// Set/Get text
        /// </summary>
        /// <since_tizen>3</since_tizen>
        /// <example>
        /// <code>
        /// header.Text = "Test Header Info";
        /// </code>
        /// </example>
        public string Text
        {
            get
            {
                // Elements come from the preset layout by name. A preset without "MainText" makes
                // this getter return null and the setter do nothing.
                TextBox textBox = GetElement("MainText") as TextBox;
                if (textBox != null)
                {
                    return textBox.Text;
                }
                return null;
            }
            set
            {
                TextBox textBox = GetElement("MainText") as TextBox;
                if (textBox != null)
                {
                    textBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Set/Get text
        /// </summary>
        /// <since_tizen>4</since_tizen>
        /// <example>
        /// <code>
        /// header.SubText = "Test Header SubInfo";
        /// </code>
        /// </example>
        public string SubText
        {
            get
            {
                TextBox textBox = GetElement("SubText") as TextBox;
                if (textBox != null)
                {
                    return textBox.Text;
                }
                return null;
            }
            set
            {
                TextBox textBox = GetElement("SubText") as TextBox;
                if (textBox != null)
                {
                    textBox.Text = value;
                }
            }
        }

        /// <summary>
        /// Set/Get main icon
        /// </summary>
        /// <since_tizen>3</since_tizen>
        /// <example>
        /// <code>
        /// header.MainIcon = "images/icon_dontpanic.png";
        /// </code>
        /// </example>
        public string MainIcon
        {
            get
            {
                ImageBox imageBox = GetElement("Icon") as ImageBox;
                if (imageBox != null)
                {
                    return imageBox.ResourceUrl;
                }
                return null;
            }
            set
            {
                ImageBox imageBox = GetElement("Icon") as ImageBox;
                if (imageBox != null)
                {
                    imageBox.ResourceUrl = value;
                    // A null or empty path hides the icon element so it takes no visible space.
                    // Any other value shows it.
                    if ((value == null) || (value == ""))
                    {
                        imageBox.Hide();
                    }
                    else
                    {
                        imageBox.Show();
                    }
                }
            }
        }

        /// <summary>
        /// Set/Get ComponentArea
        /// </summary>
        /// <since_tizen>4</since_tizen>
        /// <example>
        /// <code>
        /// FluxView layout = new FluxView();
        /// Header.ComponentArea = layout;
        /// </code>
        /// </example>
        public FluxView ComponentArea
        {
            get
            {
                // Using UIConfig, we can't define control point in this control.
                // We can get reference of control using "GetElement" in UIConfig.
                return GetElement("AdditionalArea") as Layout;
            }
        }

        /// <summary>
        /// Set/Get Function Area
        /// </summary>
        /// <since_tizen>4</since_tizen>
        /// <example>
        /// <code>
        /// FluxView layout = new FluxView();
        /// Header.FunctionArea = layout;
        /// </code>
        /// </example>
        public FluxView FunctionArea
        {
            get
            {
                return GetElement("FunctionArea") as Layout;
            }
        }

        /// <summary>
        /// Dispose pattern method. It is generally called by Dispose() method.
        /// </summary>
        /// <param name="type">DisposeTypes</param>
        /// <since_tizen> 4 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed == true)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Updates the layout.
        /// </summary>
        /// <since_tizen>4</since_tizen>
        public override void UpdateLayout()
        {
            (GetElement("AdditionalArea") as Layout)?.UpdateLayout();

            // The additional area is laid out first, then the background sizes are applied.
            ApplyBackgroundSize();
        }

        /// <summary>
        /// Called when HighContrast is changed.
        /// </summary>
        /// <param name="sender">event sender</param>
        /// <param name="e">event arguments</param>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            // High contrast changes can alter the layout, so the background size is recomputed.
            ApplyBackgroundSize();
        }

        /// <summary>
        /// ExpandBgWidthToUIArea
        /// </summary>
        /// <since_tizen> 6 </since_tizen>
        public bool ExpandBgWidthToUIArea
        {
            get
            {
                return expandBgWidthToUIArea;
            }
            set
            {
                expandBgWidthToUIArea = value;
            }
        }

        internal override void ApplyStateColor(string currentState)
        {
            // Opacity is set before the base state handling, so disabled states dim the additional
            // area.
            UpdateAdditionalAreaOpacity(currentState);
            base.ApplyStateColor(currentState);
        }

        private void UpdateAdditionalAreaOpacity(string currentState)
        {
            // Any state name containing the disabled marker counts, including combined states.
            bool isDisabled = (currentState.Contains(StateUtility.Disabled));

            ComponentBase AdditionalArea = GetElement("AdditionalArea");
            if (AdditionalArea != null)
            {
                // Only the additional area dims. Text and icon take their look from state colours.
                AdditionalArea.Opacity = isDisabled ? Constant.OPACITY_DIM : Constant.OPACITY_ORIGINAL;
            }
        }

        private void Initialize(string preset)
        {
            //Set the percentage of parentsWidth to Layout.
            this.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
        }

        private void ApplyBackgroundSize()
        {
            Layout layout = GetElement("RootLayout") as Layout;
            if (layout != null)
            {
                //Set Height
                layout.UnitSizeHeight = this.UnitSize.Height;

                if (expandBgWidthToUIArea)
                {
                    //Set Width with specific value
                    layout.UnitSizeWidth = PolicyManager.Instance.UIAreaUnitSize.Width;

                    // Margin index 0 is the left margin and index 1 the right, both used in
                    // pixels.
                    int leftPiexl = (int)PolicyManager.Instance.Margin[0u];
                    int rightPiexl = (int)PolicyManager.Instance.Margin[1u];

                    Layout MainHeader = GetElement("MainHeader") as Layout;
                    if (MainHeader != null)
                    {
                        // Header content width is the UI area in pixels minus both margins. For
                        // example, 1920 px with margins of 100 and 100 gives 1720 px.
                        MainHeader.Size2D.Width = DisplayMetrics.Instance.UnitToPixel(layout.UnitSizeWidth) - leftPiexl - rightPiexl;
                    }

                    Layout SubHeader = GetElement("SubHeader") as Layout;
                    if (SubHeader != null)
                    {
                        SubHeader.Size2D.Width = DisplayMetrics.Instance.UnitToPixel(layout.UnitSizeWidth) - leftPiexl - rightPiexl;
                    }

                    Log.Info("TV.FLUX.Component", "layout.UnitSizeWidth:" + layout.UnitSizeWidth);
                    Log.Info("TV.FLUX.Component", "leftPiexl:" + leftPiexl);

                }
                else
                {
                    // Non-expanded mode uses the header's own unit width for the background and
                    // both header rows.
                    layout.UnitSizeWidth = this.UnitSize.Width;

                    Layout MainHeader = GetElement("MainHeader") as Layout;
                    if (MainHeader != null)
                    {
                        MainHeader.UnitSizeWidth = layout.UnitSizeWidth;
                    }

                    Layout SubHeader = GetElement("SubHeader") as Layout;
                    if (SubHeader != null)
                    {
                        SubHeader.UnitSizeWidth = layout.UnitSizeWidth;
                    }

                    Log.Info("TV.FLUX.Component", "layout.UnitSizeWidth:" + layout.UnitSizeWidth);

                }

                //Update layout manually because ResizePolicy is not applied automatically.
                layout.UpdateLayout();
            }
        }
    }
}
