/*
 * Element that renders the preview layer UI for a function layer. Update builds fresh preview data
 * and serializes it into UIJson. It sets the title text only when the parent is a data-service
 * layer; other parents get no title.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    internal class FuncLayerElement : Element
    {
        public LiveTVParameter Param = null;

        public FuncLayerElement(Entity parent, LiveTVParameter param)
            : base(parent, null)
        {
            Param = param;
        }

        public override void Update()
        {
            UIDataPreviewLayer previewLayerData = new UIDataPreviewLayer();
            if (Parent is CompFuncLayerDataService)
            {
                previewLayerData.titleText = ResourcePreviewLayer.Text(ResourcePreviewLayer.TextType.DataService);
            }

            UIJson = ResourcePreviewLayer.GeneratePreviewLayer(previewLayerData);
        }
    }
}
