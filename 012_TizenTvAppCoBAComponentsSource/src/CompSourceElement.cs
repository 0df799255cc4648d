using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Components.Source
{
    /// <summary>
    /// The Sources tile of the system layer; its title is kept for CompSource.Title.
    /// </summary>
    internal class CompSourceElement : Element
    {
        public string title = null;

        public CompSourceElement(Entity parent) : base(parent, null)
        {
        }

        public override void Update()
        {
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.HighContrast, out int highContrast);
            UIJson = ResourceSource.SystemLayer(highContrast);
            title = CompSourceCommon.ExtractTitle(Parent.ID, UIJson, null);
        }
    }
}
