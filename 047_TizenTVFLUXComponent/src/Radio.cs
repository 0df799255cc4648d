using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.NUI.Components;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// RadioButton customized checkbox
    /// to represent a button that is not selected or selected.
    /// The user typically can’t toggle this style directly.
    /// </summary>
    public class Radio : Selection
    {
        //! set button image size & file resource.
        public Radio(string preset = "C_RadioButton_01") : base(preset, "Radio")
        {
            // Fixed at 5 by 5 units and starting at frame 0.
            UnitSize = new UnitSize(5, 5);
            FolderPath = ResourceUtility.GetCommonResourcePath("i_img_radiobutton_nf");
            CurrentFrameIndex = 0;
        }

        /// <summary>
        /// Plays RadioButton animation when changed to checked
        /// </summary>
        internal override void ActionChecked()
        {
            // Stopping at the final frame first keeps a running toggle animation from overlapping
            // the new one.
            Stop(EndActions.StopFinal);
            SetMinandMaxFrame(0, 19, false);
            Play();
        }

        /// <summary>
        /// Plays RadioButton animation when becomes unchecked
        /// </summary>
        internal override void ActionUnchecked()
        {
            Stop(EndActions.StopFinal);
            // Same 0 to 19 frame range as ActionChecked. Only the last argument differs.
            SetMinandMaxFrame(0, 19, true);
            Play();
        }
    }
}
