/*
 * Builds a tile showing an icon with a title and subtitle beneath it. It also places an info tray,
 * a high-contrast stroke, a count badge and a bottom badge over the tile, and keeps all of them in
 * step with the entity's UI JSON. Create builds the component tree and then runs UpdateView, which
 * parses the JSON and sets texts, icon sources, sizes, the plate color preset, the info tray, the
 * badges and the dim opacity. OnFocused and OnUnfocused either swap the main image between its
 * focused and unfocused sources or recolor its overlay, and toggle the stroke in high contrast
 * mode. UpdateAttribute sets bgColor, isDisable and isHomePreview; isDisable is read and cleared
 * by the next UpdateView, which also resets isHomePreview at its start.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Color = Tizen.NUI.Color;
using Container = Tizen.NUI.Container;
namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// Icon tile with title and subtitle below, built on C_ImageTileBottom_06.
    /// </summary>
    internal class VPImageTileBottom06 : VPAcceleratorIndicatorView
    {
        /// <summary>
        /// Name of this view plugin
        /// </summary>
        public static readonly string CLASS_ID = "VPImageTileBottom06";

        /// <summary>
        /// Doxygen of this view plugin
        /// </summary>
        public static readonly string DOXYGEN = "This ViewPlugin is base of IconPreview";

        /// <summary>
        /// Attribute for view plugin
        /// </summary>
        internal class Attribute
        {
            /// <summary>
            /// Plate color preset name; it is applied at once only while autoBGColor is set, and
            /// otherwise kept for the next UpdateColorPreset.
            /// </summary>
            public string bg_color { get; set; }
            /// <summary>
            /// "1" dims the tile on the next UpdateView; any other non-empty value clears the flag,
            /// and an empty or missing value leaves it as it was.
            /// </summary>
            public string disable_tileview { get; set; }

            public bool home_preview { get; set; } = false;
        }

        /// <summary>
        /// VPImageTileBottom extension variable setting
        /// </summary>
        internal class VPImageTileBottomExtension
        {
            /// <summary>
            /// Filled from the "extension" object of the UI JSON through ToObject, so missing keys
            /// keep their defaults (0, false, null) and every use below also copes with a missing
            /// extension.
            /// </summary>
            public int badge_number { get; set; }
            public bool icon_downscale { get; set; }
            public bool icon_fit { get; set; }
            public bool current_source { get; set; }
            /// <summary>
            /// Only the value 2 matters in UpdateInfoTray, where it adds power_off_icon to the info
            /// tray.
            /// </summary>
            public int power_state { get; set; }
            public string check_icon { get; set; }
            public string power_off_icon { get; set; }
            public string bottom_badge_icon { get; set; }
            /// <summary>
            /// When true, UpdateColorPreset leaves the plate preset alone unless a bg_color
            /// attribute has arrived.
            /// </summary>
            public bool auto_bg_color { get; set; }
            public bool dim { get; set; }
            public int width { get; set; }
            public bool masking { get; set; }
        }

        /// <summary>
        /// Each get builds a new Vector3, so a caller that changes the returned value does not
        /// change the factor for other callers.
        /// </summary>
        protected static Vector3 unfocusedScaleFactor { get => new(1.0f, 1.0f, 1.0f); }
        protected static Vector3 selectedScaleFactor { get => new(1.1f, 1.1f, 1.0f); }
        protected static Vector3 focusedScaleFactor { get => new(1.2f, 1.2f, 1.0f); }

        /// <summary>
        /// Applied to both the tile and MyFluxView on every UpdateView, so the hosting view always
        /// matches the tile's unfocused size.
        /// </summary>
        protected UnitSize unfocusedSize { get; set; } = new UnitSize(34, 28);

        protected ImageTileBottom imageTile = null;
        private InfoTray infotray;
        private ImageBox hcStrokeLine = null;

        private bool isCurrentSource = false;
        private int powerState = 0;
        private int numBadge = 0;
        private bool isDim = false;

        private string checkImage = null;
        private string powerOffImage = null;
        private string focusedImage = null;
        private string unfocusedImage = null;
        private string bottomBadgeImage = null;
        /// <summary>
        /// True when the JSON gives no unfocused_icon; focus is then shown by overlay color on the
        /// focused image instead of by swapping image sources.
        /// </summary>
        private bool noUnfocusedImage = false;

        private ImageBox badge = null;
        private ImageBox bottomBadge = null;
        private bool isIconFit = false;
        private bool isMasking = false;

        private bool isHomePreview = false;
        private string bgColor = null;
        private bool autoBGColor = false;
        /// <summary>
        /// One-shot flag: UpdateAttribute sets it and UpdateView reads it for the opacity, then
        /// clears it.
        /// </summary>
        private bool isDisable = false;
        // Image with animation is processed in the default image, not MainImage
        // Because of image's lightning problem
        private bool supportVectorAnimation = false;

        public VPImageTileBottom06(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// Factory keyed by CLASS_ID; every instance is created with that fixed class id.
        /// </summary>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPImageTileBottom06(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// Create C_ImageTileBottom_06 component and attach to FluxView
        /// </summary>
        /// <param name="myView">FluxView that UI will be attached</param>
        /// <param name="entity">Entity description for UI on FluxView</param>
        public override void Create(FluxView myView, Entity entity)
        {
            // The base runs first so that MyFluxView and the shared plugin state exist before the
            // tile is attached and UpdateView reads them.
            base.Create(myView, entity);

            using (new CheckTime("Create C_ImageTileBottom_06"))
            {
                imageTile = new ImageTileBottom("C_ImageTileBottom_06")
                {
                    Name = "ImageTile",
                    UnitSize = unfocusedSize,
                    BackgroundColor = Color.Transparent,
                    Focusable = false,
                };

                // Transparent is forced for every state as well, so a state change cannot bring
                // back a background behind the icon.
                imageTile.State.ChangeStatePropertyValue(StateUtility.StateAll, "BackgroundColor", Color.Transparent);
            }

            // Both text lines get custom ellipsis, a one-second scroll loop delay and centered
            // alignment; a missing element is skipped.
            var textTile = imageTile.GetElement("TextTile") as TextTileBase;
            if (textTile != null)
            {
                TextBox mainText = textTile.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.OverflowOption = TextBox.OverflowFunctionType.EllipsisCustom;
                    mainText.AutoScrollLoopDelay = 1.0f;
                    mainText.HorizontalAlign = HorizontalAlignment.Center;
                }

                TextBox subText = textTile.GetElement("SubText1") as TextBox;
                if (subText != null)
                {
                    subText.OverflowOption = TextBox.OverflowFunctionType.EllipsisCustom;
                    subText.AutoScrollLoopDelay = 1.0f;
                    subText.HorizontalAlign = HorizontalAlignment.Center;
                }
            }

            // Anchored to the top right of AdditionalInfo2. UpdateInfoTray later shifts it by
            // UnitPositionX to make room for a second icon.
            infotray = new InfoTray("C_InfoTray_01")
            {
                Name = "infoTray",
                UnitSize = new UnitSize(6, 3),
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,
                PositionUsesPivotPoint = true
            };

            // Fills its parent, so inside AdditionalInfo2 it outlines the 12x12 icon area.
            hcStrokeLine = new ImageBox()
            {
                ResourceUrl = VPGUIDef.ROUND_STROKE,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                WidthResizePolicy = ResizePolicyType.FillToParent,
            };

            // The stroke and the tray are raised after being added so they draw above the main
            // image. If AdditionalInfo2 is missing they are never attached, but later calls still
            // show and hide them.
            var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
            if (addInfo2 != null)
            {
                addInfo2.Focusable = false;
                addInfo2.UnitSize = new UnitSize(12, 12);
                addInfo2.Add(hcStrokeLine);
                hcStrokeLine.RaiseToTop();
                addInfo2.Add(infotray);
                infotray.RaiseToTop();
            }

            // Both stay hidden until UpdateView decides from the JSON and the high-contrast
            // setting.
            hcStrokeLine.Hide();
            infotray.Hide();

            imageTile.UpdateLayout();
            myView.Add(imageTile);

            // Runs after the tile is in the view, so the first layout pass already has texts,
            // images and badges.
            UpdateView(entity);
        }

        /// <summary>
        /// Created once and reused afterwards. The resource comes from numBadge on every call, so a
        /// changed count only swaps the image; if AdditionalInfo2 is missing the badge exists but
        /// is not attached.
        /// </summary>
        private void CreateBadge()
        {
            if (badge == null)
            {
                badge = new ImageBox()
                {
                    UnitSize = new UnitSize(4, 4),
                    ParentOrigin = ParentOrigin.TopRight,
                    PivotPoint = PivotPoint.TopRight,
                    PositionUsesPivotPoint = true
                };
                (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.Add(badge);
            }
            badge.ResourceUrl = VPGUIDef.BADGE_NUM(numBadge);
            FSLogger.Debug("badge resource = " + badge.ResourceUrl);
        }

        /// <summary>
        /// Unlike the count badge, this one hangs from the tile itself, centered at the top and
        /// pushed down by 13 units. Its resource is reassigned only when the path differs, to avoid
        /// reloading the same image.
        /// </summary>
        private void CreateBottomBadge()
        {
            if (bottomBadge == null)
            {
                bottomBadge = new ImageBox()
                {
                    UnitSize = new UnitSize(15, 3),
                    ParentOrigin = ParentOrigin.TopCenter,
                    PivotPoint = PivotPoint.TopCenter,
                    PositionUsesPivotPoint = true
                };
                bottomBadge.UnitPositionY = 13;
                imageTile.Add(bottomBadge);
            }

            if (bottomBadge.ResourceUrl != bottomBadgeImage)
            {
                bottomBadge.ResourceUrl = bottomBadgeImage;
            }
        }

        /// <summary>
        /// Destroy all of the components that used and ViewPlugin itself 
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            /*
            * The UI component must be deleted by the main thread.
            * This is to fix the crash from calling the ViewPlugin Destroy().
            */
            FSEventManager.Send( o =>
            {
                using (new CheckTime("Dispose:VPImageTileBottom06"))
                {
                    // Children are disposed before the tile and the stroke that contain them; the
                    // whole block is handed to FSEventManager.Send instead of running inline.
                    EraseUtil.DisposeAndErase(ref bottomBadge);
                    EraseUtil.DisposeAndErase(ref badge);
                    EraseUtil.DisposeAndErase(ref infotray);
                    EraseUtil.DisposeAndErase(ref imageTile);
                    EraseUtil.DisposeAndErase(ref hcStrokeLine);
                }
            });

            base.Destroy();
        }

        /// <summary>
        /// To highlight that object is focused
        /// </summary>
        /// <param name="notifyEvent">if true, parent class will be notified by callback</param>
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);

            // Clears any selected state left by OnUnfocused(selected: true) before the tile takes
            // focus.
            imageTile.Selected = false;
            if (!supportVectorAnimation)
            {
                var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (addInfo2 != null)
                {
                    var addinfoImage = addInfo2.GetElement("MainImage") as ImageBox;
                    // With an unfocused icon, focus is shown by switching to the focused source;
                    // the mask is reapplied only when the source actually changes.
                    if (!noUnfocusedImage)
                    {
                        if (addInfo2.MainImageResourceURL != focusedImage)
                        {
                            addInfo2.MainImageResourceURL = focusedImage;
                            if (isMasking && addinfoImage != null) addinfoImage.AlphaMaskUrl = VPGUIDef.APP_MASKING_FOCUSED;
                        }
                    }
                    else
                    {
                        if (addinfoImage != null)
                        {
                            // "CC_Basic2100" color in normal status which is very deep gray color
                            addinfoImage.ThemeOverlayColorChip = isHomePreview ? "CC_Basic1100" : "CC_Basic2100" ;
                        }
                    }
                    // The overlay is enabled only in the single-icon case, matching the chips
                    // chosen above.
                    if (addinfoImage != null) addinfoImage.UseOverlayColor = noUnfocusedImage;
                }
            }
            if (SystemProperty.Instance.HighContrast) 
            {
                // The high-contrast stroke marks unfocused tiles only, so it is hidden while the
                // focus highlight is shown.
                hcStrokeLine.Hide();
            }
            imageTile.SetFocus();
            imageTile.UpdateLayout();
            // The base is notified only after the images and layout have been updated.
            base.OnFocused(notifyEvent);
        }

        /// <summary>
        /// Update title, subtitle
        /// </summary>
        /// <param name="titleText"></param>
        /// <param name="subtitleText"></param>
        protected virtual void UpdateTitle(string titleText, string subtitleText)
        {
            FSLogger.Debug("<" + titleText + ">, <" + subtitleText + ">");
            // Null titles become empty strings, so a missing JSON key clears the old text instead
            // of keeping it.
            imageTile.MainText = titleText ?? string.Empty;
            imageTile.SubText1 = subtitleText ?? string.Empty;
        }

        /// <summary>
        /// To show focus highlight is ended
        /// </summary>
        /// <param name="selected">To keep focus</param>
        /// <param name="notifyEvent">if true, parent class will be notified by callback</param>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} : isMasking={isMasking}");

            // Unlike OnFocused, the base is notified before the visuals change.
            base.OnUnfocused(selected, notifyEvent);

            // With selected true, the image, stroke and focus are all left as they are, so the
            // tile keeps its focused look while marked selected.
            imageTile.Selected = selected;

            if (!selected)
            {
                if (!supportVectorAnimation)
                {
                    var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                    if (addInfo2 != null)
                    {
                        var addinfoImage = addInfo2.GetElement("MainImage") as ImageBox;

                        if (!noUnfocusedImage)
                        {
                            if (addInfo2.MainImageResourceURL != unfocusedImage)
                            {
                                addInfo2.MainImageResourceURL = unfocusedImage;
                                // The unfocused mask goes with the unfocused source, and is set
                                // only when the source changes.
                                if (isMasking && addinfoImage != null) addinfoImage.AlphaMaskUrl = VPGUIDef.APP_MASKING_UNFOCUSED;
                            }

                        }
                        else
                        {
                            if (addinfoImage != null)
                            {
                                // "CC_Basic1100" color in UnFocus status which is very lite gray color
                                addinfoImage.ThemeOverlayColorChip = "CC_Basic1100";
                            }
                        }
                        if (addinfoImage != null) addinfoImage.UseOverlayColor = noUnfocusedImage;
                    }
                }
                // The stroke comes back only for icon-fit or home-preview tiles, the same rule
                // UpdateView uses.
                if (SystemProperty.Instance.HighContrast && (isIconFit || isHomePreview))
                {
                    hcStrokeLine.Show();
                }
                imageTile.KillFocus();
            }
            imageTile.UpdateLayout();
        }

        /// <summary>
        /// Update UI with data of Entity class
        /// </summary>
        /// <param name="entity">Entity description for UI</param>
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        /// <summary>
        /// Updates UI with updated Entity
        /// </summary>
        /// <param name="entity">Entity description for UI</param>
        private void UpdateView(Entity entity)
        {
            // UIJson must hold a JSON object string; JObject.Parse throws otherwise, including
            // when the entity or its current element is null.
            var uijson = JObject.Parse(entity?.CurrentElement?.UIJson);

            MyFluxView.UnitSize = unfocusedSize;
            // Cleared on every pass, so only a later UpdateAttribute turns home preview back on.
            // Within this pass the home-preview branches fall back to the normal ones.
            isHomePreview = false;

            UpdateTitle(uijson["title"]?.ToString(), uijson["subtitle"]?.ToString());

            var extension = uijson["extension"]?.ToObject<VPImageTileBottomExtension>();
            isIconFit = extension?.icon_fit ?? false;
            isMasking = extension?.masking ?? false;
            FSLogger.Debug($"{uijson["title"]?.ToString()} : isIconFit = {isIconFit}, isMasking = {isMasking}, width = {unfocusedSize.Width}");

            // The flag below is taken from the raw JSON key, not from the resolved path. An empty
            // "unfocused_icon" therefore selects single-icon mode whatever GetLocalPath returns.
            rmInstance.GetLocalPath(entity, uijson["focused_icon"]?.ToString(), uijson["unfocused_icon"]?.ToString(), out focusedImage, out unfocusedImage);
            noUnfocusedImage = string.IsNullOrEmpty(uijson["unfocused_icon"]?.ToString());

            var addinfoImage = ((imageTile.GetElement("AdditionalInfo2") as ImageTileBasic))?.GetElement("MainImage") as ImageBox;
            if (addinfoImage != null) { addinfoImage.UseOverlayColor = noUnfocusedImage; }

            // Image source and size are set before the plate color and the stroke, both of which
            // depend on isIconFit set above.
            UpdateImageResource(addinfoImage, extension);
            UpdateColorPreset(extension);

            // Example: high contrast on, tile unfocused, icon_fit true gives a visible stroke; any
            // of those false hides it.
            if (SystemProperty.Instance.HighContrast && !Focused && (isIconFit || isHomePreview))
            {
                hcStrokeLine.Show();
                hcStrokeLine.RaiseToTop();
            }
            else
            {
                hcStrokeLine.Hide();
            }

            UpdateInfoTray(extension);

            // Example: badge_number 3 creates or updates the badge with BADGE_NUM(3); 0, a
            // negative value or a missing extension hides any existing badge.
            numBadge = extension?.badge_number ?? 0;
            if (numBadge > 0)
            {
                CreateBadge();
                badge.RaiseToTop();
                badge.Show();
            }
            else
            {
                badge?.Hide();
            }

            // Only null hides the bottom badge; an empty string still creates and shows it.
            bottomBadgeImage = extension?.bottom_badge_icon;
            if (bottomBadgeImage != null)
            {
                CreateBottomBadge();
                bottomBadge.RaiseToTop();
                bottomBadge.Show();
            }
            else
            {
                bottomBadge?.Hide();
            }

            // Example: dim false but disable_tileview "1" received earlier gives opacity 0.2 on
            // this pass. The next pass returns to 1.0 unless the attribute arrives again.
            isDim = extension?.dim ?? false;
            if (isDim || isDisable)
            {
                FSLogger.Debug("dim");
                imageTile.Opacity = 0.2f;
            }
            else
            {
                imageTile.Opacity = 1.0f;
            }
            isDisable = false;

            infotray.UpdateLayout();
            imageTile.UpdateLayout();
        }

        private void UpdateImageResource(ImageBox imageBox, VPImageTileBottomExtension extension)
        {
            // A ".json" in either path counts as vector animation. Example: "a.json" focused and
            // "b.png" unfocused gives true, so the main image is hidden and the focus handlers
            // leave it alone.
            supportVectorAnimation = focusedImage?.Contains(".json") == true || unfocusedImage?.Contains(".json") == true;
            if (!supportVectorAnimation)
            {
                imageBox?.Show();
                var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (addInfo2 != null)
                {
                    // Example: unfocused with an unfocused icon shows unfocusedImage. Unfocused
                    // without one shows focusedImage, recolored by the overlay. Focused always
                    // shows focusedImage.
                    string source = Focused ? focusedImage : (noUnfocusedImage ? focusedImage : unfocusedImage);
                    if (addInfo2.MainImageResourceURL != source)
                    {
                        addInfo2.MainImageResourceURL = source;

                        // The mask follows the current focus, and is applied only together with a
                        // source change.
                        if (isMasking && imageBox != null)
                        {
                            if (Focused) imageBox.AlphaMaskUrl = VPGUIDef.APP_MASKING_FOCUSED;
                            else imageBox.AlphaMaskUrl = VPGUIDef.APP_MASKING_UNFOCUSED;
                        }
                    }
                }
                FSLogger.Debug($"focus={focusedImage}, unfocus={(noUnfocusedImage ? "" : unfocusedImage)}, flag noUnfocusedImage : {noUnfocusedImage}");
                if (imageBox != null)
                {
                    // Size priority: icon_downscale gives 7x7, then icon_fit gives 12x12, then
                    // home preview gives 12x12, and otherwise 10x10. All are centered in
                    // AdditionalInfo2.
                    if (extension?.icon_downscale ?? false)
                    {
                        imageBox.UnitSize = new UnitSize(7, 7);
                    }
                    else
                    {
                        if (isIconFit)
                            imageBox.UnitSize = new UnitSize(12, 12);
                        else
                            imageBox.UnitSize = isHomePreview ? new UnitSize(12, 12) : new UnitSize(10, 10);
                    }
                    imageBox.PositionUsesPivotPoint = true;
                    imageBox.ParentOrigin = ParentOrigin.Center;
                    imageBox.PivotPoint = PivotPoint.Center;
                }
            }
            else
            {
                // The image is hidden whenever vector animation is detected.
                imageBox?.Hide();
            }
        }

        /// <summary>
        /// Sets the plate behind the icon. In auto mode it is left unchanged unless bgColor exists;
        /// otherwise it is CP_Stroke210 for icon-fit tiles and CP_Plane220 for the rest.
        /// </summary>
        private void UpdateColorPreset(VPImageTileBottomExtension extension)
        {
            // auto generated plane color for no icon tile
            if (extension?.auto_bg_color ?? false)
            {
                // Remembered so that a bg_color arriving later through UpdateAttribute can be
                // applied at once.
                autoBGColor = true;
                var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (addInfo2 != null)
                {
                    var uiplate = addInfo2.GetElement("UIPlate") as UIPlate;
                    if (uiplate != null)
                    {
                        // If bgColor is sent by element, it replaces the auto-generated background color.
                        if (bgColor != null)
                        {
                            uiplate.ThemeBackgroundPlaneColorPreset = bgColor;
                        }
                    }
                }
            }
            else
            {
                autoBGColor = false;
                var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic;
                if (addInfo2 != null)
                {
                    var uiplate = addInfo2.GetElement("UIPlate") as UIPlate;
                    if (uiplate != null)
                    {
                        if (isIconFit)
                        {
                            uiplate.ThemeBackgroundPlaneColorPreset = "CP_Stroke210";
                        }
                        else
                        {
                            uiplate.ThemeBackgroundPlaneColorPreset = "CP_Plane220";
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The info tray shows up to two icons: check_icon when current_source is true, and
        /// power_off_icon when power_state is 2. Each one is added only if non-empty.
        /// </summary>
        private void UpdateInfoTray(VPImageTileBottomExtension extension)
        {
            isCurrentSource = extension?.current_source ?? false;
            powerState = extension?.power_state ?? 0;

            if (isCurrentSource || powerState == 2)
            {
                List<string> resourceList = new List<string>();

                if (isCurrentSource)
                {
                    checkImage = extension?.check_icon;
                    if (!string.IsNullOrEmpty(checkImage))
                    {
                        resourceList.Add(checkImage);
                    }
                    else
                    {
                        FSLogger.Error("CheckImage is Null, CheckImage : " + checkImage + ", extension?.check_icon : " + extension?.check_icon);
                    }
                }

                if (powerState == 2)
                {
                    powerOffImage = extension?.power_off_icon;
                    if (!string.IsNullOrEmpty(powerOffImage))
                    {
                        resourceList.Add(powerOffImage);
                    }
                    else
                    {
                        FSLogger.Error("powerOffImage is Null, powerOffImage : " + powerOffImage + ", extension?.power_off_icon : " + extension?.power_off_icon);
                    }
                }

                if (resourceList.Count > 0)
                {
                    FSLogger.Debug($"Show InfoTray {resourceList.Count}");
                    infotray.ResourceUrlList = resourceList;
                    // The tray is anchored top right, so it moves 4 units per extra icon. Example:
                    // one icon gives 0, two icons give 4.
                    infotray.UnitPositionX = 4 * (resourceList.Count - 1);
                    infotray.Show();
                    infotray.RaiseToTop();
                }
                else
                {
                    // Requested icons that turn out empty leave a single null entry and a reset
                    // position, and the tray is hidden.
                    infotray.ResourceUrlList = new List<string> { null };
                    infotray.UnitPositionX = 0;
                    infotray.Hide();
                }
            }
            else
            {
                // In this branch UnitPositionX is left as it was; the next shown tray sets it
                // again.
                infotray.ResourceUrlList = new List<string> { null };
                infotray.Hide();
            }
        }
        
        /// <summary>
        /// A null json is ignored entirely, including the base call.
        /// </summary>
        public override void UpdateAttribute(JObject json)
        {
            if (json == null)
            {
                return;
            }

            var attribute = json.ToObject<Attribute>();

            // bgColor is overwritten even when the new value is null or empty, so a later
            // auto-color UpdateColorPreset leaves the plate as it is.
            bgColor = attribute?.bg_color;
            if (!string.IsNullOrEmpty(bgColor))
            {
                FSLogger.Debug("bg_color - " + bgColor);
                // Applied immediately only in auto-color mode from the last UpdateView; otherwise
                // only stored.
                if(autoBGColor)
                {
                    var addInfo2 = imageTile.GetElement("AdditionalInfo2") as ImageTileBasic
                        ; if (addInfo2 != null)
                    {
                        var uiplate = addInfo2.GetElement("UIPlate") as UIPlate;
                        if (uiplate != null)
                        {
                            uiplate.ThemeBackgroundPlaneColorPreset = bgColor;
                        }
                    }
                }
            }
            
            if (!string.IsNullOrEmpty(attribute?.disable_tileview))
            {
                FSLogger.Debug("disable_tileview " + attribute.disable_tileview);
                // Read and cleared by the next UpdateView, which sets opacity 0.2 while it is
                // true.
                isDisable = attribute.disable_tileview == "1" ? true : false;
            }

            // Home-preview styling is applied at once, since the next UpdateView resets the flag.
            isHomePreview = attribute?.home_preview ?? false;
            if(isHomePreview)
            {
                // Apply style when displayed in preview of LiveDBHome
                var mainImage = (imageTile.GetElement("AdditionalInfo2") as ImageTileBasic)?.GetElement("MainImage") as ImageBox;
                if(mainImage != null)
                {
                    mainImage.UnitSize = new UnitSize(12, 12);
                    mainImage.ThemeOverlayColorChip = "CC_Basic1100";
                }
                // When Home Preview is used, the Hightcontrast code written in the plugin does not work for some reason.
                // so add Stroke for Highcontrast.
                if (SystemProperty.Instance.HighContrast && !Focused)
                {
                    // The stroke is raised, then the tray and badge are raised above it so the
                    // outline does not cover them.
                    hcStrokeLine.Show();
                    hcStrokeLine.RaiseToTop();
                    infotray?.RaiseToTop();
                    badge?.RaiseToTop();
                }
            }
            // The base gets the same json after the local fields are set.
            base.UpdateAttribute(json);
        }
    }
}
