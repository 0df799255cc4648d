/*
 * A triple-line tile that sets SubText1-1 and SubText1-2 to weights 3 and 7, giving them a 3:7
 * share of space. It then stops and clears the construction timing.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileTripleLine01 : TextTileTripleLinePresetBase
    {
        public CTextTileTripleLine01()
        {
            elements[ElementName["SubText1-1"]].LayoutParam.Weight = 3;
            elements[ElementName["SubText1-2"]].LayoutParam.Weight = 7;

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    } // class CTextTileTripleLine01
} // namespace Tizen.TV.FLUX.Component
