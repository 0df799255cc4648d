using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Tizen.TV.UIFW has ProgressBar_NormalWide progress bar.
    /// This has a layout that ProgressBar_NormalWide has.
    /// </summary>
    /// <since_tizen> 12 </since_tizen>
    public class ProgressBarWide : Component
    {
		/// <summary>
        /// Constructor. (The default theme is "C_ProgressBarWide_01".)
        /// </summary>
        /// <param name="preset">Preset name. ("C_ProgressBarWide_01")</param>
        /// <since_tizen> 12 </since_tizen>
        public ProgressBarWide(string preset = "C_ProgressBarWide_01") : base(preset, null)
        {
        }

        /// <summary>
        /// To update its layout.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public override void UpdateLayout()
        {
            // This is the same helper call as in ProgressBarStack, so both bars follow one layout
            // routine. elementName and elements come from Component.
            ProgressBarCommonUtility.Instance.UpdateLayout(this, elementName, elements);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="type">Dispose type.</param>
        /// <since_tizen> 12 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // A repeated Dispose call does nothing, so the tree and the helper are released at
            // most once here.
            if (this.disposed)
            {
                // Returning early also skips base.Dispose, which already ran on the first call.
                return;
            }

            // Finalizer-driven (Implicit) disposal skips this block, because the managed objects
            // it touches may already have been finalized.
            if (type == DisposeTypes.Explicit)
            {
                // Called by User
                DestroyTree();
                // This is called through the class, not through Instance, and after DestroyTree,
                // which keeps the same order as ProgressBarStack.
                ProgressBarCommonUtility.Dispose();
            }
            // This is reached on both explicit and implicit disposal and is kept last, so the base
            // class releases its part after the steps above.
            base.Dispose(type);
        }

        /// <summary>
        /// The minimum value for ProressBarWide.
        /// </summary>
        /// <remarks>When the value is set without preset, the default value is 1.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public int MinValue { get => ProgressBarCommonUtility.Instance.GetNumberValue(this, "MinValue"); set => ProgressBarCommonUtility.Instance.SetNumberValue(this, value, "MinValue"); }

        /// <summary>
        /// The maximum value for ProressBarWide.
        /// </summary>
        /// <remarks>When the value is set without preset, the default value is 100.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public int MaxValue { get => ProgressBarCommonUtility.Instance.GetNumberValue(this, "MaxValue"); set => ProgressBarCommonUtility.Instance.SetNumberValue(this, value, "MaxValue"); }

       /// <summary>
        /// The cuurent value for ProressBarWide.
        /// </summary>
        /// <remarks>When the value is set without preset, the default value is 0.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public int CurrentValue { get => ProgressBarCommonUtility.Instance.GetNumberValue(this, "CurrentValue"); set => ProgressBarCommonUtility.Instance.SetNumberValue(this, value, "CurrentValue"); }

        /// <summary>
        /// The text for CurrentValue.
        /// </summary>
        /// <remarks>If the preset is selected, we don't need to change the text.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public string CurrentValueText { set => ProgressBarCommonUtility.Instance.SetTextValue(this, value, "CurrentValue"); }

        /// <summary>
        /// The text for TotalValue.
        /// </summary>
        /// <remarks>If the preset is selected, we don't need to change the text.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public string TotalValueText { set => ProgressBarCommonUtility.Instance.SetTextValue(this, value, "TotalValue"); }

        /// <summary>
        /// Theme Text Color chip for CurrentValue label.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public string CurrentLabelThemeTextColorChip { get => ProgressBarCommonUtility.Instance.GetLabelThemeTextColorChip(this, "CurrentValue"); set => ProgressBarCommonUtility.Instance.SetLabelThemeTextColorChip(this, "CurrentValue", value); }

        /// <summary>
        /// Theme Text Color chip for TotalValue label
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public string TotalLabelThemeTextColorChip { get => ProgressBarCommonUtility.Instance.GetLabelThemeTextColorChip(this, "TotalValue"); set => ProgressBarCommonUtility.Instance.SetLabelThemeTextColorChip(this, "TotalValue", value); }
    }
}
