/*
 * Shows one content preview tile: an image whose width follows the image's aspect ratio at a fixed
 * height. While the tile is focused, it also shows a background plate and, below the image, a
 * two-line text tile with an optional progress bar. Create builds the image container and then
 * calls UpdateView, which Update also calls; UpdateView parses the entity's UI JSON, resolves the
 * image path, recomputes the width into contentPreiveWidth and the shared unfocusedSize, and
 * stores title, subtitle and progress data. OnFocused and OnUnfocused build and dispose the
 * focus-only widgets, which read that stored width and data. A lock flag adds an info tray, and
 * high-contrast mode adds an inner outline.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPContentImageView : VPTileView
    {
        /// <summary>
        /// Class id that Alloc passes to the base constructor for every instance.
        /// </summary>
        public static readonly string CLASS_ID = "ContentPreview";
        /// <summary>
        /// Text returned by Doxygen().
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Content Image in Contents Browser.";
        private UIPlate backgroundUIPlate;
        protected ImageBox mainImage;
        private InnerLine innerLine;
        protected Layout ImageBackground;
        private TextTileBase textTile = null;
        private string title = null;
        private string subtitle = null;
        private string subtitle2 = null;
        private uint displayFrom = 0;
        private uint displayCurrent = 0;
        private uint displayUntil = 0;
        private bool isProgress = false;
        /// <summary>
        /// Height of the image area in layout units; UpdateView derives the tile width from it and
        /// the image's aspect ratio.
        /// </summary>
        private static int imageBoxHeight = 28;
        /// <summary>
        /// Units reserved below the image for the text tile, so the focused plate and unfocusedSize
        /// span 28 + 12 = 40 units.
        /// </summary>
        private static int textBoxHeight = 12;
        protected static readonly Vector3 SCALE_RATE_NORMAL = new Vector3(1.00f, 1.00f, 1.00f);
        protected static readonly Vector3 SCALE_RATE_FOCUS = new Vector3(1.20f, 1.20f, 1.00f);
        protected static readonly Vector3 ENLAGE_SCALE_RATE = new Vector3(1.08f, 1.08f, 1.00f);
        /// <summary>
        /// Current tile width in units, 50 until UpdateView derives it from the image; every
        /// focus-only widget is created at, or resized to, this width.
        /// </summary>
        protected int contentPreiveWidth = 50;
        private InfoTray infotray;
        private Component componentView;
        /// <summary>
        /// Icon list handed to the info tray, built holding only the lock icon when a locked item
        /// first needs a tray, then cleared and dropped when the tray is destroyed.
        /// </summary>
        private List<string> imageUrlList = null;

        /// <summary>
        /// Shape of the "extension" object in the UI JSON, filled by ToObject. Progress values
        /// arrive as strings and are parsed in UpdateView; svg_width and svg_height stay -1 when
        /// absent, which UpdateView turns into a 1x1 ratio.
        /// </summary>
        internal class ContentPreviewUiExtension
        {
            public bool is_lock { get; set; }

            public string is_progress { get; set; }
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string display_current { get; set; }
            public string displayText { get; set; }
            public int svg_width { get; set; } = -1;
            public int svg_height { get; set; } = -1;
        }

        public VPContentImageView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }

        /// <summary>
        /// Returned by FluxUnfocusedSize; UpdateView overwrites its Width in place, so the field
        /// must keep this same instance.
        /// </summary>
        protected UnitSize unfocusedSize = new UnitSize(50, imageBoxHeight + textBoxHeight);

        /// <summary>
        /// Factory that builds a new tile under the fixed CLASS_ID for each call.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPContentImageView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + base.ClassID + " - " + base.InstanceID);

            base.Create(myView, entity);

            using (new CheckTime("Create ContentImageView"))
            {
                // Translucent black container holding the image, the outline and the info tray;
                // UpdateView replaces its width with contentPreiveWidth.
                ImageBackground = new Layout(LayoutTypes.AbsoluteLayout)
                {
                    Name = "ImageBackground",
                    BackgroundColor = new Color(0, 0, 0, 0.2f),
                    LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent },
                    UnitSize = new UnitSize(contentPreiveWidth, imageBoxHeight),
                };
                myView.Add(ImageBackground);

                mainImage = new ImageBox
                {
                    Name = "mainImage",
                    UnitSizeHeight = imageBoxHeight,
                    LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent },
                };
                ImageBackground.Add(mainImage);
                // The handler only logs; Destroy unhooks it before mainImage is disposed.
                mainImage.ResourceReady += OnResourceReady;

                ImageBackground.UpdateLayout();

                // Runs last because it resizes ImageBackground and sets mainImage's URL, so both
                // must already exist.
                UpdateView(entity);
            }
        }

        /// <summary>
        /// Builds the plate only when none exists, so repeated focus does not stack plates.
        /// LowerToBottom keeps it behind the image and text; width changes after creation reach it
        /// through UpdateBackGroundSize.
        /// </summary>
        private void ShowUiPlate()
        {
            if (backgroundUIPlate == null)
            {
                backgroundUIPlate = new UIPlate()
                {
                    Name = "backgroundUIPlate",
                    PlateType = "Rect",
                    UnitSize = new UnitSize(contentPreiveWidth, imageBoxHeight + textBoxHeight),
                    LayoutParam =
                    {
                        HeightResizePolicy = ResizePolicyTypes.Fixed,
                        WidthResizePolicy = ResizePolicyTypes.FillToParent,
                    },
                    ThemeBackgroundColorPreset = "CP_Plane110",
                };
                MyFluxView.Add(backgroundUIPlate);
                backgroundUIPlate.UpdateLayout();
                backgroundUIPlate.LowerToBottom();
                backgroundUIPlate.SetFocus();
            }
        }

        /// <summary>
        /// Disposes the plate and nulls the field, so the next focus builds a fresh one at the
        /// current width; with no plate it does nothing.
        /// </summary>
        private void HideUiPlate()
        {
            if (backgroundUIPlate != null)
            {
                backgroundUIPlate.KillFocus();
                backgroundUIPlate.Hide();
                EraseUtil.DisposeAndErase(ref backgroundUIPlate);
            }
        }

        /// <summary>
        /// Disposes the text tile and nulls the field, so ShowTextTile builds a new one on the next
        /// focus.
        /// </summary>
        private void HideTextTile()
        {
            if (textTile != null)
            {
                textTile.KillFocus();
                textTile.Hide();
                EraseUtil.DisposeAndErase(ref textTile);
            }
        }

        /// <summary>
        /// Outline over the image area only; it is added after mainImage and raised to the top so
        /// it draws above the picture. Does nothing if one already exists.
        /// </summary>
        private void CreateInnerLine()
        {
            if (innerLine == null)
            {
                innerLine = new InnerLine()
                {
                    Name = "innerLine",
                    UnitSize = new UnitSize(contentPreiveWidth, imageBoxHeight),
                    LayoutParam = { WidthResizePolicy = ResizePolicyTypes.FillToParent, }
                };
                innerLine.ApplyStateColor(Focused);
                ImageBackground.Add(innerLine);

                innerLine.UpdateLayout();
                innerLine.RaiseToTop();
            }
        }

        /// <summary>
        /// Disposes the outline and clears the field, letting CreateInnerLine build a new one
        /// later.
        /// </summary>
        private void DestoryInnerLineImageBox()
        {
            EraseUtil.DisposeAndErase(ref innerLine);
        }

        /// <summary>
        /// Builds the lock badge: a 16x4-unit tray pinned to the top-right corner, one unit in from
        /// each edge, inside a component view that is reused if it still exists.
        /// </summary>
        private void CreateInfoTray()
        {
            if (infotray == null)
            {
                if (componentView == null)
                {
                    componentView = new Component()
                    {
                        Name = "AddtionalInfo",
                    };
                    ImageBackground.Add(componentView);
                }
                infotray = new InfoTray("C_InfoTray_01")
                {
                    Name = "infoTray",
                    UnitSize = new UnitSize(16, 4),
                    UnitPosition = new UnitPosition(-1, 1),
                    ParentOrigin = ParentOrigin.TopRight,
                    PivotPoint = PivotPoint.TopRight,
                    PositionUsesPivotPoint = true
                };
                componentView.Add(infotray);
                if (imageUrlList == null)
                {
                    imageUrlList = new List<string>
                    {
                        VPGUIDef.CONTENT_TILE_LOCK,
                    };
                }
                infotray.ResourceUrlList = imageUrlList;
                infotray.UpdateLayout();
                componentView.UpdateLayout();
                ImageBackground.UpdateLayout();
                infotray.Show();
            }
        }

        /// <summary>
        /// Each part is null-checked, so UpdateView can call this for every unlocked item,
        /// including ones that never had a tray.
        /// </summary>
        private void DestroyInfoTray()
        {
            if (componentView != null)
            {
                componentView.Unparent();
                componentView.Dispose();
                componentView = null;
            }
            if (infotray != null)
            {
                infotray.Unparent();
                infotray.Dispose();
                infotray = null;
            }
            if (imageUrlList != null)
            {
                imageUrlList.Clear();
                imageUrlList = null;
            }
        }

        public override void Destroy()
        {
            using (new CheckTime("Destroy ContentImageView"))
            {
                FSLogger.Debug("Destroy " + base.ClassID + " - " + base.InstanceID);

                if (imageUrlList != null)
                {
                    imageUrlList.Clear();
                    imageUrlList = null;
                }

                // The widget disposals are passed as a callback to FSEventManager.Send instead of
                // running inline; base.Destroy is called once Send returns.
                FSEventManager.Send<FSEventManager.Object>(o =>
                {
                    mainImage.ResourceReady -= OnResourceReady;
                    DestoryInnerLineImageBox();
                    DisposeAndErase(ref ImageBackground);
                    DisposeAndErase(ref mainImage);
                    DisposeAndErase(ref textTile);
                    DisposeAndErase(ref backgroundUIPlate);
                    DisposeAndErase(ref componentView);
                    DisposeAndErase(ref infotray);
                });

                base.Destroy();
            }
        }

        /// <summary>
        /// The focus-only widgets are rebuilt on each focus and disposed on unfocus, so they always
        /// pick up the current width and text.
        /// </summary>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + base.ClassID + " - " + base.InstanceID);

            base.OnFocused(notifyEvent);

            ShowTextTile();
            ShowUiPlate();
            UpdateInnerLine(true);
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + base.ClassID + " - " + base.InstanceID + " ");

            base.OnUnfocused(selected, notifyEvent);

            HideTextTile();
            HideUiPlate();
            UpdateInnerLine(false);
        }

        /// <summary>
        /// In high-contrast mode the outline is created if missing and colored for the given state;
        /// otherwise any outline is disposed, so a change of setting shows at the next focus change
        /// or update.
        /// </summary>
        private void UpdateInnerLine(bool focus)
        {
            if (SystemProperty.Instance.HighContrast)
            {
                CreateInnerLine();
                innerLine.ApplyStateColor(focus);
                innerLine.UpdateLayout();
            }
            else
            {
                DestoryInnerLineImageBox();
            }
        }

        private void UpdateView(Entity entity)
        {
            using (new CheckTime("BindData ContentImageView"))
            {
                // The JSON is read fresh on each call; a field absent from it becomes null and
                // clears the stored text below.
                var root = JObject.Parse(entity?.CurrentElement?.UIJson);

                ContentPreviewUiExtension extension = root["extension"]?.ToObject<ContentPreviewUiExtension>();

                // The second out value is discarded; only the resolved path is used.
                rmInstance.GetLocalPath(entity, root["focused_icon"]?.ToString(), root["unfocused_icon"]?.ToString(), out string url, out _);
                int svgWidth = -1;
                int svgHeight = -1;
                // Contains matches ".svg" anywhere in the path, not only at the end. SVG sizes
                // come from the extension; other images are measured by SizeManager.
                if (url?.Contains(".svg") ?? false)
                {
                    svgWidth = extension?.svg_width ?? -1;
                    svgHeight = extension?.svg_height ?? -1;
                }
                else
                {
                    SizeManager.GetInstance().GetImageSize(url, out svgWidth, out svgHeight);
                }

                // A negative size from the extension defaults or from SizeManager, or a zero
                // height, falls back to a square 1x1 ratio.
                if (svgWidth < 0 || svgHeight <= 0)
                {
                    svgWidth = 1;
                    svgHeight = 1;
                }

                // Worked example: a 1920x1080 image gives 1920 * 28 / 1080 = 49.78, rounded to 50
                // units; the 1x1 fallback gives 28.
                UnitSize before = new UnitSize((int)Math.Round((double)(svgWidth * imageBoxHeight) / svgHeight), imageBoxHeight);
                // unfocusedSize is returned by FluxUnfocusedSize, so the tile's width is updated
                // in place. Its height stays at imageBoxHeight + textBoxHeight.
                unfocusedSize.Width = before.Width;
                contentPreiveWidth = unfocusedSize.Width;

                // The tile view gets the full 40-unit height; ImageBackground only takes the new
                // width, since its height stays imageBoxHeight.
                MyFluxView.UnitSize = unfocusedSize;
                ImageBackground.UnitSizeWidth = contentPreiveWidth;
                ImageBackground.UpdateLayout();

                // The URL is assigned only when it changes, so an update with the same image does
                // not reload it.
                if (mainImage.ResourceUrl != url)
                {
                    mainImage.ResourceUrl = url;
                    mainImage.ScaleType = ImageBox.ScaleTypes.ScaleToFill;
                    mainImage.UpdateLayout();
                }

                // Reapplies the outline for the current focus state, picking up any change in
                // high-contrast mode.
                UpdateInnerLine(Focused);

                title = root["title"]?.ToString();
                subtitle = root["subtitle"]?.ToString();
                subtitle2 = root["subtitle2"]?.ToString();
                // Progress is read only when is_progress is the string "1" and display_current is
                // present. A null or non-numeric display_from or display_until counts as 0.
                isProgress = extension?.is_progress == "1" && extension.display_current != null;
                if (isProgress)
                {
                    uint.TryParse(extension.display_from, out displayFrom);
                    uint.TryParse(extension.display_current, out displayCurrent);
                    uint.TryParse(extension.display_until, out displayUntil);
                }

                // A missing extension or is_lock counts as unlocked and removes any tray.
                if (extension?.is_lock ?? false)
                {
                    CreateInfoTray();
                }
                else
                {
                    DestroyInfoTray();
                }

                // Pushes the new width to the plate and outline, when they exist.
                UpdateBackGroundSize();

                // An unfocused tile has no text tile; ShowTextTile fills one when focus arrives.
                if (Focused)
                {
                    TextTileDataChanged();
                }
            }
        }

        /// <summary>
        /// Each widget is resized and relaid out only when its width differs from
        /// contentPreiveWidth.
        /// </summary>
        private void UpdateBackGroundSize()
        {
            if (backgroundUIPlate != null)
            {
                if (backgroundUIPlate.UnitSizeWidth != contentPreiveWidth)
                {
                    backgroundUIPlate.UnitSizeWidth = contentPreiveWidth;
                    backgroundUIPlate.UpdateLayout();
                }
            }
            if (innerLine != null)
            {
                if (innerLine.UnitSizeWidth != contentPreiveWidth)
                {
                    innerLine.UnitSizeWidth = contentPreiveWidth;
                    innerLine.UpdateLayout();
                }
            }
        }

        /// <summary>
        /// Only logs: in develop mode a failed load is reported with whether a file exists at that
        /// path. No fallback image is set.
        /// </summary>
        private void OnResourceReady(object sender, ImageBox.ResourceReadyEventArgs args)
        {
            if (sender is ImageBox imageBox)
            {
                var status = imageBox.LoadingStatus;
                FSLogger.Debug("loading status type = " + status.ToString());
                if (status == ImageBox.LoadingStatusTypes.Error)
                {
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        bool isExist = File.Exists(imageBox.ResourceUrl);
                        FSLogger.Exception(new Exception($"{imageBox.ResourceUrl} load error! exist={isExist}"));
                    }
                }
            }
        }

        private void CreateTextTile()
        {
            using (new CheckTime("Create CreateTextTile"))
            {
                // An existing tile is kept as is; TextTileDataChanged updates its width and text.
                if (textTile != null)
                {
                    return;
                }

                // ParentOrigin BottomCenter with PivotPoint TopCenter puts the tile's top edge on
                // the image's bottom edge, in the textBoxHeight band. Checkbox, image box and
                // default motions are off, and it takes no focus.
                textTile = new TextTileDoubleLine("C_TextTileDoubleLine_03")
                {
                    Name = "ConTentImageViewTextTile",
                    ParentOrigin = ParentOrigin.BottomCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true,
                    CheckBoxVisibility = false,
                    Focusable = false,
                    ImageBoxVisibility = false,
                };
                textTile.DefaultFocusMotionEnabled = false;
                textTile.DefaultSelectMotionEnabled = false;

                textTile.UnitSize = new UnitSize(contentPreiveWidth, textBoxHeight);
                textTile.LayoutParam.WidthResizePolicy = ResizePolicyTypes.FillToParent;
                textTile.LayoutParam.HeightResizePolicy = ResizePolicyTypes.AlignToChildren;
                // Scale is pinned to 1 in both states so the text does not grow on focus.
                textTile.UpdateStateProperty(StateUtility.Normal, "Scale", new Vector3(1, 1, 1));
                textTile.UpdateStateProperty(StateUtility.Focused, "Scale", new Vector3(1, 1, 1));

                if (textTile.GetElement("MainText") is TextBox mainText)
                {
                    mainText.ThemeTextColorPreset = "CP_Info1100";
                    mainText.PointSize = Constant.T24;
                }

                if (textTile.GetElement("SubText1") is TextBox subText1)
                {
                    subText1.ThemeTextColorPreset = "CP_Info180";
                    subText1.PointSize = Constant.T20;
                }

                if (textTile.GetElement("SubText2") is TextBox subText2)
                {
                    subText2.ThemeTextColorPreset = "CP_Info180";
                    subText2.PointSize = Constant.T20;
                }

                (textTile.GetElement("MainText") as FluxView).UnitSizeHeight = 5;
                (textTile.GetElement("SubTextLayout") as FluxView).UnitSizeHeight = 4;

                textTile.UpdateLayout();
                // Added as a child of mainImage, so its position follows the image.
                mainImage.Add(textTile);
            }
        }

        /// <summary>
        /// Copies the stored text and progress into the text tile; it returns at once when no tile
        /// exists, as when UpdateView runs on an unfocused tile.
        /// </summary>
        private void TextTileDataChanged()
        {
            if (textTile == null)
            {
                return;
            }

            if (textTile.UnitSizeWidth != contentPreiveWidth)
            {
                textTile.UnitSizeWidth = contentPreiveWidth;
            }

            if (textTile.GetElement("MainText") is TextBox mainText)
            {
                mainText.Text = title;
            }

            if (textTile.GetElement("SubText1") is TextBox subText1)
            {
                subText1.Text = subtitle;
                // Without subtitle2, SubText1 gets weight 10 and SubText2 weight 0, giving the
                // subtitle the whole line; with it, both get 5 and split the line evenly.
                if (string.IsNullOrEmpty(subtitle2))
                {
                    subText1.LayoutParam.Weight = 10;
                }
                else
                {
                    subText1.LayoutParam.Weight = 5;
                }
            }

            if (textTile.GetElement("SubText2") is TextBox subText2)
            {
                subText2.Text = subtitle2;
                if (string.IsNullOrEmpty(subtitle2))
                {
                    subText2.LayoutParam.Weight = 0;
                }
                else
                {
                    subText2.LayoutParam.Weight = 5;
                }
            }

            if (isProgress == true)
            {
                uint progressValue = 0;
                // Because progressValue is a uint, the >= 0 test below always holds, so a current
                // value outside the window, or until not after from, is marked with uint.MaxValue
                // and fails the <= 100 test. Example: from 0, current 30, until 120 gives 25%.
                progressValue = (displayUntil > displayFrom && displayCurrent >= displayFrom && displayCurrent <= displayUntil) ? (uint)((displayCurrent - displayFrom) * 1.0 / (displayUntil - displayFrom) * 100.0) : uint.MaxValue;
                if (progressValue >= 0 && progressValue <= 100)
                {
                    // The bar's range is fixed at 0 to 100, so it takes the percentage directly;
                    // the uint cast truncates, so from 0, current 1, until 3 shows 33.
                    textTile.ProgressBarVisibility = true;
                    textTile.ProgressBarMinValue = 0;
                    textTile.ProgressBarMaxValue = 100;
                    textTile.ProgressBarCurrentValue = (int)progressValue;
                    FSLogger.Debug($"Show progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {progressValue}%");
                }
                else
                {
                    textTile.ProgressBarVisibility = false;
                    FSLogger.Debug($"Hide progress for from-current-until = {displayFrom}-{displayCurrent}-{displayUntil}, {progressValue}%");
                }
            }
            else
            {
                textTile.ProgressBarVisibility = false;
            }

            textTile.UpdateLayout();
            // Each data update ends by giving the text tile focus.
            textTile.SetFocus();
        }

        /// <summary>
        /// Creates the tile if needed, fills it, then shows it; the null check covers a tile that
        /// was not created.
        /// </summary>
        private void ShowTextTile()
        {
            CreateTextTile();
            if (textTile == null)
            {
                return;
            }

            TextTileDataChanged();

            textTile.Show();
        }

        /// <summary>
        /// Lets the base class take the new entity first, then rebuilds this tile's view from it.
        /// </summary>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + base.ClassID + " - " + base.InstanceID);

            base.Update(entity);

            UpdateView(entity);
        }

        /// <summary>
        /// Returns the same instance that UpdateView mutates, so the framework sees the latest
        /// width.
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
