/*
 * Shows a white tile with a 190 high image, a small source icon and a title beside it, sized from
 * a width:height ratio. Create adds the fixed children but sets no content; Update runs
 * UpdateView, which parses the UI JSON, resolves the icon paths, computes the image width and
 * resizes the tile. The first focus creates an outline shadow and keeps it; later focus changes
 * only show or hide it and start or stop the title's scrolling. The size methods derive the
 * focused and selected sizes from the same imageWidth.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.Service.ViewPlugin.Common;

using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPWebAppSourceView : VPTileView
    {
        /// <summary>
        /// Class id that Alloc passes to the constructor.
        /// </summary>
        public static readonly string CLASS_ID = "ImageSourcePreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Preview with sourceicon on Music.\n" +
                                                "@Required Item : focused_icon, unfocused_icon\n" +
                                                "Optional Item : title\n" +
                                                "@Extension : source_icon_url(Required), ratio, is_playable, title_display_mode, subtitle_display_mode";

        private EdenImageView image = null;
        private EdenImageView sourceIcon = null;
        private TextLabel title = null;
        private EdenImageView itemOutlineShadow = null;
        /// <summary>
        /// Both paths come from GetLocalPath's out parameters; only the unfocused one is shown by
        /// this class.
        /// </summary>
        private string unfocusedIconPath = null;
        private string focusedIconPath = null;
        /// <summary>
        /// Stays 0 until the first Update, so UnfocusedSize gives 0 × 224 before then.
        /// </summary>
        private int imageWidth = 0;
        private int imageHeight = 0;

        private static readonly int UnfocusedHeight = 224;
        /// <summary>
        /// Sizes scale with these factors: 1.28 when focused and 1.1 when selected.
        /// </summary>
        protected static readonly float FocusScaleRatio = 1.28f;
        protected static readonly float SelectedScaleRatio = 1.1f;

        public VPWebAppSourceView(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug("", ".ctor");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID, "Alloc");
            return new VPWebAppSourceView(parent, CLASS_ID, instanceId);
        }

        #region ViewPluginInterface
        public override void Create(View myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            myView.BackgroundColor = Color.White;

            image = new EdenImageView();
            image.Size2D = new Size2D(190, 190);
            myView.Add(image);

            title = new TextLabel();
            // The pivot is centre-left, so the title starts at x 60 and is centred on y 220. The
            // 38 wide icon is centred at (30, 220) and so spans x 11 to 49, leaving the text to
            // its right.
            title.Position = new Position(60f, 220f, 0f);
            title.FontFamily = "QuavilorOne 400";
            title.SizeWidth = 120f;
            title.PointSize = VPGUIDef.FontSize(26);
            title.PivotPoint = Position.PivotPointCenterLeft;
            title.PositionUsesPivotPoint = true;
            title.AutoScrollStopMode = AutoScrollStopMode.Immediate;
            myView.Add(title);

            sourceIcon = new EdenImageView();
            sourceIcon.Position = new Position(30f, 220f, 0f);
            sourceIcon.Size2D = new Size2D(38, 38);
            sourceIcon.PivotPoint = PivotPoint.Center;
            sourceIcon.PositionUsesPivotPoint = true;
            myView.Add(sourceIcon);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            base.Destroy();
        }

        public override void Hide()
        {
            FSLogger.Debug("Hide " + ClassID + " - " + InstanceID + " ");
        }

        public override void Show()
        {
            FSLogger.Debug("Show " + ClassID + " - " + InstanceID);
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // Built on first focus only and then reused, so the image is chosen once, from the
            // high-contrast setting at that moment.
            if (itemOutlineShadow == null)
            {
                itemOutlineShadow = new EdenImageView(resourcePath + (SystemProperty.Instance.HighContrast ? "dropshadow_launcher_focused_hc.png" : "dropshadow_launcher_focused.png"));
                itemOutlineShadow.ParentOrigin = Position.PivotPointTopLeft;
                itemOutlineShadow.PivotPoint = Position.PivotPointTopLeft;
                itemOutlineShadow.WidthResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;
                itemOutlineShadow.HeightResizePolicy = ResizePolicyType.SizeFixedOffsetFromParent;
                // The offset policy makes the shadow 18 wider and 40 taller than the tile.
                // Shifting it by (-9, -20) spreads that evenly: 9 on each side and 20 above and
                // below.
                itemOutlineShadow.SizeModeFactor = new Vector3(18f, 40f, 0f);
                itemOutlineShadow.Position = new Position(-9f, -20f, 0f);
                itemOutlineShadow.Border = new Rectangle(11, 11, 22, 22);
                MyView.Add(itemOutlineShadow);
            }

            itemOutlineShadow?.Show();

            title.StartAutoScroll();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);

            itemOutlineShadow?.Hide();

            title.StopAutoScroll();
        }

        public override void OnSelected()
        {
            base.OnSelected();
            FSLogger.Debug("OnSelected " + ClassID + " - " + InstanceID + " ");
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);

            JToken extensionJson = uiJson["extension"];
            // When "extension" is absent, the ratio falls back to 1:1 and the source icon gets an
            // empty path.
            WebAppSourceExtension extension = extensionJson?.ToObject<WebAppSourceExtension>();

            this.rmInstance.GetLocalPath(
                entity,
                uiJson["focused_icon"]?.ToString(),
                uiJson["unfocused_icon"]?.ToString(),
                out this.focusedIconPath,
                out this.unfocusedIconPath);

            // Width is the natural width of the unfocused image. The title is sized from the
            // tile width instead.
            SizeManager.GetInstance().GetImageSize(unfocusedIconPath, out var width, out var height);

            // Example: ratio "16:9" gives imageWidth = 190 × 16 / 9 = 337 with integer division,
            // and the default 1:1 gives 190.
            var (ratioWidth, ratioHeight) = ParseRatio(extension?.ratio);
            this.imageHeight = 190;
            this.imageWidth = (imageHeight * ratioWidth / ratioHeight);

            this.image.SetImage(this.unfocusedIconPath);
            this.image.SizeWidth = imageWidth;
            this.title.Text = uiJson["title"]?.ToString() ?? string.Empty;
            // Example: a 300 wide tile leaves 230 for the title after the icon column.
            this.title.SizeWidth = (imageWidth - 70);
            this.sourceIcon.SetImage(extension?.source_icon_url ?? string.Empty);
            // The tile becomes imageWidth × 224, matching UnfocusedSize.
            base.MyView.Size2D = UnfocusedSize();
        }

        public override Size2D UnfocusedSize()
        {
            return new Size2D(imageWidth, UnfocusedHeight);
        }
        public override Size2D FocusedSize()
        {
            // Example: imageWidth 337 gives (int)431.36 × (int)286.72 = 431 × 286.
            return new Size2D((int)(imageWidth * FocusScaleRatio), (int)(UnfocusedHeight * FocusScaleRatio));
        }

        public override Size2D SelectedSize()
        {
            // The temporary unfocused size is disposed after use. Example: imageWidth 337 gives
            // 370 × 246.
            using (var size = UnfocusedSize())
                return new Size2D((int)(size.Width * SelectedScaleRatio), (int)(size.Height * SelectedScaleRatio));
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
        #endregion

        /// <summary>
        /// Reads "W:H". A missing or non-integer part falls back to 1, so "4:3" gives (4, 3), "16"
        /// gives (16, 1) and "wide" gives (1, 1).
        /// </summary>
        private static (int width, int height) ParseRatio(string ratio)
        {
            if (ratio == null)
                return (1, 1);

            string[] data = ratio.Split(':');
            int width;
            if (!Int32.TryParse(data.ElementAtOrDefault(0), out width))
                width = 1;
            int height;
            if (!Int32.TryParse(data.ElementAtOrDefault(1), out height))
                height = 1;
            return (width, height);
        }

        /// <summary>
        /// Filled from the "extension" JSON object by ToObject, with property names matching its
        /// keys; this class reads only source_icon_url and ratio.
        /// </summary>
        internal class WebAppSourceExtension
        {
            public string source_icon_url { get; set; }
            public string ratio { get; set; }
            public string is_playable { get; set; }
            public string title_display_mode { get; set; }
            public string subtitle_display_mode { get; set; }
        }
    }

    public interface IReversable
    {
        void Update();
    }
}
