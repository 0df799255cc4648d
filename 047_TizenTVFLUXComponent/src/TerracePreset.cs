using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for Terrace.
    /// </summary>
    public class TerracePreset : TemplatePresetBase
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
        /// The IA tree node corresponding to Body UI area.
        /// </summary>
        private const string BodyTreeNode = "1-2-1";

        /// <summary>
        /// The IA tree node corresponding to Skin UI area.
        /// </summary>
        private const string SkinTreeNode = "1-2-2";

        /// <summary>
        /// The IA tree node corresponding to Buttons UI area.
        /// </summary>
        private const string ButtonsTreeNode = "1-3";

        /// <summary>
        /// Initializes a new instance of the TerracePreset class.
        /// </summary>
        public TerracePreset()
        {
            // Initialize runs from the constructor, so all areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the Terrace.
        /// </summary>
        private void Initialize()
        {
            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            // Top starts hidden.
            top.Hide();
            top.LayoutParam.Align = Aligns.Center;

            // Body and skin sit side by side in this horizontal area; their keys "1-2-1" and
            // "1-2-2" extend "1-2".
            this.ElementName[BodySkinAreaName] = BodySkinTreeNode;
            Layout bodySkin = CreateLayout(BodySkinTreeNode, LayoutTypes.FlexH);
            bodySkin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bodySkin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            bodySkin.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Shared;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Body is at least 119 units wide and has no height minimum. Its unit size is 1 x 1
            // and its upper bound is AreaMaxvalue on both axes.
            body.MinimumUnitSize = new UnitSize(119, 0);
            body.UnitSize = new UnitSize(1, 1);
            body.MaximumUnitSize = new UnitSize(AreaMaxvalue, AreaMaxvalue);
            body.LayoutParam.Align = Aligns.Center;

            this.ElementName[SkinName] = SkinTreeNode;
            Layout skin = CreateLayout(SkinTreeNode, LayoutTypes.FlexV);
            skin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            skin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Skin reserves 69 units of width, which is also its minimum, and may grow to 205 x
            // 72. With body's 119 minimum, the row needs at least 188 units.
            skin.UnitSizeWidth = 69;
            skin.MinimumUnitSize = new UnitSize(69, 0);
            skin.MaximumUnitSize = new UnitSize(205, 72);
            skin.LayoutParam.Align = Aligns.Center;

            this.ElementName[ButtonsName] = ButtonsTreeNode;
            Layout buttons = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            buttons.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            buttons.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            buttons.LayoutParam.Align = Aligns.Center;
            buttons.UnitSizeHeight = 17;
            // Buttons get a fixed 17-unit height but start hidden.
            buttons.Hide();
        }
    }
}
