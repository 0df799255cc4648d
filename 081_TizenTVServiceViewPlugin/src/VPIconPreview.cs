/*
 * Shows a small icon inside an image tile overlay, with a title and subtitle that appear only
 * while the tile is focused. Create builds the overlay, nests a 16x16 icon box in its main image,
 * styles and hides the text tile, and sets up two fade animations before calling UpdateView.
 * UpdateView also runs on every Update. It reads the entity's UI JSON to pick the tile size, fill
 * the texts and set the focused icon. OnFocused fades the texts in; OnUnfocused hides them and,
 * unless selected, fades them out and drops focus. The other members use the parts Create builds,
 * so Create must run first.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.ViewPlugin;
using Tizen.TV.Service.ViewPlugin.Common;
using Tizen.TV.UIFW.UIConfig;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPIconPreview : VPAcceleratorIndicatorView
    {
        /// <summary>
        /// Class id that Alloc passes to the constructor.
        /// </summary>
        public static readonly string CLASS_ID = "IconPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display Icon preview without background.";
        /// <summary>
        /// Size used when the entry's extension marks it playable: 50x28 units, wider than the
        /// 28x28 used otherwise.
        /// </summary>
        private static readonly UnitSize videoContentsUnfocusedSize = new UnitSize(50, 28);
        private static readonly UnitSize normalUnfocusedSize = new UnitSize(28, 28);
        /// <summary>
        /// The icon is 16x16 units, centred in the main image, so it is smaller than either tile
        /// size.
        /// </summary>
        private static readonly UnitSize iconSize = new UnitSize(16, 16);
        // Extension infos
        private class IconPreviewExtension
        {
            /// <summary>
            /// Only the exact text "1" marks the entry as video content; any other value or a
            /// missing key leaves it off.
            /// </summary>
            public string is_playable { get; set; }
        }

        /// <summary>
        /// Created in Create and disposed in DestroyParts; the focus handlers and UpdateView use it
        /// directly, so they need Create to have run.
        /// </summary>
        protected ImageTileOverlay imageTile = null;
        private ImageBox IconImageBox = null;
        /// <summary>
        /// Starts at 28x28 for Create; every UpdateView replaces it with one of the two static
        /// sizes.
        /// </summary>
        private UnitSize unfocusedSize = new UnitSize(28, 28);

        // title
        private string imageTitle = null;

        // subtitle
        private string imageSubtitle = null;
        /// <summary>
        /// Reset to false on every UpdateView before the extension is checked.
        /// </summary>
        private bool isVideoContents = false;
        /// <summary>
        /// Opacity fades for the main text and subtitle; each is cleared before reuse so a new fade
        /// does not run alongside an old one.
        /// </summary>
        protected AnimationExtension titleAni;
        protected AnimationExtension subtitleAni;

        public VPIconPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug();
        }
        /// <summary>
        /// Static public function to create object
        /// </summary>
        /// <param name="parent">parent of this class</param>
        /// <param name="instanceId">instance id of this class</param>
        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPIconPreview(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            // The base setup runs before any part of this view is built.
            base.Create(myView, entity);

            using (var checkTime = new CheckTime("Create C_ImageTileOverlay_03"))
            {
                imageTile = new ImageTileOverlay("C_ImageTileOverlay_03")
                {
                    Name = "ImageTileOverlay",
                    UnitSize = unfocusedSize,
                    Focusable = false,
                    CheckBoxVisibility = false
                };
            }

            // The tile shows no picture of its own; only the icon box added into its MainImage is
            // drawn.
            imageTile.MainImageResourceURL = null;

            // Set icon imagebox
            IconImageBox = new ImageBox()
            {
                UnitSize = iconSize,
                PivotPoint = PivotPoint.Center,
                ParentOrigin = ParentOrigin.Center,
                PositionUsesPivotPoint = true,
                ThemeOverlayColorPreset = "CP_Info1100",
            };

            (imageTile.GetElement("MainImage") as ImageBox)?.Add(IconImageBox);

            // Both text boxes get the same colour preset and a 1.0 scroll loop delay; the text
            // tile starts hidden and only OnFocused shows it.
            if (imageTile.GetElement("TextTile") is TextTileBase textTile)
            {
                if (textTile.GetElement("MainText") is TextBox mainText)
                {
                    mainText.ThemeTextColorPreset = "CP_Info1100A";
                    mainText.ThemeTextColorChip = "CC_Basic1100";
                    mainText.AutoScrollLoopDelay = 1.0f;
                }
                if (textTile.GetElement("SubText1") is TextBox subText1)
                {
                    subText1.ThemeTextColorPreset = "CP_Info1100A";
                    subText1.ThemeTextColorChip = "CC_Basic1100";
                    subText1.AutoScrollLoopDelay = 1.0f;
                }
                textTile.Hide();
            }
            imageTile.UpdateLayout();
            // Layout is updated before the tile is added to the view, so it enters at its
            // configured size.
            myView.Add(imageTile);

            // Both fades use StopFinal, so a stopped fade jumps to its target opacity rather than
            // snapping back.
            titleAni = new AnimationExtension(333);
            titleAni.EndAction = Animation.EndActions.StopFinal;
            titleAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;
            subtitleAni = new AnimationExtension(333);
            subtitleAni.EndAction = Animation.EndActions.StopFinal;
            subtitleAni.DefaultAlphaFunction = VPGUIDef.ALPHAFUNCTION_BASIC;

            // Runs last because it needs the text tile and animations to exist; when unfocused it
            // sets the text opacity to 0.
            UpdateView(entity);
        }
        /// <summary>
        /// Disposes and clears all four parts; Destroy calls it before base.Destroy.
        /// </summary>
        private void DestroyParts()
        {
            VPTileView.DisposeAndErase<ImageTileOverlay>(ref imageTile);
            VPTileView.DisposeAndErase<ImageBox>(ref IconImageBox);
            EraseUtil.DisposeAndEraseAni<AnimationExtension>(ref titleAni);
            EraseUtil.DisposeAndEraseAni<AnimationExtension>(ref subtitleAni);
        }
        /// <summary>
        /// This method release the memory of this class
        /// </summary>
        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);
            DestroyParts();
            base.Destroy();
        }
        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);

            // Clears any selection left by an earlier OnUnfocused(selected: true).
            imageTile.Selected = false;
            imageTile.SetFocus();
            IconImageBox.SetFocus();

            // Clearing first drops any fade-out targets before the fade-in targets are added.
            titleAni.Clear();
            subtitleAni.Clear();

            TextTileBase textTile = imageTile.GetElement("TextTile") as TextTileBase;
            // If both title and subtitle are empty, the text tile stays hidden and nothing is
            // animated.
            if (NeedDealWithTitle())
            {
                textTile?.Show();
                TextBox mainText = textTile?.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    // With no subtitle the main text sits at the bottom; with one it is centred to
                    // leave room for the second line.
                    if (string.IsNullOrWhiteSpace(imageTile.SubText1))
                    {
                        mainText.VerticalAlign = VerticalAlignment.Bottom;
                    }
                    else
                    {
                        mainText.VerticalAlign = VerticalAlignment.Center;
                    }
                    titleAni.AnimateTo(mainText, "Opacity", 1, null);
                    titleAni.Play();
                }
                TextBox subText1 = textTile?.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subtitleAni.AnimateTo(subText1, "Opacity", 1, null);
                    subtitleAni.Play();
                }
            }
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug($"OnUnfocused {ClassID} - {InstanceID} selected {selected}");
            base.OnUnfocused(selected, notifyEvent);
            // When selected, the text tile is hidden but the text opacity and focus are left as
            // they are.
            imageTile.Selected = selected;

            var textTile = imageTile.GetElement("TextTile") as TextTileBase;
            textTile?.Hide();

            // When not selected, both texts fade to 0 before the tile and icon lose focus.
            if (!selected)
            {
                titleAni.Clear();
                subtitleAni.Clear();

                TextBox mainText = textTile?.GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    titleAni.AnimateTo(mainText, "Opacity", 0, null);
                    titleAni.Play();
                }
                TextBox subText1 = textTile?.GetElement("SubText1") as TextBox;
                if (subText1 != null)
                {
                    subtitleAni.AnimateTo(subText1, "Opacity", 0, null);
                    subtitleAni.Play();
                }
                imageTile.KillFocus();
                IconImageBox.KillFocus();
            }
        }
        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }
        private void UpdateView(Entity entity)
        {
            // The JSON is parsed fresh on every call; the top-level keys read are extension,
            // title, subtitle, focused_icon and unfocused_icon.
            JObject extObj = JObject.Parse(entity?.CurrentElement?.UIJson);
            IconPreviewExtension ext = extObj["extension"]?.ToObject<IconPreviewExtension>();

            isVideoContents = false;
            if (ext?.is_playable == "1")
            {
                isVideoContents = true;
            }
            FSLogger.Debug($"isVideoContents {isVideoContents}");
            if (isVideoContents)
            {
                unfocusedSize = videoContentsUnfocusedSize;
            }
            else
            {
                unfocusedSize = normalUnfocusedSize;
            }

            // The outer view and the overlay are given the same size so FluxUnfocusedSize, which
            // reads the view, matches what is drawn: 50x28 units for video, 28x28 otherwise.
            MyFluxView.UnitSize = unfocusedSize;
            imageTile.UnitSize = unfocusedSize;

            // A missing key gives an empty string, so a tile without text gets "" for both values.
            imageTitle = extObj["title"]?.ToString() ?? string.Empty;
            imageSubtitle = extObj["subtitle"]?.ToString() ?? string.Empty;
            // A title of only whitespace is also shown as "", so a value of " " displays no text.
            if (!string.IsNullOrWhiteSpace(imageTitle))
            {
                imageTile.MainText = imageTitle;
            }
            else
            {
                imageTile.MainText = "";
            }

            if (!string.IsNullOrWhiteSpace(imageSubtitle))
            {
                imageTile.SubText1 = imageSubtitle;
            }
            else
            {
                imageTile.SubText1 = "";
            }

            // When not focused, the opacity is set to 0 directly with no animation, so new text
            // stays invisible until OnFocused fades it in.
            if (!Focused)
            {
                if (imageTile.GetElement("TextTile") is TextTileBase textTile)
                {
                    if (textTile.GetElement("MainText") is TextBox mainText)
                    {
                        mainText.Opacity = 0;
                    }
                    if (textTile.GetElement("SubText1") is TextBox subText1)
                    {
                        subText1.Opacity = 0;
                    }
                }
            }

            // Both icon paths are resolved, but only the focused path is applied to the icon box.
            rmInstance.GetLocalPath(entity, extObj["focused_icon"]?.ToString(), extObj["unfocused_icon"]?.ToString(),
                out string focusedPath, out string unfocusedPath);

            // The icon is reloaded only when the path is non-empty and has changed; an empty path
            // keeps the previous icon.
            if (!string.IsNullOrEmpty(focusedPath) && IconImageBox.ResourceUrl != focusedPath)
            {
                IconImageBox.ResourceUrl = focusedPath;
                IconImageBox.UpdateLayout();
            }

            imageTile.UpdateLayout();
        }
        /// <summary>
        /// Returns the view size that UpdateView set: 50x28 for playable entries, 28x28 otherwise.
        /// </summary>
        public override UnitSize FluxUnfocusedSize()
        {
            return MyFluxView.UnitSize;
        }

        /// <summary>
        /// True when either the title or the subtitle is non-empty.
        /// </summary>
        private bool NeedDealWithTitle()
        {
            if (string.IsNullOrEmpty(imageTitle) && string.IsNullOrEmpty(imageSubtitle))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Returns the fixed description string in DOXYGEN.
        /// </summary>
        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }
}
