/*
 * Shows an icon, a title and either a subtitle or an action button for an entity. It uses a
 * DescriptionViewComponent built from DescriptionViewPreset. Create makes the component and adds
 * it to the view, then UpdateView parses the entity's UI JSON, resolves icon paths through
 * rmInstance, and pushes the text and the optional "extension" button into the component. The view
 * becomes focusable only when the extension carries a non-empty btn_text, and in that case it is 5
 * units narrower. The preset registers elements under names that the component's constructor looks
 * up.
 */
using System;
using System.Runtime.InteropServices;
using Tizen.NUI;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Newtonsoft.Json.Linq;

namespace Tizen.TV.Service.ViewPlugin
{
    /// <summary>
    /// This ViewPlugin is used to display description of the contents in AmbientBrowser.
    /// @Required Item : focused_icon, unfocused_icon
    /// @Optional Item : title, subtitle
    /// @Extension : btn_text
    /// </summary>
    internal class VPDescriptionView : VPTileView
    {
        public static readonly string CLASS_ID = "DescriptionPreview";
        public static readonly string DOXYGEN = "This ViewPlugin is used to display description of the contents in AmbientBrowser.\n"
                                                + "@Required Item : focused_icon, unfocused_icon\n" + "@Optional Item : title, subtitle\n"
                                                + "@Extension : btn_text";
        /// <summary>
        /// The size matches the preset's root layout of 105 by 28 units. UpdateView takes 5 off the
        /// width when the button is shown.
        /// </summary>
        static readonly UnitSize bgSize = new UnitSize(105,28);
        DescriptionViewComponent descriptionViewComponent = null;

        public VPDescriptionView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public static ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);
            return new VPDescriptionView(parent, CLASS_ID, instanceId);
        }

        /// <summary>
        /// The preset name returned here must equal the string passed to the component constructor
        /// in Create, or the element lookups find nothing.
        /// </summary>
        public void GetPresetInfo(out string preset, out Type presetType)
        {
            preset = "DescriptionViewPreset";
            presetType = typeof(DescriptionViewPreset);
        }

        public override void Create(Tizen.TV.FLUX.FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + this.ClassID + " - " + this.InstanceID);
            base.Create(myView, entity);
            descriptionViewComponent = new DescriptionViewComponent("DescriptionViewPreset");
            descriptionViewComponent.UnitSize = bgSize;
            myView.Add(descriptionViewComponent);
            UpdateView(entity);
        }

        public override void Destroy()
        {
            // The component is used without a null check, so Destroy expects that Create has run.
            FSLogger.Debug("DisposeItem, " + descriptionViewComponent.TitleText);
            descriptionViewComponent.DisposeComponent();
            descriptionViewComponent = null;
            base.Destroy();
        }

        private void UpdateView(Entity entity)
        {
            JObject jo = JObject.Parse(entity?.CurrentElement?.UIJson);
            NoScale = true;
            string unfocusedIcon, focusedIcon;
            // The focused path is passed before the unfocused one, and the results come back as
            // unfocusedIcon then focusedIcon. Only unfocusedIcon is shown.
            rmInstance.GetLocalPath(entity, jo["focused_icon"]?.ToString(), jo["unfocused_icon"]?.ToString(), out unfocusedIcon, out focusedIcon);
            descriptionViewComponent.IconResourceUrl = unfocusedIcon;
            // A missing key gives Constant.EmptyString instead of null.
            descriptionViewComponent.TitleText = jo["title"]?.ToString() ?? Constant.EmptyString;
            descriptionViewComponent.SubtitleText = jo["subtitle"]?.ToString()?? Constant.EmptyString;
            // ToObject maps the "extension" object onto VPDescriptionExtension by property name. A
            // missing key gives null.
            VPDescriptionExtension extension = jo["extension"]?.ToObject<VPDescriptionExtension>();
            // Example: {"extension":{"btn_text":"Play"}} makes the view focusable, while a missing
            // extension or {"extension":{}} does not.
            Focusable = extension != null && !string.IsNullOrEmpty(extension.btn_text);
            // When Focusable is true, extension is non-null, which SetButton relies on when it
            // reads btn_text.
            descriptionViewComponent.SetButton(Focusable, extension);
            descriptionViewComponent.UpdateLayout();
            // Example: with a button the size is 105 - 5 = 100 by 28; without one it stays 105 by
            // 28.
            MyFluxView.UnitSize = new UnitSize(bgSize.Width - (Focusable? 5:0), bgSize.Height);
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + this.ClassID + " - " + this.InstanceID);
            base.Update(entity);
            UpdateView(entity);
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }
    }

    /// <summary>
    /// Wraps the preset's elements. Its setters hide an element when given a null or empty value
    /// and show it otherwise.
    /// </summary>
    internal class DescriptionViewComponent : Component
    {
        Layout subLayout = null;
        ImageBox icon = null;
        TextBox title = null;
        TextBox subTitle = null;
        ButtonBasicText button = null;

        public DescriptionViewComponent(string presetName) : base(presetName)
        {
            // Each lookup that fails, or that finds another type, leaves its field null. Every
            // later use checks for null and skips that element.
            subLayout = this.GetElement("SubLayout") as Layout;
            icon = this.GetElement("Icon") as ImageBox;
            title = this.GetElement("Title") as TextBox;
            subTitle = this.GetElement("Subtitle") as TextBox;
            button = this.GetElement("Button") as ButtonBasicText;
        }

        public override void UpdateLayout()
        {
            ComponentBase rootLayout = this.GetElement("RootLayout");
            if(rootLayout is Layout layout)
            {
                // The root layout is sized to the component's current Size2D before the base
                // layout pass, so its children lay out within that size.
                layout.Size2D = this.Size2D;
                layout.UpdateLayout();
            }
            base.UpdateLayout();
        }

        public void DisposeComponent()
        {
            // The cached references are cleared before disposal so none can be reached afterwards.
            subLayout = null;
            icon = null;
            title = null;
            subTitle = null;
            button = null;
            base.Dispose();
        }

        public string IconResourceUrl
        {
            get { return icon?.ResourceUrl; }
            set
            {
                if(icon != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        icon.Hide();
                    } else
                    {
                        // Assigning only on change avoids reapplying the same resource; the icon
                        // is shown either way.
                        if(icon.ResourceUrl != value)
                        {
                            icon.ResourceUrl = value;
                        }
                        icon.Show();
                    }
                }
            }
        }

        public string TitleText
        {
            get { return title?.Text; }
            set
            {
                if(title != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        title.Hide();
                    }
                    else
                    {
                        // Same pattern as the icon: set the text only if it differs, then show.
                        if (title.Text != value)
                        {
                            title.Text = value;
                        }
                        title.Show();
                    }
                }
            }
        }

        public string SubtitleText
        {
            get { return subTitle?.Text; }
            set
            {
                if (subTitle != null)
                {
                    if (string.IsNullOrEmpty(value))
                    {
                        subTitle.Hide();
                    }
                    else
                    {
                        if (subTitle.Text != value)
                        {
                            subTitle.Text = value;
                        }
                        subTitle.Show();
                    }
                }
            }
        }

        public void SetButton(bool focusable, VPDescriptionExtension extension)
        {
            // The component's own Focusable follows the flag, and the flag picks the branch below.
            Focusable = focusable;
            // Button and subtitle take turns in the same slot below the title: showing the button hides
            // the subtitle and adds a gap of 3 units.
            if(Focusable)
            {
                if(button != null)
                {
                    // extension is only read here, which the caller guarantees to be non-null when
                    // focusable is true.
                    button.Text = extension.btn_text;
                    button.Show();
                }
                subTitle?.Hide();
                if(subLayout != null)
                {
                    subLayout.LayoutParam.ItemGap = 3;
                }
            } else
            {
                button?.Hide();
                // The subtitle is shown unconditionally here, even if SubtitleText hid it earlier
                // for an empty value.
                subTitle?.Show();
                if (subLayout != null)
                {
                    subLayout.LayoutParam.ItemGap = 0;
                }
            }
        }
    }

    /// <summary>
    /// The property name matches the JSON key "btn_text" so that ToObject can fill it.
    /// </summary>
    internal class VPDescriptionExtension
    {
        public string btn_text { get; set; } = null;
    }

    /// <summary>
    /// default TileDescriptionView preset
    /// </summary>
    public class DescriptionViewPreset : PresetBase
    {
        public DescriptionViewPreset()
        {
            Initialize();
        }

        private void Initialize()
        {
            // ElementName maps each element name to the key used in the elements table.
            ElementName["RootLayout"] = "1";
            // The widths add up: icon 21, gap 4 and sub-layout 80 give the root's 105.
            var rootLayout = new Layout(LayoutTypes.ORDER_LAYOUT_HORIZONTAL)
            {
                UnitSize = new UnitSize(105, 28),
                CellVerticalAlignment = VerticalAlignmentType.Top,
                LayoutParam =
                {
                    ItemGap = 4
                }
            };
            this.elements["1"] = rootLayout;

            // Set Icon
            ElementName["Icon"] = "1-1";
            var icon = new ImageBox() { UnitSize = new UnitSize(21,21) };
            this.elements["1-1"] = icon;

            // Set SubLayout
            ElementName["SubLayout"] = "1-2";
            // Vertical stack: the title (7) plus the subtitle (20) make 27 of the 28 units. With
            // the button, the title (7), a gap of 3 and the button (9) make 19.
            var subLayout = new Layout(LayoutTypes.ORDER_LAYOUT_VERTICAL)
            {
                UnitSize = new UnitSize(80,28),
                CellVerticalAlignment = VerticalAlignmentType.Top,
                CellHorizontalAlignment = HorizontalAlignmentType.Left,
                LayoutParam =
                {
                    ItemGap = 0
                }
            };
            this.elements["1-2"] = subLayout;

            // Set Title
            ElementName["Title"] = "1-2-1";
            var title = new TextBox("C_TextBoxSingleLine_01")
            {
                UnitSize = new UnitSize(80,7),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_600",
                PointSize = Constant.T40,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Bottom,
                OverflowOption = 2
            };
            this.elements["1-2-1"] = title;

            // Set Subtitle
            ElementName["Subtitle"] = "1-2-2";
            var subtitle = new TextBox("C_TextBoxMultiLine_01")
            {
                UnitSize = new UnitSize(80,20),
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_400",
                PointSize = Constant.T24,
                HorizontalAlign = HorizontalAlignment.Begin,
                VerticalAlign = VerticalAlignment.Top,
                OverflowOption = 2
            };
            this.elements["1-2-2"] = subtitle;

            // Set Button
            ElementName["Button"] = "1-2-3";
            // Setting the same size as minimum and maximum locks the button at 39 by 9 units.
            UnitSize buttonUnitSize = new UnitSize(39,9);
            var button = new ButtonBasicText("C_ButtonBasicText_01")
            {
                UnitSize = buttonUnitSize,
                MinimumUnitSize = buttonUnitSize,
                MaximumUnitSize = buttonUnitSize
            };
            // The button starts hidden, and only SetButton with focusable set to true shows it.
            button.Hide();
            this.elements["1-2-3"] = button;
        }
    }
}
