/*
 * Bottom popup variant. For its default preset, UpdateLayout first clamps the size to the
 * RootLayout limits. It then gives the Custom area whatever height is left after FlexV padding,
 * the title, a non-empty message and the button row, each plus one item gap, and finally runs the
 * PopupBase visibility pass. A FlexV with a positive height of its own skips this calculation.
 * ButtonsAreaOff shows or hides the button row directly.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class PopupBottom : PopupBase
    {
        public PopupBottom(string preset = "P_PopupBasicBottom_01") : base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// Destroys the PopupBottom Instance.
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

        /// <summary>
        /// Gets or sets a value indicating whether to hide the button area.
        /// </summary>
        public bool ButtonsAreaOff
        {
            get
            {
                return buttonsAreaOff;
            }
            // Hides or shows L_Linear immediately; PopupBase.UpdateLayout shows that row again
            // whenever buttonCount is nonzero, so a later layout pass can undo a hide.
            set
            {
                buttonsAreaOff = value;
                Layout layout = GetElement("L_Linear") as Layout;
                if (layout != null)
                {
                    if (buttonsAreaOff)
                    {
                        layout.Hide();
                    }
                    else
                    {
                        layout.Show();
                    }
                }
            }
        }

        private void Initialize()
        {
        }

        public override void UpdateLayout()
        {
            AdjustComponentSizeByMaxMinSize();

            // Other presets skip the height calculation and get only the clamp and the base
            // layout.
            if (presetName == "P_PopupBasicBottom_01")
            {
                int gap = 0;
                int customHeight = UnitSizeHeight;
                Layout rootLayout = GetElement("FlexV") as Layout;
                if (rootLayout != null)
                {
                    // A FlexV with a positive height is taken as already sized, so the custom
                    // height is left alone.
                    if (rootLayout.UnitSizeHeight > 0)
                    {
                        base.UpdateLayout();
                        return;
                    }

                    // Each counted item costs its height plus one ItemGap. With height 20, padding
                    // 1 and 1, gap 1, title 3, a non-empty message of 4 and a button row of 3, the
                    // custom area gets 20 - 2 - 4 - 5 - 4 = 5.
                    gap = rootLayout.LayoutParam.ItemGap;
                    customHeight -= rootLayout.LayoutParam.Padding.Top + rootLayout.LayoutParam.Padding.Bottom;
                    Log.Info(LogUtility.LogTag, $"custom.H gap = {gap}rootLayout.LayoutParam.Padding.Top={rootLayout.LayoutParam.Padding.Top}");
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

                Layout layout = GetElement("L_Linear") as Layout;
                if (layout != null)
                {
                    // The button row's height is subtracted regardless of buttonCount or
                    // ButtonsAreaOff.
                    customHeight -= (layout.UnitSizeHeight + gap);
                    Log.Info(LogUtility.LogTag, $"custom.H layout.UnitSizeHeight = {layout.UnitSizeHeight}");
                }

                Layout custom = GetElement("Custom") as Layout;
                if (custom != null)
                {
                    // A zero or negative remainder leaves the Custom height unchanged.
                    if (customHeight > 0)
                    {
                        custom.UnitSizeHeight = customHeight;
                    }

                    Log.Info(LogUtility.LogTag, $"custom.H = {custom.UnitSizeHeight}this.UnitSizeHeight={this.UnitSizeHeight}");
                }
            }

            base.UpdateLayout();
        }

        #region PopupBottom Member Definition
        private bool buttonsAreaOff = false;
        #endregion
    }
}
