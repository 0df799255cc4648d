/*
 * Builds and refreshes a bookmark tile for a content browser. The tile is an image filling an
 * absolute background layout, with a vertical text column of a title and an optional subtitle on
 * top. Create builds the widget tree once and then calls UpdateView, which Update also calls each
 * time the entity changes. UpdateView reads icon paths and texts from the element's UI JSON. Focus
 * changes create or dispose a background plate and, in high contrast mode, recolor an inner
 * outline. Destroy hands disposal of every child widget to FSEventManager.Send before running the
 * base teardown.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.FLUX.Component;
using Newtonsoft;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;


namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPBookMarkContentView : VPTileView
    {
        public static readonly string CLASS_ID = "BookmarkContent";
        /// <summary>
        /// Tile dimensions in layout units: the unfocused tile is 66 wide by 28 high, and the text
        /// widths below are derived from the 66.
        /// </summary>
        static readonly int imageBoxHeight = 28;
        static readonly int contentPreviewWidth = 66;

        public static readonly string DOXYGEN = "This ViewPlugin is used to display Bookmark in Contents Browser.";

        private Layout backgroundLayout;
        private Layout textFlexV;
        private UIPlate backgroundUIPlate = null;
        private ImageBox mainImage = null;
        private TextBox title = null;
        private TextBox subtitle = null;
        private InnerLine innerLine = null;

        protected static readonly Vector3 SCALE_RATE_NORMAL = new Vector3(1f, 1f, 1);
        protected static readonly Vector3 SCALE_RATE_FOCUS = new Vector3(1.2f, 1.2f, 1);
        /// <summary>
        /// Shared by the FluxView, the background layout, the inner line and FluxUnfocusedSize, so
        /// all of them agree on 66x28.
        /// </summary>
        private static readonly UnitSize unfocusedSize = new UnitSize(contentPreviewWidth, imageBoxHeight);

        public VPBookMarkContentView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPBookMarkContentView(parent, CLASS_ID, instanceId);
        }


        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);

            base.Create(myView, entity);

            using (CheckTime ct = new CheckTime("Create BookMarkContentView"))
            {
                // The host view takes the fixed unfocused size before any children are added.
                myView.UnitSize = unfocusedSize;

                backgroundLayout = new Layout(LayoutTypes.Absolute);
                backgroundLayout.Name = "backgroundLayout";
                backgroundLayout.UnitSize = unfocusedSize;
                backgroundLayout.LayoutParam.Align = Aligns.Center;
                myView.Add(backgroundLayout);

                mainImage = new ImageBox();
                mainImage.Name = "mainImage";
                mainImage.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                mainImage.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                backgroundLayout.Add(mainImage);

                textFlexV = new Layout(LayoutTypes.Vertical);
                textFlexV.Name = "textFlexV";
                // The text column is 4 units narrower than the tile (62 of 66), which leaves a
                // margin at the sides.
                textFlexV.UnitSizeWidth = contentPreviewWidth - 4;
                textFlexV.LayoutParam.ItemGap = 1;
                textFlexV.LayoutParam.Align = Aligns.Center;
                backgroundLayout.Add(textFlexV);

                // Title and subtitle are configured here but not parented; UpdateTextLayout adds
                // them to textFlexV once their text is known.
                title = new TextBox("C_TextBoxSingleLine_01");
                title.Name = "title";
                title.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
                title.ThemeTextColorChip = "CC_Basic1100";
                title.PointSize = Constant.T40;
                title.UnitSizeHeight = 7;
                title.UnitSizeWidth = contentPreviewWidth - 4;
                title.TextWeight = "QuavilorOneUI_600";
                title.OverflowOption = 4;
                title.UpdateLayout();

                subtitle = new TextBox("C_TextBoxMultiLine_01");
                subtitle.Name = "subtitle";
                subtitle.HorizontalAlign = Tizen.NUI.HorizontalAlignment.Center;
                subtitle.ThemeTextColorChip = "CC_Basic1100";
                subtitle.PointSize = Constant.T20;
                subtitle.UnitSizeHeight = 8;
                subtitle.UnitSizeWidth = contentPreviewWidth - 4;
                subtitle.TextWeight = "QuavilorOneUI_400";
                subtitle.OverflowOption = 2;
                subtitle.UpdateLayout();

                backgroundLayout.UpdateLayout();
            }

            // This must run after the block above, because UpdateView writes to mainImage, title,
            // subtitle and textFlexV.
            UpdateView(entity);
        }

        /// <summary>
        /// The line is created lazily and only once. It is raised to the top so it draws over the
        /// image and text.
        /// </summary>
        private void CreateInnerLine()
        {
            // create inner line
            if (innerLine == null)
            {
                innerLine = new InnerLine();
                innerLine.Name = "innerLine";
                innerLine.UnitSize = unfocusedSize;
                innerLine.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                innerLine.ApplyStateColor(Focused);
                backgroundLayout.Add(innerLine);
                innerLine.UpdateLayout();
                innerLine.RaiseToTop();
            }
        }

        /// <summary>
        /// The plate is created on demand when focus arrives. It is lowered to the bottom so it
        /// sits behind the image and text. A second call while a plate exists does nothing.
        /// </summary>
        private void ShowUiPlate()
        {
            if (backgroundUIPlate == null)
            {
                backgroundUIPlate = new UIPlate();
                backgroundUIPlate.Name = "backgroundUIPlate";
                backgroundUIPlate.PlateType = "Rect";
                backgroundUIPlate.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                backgroundUIPlate.LayoutParam.HeightResizePolicy = ResizePolicyTypes.FILL_TO_PARENT;
                backgroundUIPlate.ThemeBackgroundColorPreset = "CP_Plane110";
                backgroundLayout.Add(backgroundUIPlate);
                backgroundUIPlate.UpdateLayout();
                backgroundLayout.UpdateLayout();
                backgroundUIPlate.LowerToBottom();
                backgroundUIPlate.SetFocus();
            }
        }

        /// <summary>
        /// The plate is disposed rather than kept hidden, so each focus builds a new one in
        /// ShowUiPlate.
        /// </summary>
        private void HideUiPlate()
        {
            if (backgroundUIPlate != null)
            {
                backgroundUIPlate.KillFocus();
                backgroundUIPlate.Hide();
                DisposeAndErase(ref backgroundUIPlate);
            }
        }

        /// <summary>
        /// Both texts are unparented first, so repeated calls never add them to the column twice.
        /// The column height follows the content: 7 units with the title alone, or 8 + 7 + 1 = 16
        /// with the subtitle, where the 1 matches ItemGap.
        /// </summary>
        private void UpdateTextLayout()
        {
            subtitle.Unparent();
            title.Unparent();

            if (string.IsNullOrEmpty(subtitle.Text) == true)
            {
                textFlexV.UnitSizeHeight = title.UnitSizeHeight;
                textFlexV.Add(title);
                textFlexV.UpdateLayout();
            }
            else
            {
                textFlexV.UnitSizeHeight = subtitle.UnitSizeHeight + title.UnitSizeHeight + 1;
                textFlexV.Add(title);
                textFlexV.Add(subtitle);
                textFlexV.UpdateLayout();
            }
        }

        private void UpdateView(Entity entity)
        {
            using (CheckTime ct = new CheckTime("BindData BookMarkContentView"))
            {
                // UIJson must hold a JSON object. Missing keys yield null through the ?. operators
                // instead of throwing.
                JObject jObject = JObject.Parse(entity?.CurrentElement?.UIJson);

                string focusedPath;
                string unfocusedPath;

                // The resource manager resolves both icon names to local paths, but only the
                // focused path is shown in the image.
                rmInstance.GetLocalPath(entity, jObject["focused_icon"]?.ToString(), jObject["unfocused_icon"]?.ToString(), out focusedPath, out unfocusedPath);
                // The image is reassigned only when the path changes, so an unchanged update does
                // not reload it.
                if (mainImage.ResourceUrl != focusedPath)
                {
                    mainImage.ResourceUrl = focusedPath;
                    mainImage.ScaleType = ImageBox.ScaleTypes.ScaleToFill;
                }

                title.Text = jObject["title"]?.ToString();
                // A missing subtitle becomes an empty string, which sends UpdateTextLayout down
                // the title-only branch.
                subtitle.Text = jObject["subtitle"]?.ToString() ?? string.Empty;

                // The outline is refreshed with the current focus state, so an update keeps the
                // colour that OnFocused or OnUnfocused set.
                UpdateInnerLine(Focused);
                UpdateTextLayout();

                backgroundLayout.UpdateLayout();
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // Disposal is passed to FSEventManager.Send as a callback with HIGH priority instead
            // of being done inline. DisposeAndErase also clears each field.
            FSEventManager.Send<FSEventManager.Object>(o =>
            {
                DisposeAndErase(ref innerLine);
                DisposeAndErase(ref title);
                DisposeAndErase(ref subtitle);
                DisposeAndErase(ref backgroundUIPlate);
                DisposeAndErase(ref mainImage);
                DisposeAndErase(ref backgroundLayout);
                DisposeAndErase(ref textFlexV);
            }, null, FSEventManager.Priority.HIGH);

            base.Destroy();
        }

        /// <summary>
        /// The outline exists only while SystemProperty reports high contrast. Otherwise it is
        /// disposed, so a change of mode takes effect on the next update or focus change.
        /// </summary>
        private void UpdateInnerLine(bool focus)
        {
            // if HighContrast mode is true
            if (SystemProperty.Instance.HighContrast)
            {
                CreateInnerLine();
                innerLine.ApplyStateColor(focus);
                innerLine.UpdateLayout();
            }
            else
            {
                DisposeAndErase(ref innerLine);
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // Both texts receive the focus state along with the tile.
            title.SetFocus();
            subtitle.SetFocus();

            ShowUiPlate();
            UpdateInnerLine(true);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);

            title.KillFocus();
            subtitle.KillFocus();

            HideUiPlate();
            UpdateInnerLine(false);
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// The size reported for layout is the same 66x28 used in Create.
        /// </summary>
        public override UnitSize FluxUnfocusedSize()
        {
            return unfocusedSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
