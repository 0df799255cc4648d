/*
 * Builds the UI JSON for a channel-layer preview element from its title text and separator flag,
 * after letting a parent that implements ITitleUpdate run its title update first.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core.Manager;

namespace Tizen.Tv.App.CoBA.Components.LiveTV
{
    class ChLayerElement : Element
    {
        public LiveTVParameter Param = null;
        public string TitleText = null;
        public bool UseSeperator = true;

        public ChLayerElement(Entity parent, LiveTVParameter param) : base(parent)
        {
            this.Param = param;
        }

        public override void Update()
        {
            UIDataPreviewLayer rsc = new UIDataPreviewLayer();

            // The parent is called before TitleText is read, so anything that call changes is
            // picked up in the same Update; a parent without ITitleUpdate leaves TitleText as it
            // is.
            ITitleUpdate titleUpdater = this.Parent as ITitleUpdate;
            if (titleUpdater != null)
            { 
                titleUpdater.UpdateTitleText();
            }
            rsc.titleText = this.TitleText;
            rsc.useSeperator = UseSeperator;
            this.UIJson = ResourcePreviewLayer.GeneratePreviewLayer(rsc);
        }
    }
}
