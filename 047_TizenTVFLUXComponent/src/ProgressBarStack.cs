using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Tizen.TV.UIFW(TUIFW) has P_TV_INDICATOR(ProgressBar_NormalStack) progress bar.
    /// This has layout that P_TV_INDICATOR has.
    /// </summary>
    /// <since_tizen> 12 </since_tizen>
    public class ProgressBarStack : Component
    {
        /// <summary>
        /// Constructor. (The default theme is "C_ProgressBarStack_01".)
        /// </summary>
        /// <param name="preset">Preset name. ("C_ProgressBarStack_01")</param>
        /// <since_tizen> 12 </since_tizen>
        public ProgressBarStack(string preset = "C_ProgressBarStack_01") : base(preset, null)
        {
        }

        /// <summary>
        /// To update its layout.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public override void UpdateLayout()
        {
            // Layout work is handed to the helper that ProgressBarWide also uses, so a change
            // there reaches both bars. elementName and elements are inherited from Component and
            // are passed as they stand.
            ProgressBarCommonUtility.Instance.UpdateLayout(this, elementName, elements);
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        /// <param name="type">Dispose type.</param>
        /// <since_tizen> 12 </since_tizen>
        protected override void Dispose(DisposeTypes type)
        {
            // A repeated Dispose call skips everything below, so this method never releases the
            // tree or the helper a second time.
            if (!this.disposed)
            {
                // Only an explicit call from user code touches other managed objects. On the
                // Implicit path the finalizer runs in no fixed order, so objects reached from here
                // may already have been finalized.
                if (type == DisposeTypes.Explicit)
                {
                    // Called by User
                    DestroyTree();
                    // This is a static call on the helper class, not on the Instance that the
                    // properties use. It runs after DestroyTree, so the child views are taken down
                    // before the helper is released.
                    ProgressBarCommonUtility.Dispose();
                }
                // This runs on both the explicit and the implicit path, so the base class releases
                // its own part however disposal was reached. Keep it last so the steps above still
                // act on an object that is not yet disposed.
                base.Dispose(type);
            }
        }

        /// <summary>
        /// The minimum value for ProressBar.
        /// </summary>
        /// <remarks>When the value is set without preset, the default value is 1.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public int MinValue { get => ProgressBarCommonUtility.Instance.GetNumberValue(this, "MinValue"); set => ProgressBarCommonUtility.Instance.SetNumberValue(this, value, "MinValue"); }

        /// <summary>
        /// The maximum value for ProressBar.
        /// </summary>
        /// <remarks>When the value is set without preset, the default value is 100.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public int MaxValue { get => ProgressBarCommonUtility.Instance.GetNumberValue(this, "MaxValue"); set => ProgressBarCommonUtility.Instance.SetNumberValue(this, value, "MaxValue"); }

        /// <summary>
        /// The cuurent value for ProressBar.
        /// </summary>
        /// <remarks>When the value is set without preset, the default value is 0.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public int CurrentValue { get => ProgressBarCommonUtility.Instance.GetNumberValue(this, "CurrentValue"); set => ProgressBarCommonUtility.Instance.SetNumberValue(this, value, "CurrentValue"); }

        /// <summary>
        /// The text for CurrentValue1.
        /// </summary>
        /// <remarks>If the preset is selected, we don't need to change the text.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public string CurrentValue1Text { set => ProgressBarCommonUtility.Instance.SetTextValue(this, value, "CurrentValue1"); }

        /// <summary>
        /// The text for TotalValue1.
        /// </summary>
        /// <remarks>If the preset is selected, we don't need to change the text.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public string TotalValue1Text { set => ProgressBarCommonUtility.Instance.SetTextValue(this, value, "TotalValue1"); }

        /// <summary>
        /// The text for CurrentValue2.
        /// </summary>
        /// <remarks>If the preset is selected, we don't need to change the text.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public string CurrentValue2Text { set => ProgressBarCommonUtility.Instance.SetTextValue(this, value, "CurrentValue2"); }

        /// <summary>
        /// The text for TotalValue2.
        /// </summary>
        /// <remarks>If the preset is selected, we don't need to change the text.</remarks>
        /// <since_tizen> 12 </since_tizen>
        public string TotalValue2Text { set => ProgressBarCommonUtility.Instance.SetTextValue(this, value, "TotalValue2"); }

        /// <summary>
        /// Theme Text Color chip for CurrentValue1 label.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public string CurrentLabel1ThemeTextColorChip { get => ProgressBarCommonUtility.Instance.GetLabelThemeTextColorChip(this, "CurrentValue1"); set => ProgressBarCommonUtility.Instance.SetLabelThemeTextColorChip(this, "CurrentValue1", value); }

        /// <summary>
        /// Theme Text Color chip for CurrentValue2 label.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public string CurrentLabel2ThemeTextColorChip { get => ProgressBarCommonUtility.Instance.GetLabelThemeTextColorChip(this, "CurrentValue2"); set => ProgressBarCommonUtility.Instance.SetLabelThemeTextColorChip(this, "CurrentValue2", value); }

        /// <summary>
        /// Theme Text Color chip for TotalValue1 label
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public string TotalLabel1ThemeTextColorChip { get => ProgressBarCommonUtility.Instance.GetLabelThemeTextColorChip(this, "TotalValue1"); set => ProgressBarCommonUtility.Instance.SetLabelThemeTextColorChip(this, "TotalValue1", value); }

        /// <summary>
        /// Theme Text Color chip for TotalValue2 label.
        /// </summary>
        /// <since_tizen> 12 </since_tizen>
        public string TotalLabel2ThemeTextColorChip { get => ProgressBarCommonUtility.Instance.GetLabelThemeTextColorChip(this, "TotalValue2"); set => ProgressBarCommonUtility.Instance.SetLabelThemeTextColorChip(this, "TotalValue2", value); }

    }
}
