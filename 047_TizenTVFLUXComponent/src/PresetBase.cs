using System;
using System.Collections.Generic;
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A component's preset: its unit size and bounds, its element tree (elements by id, "1" the root,
    /// "1-2" a child of "1"; ElementName maps the names the component looks them up by to the ids), and
    /// the values its states give it (ComponentState). A preset is made anew for each component.
    /// </summary>
    public class PresetBase
    {
        protected internal Dictionary<string, ComponentBase> elements = new Dictionary<string, ComponentBase>();

        public PresetBase()
        {
        }

        /// <summary>The elements' ids by their names.</summary>
        public ElementName ElementName { get; } = new ElementName();

        /// <summary>The colour preset of the component's background.</summary>
        public string ThemeBackgroundColorPreset { get; set; }

        /// <summary>The values the component's states give it.</summary>
        public StateMachine ComponentState { get; set; } = new StateMachine();

        public UnitSize UnitSize { get; set; }
        public UnitSize MinimumUnitSize { get; set; }
        public UnitSize MaximumUnitSize { get; set; }

        /// <summary>Puts an element in the tree under its id and name.</summary>
        protected internal void AddToElementTree(string id, ComponentBase element, string name)
        {
            elements[id] = element;
            if (name != null)
            {
                ElementName[name] = id;
            }
        }

        internal Layout CreateLayout(string id, LayoutTypes type)
        {
            var layout = new Layout(type) { Name = id };
            elements[id] = layout;
            return layout;
        }

        internal Divider CreateDivider(string id, string preset)
        {
            var divider = new Divider(preset) { Name = id };
            elements[id] = divider;
            return divider;
        }

        internal ComponentBase CreateComponentBase(string id)
        {
            var element = new ComponentBase() { Name = id };
            elements[id] = element;
            return element;
        }

        /// <summary>An area that holds what the component's user puts in it.</summary>
        internal Component CreateComponentArea(string id)
        {
            var area = new Component() { Name = id };
            elements[id] = area;
            return area;
        }

        internal UIPlate CreateUIPlate(string id, string plateType)
        {
            var plate = new UIPlate() { Name = id, PlateType = plateType };
            elements[id] = plate;
            return plate;
        }

        internal ImageBox CreateImageBox(string id)
        {
            var image = new ImageBox() { Name = id };
            elements[id] = image;
            return image;
        }

        internal FrameImageBox CreateFrameImageBox(string id)
        {
            var image = new FrameImageBox() { Name = id };
            elements[id] = image;
            return image;
        }

        /// <summary>A text box of the preset, coloured by a colour preset (by state).</summary>
        internal TextBox CreateTextBoxCP(string id, string preset, string colorPreset, int pointSize, HorizontalAlignment align)
        {
            var text = new TextBox(preset) { Name = id, PointSize = pointSize, HorizontalAlign = align, ThemeTextColorPreset = colorPreset };
            elements[id] = text;
            return text;
        }

        /// <summary>A text box of the preset, coloured by one colour chip.</summary>
        internal TextBox CreateTextBoxCC(string id, string preset, string colorChip, int pointSize, HorizontalAlignment align)
        {
            var text = new TextBox(preset) { Name = id, PointSize = pointSize, HorizontalAlign = align, ThemeTextColorChip = colorChip };
            elements[id] = text;
            return text;
        }

        /// <summary>Releases what the preset holds once its component is gone.</summary>
        internal virtual void Destroy()
        {
        }
    }

    /// <summary>The elements' ids by their names, and the names that presets commonly give elements.</summary>
    public class ElementName : Dictionary<string, string>
    {
        public const string RootLayout = "RootLayout";
        public const string Background = "Background";
        public const string FlexV = "FlexV";
        public const string Message = "Message";
    }

    /// <summary>
    /// A page template's preset: its areas go by these names.
    /// </summary>
    public class TemplatePresetBase : PresetBase
    {
        public const string TopName = "Top";
        public const string HatName = "Hat";
        public const string HatTopAreaName = "HatTopArea";
        public const string NeckName = "Neck";
        public const string BodySkinAreaName = "BodySkinArea";
        public const string BodyAreaName = "BodyArea";
        public const string BodyName = "Body";
        public const string ButtonsName = "Buttons";
        public const string SkinName = "Skin";
        public const string FootName = "Foot";
        public const string FootButtonsAreaName = "FootButtonsArea";

        /// <summary>The largest size an area may grow to: no bound.</summary>
        public const int AreaMaxvalue = int.MaxValue;
    }

    /// <summary>
    /// The banners' preset: a root column ("1", RootLayout) that fills the banner, and the pagination
    /// its presets put in it.
    /// </summary>
    public class PBannerBase : PresetBase
    {
        public PBannerBase()
        {
            Layout root = CreateLayout("1", LayoutTypes.FlexV);
            root.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            root.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName["RootLayout"] = "1";
        }

        internal Pagination CreatePagination(string id)
        {
            var pagination = new Pagination() { Name = id };
            elements[id] = pagination;
            return pagination;
        }
    }

    /// <summary>
    /// The banner's preset (P_Banner_01): the items' row (BannerView), the row of the items' caption
    /// (ADLayout with ADText), and the pagination, one under the other.
    /// </summary>
    public class PBanner : PBannerBase
    {
        public PBanner()
        {
            Layout bannerView = CreateLayout("1-1", LayoutTypes.Frame);
            bannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            ElementName["BannerView"] = "1-1";

            Layout adLayout = CreateLayout("1-2", LayoutTypes.FlexH);
            adLayout.UnitSizeHeight = 6;
            adLayout.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            adLayout.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            ElementName["ADLayout"] = "1-2";

            TextBox adText = CreateTextBoxCP("1-2-1", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Center);
            adText.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            adText.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            ElementName["ADText"] = "1-2-1";

            Pagination pagination = CreatePagination("1-3");
            pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            pagination.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            ElementName["Pagination"] = "1-3";
        }
    }

    /// <summary>
    /// The button banner's preset (P_ButtonBanner_01): the buttons' row (BannerView), their caption
    /// (AD) and the pagination, one under the other.
    /// </summary>
    public class PButtonBanner01 : PBannerBase
    {
        public PButtonBanner01()
        {
            Layout bannerView = CreateLayout("1-1", LayoutTypes.Frame);
            bannerView.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bannerView.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            ElementName["BannerView"] = "1-1";

            TextBox ad = CreateTextBoxCP("1-2", "C_TextBoxSingleLine_01", "CP_Info1100", Constant.T28, HorizontalAlignment.Center);
            ad.UnitSizeHeight = 6;
            ad.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            ad.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            ElementName["AD"] = "1-2";

            Pagination pagination = CreatePagination("1-3");
            pagination.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            pagination.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            ElementName["Pagination"] = "1-3";
        }
    }

    /// <summary>The presets of the components by their names; a component made with a name gets a new preset of that type.</summary>
    public static class PresetManager
    {
        private static readonly Dictionary<string, Type> presets = new Dictionary<string, Type>();

        public static void RegisterPreset(string name, Type presetType)
        {
            if (name == null || presetType == null || !typeof(PresetBase).IsAssignableFrom(presetType))
            {
                throw new ArgumentException("A preset is a PresetBase registered by name: " + name);
            }
            presets[name] = presetType;
        }

        /// <summary>A new preset of the name's type (null for a name that is not registered).</summary>
        public static PresetBase GetPreset(string name)
        {
            if (name == null || !presets.TryGetValue(name, out var type))
            {
                Tizen.Log.Error("TV.FLUX.Component", "no preset " + name);
                return null;
            }
            return (PresetBase)Activator.CreateInstance(type);
        }
    }

    /// <summary>The colour presets (a colour chip for each state) by their names.</summary>
    public static class ColorPresetManager
    {
        private static readonly Dictionary<string, ColorPreset> colorPresets = new Dictionary<string, ColorPreset>();

        public static void RegisterColorPreSet(string name, ColorPreset colorPreset)
        {
            if (name == null || colorPreset == null)
            {
                throw new ArgumentNullException(name == null ? nameof(name) : nameof(colorPreset));
            }
            colorPresets[name] = colorPreset;
        }

        /// <summary>The colour preset of the name (null for a name that is not registered).</summary>
        public static ColorPreset GetColorPreset(string name)
        {
            return name != null && colorPresets.TryGetValue(name, out var preset) ? preset : null;
        }
    }

    /// <summary>The page templates' presets by their names.</summary>
    public static class TemplateManager
    {
        private static readonly Dictionary<string, Type> templates = new Dictionary<string, Type>();

        public static void RegisterPreset(string name, Type presetType)
        {
            if (name == null || presetType == null || !typeof(TemplatePresetBase).IsAssignableFrom(presetType))
            {
                throw new ArgumentException("A template is a TemplatePresetBase registered by name: " + name);
            }
            templates[name] = presetType;
        }
    }
}
