/*
 * Right-side popup variant. For its default preset, UpdateLayout clamps the size, then sizes the
 * Custom area to the height left after FlexV padding, the title and a non-empty message, each plus
 * one item gap, before the PopupBase layout pass. Unlike PopupBottom, it reserves no height for a
 * button row.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Popup shown on the right side.
    /// </summary>
    public class PopupRight : PopupBase
    {
        /// <summary>
        /// Creates a PopupRight instance with the given preset.
        /// </summary>
        /// <param name="preset">Preset name.</param>
        public PopupRight(string preset = "P_PopupBasicRight_01") : base(preset)
        {
            Initialize();
        }

        public override void UpdateLayout()
        {
            AdjustComponentSizeByMaxMinSize();

            if (presetName == "P_PopupBasicRight_01")
            {
                int gap = 0;
                int customHeight = UnitSizeHeight;
                Log.Info(LogUtility.LogTag, $"custom.H height = {customHeight}");
                Layout rootLayout = GetElement("FlexV") as Layout;
                if (rootLayout != null)
                {
                    // A FlexV with a positive height of its own counts as already sized, so the
                    // calculation is skipped.
                    if (rootLayout.UnitSizeHeight > 0)
                    {
                        base.UpdateLayout();
                        return;
                    }

                    gap = rootLayout.LayoutParam.ItemGap;
                    // With height 30, padding 2 and 2, gap 1, title 4 and an empty message, Custom
                    // gets 30 - 4 - 5 = 21.
                    customHeight -= rootLayout.LayoutParam.Padding.Top + rootLayout.LayoutParam.Padding.Bottom;
                }

                TextBox title = GetElement("Title") as TextBox;
                if (title != null)
                {
                    customHeight -= title.UnitSizeHeight + gap;
                }

                TextBox message = GetElement("Message") as TextBox;
                if (message != null)
                {
                    if (!String.IsNullOrEmpty(message.Text))
                    {
                        customHeight -= message.UnitSizeHeight + gap;
                    }
                }

                Layout custom = GetElement("Custom") as Layout;
                if (custom != null)
                {
                    // Only a positive remainder is applied; otherwise the previous height stays.
                    if (customHeight > 0)
                    {
                        custom.UnitSizeHeight = customHeight;
                    }
                    Log.Info(LogUtility.LogTag, $"custom.H = {custom.UnitSizeHeight}");
                }
            }

            base.UpdateLayout();
        }

        /// <summary>
        /// Destroys the PopupRight Instance.
        /// </summary>
        /// <param name="type">Dispose type.</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
            }
            base.Dispose(type);
        }
        #region Private Methods
        private void Initialize()
        {
        }
        #endregion
    }
}
