namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for Studio.
    /// </summary>
    public class StudioPreset : TemplatePresetBase
    {
        /// <summary>
        /// The IA tree node corresponding to Top UI area.
        /// </summary>
        private const string TopTreeNode = "1-1";

        /// <summary>
        /// The IA tree node corresponding to Body UI area.
        /// </summary>
        private const string BodyTreeNode = "1-2";

        /// <summary>
        /// The IA tree node corresponding to Foot & buttons area UI area.
        /// </summary>
        private const string FootButtonsAreaTreeNode = "1-3";

        /// <summary>
        /// The IA tree node corresponding to Foot UI area.
        /// </summary>
        private const string FootTreeNode = "1-3-1";

        /// <summary>
        /// The IA tree node corresponding to Buttons UI area.
        /// </summary>
        private const string ButtonsTreeNode = "1-3-2";

        /// <summary>
        /// Initializes a new instance of the StudioPreset class.
        /// </summary>
        public StudioPreset()
        {
            // Initialize runs from the constructor, so all areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the Studio.
        /// </summary>
        private void Initialize()
        {
            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            top.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            body.LayoutParam.Align = Aligns.Center;

            // The foot-and-buttons area is created before its children "1-3-1" and "1-3-2", whose
            // keys extend its own.
            this.ElementName[FootButtonsAreaName] = FootButtonsAreaTreeNode;
            Layout footbtn = CreateLayout(FootButtonsAreaTreeNode, LayoutTypes.FlexH);
            footbtn.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            footbtn.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Reserved;
            // This 21-unit height matches the 21-unit height given to foot and buttons below;
            // change them together.
            footbtn.UnitSizeHeight = 21;
            footbtn.LayoutParam.Align = Aligns.Center;

            this.ElementName[FootName] = FootTreeNode;
            Layout foot = CreateLayout(FootTreeNode, LayoutTypes.FlexV);
            foot.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            foot.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            // Foot is 109 x 21, and its minimum is the same value, so it cannot shrink below that.
            foot.UnitSize = new UnitSize(109, 21);
            foot.MinimumUnitSize = new UnitSize(109, 21);
            foot.LayoutParam.Align = Aligns.Center;

            this.ElementName[ButtonsName] = ButtonsTreeNode;
            Layout buttons = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            buttons.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            buttons.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            buttons.LayoutParam.Align = Aligns.Center;
            buttons.UnitSize = new UnitSize(109, 21);
            buttons.MinimumUnitSize = new UnitSize(109, 21);
            // Buttons can widen only from 109 to 119; with foot at 109, the row needs 218 to 228
            // units of width.
            buttons.MaximumUnitSize = new UnitSize(119, 21);
        }
    }
}
