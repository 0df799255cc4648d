/*
 * Renders a setup preview tile: a background frame whose image comes from the entity's UI JSON, a
 * bold title line, and a bottom row with a subtitle beside an optional text button. Create builds
 * the frame and its vertical layout, then calls UpdateView to fill them, and Update reruns
 * UpdateView when new data arrives. UpdateView first calls UpdateSize, which reads the window
 * width. Only when that width differs from the last one seen does it recompute sizes and point
 * sizes and rebuild the title, subtitle and button through CreateParts. Whether the button is
 * shown decides whether the tile can take focus, and the tile's focus changes are passed on to the
 * button.
 */
using System.IO;
using Newtonsoft.Json.Linq;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Constants;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.ViewPlugin;
using Tizen.NUI.Constants;

using Window = Tizen.NUI.Window;
using HorizontalAlignment = Tizen.NUI.HorizontalAlignment;

namespace Tizen.TV.Service.ViewPlugin
{
    internal class VPSetupPreview : VPTileView
    {
        public static readonly string CLASS_ID = "SetupPreview";
        public static readonly string DOXYGEN =
            "This ViewPlugin is used to display preview for setup(ex: SmartThings setup).\n" +
            "@Required Item : unfocused_bg_icon, title, subtitle\n" +
            "@Extension : btn_text";

        /// <summary>
        /// Target for deserializing the JSON "extension" object. Only btn_text is read, and a
        /// missing or empty value hides the button.
        /// </summary>
        private class SetupPreviewExtension
        {
            public string btn_text { get; set; }
        }

        /// <summary>
        /// bgFrame and bgLayout live from Create until Destroy. bottomLayout and the three controls
        /// below it are rebuilt each time the window width changes.
        /// </summary>
        Layout bgFrame = null;
        Layout bgLayout = null;
        Layout bottomLayout = null;
        TextBox titleBox = null;
        TextBox subtitleBox = null;
        ButtonBasicText button = null;

        /// <summary>
        /// Last window width handled by UpdateSize. Because it starts at 0, the first call builds
        /// the parts for any nonzero width.
        /// </summary>
        int windowWidth = 0;
        int titlePointsize = 0;
        int subtitlePointsize = 0;
        /// <summary>
        /// These defaults match a window 240 units wide: 240 - 11 = 229, 240 - 23 = 217 and 240 -
        /// 75 = 165. UpdateSize overwrites the widths in place.
        /// </summary>
        UnitSize totalSize = new UnitSize(229, 31);
        UnitSize titleSize = new UnitSize(217, 8);
        UnitSize subtitleSize = new UnitSize(165, 17);
        UnitSize buttonSize = new UnitSize(48, 9);
        bool needShowButton = true;

        public VPSetupPreview(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPSetupPreview(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            // The frame is the root added to the host view, and the background image is set on it.
            bgFrame = new Layout(LayoutTypes.Frame) { Name = "backgroundLayout", UnitSize = totalSize };
            myView.Add(bgFrame);

            bgLayout = new Layout(LayoutTypes.LinearVertical) { UnitSize = totalSize };
            bgLayout.LayoutParam.ItemGap = 1;
            bgLayout.LayoutParam.Padding.Left = 6;
            bgLayout.LayoutParam.Padding.Right = 6;
            bgLayout.LayoutParam.Padding.Top = 4;
            bgLayout.LayoutParam.Padding.Bottom = 1;
            bgFrame.Add(bgLayout);

            // bgLayout has to exist before this call, because UpdateSize adds the rebuilt parts to
            // it and sets its width.
            UpdateView(entity);
        }

        /// <summary>
        /// Clears earlier parts first so that repeated width changes don't leave duplicates. It
        /// then builds the title inside bgLayout and the subtitle and button inside the horizontal
        /// bottomLayout, using the sizes and point sizes UpdateSize has just set.
        /// </summary>
        void CreateParts()
        {
            DestroyParts();

            titleBox = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = titleSize,
                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = "QuavilorOneUI_700",
                PointSize = titlePointsize,
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            titleBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            titleBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            bgLayout.Add(titleBox);

            bottomLayout = new Layout(LayoutTypes.LinearHorizontal)
            {
                UnitSize = new UnitSize(totalSize.Width, subtitleSize.Height)
            };
            bottomLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.SizeFixedToChildSum;
            bottomLayout.LayoutParam.ItemGap = 3;
            bottomLayout.LayoutParam.Padding.All = 0;
            bgLayout.Add(bottomLayout);

            subtitleBox = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = subtitleSize,
                ThemeTextColorPreset = "CP_Info1100",
                TextWeight = "QuavilorOneUI_600",
                PointSize = subtitlePointsize,
                OverflowOption = 2,
                HorizontalAlign = HorizontalAlignment.Begin,
            };
            subtitleBox.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Fill;
            subtitleBox.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            bottomLayout.Add(subtitleBox);

            // Current, minimum and maximum size are all pinned to buttonSize, so the button keeps
            // the width chosen for the window whatever its label length.
            button = new ButtonBasicText("C_ButtonBasicText_01", null)
            {
                UnitSize = buttonSize,
                MinimumUnitSize = buttonSize,
                MaximumUnitSize = buttonSize
            };
            button.LayoutParam.WidthResizePolicy = ResizePolicyTypes.UseNaturalSize;
            button.LayoutParam.HeightResizePolicy = ResizePolicyTypes.UseNaturalSize;
            // The overflow option is changed only when the button exposes a TextBox element named
            // Label.
            if (button.GetElement("Label") is TextBox label)
            {
                label.OverflowOption = 4;
            }
            bottomLayout.Add(button);
        }

        /// <summary>
        /// Disposes the children before bottomLayout, which holds them.
        /// </summary>
        void DestroyParts()
        {
            DisposeAndErase(ref button);
            DisposeAndErase(ref subtitleBox);
            DisposeAndErase(ref titleBox);
            DisposeAndErase(ref bottomLayout);
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // Removes the per-width parts first, then the containers they were added to, and runs
            // the base cleanup last.
            DestroyParts();

            DisposeAndErase(ref bgLayout);
            DisposeAndErase(ref bgFrame);

            base.Destroy();
        }

        public override void OnFocused(bool notifyEvent = true)
        {
            FSLogger.Debug("OnFocused " + ClassID + " - " + InstanceID);
            base.OnFocused(notifyEvent);
            // The button only exists after Create has run UpdateSize, so focus events depend on
            // Create having been called.
            button.SetFocus();
        }

        public override void OnUnfocused(bool selected = false, bool notifyEvent = true)
        {
            FSLogger.Debug("OnUnfocused " + ClassID + " - " + InstanceID + " ");
            base.OnUnfocused(selected, notifyEvent);
            button.KillFocus();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        /// <summary>
        /// Example: a width of 130 is at most 135, so the button becomes 24 wide, the subtitle 79,
        /// the total 119 and the title 107, with the smaller point sizes. A width of 240 gives 48,
        /// 165, 229 and 217.
        /// </summary>
        private void UpdateSize()
        {
            var windowSize = TVWindow.GetWindowUnitSize(Window.Instance);

            if (windowWidth != windowSize.Width)
            {
                windowWidth = windowSize.Width;
                // Integer division binds first, so this subtracts 11 from the window width.
                totalSize.Width = windowWidth - 22 / 2;
                titleSize.Width = windowWidth - 23;

                if (windowWidth <= 135)
                {
                    buttonSize.Width = 48 / 2;
                    titlePointsize = Constant.T36;
                    subtitlePointsize = Constant.T20;
                    subtitleSize.Width = windowWidth - 51;
                }
                else
                {
                    buttonSize.Width = 48;
                    titlePointsize = Constant.T44;
                    subtitlePointsize = Constant.T24;
                    subtitleSize.Width = windowWidth - 75;
                }

                // The parts are rebuilt rather than resized, so their text stays empty until
                // UpdateView sets it after this returns.
                CreateParts();

                bgLayout.UnitSizeWidth = totalSize.Width;
            }
        }

        private void UpdateView(Entity entity)
        {
            UpdateSize();

            // Every value below comes from the current element's UI JSON. An absent key gives null
            // text.
            var obj = JObject.Parse(entity?.CurrentElement?.UIJson);

            // The host view and the frame take the size computed by UpdateSize, and
            // FluxUnfocusedSize later reports that size.
            MyFluxView.UnitSize = totalSize;
            bgFrame.UnitSize = totalSize;

            NoScale = true;

            var bgIcon = obj["unfocused_bg_icon"]?.ToString();
            // The image is assigned only when it changes. A missing or empty icon keeps the
            // previous image.
            if (!string.IsNullOrEmpty(bgIcon) && bgFrame.BackgroundImage != bgIcon)
            {
                bgFrame.BackgroundImage = bgIcon;
            }

            titleBox.Text = obj["title"]?.ToString();
            FSLogger.Debug(string.Format("titleSize = {0}, {1}", titleBox.UnitSizeWidth, titleBox.UnitSizeHeight));
            titleBox.UpdateLayout();

            subtitleBox.Text = obj["subtitle"]?.ToString();
            FSLogger.Debug(string.Format("subtitleSize = {0}, {1}", subtitleBox.UnitSizeWidth, subtitleBox.UnitSizeHeight));
            subtitleBox.UpdateLayout();

            var extension = obj["extension"]?.ToObject<SetupPreviewExtension>();
            // The button is shown only when the extension exists and has a non-empty btn_text.
            // Otherwise the whole tile is also made non-focusable.
            needShowButton = !(null == extension || string.IsNullOrEmpty(extension.btn_text));
            if (needShowButton)
            {
                Focusable = true;
                button.Text = extension.btn_text;
                button.Show();

                // Sets the button's focus to match the tile's current focus, because the button
                // may have just been rebuilt unfocused.
                if (Focused)
                {
                    button.SetFocus();
                }
                else
                {
                    button.KillFocus();
                }
            }
            else
            {
                Focusable = false;
                button.Hide();
            }

            // Layouts are updated from the innermost container out to the frame.
            bottomLayout.UpdateLayout();
            bgLayout.UpdateLayout();

            bgFrame.UpdateLayout();
            // Set after the layout pass, this shifts the frame 3 units up inside the view.
            bgFrame.UnitPositionY = -3;
        }

        /// <summary>
        /// Reports the size that UpdateView last assigned to the view.
        /// </summary>
        public override UnitSize FluxUnfocusedSize()
        {
            return MyFluxView.UnitSize;
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    };
}
