using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Core;

namespace Tizen.Tv.App.CoBA.Components.Setting
{
    /// <summary>
    /// One tile per colour space mode; the UI type picks the visuals and flagDim dims it.
    /// </summary>
    internal sealed class ColorSpaceElement : SettingAcceleratorElementBase
    {
        private ResourceColorSpace.UIType uiType;
        private bool flagDim = false;

        public ColorSpaceElement(Component parent, ResourceColorSpace.UIType type, bool enable) : base(parent)
        {
            uiType = type;
            flagDim = !enable;
        }

        public override void Update()
        {
            UIJson = ResourceColorSpace.Data(uiType, flagDim);
        }

        public override void UpdateEnable(bool enable)
        {
            flagDim = !enable;
        }
    }
}
