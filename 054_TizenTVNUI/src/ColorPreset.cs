using Tizen.NUI;

namespace Tizen.TV.NUI
{
    ///<summary>
    /// @brief ColorPreset class for Color Preset Style.
    ///
    /// ColorPreset class stores two ColorPresetTable classes to store font text color values and outline colors separately. This makes it easier to handle color values.
    /// <summary/>
    public class ColorPreset
    {
        /// <summary>
        /// @brief Color value table for font text
        /// </summary>
        public ColorPresetTable   ColorPresetSet = new ColorPresetTable();

        /// <summary>
        /// @brief Color table only for font text outline
        /// </summary>
        public ColorPresetTable   OutStrokeColorPresetSet = new ColorPresetTable();

        /// <summary>
        /// @brief Font
        /// </summary>
        public string             FontFamily = null;

        /// <summary>
        /// @brief Font size
        /// </summary>
        public int                PointSize = 0;

        /// <summary>
        /// Return ColorPreset of this ColorPreset
        /// </summary>
        /// <returns> New ColorPreset instance that refers to the same table as this ColorPreset</returns>
        public ColorPreset Clone()
        {
            // Both tables are cloned, unlike what the doc comment says, so changes to the copy's
            // tables do not reach the original; FontFamily and PointSize are copied by value.
            ColorPreset preset = new ColorPreset();
            preset.ColorPresetSet = this.ColorPresetSet.Clone();
            preset.OutStrokeColorPresetSet = this.OutStrokeColorPresetSet.Clone();
            preset.FontFamily = this.FontFamily;
            preset.PointSize = this.PointSize;
            return preset;
        }
    }
}
