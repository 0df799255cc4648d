using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// CHeader_01 preset class.
    /// </summary>
    public class CHeader01 : HeaderPreset
    {
        /// <summary>
        /// Constructor of CHeader_01.
        /// </summary>
        public CHeader01()
        {
        }
    }
}
