using Tizen.NUI.BaseComponents;
namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// A class representing the IA template for VTab.
    /// </summary>
    public class VTabPreset : TemplatePresetBase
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
        /// Initializes a new instance of the VTabPreset class.
        /// </summary>
        public VTabPreset()
        {
            // Initialize runs from the constructor, so all areas exist once construction returns.
            Initialize();
        }

        /// <summary>
        /// Initializes Layout corresponding to each UI area of the VTab.
        /// </summary>
        private void Initialize()
        {
            // The as cast yields null if element "1" is not a RootLayout, and the resize below is
            // then skipped.
            RootLayout rootAra = elements["1"] as RootLayout;
            if (rootAra != null)
            {
                // 240 x 135 units is a 16:9 ratio (240 / 135 = 16 / 9).
                rootAra.UnitSize = new UnitSize(240, 135);
            }

            this.ElementName[TopName] = TopTreeNode;
            Layout top = CreateLayout(TopTreeNode, LayoutTypes.FlexV);
            top.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            top.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Wrap;
            // Top starts hidden.
            top.Hide();
            top.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodySkinAreaName] = BodySkinTreeNode;
            Layout bodySkin = CreateLayout(BodySkinTreeNode, LayoutTypes.FlexH);
            bodySkin.LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
            bodySkin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
            bodySkin.LayoutParam.ExpandWidthToUIArea = true;
            bodySkin.LayoutParam.Align = Aligns.Center;

            this.ElementName[BodyName] = BodyTreeNode;
            Layout body = CreateLayout(BodyTreeNode, LayoutTypes.FlexV);
            body.LayoutParam.WidthResizePolicy = ResizePolicyTypes.Reserved;
            body.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            // Body spans 37 to 59 units in width and skin spans 97 to 180. At their maxima they
            // total 239, within the 240-unit root width.
            body.MinimumUnitSize = new UnitSize(37, 0);
            body.MaximumUnitSize = new UnitSize(59, AreaMaxvalue);
            body.LayoutParam.Align = Aligns.Center;

            this.ElementName[SkinName] = SkinTreeNode;
            Layout skin = CreateLayout(SkinTreeNode, LayoutTypes.FlexV);
            // Skin sets no width resize policy, so it keeps whatever CreateLayout assigns.
            skin.LayoutParam.HeightResizePolicy = ResizePolicyTypes.MatchParent;
            skin.MinimumUnitSize = new UnitSize(97, 0);
            skin.MaximumUnitSize = new UnitSize(180, AreaMaxvalue);
            skin.LayoutParam.Align = Aligns.Center;
        }
    }
}
