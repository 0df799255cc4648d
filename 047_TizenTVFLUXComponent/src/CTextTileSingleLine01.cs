/*
 * A single-line tile that centers MainText, then stops and clears the construction timing started
 * in TextTilePreset.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileSingleLine01 : TextTileSingleLinePresetBase
    {
        public CTextTileSingleLine01()
        {
            (elements[ElementName["MainText"]] as TextBox).HorizontalAlign = HorizontalAlignment.Center;

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    } // class CTextTileSingleLine01
} // namespace Tizen.TV.FLUX.Component
