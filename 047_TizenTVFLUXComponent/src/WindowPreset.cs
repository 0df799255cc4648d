using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for Window.
    /// </summary>
    public class WindowPreset : TemplatePresetBase
    {
        /// <summary>
        /// The IA tree node corresponding to Top UI area.
        /// </summary>
        private const string TopTreeNode = "1-1";

        /// <summary>
        /// The IA tree node corresponding to Body & skin UI area.
        /// </summary>
        private const string BodySkinTreeNode = "1-2";

        /// <summary>
        /// The node corresponding to IA tree body area.
        /// </summary>
        private const string BodyAreaNode = "1-2-1";

        /// <summary>
        /// The IA tree node corresponding to Body UI area.
        /// </summary>
        private const string BodyTreeNode = "1-2-1-1";

        /// <summary>
        /// The IA tree node corresponding to Buttons UI area.
        /// </summary>
        private const string ButtonsTreeNode = "1-2-1-2";

        /// <summary>
        /// The IA tree node corresponding to Skin UI area.
        /// </summary>
        private const string SkinTreeNode = "1-2-2";

        /// <summary>
        /// Initializes a new instance of the WindowPreset class.
        /// </summary>
        public WindowPreset()
        {
            // Initialize runs from the constructor, so all areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the Window.
        /// </summary>
        private void Initialize()
        {
            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            top.LayoutParam.Align = Aligns.Center;

            // This area holds bodyArea "1-2-1" and skin "1-2-2"; bodyArea in turn holds body
            // "1-2-1-1" and buttons "1-2-1-2".
            this.ElementName[BodySkinAreaName] = BodySkinTreeNode;
            Layout bodySkin = CreateLayout(BodySkinTreeNode, LayoutTypes.FlexH);
            bodySkin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bodySkin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            bodySkin.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyAreaName] = BodyAreaNode;
            Layout bodyArea = CreateLayout(BodyAreaNode, LayoutTypes.FlexV);
            bodyArea.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            bodyArea.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Body area reserves 109 units of width within 79 to 175. Body, buttons and skin below
            // use the same width range; keep all four in step when editing.
            bodyArea.UnitSizeWidth = 109;
            bodyArea.MinimumUnitSize = new UnitSize(79, 0);
            bodyArea.MaximumUnitSize = new UnitSize(175, AreaMaxvalue);
            bodyArea.LayoutParam.Priority = GravityPriorityValue.SubHigh;
            // With ItemGap 0, body and buttons stack inside this vertical area with no gap between
            // them.
            bodyArea.LayoutParam.ItemGap = 0;
            bodyArea.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            body.UnitSizeWidth = 109;
            body.MinimumUnitSize = new UnitSize(79, 0);
            body.MaximumUnitSize = new UnitSize(175, AreaMaxvalue);
            body.LayoutParam.Align = Aligns.Center;

            this.ElementName[ButtonsName] = ButtonsTreeNode;
            Layout buttons = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            buttons.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            buttons.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            buttons.LayoutParam.Align = Aligns.Center;
            // Buttons start at 109 x 17 with a fixed height, and they are hidden until shown.
            buttons.UnitSize = new UnitSize(109, 17);
            buttons.MinimumUnitSize = new UnitSize(79, 0);
            buttons.MaximumUnitSize = new UnitSize(175, AreaMaxvalue);
            buttons.Hide();

            this.ElementName[SkinName] = SkinTreeNode;
            Layout skin = CreateLayout(SkinTreeNode, LayoutTypes.FlexV);
            skin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            skin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Skin reserves the same 109 units as the body area, so the row starts at 218 units
            // and can range from 158 (79 + 79) to 350 (175 + 175).
            skin.UnitSizeWidth = 109;
            skin.MinimumUnitSize = new UnitSize(79, 0);
            skin.MaximumUnitSize = new UnitSize(175, AreaMaxvalue);
            skin.LayoutParam.Align = Aligns.Center;
        }
    }
}
