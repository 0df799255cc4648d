/*
 * A double-line text tile that centers MainText and SubText1. It then stops the construction
 * timing that TextTilePreset started; this stays last because performanceTracker is null
 * afterwards.
 */
using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    public class CTextTileDoubleLine01 : TextTileDoubleLinePresetBase
    {
        public CTextTileDoubleLine01()
        {
            (elements[ElementName["MainText"]] as TextBox).HorizontalAlign = HorizontalAlignment.Center;
            (elements[ElementName["SubText1"]] as TextBox).HorizontalAlign = HorizontalAlignment.Center;

            performanceTracker.Stop(string.Format("{0} (preset)", this));
            performanceTracker = null;
        }
    } // class CTextTileDoubleLine01
} // namespace Tizen.TV.FLUX.Component
