using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for TType1.
    /// </summary>
    public class TType1Preset : TemplatePresetBase
    {
        /// <summary>
        /// The IA tree node corresponding to Top UI area.
        /// </summary>
        private const string TopTreeNode = "1-1";

        /// <summary>
        /// The IA tree node corresponding to Neck UI area.
        /// </summary>
        private const string NeckTreeNode = "1-2";

        /// <summary>
        /// The IA tree node corresponding to Body & skin UI area.
        /// </summary>
        private const string BodySkinTreeNode = "1-3";

        /// <summary>
        /// The IA tree node corresponding to Body UI area.
        /// </summary>
        private const string BodyTreeNode = "1-3-1";

        /// <summary>
        /// The IA tree node corresponding to Skin UI area.
        /// </summary>
        private const string SkinTreeNode = "1-3-2";

        /// <summary>
        /// The IA tree node corresponding to Buttons UI area.
        /// </summary>
        private const string ButtonsTreeNode = "1-4";

        /// <summary>
        /// Initializes a new instance of the TType1Preset class.
        /// </summary>
        public TType1Preset()
        {
            // Initialize runs from the constructor, so all areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the TType1.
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

            this.ElementName[NeckName] = NeckTreeNode;
            Layout neck = CreateLayout(NeckTreeNode, LayoutTypes.FlexV);
            neck.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            neck.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Neck and the body-skin area share height with weights 4 and 6 (40% and 60% of their
            // combined weight); neck is capped at 57 units tall.
            neck.LayoutParam.Weight = 4;
            neck.MaximumUnitSize = new UnitSize(240, 57);
            neck.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodySkinAreaName] = BodySkinTreeNode;
            Layout bodySkin = CreateLayout(BodySkinTreeNode, LayoutTypes.FlexH);
            bodySkin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bodySkin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            bodySkin.LayoutParam.Weight = 6;
            bodySkin.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Body reserves 119 units of width within a range of 69 to 119, so it starts at its
            // maximum.
            body.UnitSizeWidth = 119;
            body.MinimumUnitSize = new UnitSize(69, 1);
            body.MaximumUnitSize = new UnitSize(119, 1);
            body.LayoutParam.Align = Aligns.Center;

            this.ElementName[SkinName] = SkinTreeNode;
            Layout skin = CreateLayout(SkinTreeNode, LayoutTypes.FlexV);
            skin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            skin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            // Skin reserves 99 units within a range of 59 to 119. Together with body, the row
            // starts at 119 + 99 = 218 units and can narrow to 69 + 59 = 128.
            skin.UnitSizeWidth = 99;
            skin.MinimumUnitSize = new UnitSize(59, 1);
            skin.MaximumUnitSize = new UnitSize(119, 1);
            skin.LayoutParam.Align = Aligns.Center;

            this.ElementName[ButtonsName] = ButtonsTreeNode;
            Layout buttons = CreateLayout(ButtonsTreeNode, LayoutTypes.Linear);
            buttons.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            buttons.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Fixed;
            buttons.LayoutParam.Align = Aligns.Center;
            buttons.UnitSizeHeight = 17;
            // Buttons have a fixed 17-unit height and start hidden.
            buttons.Hide();
        }
    }
}
