/*
 * A triple-line tile that end-aligns SubText1-2, then stops and clears the construction timing
 * started in TextTilePreset.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileTripleLine02 : TextTileTripleLinePresetBase
    {
        public CTextTileTripleLine02()
        {
            (elements[ElementName["SubText1-2"]] as TextBox).HorizontalAlign = HorizontalAlignment.End;

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    } // class CTextTileTripleLine02
} // namespace Tizen.TV.FLUX.Component
