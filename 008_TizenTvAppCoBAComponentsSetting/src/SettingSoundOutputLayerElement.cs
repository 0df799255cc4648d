/*
 * Element for the sound output settings layer; Update fills UIJson with fixed layer data from
 * ResourceSettingSoundOutputLayer, independent of state.
 */
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    internal sealed class SettingSoundOutputLayerElement  : Element
    {
        public SettingSoundOutputLayerElement(Entity parent) : base(parent) {} 

        public override void Update()
        {
            UIJson = ResourceSettingSoundOutputLayer.Data();
        }

    }
}
