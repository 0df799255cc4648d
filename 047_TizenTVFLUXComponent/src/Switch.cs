using Tizen.NUI;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// To represent binary choice between the on and off settings of a system option.
    /// </summary>
    public class Switch : Selection
    {
        /// <summary>
        /// Create instance.
        /// </summary>
        /// <param name="preset">preset name</param>
        public Switch(string preset = "C_Switch_01")
            : base(preset, "Switch")
        {
            UnitSize = new UnitSize(5, 5);
            ResourceURL = Tizen.TV.UIFW.UIConfig.ResourceUtility.GetCommonResourcePath("i_img_switch_nf");
        }

        /// <inheritdoc/>
        internal override void ActionChecked()
        {
            // Any running animation is stopped first so the new frame range starts cleanly.
            Stop(FrameImageBox.EndActions.StopFinal);
            // Frames 0 to 25 animate towards on; 25 to 50 animate back to off.
            SetMinandMaxFrame(0, 25, false);
            Play();
        }

        /// <inheritdoc/>
        internal override void ActionUnchecked()
        {
            Stop(FrameImageBox.EndActions.StopFinal);
            SetMinandMaxFrame(25, 50, false);
            Play();
        }
    }
}
