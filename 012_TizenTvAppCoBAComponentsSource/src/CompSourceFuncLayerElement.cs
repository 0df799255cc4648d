/*
 * Element of a function layer that loads its preview UI JSON from a resource key built from the
 * parent's instance ID, for example "FUNCLAYER_UHDBD", and extracts its title with the layer's
 * default title.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.Tv.App.CoBA.Components.Source.CompSourceFuncLayer;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    internal class CompSourceFuncLayerElement : Element
    {
        public string title;
        /// <summary>
        /// Static, so one value is shared by every instance; each construction under a
        /// CompSourceFuncLayer overwrites it with that layer's default title.
        /// </summary>
        public static string DefaultTitle { get; protected set; } = "";

        public CompSourceFuncLayerElement(Entity entity) : base(entity)
        {
            if (Parent is CompSourceFuncLayer funcLayer)
            {
                DefaultTitle = funcLayer.DefaultTitle();
            }
        }

        public override void Update()
        {
            UIJson = ResourceSource.SourceLauncherPreviewLayer(ResourceKeyForFunctionLayer(Parent.InstanceID));
            title = CompSourceCommon.ExtractTitle(DefaultTitle, UIJson, DefaultTitle);
        }

        private string ResourceKeyForFunctionLayer(string functionType)
        {
            return "FUNCLAYER_" + functionType;
        }
    }
}
