/*
 * A view plugin with class id "SearchEmptyPreview" that shows the element's optional title as
 * centred text in a fixed-size tile that cannot take focus. Create builds a multi-line TextBox
 * filling the view and then calls UpdateView, which Update also calls to re-read the title from
 * the element's UIJson. Destroy disposes the text box before the base destroy.
 */
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.ViewPlugin
{
    class VPAcceleratorTextView : VPTileView
    {
        public static readonly string CLASS_ID = "SearchEmptyPreview";
        public static readonly string DOXYGEN =
            @"This ViewPlugin is used to display Preview in search.
@Optional Item : title";

        private TextBox searchTitle = null;

        /// <summary>
        /// Applied to the view on every UpdateView: 222 by 28 units.
        /// </summary>
        private static readonly UnitSize nomarlUnitSize = new UnitSize(222, 28);

        public VPAcceleratorTextView(ViewPluginBase parent, string classId, string instanceId) : base(parent, classId, instanceId)
        {
            FSLogger.Debug("");
        }

        public override string Doxygen()
        {
            return DOXYGEN;
        }

        public static new ViewPluginBase Alloc(ViewPluginBase parent, string instanceId)
        {
            FSLogger.Debug("Alloc : " + instanceId + " " + CLASS_ID);

            return new VPAcceleratorTextView(parent, CLASS_ID, instanceId);
        }

        public override void Create(FluxView myView, Entity entity)
        {
            FSLogger.Debug("Create: " + ClassID + " - " + InstanceID);
            base.Create(myView, entity);

            // The box fills its parent and centres both its anchor and its text, so the title sits
            // in the middle of the tile; UnitPositionY -3 shifts it from that centre.
            TextBox tb = new TextBox("C_TextBoxMultiLine_01")
            {
                ThemeTextColorChip = "CC_Basic1100",
                TextWeight = "QuavilorOneUI_300",
                PointSize = Constant.T36,
            };
            tb.UnitPositionY = -3;
            tb.WidthResizePolicy = ResizePolicyType.FillToParent;
            tb.HeightResizePolicy = ResizePolicyType.FillToParent;
            tb.PositionUsesPivotPoint = true;
            tb.PivotPoint = PivotPoint.Center;
            tb.ParentOrigin = PivotPoint.Center;
            tb.HorizontalAlign = HorizontalAlignment.Center;
            tb.VerticalAlign = VerticalAlignment.Center;
            searchTitle = tb;

            myView.Add(searchTitle);

            UpdateView(entity);
        }

        private void UpdateView(Entity entity)
        {
            JObject uiJson = JObject.Parse(entity?.CurrentElement?.UIJson);
            // A missing "title" key gives null from the indexer, so the text becomes empty instead
            // of failing.
            searchTitle.Text = uiJson["title"]?.ToString() ?? string.Empty;
            MyFluxView.UnitSize = nomarlUnitSize;
            // Set on every update as well as on creation, so the tile stays out of focus
            // navigation.
            Focusable = false;
        }

        public override void Destroy()
        {
            FSLogger.Debug("Destroy " + ClassID + " - " + InstanceID);

            // searchTitle is disposed before the base tears down the view it was added to.
            DisposeAndErase(ref searchTitle);

            base.Destroy();
        }

        public override void Update(Entity entity)
        {
            FSLogger.Debug("Update " + ClassID + " - " + InstanceID);

            base.Update(entity);
            UpdateView(entity);
        }
    }
}
