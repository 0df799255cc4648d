/*
 * Toast popup built directly on Component rather than PopupBase. It sizes itself to its
 * RootLayout, scales itself by screen orientation and the accessibility enlarge setting, and fades
 * and scales in or out. Initialize creates the animation players only when FLUX animation is
 * supported, then calls ApplyScaleValue, which calls ShowWithAppearAnimation; that call repeats on
 * every window resize until Dispose unsubscribes. Setting MessageText reruns UpdateLayout so the
 * toast follows the text's size, and a size change also lays out the parent Layout again.
 */
using System;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Toast popup that shows a message.
    /// </summary>
    public class PopupToast : Component
    {
        /// <summary>
        /// Creates a PopupToast instance with the given preset.
        /// </summary>
        /// <param name="preset">Preset name.</param>
        public PopupToast(string preset = "P_PopupToast_01") : base(preset, null)
        {
            Initialize();
        }

        public override void UpdateLayout()
        {
            // Clamps the unit size to the RootLayout limits before measuring.
            AdjustMinMaxSize();
            var background = GetElement("Background") as Component;
            if (background != null)
            {
                // Background is zeroed before the root layout is measured; the toast's own size is
                // taken from RootLayout below.
                background.Size2D = new Size2D(0, 0);
            }
            Layout rootLayout = GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {

                // P_PopupToast_02 keeps the root layout as wide as the toast itself.
                if (presetName.Equals("P_PopupToast_02"))
                {
                    rootLayout.Size2D.Width = this.Size2D.Width;
                }
                else if (presetName.Equals("P_PopupToast_03"))
                {
                    TextBox message = GetElement("Message") as TextBox;
                    if (message != null)
                    {
                        Log.Info(LogUtility.LogTag, $"TextBoxWidth:{message.TextBoxWidth}");
                        int textBoxWidth = (int)message.TextBoxWidth;
                        // The message limits are the root limits less 6 in width and less 4 in
                        // height. With a root maximum width of 100 and minimum of 20, the message
                        // range is 14 to 94: a measured width of 50 becomes 51, 120 becomes 94 and
                        // 10 becomes 14.
                        message.MaximumUnitSize.Width = rootLayout.MaximumUnitSize.Width - 6;
                        message.MaximumUnitSize.Height = rootLayout.MaximumUnitSize.Height - 4;
                        message.MinimumUnitSize.Width = rootLayout.MinimumUnitSize.Width - 6;
                        message.MinimumUnitSize.Height = rootLayout.MinimumUnitSize.Height - 4;
                        if (textBoxWidth > message.MaximumUnitSize.Width)
                        {
                            message.UnitSizeWidth = message.MaximumUnitSize.Width;
                        }
                        else if (textBoxWidth < message.MinimumUnitSize.Width)
                        {
                            message.UnitSizeWidth = message.MinimumUnitSize.Width;
                        }
                        else
                        {
                            message.UnitSizeWidth = textBoxWidth + 1;
                        }
                        Log.Info(LogUtility.LogTag, $"messageWidth:{message.UnitSizeWidth}messageHeight:{message.UnitSizeHeight}");
                    }
                }
                // The root is laid out first so that its pixel size reflects the new message
                // width.
                rootLayout.UpdateLayout();
                int rootLayoutWidth = rootLayout.Size2D.Width;
                int rootLayoutHeight = rootLayout.Size2D.Height;
                Log.Info(LogUtility.LogTag, $"rootLayoutWidth:{rootLayoutWidth}rootLayoutHeight:{rootLayoutHeight}");
                Log.Info(LogUtility.LogTag, $"this.SizeWidth:{this.SizeWidth}this.SizeHeight:{this.SizeHeight}");
                // The toast adopts the root's pixel size; the parent is laid out again only when
                // the size actually changes, so an unchanged size triggers no further layout.
                if (this.SizeWidth != rootLayoutWidth || this.SizeHeight != rootLayoutHeight)
                {
                    this.Size2D = new Size2D(rootLayoutWidth, rootLayoutHeight);

                    Layout parent = this.GetParent() as Layout;
                    if (parent != null)
                    {
                        parent.UpdateLayout();
                    }
                }
            }
        }

        /// <summary>
        /// Reached at construction and on each window resize.
        /// </summary>
        internal override void ApplyScaleValue()
        {
            ShowWithAppearAnimation();
        }
        #region Animation
        internal override FluxAnimationPlayer GetAppearAnimator()
        {
            return appearAnimationPlayer;
        }

        internal override FluxAnimationPlayer GetDisappearAnimator()
        {
            return disappearAnimationPlayer;
        }

        internal override void PlayAppearAnimation()
        {
            // The scale factor is the orientation's normal popup scale, multiplied by that
            // orientation's enlarge factor when accessibility enlarge is on.
            float scaleValue = 0f;
            if (FeatureManager.IsPortrait())
            {
                scaleValue = Constant.NORMAL_POPUP_SCALE_VALUE_PORTRAIT *
                             (AccessibilityManager.Instance.Enlarge ? Constant.ENLARGE_POPUP_SCALE_VALUE_PORTRAIT : 1.0f);
            }
            else
            {
                scaleValue = Constant.NORMAL_POPUP_SCALE_VALUE_LANDSCAPE *
                             (AccessibilityManager.Instance.Enlarge ? Constant.ENLARGE_POPUP_SCALE_VALUE_LANDSCAPE : 1.0f);
            }

            // Both the feature flag and a player are required; the players exist only if the flag
            // was on at construction.
            if (FeatureManager.IsSupportFluxAnimation && appearAnimationPlayer != null)
            {
                // Starts transparent at SCALE_APPEAR_01 times the target scale, then fades in and
                // grows to the target scale.
                Opacity = Constant.OPACITY_HIDE;
                Scale = new Vector3(scaleValue * Constant.SCALE_APPEAR_01, scaleValue * Constant.SCALE_APPEAR_01, 1.0f);
                appearAnimationPlayer.Clear();
                appearAnimationPlayer.AnimateTo(this, MotionTypes.FadeIn_02);
                MotionSpec motionSpec;
                // Without an Appear_01 entry in the spec table, only the fade plays and the scale
                // stays at its starting value.
                if (MotionSpec.specTable.TryGetValue(MotionTypes.Appear_01, out motionSpec))
                {
                    appearAnimationPlayer.AnimateTo(this, "Scale", new Vector3(scaleValue, scaleValue, 1.0f), motionSpec.StartTime, motionSpec.EndTime, motionSpec.Curve);
                }
                appearAnimationPlayer.Play();
            }
            else
            {
                // Without animation the toast appears at once, opaque and at the target scale.
                Opacity = Constant.OPACITY_ORIGINAL;
                Scale = new Vector3(scaleValue, scaleValue, 1.0f);
            }
        }

        internal override void PlayDisappearAnimation()
        {
            if (FeatureManager.IsSupportFluxAnimation && disappearAnimationPlayer != null)
            {
                // Clear drops any previously queued motions before the fade-out and disappear
                // motions are queued.
                disappearAnimationPlayer.Clear();
                disappearAnimationPlayer.AnimateTo(this, MotionTypes.FadeOut_02);
                disappearAnimationPlayer.AnimateTo(this, MotionTypes.Disappear_01);
                disappearAnimationPlayer.Play();
            }
            else
            {
                // Without animation the toast is hidden at once and its scale is reset to
                // SCALE_ORIGINAL.
                Opacity = Constant.OPACITY_HIDE;
                Scale = new Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 1.0f);
            }

        }
        #endregion
        #region Attributes
        /// <summary>
        /// Gets or sets Text for message.
        /// </summary>
        public string MessageText
        {
            get
            {
                // Null when the preset has no Message TextBox; the setter then does nothing and
                // skips the layout pass.
                TextBox message = GetElement("Message") as TextBox;
                if (message != null)
                {
                    return message.Text;
                }
                else
                {
                    return null;
                }
            }
            set
            {
                TextBox message = GetElement("Message") as TextBox;
                if (message != null)
                {
                    message.Text = value;
                    UpdateLayout();
                }
            }
        }
        #endregion

        /// <summary>
        /// Destroys the PopupToast Instance.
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
                // Detaches the resize handler attached in Initialize, so a disposed toast no
                // longer rescales.
                Window.Instance.Resized -= WindowResized;
            }
            base.Dispose(type);
        }
        #region Private Methods
        private void Initialize()
        {
            if (FeatureManager.IsSupportFluxAnimation)
            {
                appearAnimationPlayer = new FluxAnimationPlayer(MotionTypes.Undefined);
                disappearAnimationPlayer = new FluxAnimationPlayer(MotionTypes.Undefined);
            }
            ApplyScaleValue();
            Window.Instance.Resized += WindowResized;
        }

        private void WindowResized(object sender, Window.ResizedEventArgs e)
        {
            ApplyScaleValue();
        }

        /// <summary>
        /// Clamps the unit size to the RootLayout limits, skipping absent limit objects and zero
        /// limits. Minimums are applied before maximums, so a maximum below its minimum wins.
        /// </summary>
        private void AdjustMinMaxSize()
        {
            Layout rootLayout = GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                if (rootLayout.MinimumUnitSize != null)
                {
                    if (rootLayout.MinimumUnitSize.Width > 0 && UnitSizeWidth < rootLayout.MinimumUnitSize.Width)
                    {
                        UnitSizeWidth = rootLayout.MinimumUnitSize.Width;
                    }

                    if (rootLayout.MinimumUnitSize.Height > 0 && UnitSizeHeight < rootLayout.MinimumUnitSize.Height)
                    {
                        UnitSizeHeight = rootLayout.MinimumUnitSize.Height;
                    }
                }

                if (rootLayout.MaximumUnitSize != null)
                {
                    if (rootLayout.MaximumUnitSize.Width > 0 && UnitSizeWidth > rootLayout.MaximumUnitSize.Width)
                    {
                        UnitSizeWidth = rootLayout.MaximumUnitSize.Width;
                    }

                    if (rootLayout.MaximumUnitSize.Height > 0 && UnitSizeHeight > rootLayout.MaximumUnitSize.Height)
                    {
                        UnitSizeHeight = rootLayout.MaximumUnitSize.Height;
                    }
                }


                Log.Info(LogUtility.LogTag, $"UnitWidth = {UnitSizeWidth}, UnitHeight = {UnitSizeHeight}");
            }
        }
        #endregion
    }
}
