/*
 * Base for tooltip presets. Its constructor creates a fixed-size horizontal root layout "1", which
 * derived tooltip classes then fill with label and image elements. It holds the size bounds
 * (MinTooltip, MaxTooltip, MinImage, MaxImage), padding and gap that those classes adjust. Each
 * instance gets its own UnitSize objects from the property initializers. Obsolete size properties
 * and helper methods are kept but hidden from editor browsing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.TV.FLUX;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class TooltipPreset : PresetBase
    {
        public Extents Padding { get; set; } = new Extents(2, 2, 2, 2);

        /// <summary>
        /// Derived classes assign MinTooltip.Width and similar members directly. That compiles only
        /// because UnitSize is a reference type, so those assignments change this instance's
        /// object.
        /// </summary>
        public UnitSize MinTooltip { get; set; } = new UnitSize(16, 10);

        public UnitSize MaxTooltip { get; set; } = new UnitSize(110, 60);

        public UnitSize MinImage { get; set; } = new UnitSize(6, 6);

        /// <summary>
        /// Default image bounds are 6x6 to 62x6; CTooltipSingleLine02 gives its image the same
        /// values.
        /// </summary>
        public UnitSize MaxImage { get; set; } = new UnitSize(62, 6);

        /// <summary>
        /// This is a public field rather than a property. Its value 6 matches the label height used
        /// by the single-line tooltip presets.
        /// </summary>
        public int DefaultHeight = 6;

        public int ItemGap { get; set; } = 2;

        /// <summary>
        /// Nothing in this class ties the obsolete Min/Max Width/Height properties to MinTooltip or
        /// MaxTooltip, and their defaults differ: MinHeight is 9 against MinTooltip.Height 10, and
        /// MaxWidth is 100 against MaxTooltip.Width 110.
        /// </summary>
        [Obsolete("MinHeight is deprecated, please use MinTooltip.Height instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int MinHeight { get; set; } = 9;

        [Obsolete("MaxHeight is deprecated, please use MaxTooltip.Height instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int MaxHeight { get; set; } = 15;

        [Obsolete("MinWidth is deprecated, please use MinTooltip.Width instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int MinWidth { get; set; } = 7;

        [Obsolete("MaxWidth is deprecated, please use MaxTooltip.Width instead.")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int MaxWidth { get; set; } = 100;

        [Obsolete("Element is deprecated, element is controlled by Component itself")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Dictionary<string, int> Element = new Dictionary<string, int>();

        public TooltipPreset() : base()
        {
            // Initialize is private here and in each derived class, so this call binds to
            // TooltipPreset's own version. It runs before any derived constructor body, so root
            // layout "1" already exists when derived classes add "1-1" and "1-2".
            Initialize();
        }

        private void Initialize()
        {
            /* Setting of Root Layout */
            ElementName["RootLayout"] = "1";
            // The root is a horizontal flex layout with fixed width and height, centered items and
            // rearranging off.
            Layout rootLayout = this.CreateLayout("1", LayoutTypes.FlexH);
            rootLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            rootLayout.LayoutParam.Align = Aligns.Center;
            rootLayout.LayoutParam.Rearrange = RearrangeRules.Off;
        }

        [Obsolete("protected CreateLayout() is deprecated, please use CreateLayout() defined in PresetBase instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void CreateLayout()
        {
            // Calling this remaps RootLayout from "1" to "hlayout". It creates a wrap-sized layout
            // instead of the fixed-size one from Initialize.
            ElementName["RootLayout"] = "hlayout";
            Layout hLayout = this.CreateLayout("hlayout", LayoutTypes.FlexH);
            hLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Wrap;
            hLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            hLayout.LayoutParam.Align = Aligns.Center;
            hLayout.LayoutParam.Rearrange = RearrangeRules.Off;
        }

        [Obsolete("InitializeMainImage() decleared here is deprecated, please use CreateImageBox() defined in PresetBase instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void InitializeMainImage(int w, int h)
        {
            Tizen.Log.Info("TV.FLUX.Component", "######   InitializeMainImage....");

            // The image is built directly instead of through CreateImageBox, anchored top-left and
            // sized from w and h. It is stored in elements under the key "Image" without an
            // ElementName entry.
            ImageBox imageComp = new ImageBox()
            {
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                UnitSize = new UnitSize(w, h),
                Name = "Image"
            };
            imageComp.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            imageComp.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;

            elements["Image"] = (ComponentBase)imageComp;
        }

        [Obsolete("InitializeText() decleared here is deprecated, please use CreateTextBoxCC() defined in PresetBase instead")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected void InitializeText(string textBoxType, string textName, string colorChip, int pointSize, Tizen.NUI.HorizontalAlignment hAlign, bool isMultiline)
        {
            Tizen.Log.Info("TV.FLUX.Component", "InitializeText");

            // The text box is built directly, fixed-size, anchored top-left and vertically
            // centered, with MultiLine taken from isMultiline. It is stored in elements under
            // textName, which also becomes its View name.
            TextBox textBox = new TextBox(textBoxType)
            {
                WidthResizePolicy = ResizePolicyType.Fixed,
                HeightResizePolicy = ResizePolicyType.Fixed,
                PositionUsesPivotPoint = true,
                ParentOrigin = Tizen.NUI.ParentOrigin.TopLeft,
                PivotPoint = Tizen.NUI.PivotPoint.TopLeft,
                VerticalAlign = VerticalAlignment.Center,
                MultiLine = isMultiline
            };
            ((View)textBox).Name = textName;
            textBox.HorizontalAlign = hAlign;
            textBox.ThemeTextColorChip = colorChip;
            textBox.PointSize = pointSize;

            elements[textName] = (ComponentBase)textBox;
        }
    }
}
