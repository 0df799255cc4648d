/*
 * Shows one entity as an image tile with an overlaid text strip, info-tray icons and a progress
 * bar, and changes its picture and text as focus moves. Create builds the ImageTileOverlay and two
 * fade animations, then UpdateView reads the entity's UI JSON to fill the image paths, tile size,
 * title, subtitle, icons and progress; Update reruns UpdateView for new data. OnFocused and
 * OnUnfocused swap between the focused and unfocused image paths and fade the title and subtitle
 * in or out, while TextTileVisibility decides whether the text strip shows at all. The three
 * virtual methods near the end decide whether there is text to handle and when each text appears,
 * and Destroy releases the tile and animations.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPImageTileOverlay03 : VPAcceleratorIndicatorView
    {
        public static readonly string CLASS_ID = "VPImageTileOverlay03";
        public static readonly string DOXYGEN = "This ViewPlugin is base of ImageTilePreview";

        /// <summary>
        /// Owned by this view: created in Create, used by every focus and update method, and
        /// disposed in Destroy after its loading-state handler is detached.
        /// </summary>
        protected ImageTileOverlay imageTile = null;

        /// <summary>
        /// Reused list of info-tray icon paths; UpdateInfoTray empties and refills this same
        /// instance instead of making a new one.
        /// </summary>
        private List<string> infoTrayData = null;

        /// <summary>
        /// Opacity fades for the main and sub text, both 333 long with StopFinal; each is cleared
        /// before a new fade is queued, which drops any fade still running from the last focus
        /// change.
        /// </summary>
        protected AnimationExtension titleAni;
        protected AnimationExtension subtitleAni;

        private bool isLock = false;
        /// <summary>
        /// Set by UpdateProgress and read again in OnFocused, so the bar can appear on a later
        /// focus without recomputing the progress.
        /// </summary>
        private bool showProgress = false;
        private bool isPlayable = false;

        /// <summary>
        /// Local image paths that UpdateView resolves from focused_icon and unfocused_icon; the
        /// tile's main image switches between them on focus changes and is only reassigned when it
        /// differs.
        /// </summary>
        protected string focusedBgPath = null;
        protected string unfocusedBgPath = null;

        protected string imageTitle = null;
        protected string imageSubtitle = null;

        /// <summary>
        /// Its Height is the fixed tile height from which UpdateView derives the width; the whole
        /// value is used unchanged when the unfocused image reports a height of 0.
        /// </summary>
        protected UnitSize unfocusedSize { get; set; } = new UnitSize(50, 28);

        public VPImageTileOverlay03(ViewPluginBase parent, string classId, string instanceId)
            : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }

        public new static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPImageTileOverlay03(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            using (CheckTime checkTime = new CheckTime())
            {
                // base.Create runs first, before this tile is built and added to myView.
                base.Create(myView, entity);

                checkTime.Check("C_ImageTileOverlay_03 creation start");
                // The tile starts at unfocusedSize and is not focusable itself; OnFocused calls
                // SetFocus on it directly.
                imageTile = new ImageTileOverlay("C_ImageTileOverlay_03")
                {
                    Name = "ImageTileOverlay",
                    UnitSize = unfocusedSize,
                    Focusable = false,
                    CheckBoxVisibility = false,
                };
                imageTile.MainImageReceivedLoadingState += OnMainImageReceivedLoadingState;
                checkTime.Check("C_ImageTileOverlay_03 creation end");

                // The text strip is found by element name; if it is missing, the styling and
                // hiding below are skipped and later code reaches it only through null checks.
                var tileBase = imageTile.GetElement("TextTile") as TextTileBase;
                if (tileBase != null)
                {
                    TextBox mainText = tileBase.GetElement(TextTileBase.ElementNameForMainText) as TextBox;
                    if (mainText != null)
                    {
                        mainText.ThemeTextColorPreset = "CP_Info1100A";
                        mainText.ThemeTextColorChip = "CC_Basic1100";
                        mainText.AutoScrollLoopDelay = 1.0f;
                    }

                    TextBox subText = tileBase.GetElement(TextTileBase.ElementNameForSubText1) as TextBox;
                    if (subText != null)
                    {
                        subText.ThemeTextColorPreset = "CP_Info1100A";
                        subText.ThemeTextColorChip = "CC_Basic1100";
                        subText.AutoScrollLoopDelay = 1.0f;
                    }

                    // The strip starts hidden; TextTileVisibility, reached from UpdateView,
                    // decides later whether it shows.
                    tileBase.Hide();
                }

                imageTile.UpdateLayout();
                myView.Add(imageTile);

                titleAni = new AnimationExtension(333);
                titleAni.EndAction = Animation.EndActions.StopFinal;
                titleAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;

                subtitleAni = new AnimationExtension(333);
                subtitleAni.EndAction = Animation.EndActions.StopFinal;
                subtitleAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;

                checkTime.Check("UpdateView start");
                // UpdateView runs last because it writes into imageTile and so needs the tile to
                // exist.
                UpdateView(entity);
            }
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            using (CheckTime checkTime = new CheckTime("Dispose:VPImageTileOverlay03"))
            {
                // The tile, icon list and animations are released inside the callback handed to
                // FSEventManager.Send, while base.Destroy is called here once Send returns.
                FSEventManager.Send<FSEventManager.Object>((o) =>
                {
                    using (CheckTime checkTime2 = new CheckTime("DisposeItem(EM)"))
                    {
                        // The handler is detached before disposal so the tile no longer holds a
                        // delegate pointing back at this view.
                        imageTile.MainImageReceivedLoadingState -= OnMainImageReceivedLoadingState;
                        EraseUtil.DisposeAndErase<ImageTileOverlay>(ref imageTile);
                        
                        if (infoTrayData != null)
                        {
                            infoTrayData.Clear();
                            infoTrayData = null;
                        }

                        EraseUtil.DisposeAndEraseAni<AnimationExtension>(ref titleAni);
                        EraseUtil.DisposeAndEraseAni<AnimationExtension>(ref subtitleAni);
                    }
                });

                base.Destroy();
            }
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // Focus clears any selected state that OnUnfocused may have set.
            imageTile.Selected = false;

            if (imageTile.MainImageResourceURL != focusedBgPath)
            {
                imageTile.MainImageResourceURL = focusedBgPath;
            }

            imageTile.SetFocus();

            // Clearing first stops a fade-out started by OnUnfocused before the fade-in is queued
            // on the same animations.
            titleAni.Clear();
            subtitleAni.Clear();

            var tileBase = imageTile.GetElement("TextTile") as TextTileBase;
            if (NeedDealWithTitle())
            {
                TextTileVisibility();

                if (TitleShowAttribute() != "AccessibilityOnly")
                {
                    TextBox mainText = tileBase?.GetElement(TextTileBase.ElementNameForMainText) as TextBox;
                    if (mainText != null)
                    {
                        // With no visible subtitle the title sits at the bottom of the strip; when
                        // a subtitle is shown the title is centred instead.
                        if (SubtitleShowAttribute() == "AccessibilityOnly" || string.IsNullOrWhiteSpace(imageTile.SubText1))
                        {
                            mainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Bottom;
                        }
                        else
                        {
                            mainText.VerticalAlign = Tizen.NUI.VerticalAlignment.Center;
                        }
                        titleAni.AnimateTo(mainText, "Opacity", 1);
                        titleAni.Play();
                    }
                }

                if (SubtitleShowAttribute() != "AccessibilityOnly")
                {
                    TextBox subText = tileBase?.GetElement(TextTileBase.ElementNameForSubText1) as TextBox;
                    if (subText != null)
                    {
                        subtitleAni.AnimateTo(subText, "Opacity", 1);
                        subtitleAni.Play();
                    }
                }
            }

            if (tileBase != null)
            {
                // The bar appears only if UpdateProgress found a valid window; OnUnfocused
                // switches it off again.
                tileBase.ProgressBarVisibility = showProgress;
            }

            imageTile.UpdateLayout();
        }

        /// <summary>
        /// Focused: the strip shows when there is text and the title or subtitle is not
        /// AccessibilityOnly, and is otherwise left as it was. Unfocused: it shows only when there
        /// is text and the title or subtitle is AlwaysOn, and is hidden otherwise. With the default
        /// HighlightedOnly attributes the strip shows while focused and hides when focus leaves.
        /// </summary>
        private void TextTileVisibility()
        {
            var tileBase = imageTile.GetElement("TextTile") as TextTileBase;
            if (Focused)
            {
                if (NeedDealWithTitle())
                {
                    if (TitleShowAttribute() != "AccessibilityOnly" ||
                        SubtitleShowAttribute() != "AccessibilityOnly")
                    {
                        tileBase?.Show();
                    }
                }
            }
            else
            {
                if (NeedDealWithTitle() && (TitleShowAttribute() == "AlwaysOn" || SubtitleShowAttribute() == "AlwaysOn"))
                {
                    tileBase?.Show();
                }
                else
                {
                    tileBase?.Hide();
                }
            }
        }

        /// <summary>
        /// When selected is true, the focused image, progress bar and text opacity are left as they
        /// were, so only Selected and strip visibility change.
        /// </summary>
        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
            imageTile.Selected = selected;

            var tileBase = imageTile.GetElement("TextTile") as TextTileBase;
            TextTileVisibility();

            if (selected == false)
            {
                if (imageTile.MainImageResourceURL != unfocusedBgPath)
                {
                    imageTile.MainImageResourceURL = unfocusedBgPath;
                }

                if (tileBase != null)
                {
                    tileBase.ProgressBarVisibility = false;
                }

                if (NeedDealWithTitle())
                {
                    titleAni.Clear();
                    subtitleAni.Clear();

                    // A text marked AlwaysOn keeps full opacity; any other fades to 0.
                    if (TitleShowAttribute() != "AlwaysOn")
                    {
                        TextBox mainText = tileBase?.GetElement(TextTileBase.ElementNameForMainText) as TextBox;
                        if (mainText != null)
                        {
                            titleAni.AnimateTo(mainText, "Opacity", 0);
                            titleAni.Play();
                        }
                    }

                    if (SubtitleShowAttribute() != "AlwaysOn")
                    {
                        TextBox subText = tileBase?.GetElement(TextTileBase.ElementNameForSubText1) as TextBox;
                        if (subText != null)
                        {
                            subtitleAni.AnimateTo(subText, "Opacity", 0);
                            subtitleAni.Play();
                        }
                    }
                }
            }

            imageTile.UpdateLayout();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            // New entity data goes through the same UpdateView path that Create uses.
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        private void UpdateView(Entity entity)
        {
            // UIJson must parse as JSON; a missing extension object gives a null extension, which
            // the helpers below treat as all flags off.
            JObject entityJSON = JObject.Parse(entity?.CurrentElement?.UIJson);
            VPImageTileOverlayExtension entityExtension = entityJSON["extension"]?.ToObject<VPImageTileOverlayExtension>();

            UpdateInfoTray(entityExtension);

            // 이미지 업데이트
            rmInstance.GetLocalPath(entity,
                                    entityJSON["focused_icon"]?.ToString(),
                                    entityJSON["unfocused_icon"]?.ToString(),
                                    out focusedBgPath,
                                    out unfocusedBgPath);
            // The pixel size of the unfocused image sets the shape of both the tile and the
            // containing FluxView.
            int width, height;
            SizeManager.GetInstance().GetImageSize(unfocusedBgPath, out width, out height);
            // Keeps the aspect ratio at the fixed height, e.g. a 1920x1080 image with height 28
            // gives width 1920*28/1080 = 49 (integer division). A height of 0 keeps
            // unfocusedSize as it is.
            UnitSize newSize = height != 0 ? new UnitSize((width * unfocusedSize.Height / height), unfocusedSize.Height) : unfocusedSize;
            imageTile.UnitSize = newSize;
            MyFluxView.UnitSize = newSize;

            // 타이틀 업데이트
            imageTitle = entityJSON["title"]?.ToString() ?? string.Empty;
            imageSubtitle = entityJSON["subtitle"]?.ToString() ?? string.Empty;

            // This must follow the title reads, since it writes them into the tile and reruns
            // TextTileVisibility.
            UpdateTextAndImage();

            // 프로그레스바
            UpdateProgress(entityExtension);

            // Must Layout update
            imageTile.UpdateLayout();
        }

        /// <summary>
        /// Icons go in lock first, then play: is_lock true with is_playable "1" gives two paths,
        /// and neither flag leaves the list empty, in which case the tile's list is set to null
        /// rather than to the empty list.
        /// </summary>
        private void UpdateInfoTray(VPImageTileOverlayExtension extension)
        {
            isLock = extension?.is_lock ?? false;
            // Only the exact string "1" counts as playable; any other value or a missing field is
            // false.
            isPlayable = extension?.is_playable == "1" ? true : false;

            if (infoTrayData == null)
            {
                infoTrayData = new List<string>();
            }
            infoTrayData.Clear();

            if (isLock)
            {
                infoTrayData.Add(ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_lock"));
            }

            if (isPlayable)
            {
                infoTrayData.Add(ResourceUtility.GetCommonResourcePath("i_icon_thumbnailinfo_play"));
            }

            if (infoTrayData.Count > 0)
            {
                imageTile.InfoTrayResourceURLList = infoTrayData;
            }
            else
            {
                imageTile.InfoTrayResourceURLList = null;
            }
        }

        /// <summary>
        /// Text that is empty, whitespace-only or AccessibilityOnly is written as "", then the main
        /// image is matched to the current focus state.
        /// </summary>
        private void UpdateTextAndImage()
        {
            if (!string.IsNullOrWhiteSpace(imageTitle) && TitleShowAttribute() != "AccessibilityOnly")
            {
                imageTile.MainText = imageTitle;
            }
            else
            {
                imageTile.MainText = "";
            }

            if (!string.IsNullOrWhiteSpace(imageSubtitle) && SubtitleShowAttribute() != "AccessibilityOnly")
            {
                imageTile.SubText1 = imageSubtitle;
            }
            else
            {
                imageTile.SubText1 = "";
            }

            if (!Focused)
            {
                if (imageTile.MainImageResourceURL != unfocusedBgPath)
                {
                    imageTile.MainImageResourceURL = unfocusedBgPath;
                }
            }
            else
            {
                if (imageTile.MainImageResourceURL != focusedBgPath)
                {
                    imageTile.MainImageResourceURL = focusedBgPath;
                }
            }

            TextTileVisibility();
        }

        private void UpdateProgress(VPImageTileOverlayExtension extension)
        {
            // The bar needs is_progress "1" plus all three display strings; when any is missing
            // the bar is hidden.
            bool isProgress = extension?.is_progress == "1" ? true : false;
            isProgress = isProgress && extension != null && extension.display_current != null && extension != null && extension.display_from != null && extension?.display_until != null;
            uint progress = 0;
            if (isProgress)
            {
                // Text that is not a number or is negative counts as 0.
                uint.TryParse(extension.display_from, out uint from);
                uint.TryParse(extension.display_current, out uint current);
                uint.TryParse(extension.display_until, out uint until);

                // From의 시작 부분으로부터 현재 시간의 경과 백분율을 구합니다.
                progress = (until > from && current >= from && current <= until) ? (uint)(((current - from) * 1.0 / ((until - from)) * 100.0)) : uint.MaxValue;

                // progress >= 0 is always true for a uint, so out-of-window values are marked
                // with uint.MaxValue above and fail the upper bound.
                if (progress >= 0 && progress <= 100)
                {
                    showProgress = true;
                    FSLogger.Debug(string.Format("Show progress for from-current-until = {0}-{1}-{2}, {3}%",
                        extension.display_from,
                        extension.display_current,
                        extension.display_until,
                        progress));
                }
                else
                {
                    showProgress = false;
                    FSLogger.Debug(string.Format("Hide progress for from-current-until = {0}-{1}-{2}, {3}%",
                        extension.display_from,
                        extension.display_current,
                        extension.display_until,
                        progress));
                }
            }
            else
            {
                showProgress = false;
                FSLogger.Debug("Hide progress 'is_progress' is NOT TRUE.");
            }

            var tileBase = imageTile.GetElement("TextTile") as TextTileBase;
            if (tileBase != null)
            {
                if (showProgress == true)
                {
                    // Range and value are written only when the bar is to show; the next
                    // assignment then hides it again if this view is not focused.
                    tileBase.ProgressBarVisibility = true;
                    tileBase.ProgressBarMinValue = 0;
                    tileBase.ProgressBarMaxValue = 100;
                    tileBase.ProgressBarCurrentValue = (int)progress;
                }

                tileBase.ProgressBarVisibility = showProgress && Focused;
            }
        }

        /// <summary>
        /// Failures are reported only in develop mode, with the failing path and whether that file
        /// exists; every other status is just logged at debug level.
        /// </summary>
        private void OnMainImageReceivedLoadingState(object sender, ImageBox.LoadingStatusTypes status)
        {
            ImageTileOverlay icon = sender as ImageTileOverlay;

            if (icon != null)
            {
                FSLogger.Debug("loading status type = " + status.ToString());
                if (status == ImageBox.LoadingStatusTypes.Failed)
                {
                    if (FSSystemProperty.IsDevelopMode)
                    {
                        bool exist = global::System.IO.File.Exists(icon.MainImageResourceURL);
                        FSLogger.Exception(new Exception($"{icon.MainImageResourceURL} load error! exist={exist}"));
                    }
                }
            }
        }

        /// <summary>
        /// Uses IsNullOrEmpty, so a whitespace-only title still counts as text here even though
        /// UpdateTextAndImage writes it as "".
        /// </summary>
        protected virtual bool NeedDealWithTitle()
        {
            if (string.IsNullOrEmpty(imageTitle) && string.IsNullOrEmpty(imageSubtitle))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The code compares against three values: "AlwaysOn" keeps the strip shown and the text
        /// unfaded when unfocused, "AccessibilityOnly" writes the text as "" so the tile shows
        /// nothing, and the default "HighlightedOnly" shows the text only while focused.
        /// </summary>
        protected virtual string TitleShowAttribute()
        {
            return "HighlightedOnly";
        }

        protected virtual string SubtitleShowAttribute()
        {
            return "HighlightedOnly";
        }

        /// <summary>
        /// Filled from the extension object by property name; is_lock is a JSON boolean, the two
        /// flags are strings compared to "1", and the display values are strings parsed as unsigned
        /// numbers.
        /// </summary>
        internal class VPImageTileOverlayExtension
        {
            public bool is_lock { get; set; } = false;
            public string is_playable { get; set; }
            public string is_progress { get; set; }
            public string display_from { get; set; }
            public string display_until { get; set; }
            public string display_current { get; set; }
        }
    }
}
