/*
 * Base for toast-style popup components built from a named preset. The constructor stores the
 * preset name, creates appear and disappear animation players when FLUX animation is supported,
 * and applies the scale value. It also subscribes to window resizes so the scale value is applied
 * again, and an explicit Dispose removes that handler. UpdateLayout centres the "RootLayout"
 * element, clamps the width to the minimum and maximum unit widths for most presets, and copies
 * the size into the layout. Setting MessageText writes the "Message" TextBox and lays the popup
 * out again.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    public class PopupToastBase : Component
    {
        /// <summary>
        /// Set by InitializeComponent only when the preset is a PopupPresetBase, and cleared on
        /// explicit dispose.
        /// </summary>
        protected PopupPresetBase popupPreset = null;
        /// <summary>
        /// Creates a new instance of PopupToastBase.
        /// </summary>
        /// <param name="preset">preset of PopupToastBase. Default is null.</param>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public PopupToastBase(string preset) : base(preset, null)
        {
            Tizen.Log.Info("TV.FLUX.Component", "preset = " + preset);
            // UpdateLayout reads presetName to decide whether unit-size clamping applies, so it
            // must be set before Initialize runs.
            presetName = preset;
            Initialize();
        }

        /// <summary>
        /// Update Layout.
        /// </summary>
        public override void UpdateLayout()
        {
            ComponentBase rootLayout = GetElement("RootLayout");
            if (rootLayout == null)
            {
                // Without a "RootLayout" element nothing is laid out, not even the background
                // image.
                return;
            }

            // The root element may not be a Layout; in that case it is still centred below, but
            // sizing is skipped.
            Layout layout = rootLayout as Layout;
            // Centre origin and pivot, together with PositionUsesPivotPoint, place the root layout
            // by its centre in the middle of the popup.
            rootLayout.ParentOrigin = NUI.ParentOrigin.Center;
            rootLayout.PivotPoint = NUI.PivotPoint.Center;
            rootLayout.PositionUsesPivotPoint = true;

            Component bgImage = GetElement("BackgroundImage") as Component;
            if (bgImage != null)
            {
                // The background image is shrunk to 0x0 on every layout pass.
                bgImage.Size2D = new Size2D(0, 0);
            }

            Tizen.Log.Info("TV.FLUX.Component", "presetName = " + presetName + ", w = " + Size2D.Width.ToString() + ", h = " + Size2D.Height.ToString());

            if (layout != null)
            {
                // Priority of UnitSize is Higher than Normal Size2D. e.g.) Size2D is too small so that it couldn't cover the text size, Text will be showed with Overlapped.
                layout.Size2D.Width = Size2D.Width;
                // For the two named presets, both the width clamping and the height copy below are
                // skipped.
                if (presetName != "P_PopupBasicBottom_01" && presetName != "P_PopupBasicRight_01")
                {
                    // P_PopupBasicBottom_01, P_PopupBasicRight_01 are not supported UnitSize. so, skip it.
                    int? maxUnitWidth = MaximumUnitSize?.Width;
                    int? minUnitWidth = MinimumUnitSize?.Width;

                    // Clamping needs both a minimum and a maximum unit size. For example, with max
                    // 20 and min 10, a UnitSizeWidth of 25 sets the width to the pixel value of 20
                    // units, 8 sets it to 10 units, and 15 leaves it unchanged.
                    if (maxUnitWidth.HasValue && minUnitWidth.HasValue)
                    {
                        if (UnitSizeWidth > maxUnitWidth)
                        {
                            Size2D.Width = DisplayMetrics.Instance.UnitToPixel((int)maxUnitWidth);
                        }
                        else if (UnitSizeWidth < minUnitWidth)
                        {
                            Size2D.Width = DisplayMetrics.Instance.UnitToPixel((int)minUnitWidth);
                        }
                    }
                    // The layout's height is taken only in this branch, so the two excluded
                    // presets keep their layout height.
                    layout.Size2D.Height = Size2D.Height;
                }

                layout.UpdateLayout();
            }
        }

        /// <summary>
        /// Dispose PopupToastBase.
        /// </summary>
        /// <param name="type">disposing or finalizing</param>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                // A second Dispose call does nothing.
                return;
            }

            // Only an explicit dispose removes the resize handler and drops the preset; the
            // finalizer path goes straight to the base.
            if (type == DisposeTypes.Explicit)
            {
                Window.Instance.Resized -= WindowResized;
                popupPreset = null;
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Message Text Property
        /// </summary>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public string MessageText
        {
            get
            {
                TextBox label = GetElement("Message") as TextBox;
                if (label != null)
                {
                    return label.Text;
                }
                else
                {
                    // Returns null when the preset has no "Message" TextBox.
                    return null;
                }
            }
            set
            {
                Tizen.Log.Info("TV.FLUX.Component", "-----value = " + value);
                TextBox label = GetElement("Message") as TextBox;
                // Without a "Message" TextBox the value is dropped and no layout runs; otherwise
                // the popup is laid out again to fit the new text.
                if (label != null)
                {
                    Tizen.Log.Info("TV.FLUX.Component", "---------------------------, text = " + value);

                    label.Text = value;
                    UpdateLayout();
                }
            }
        }

        /// <summary>
        /// The local variable hides the field, so "this." is needed to store it; a preset of
        /// another type leaves the field unchanged.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            PopupPresetBase popupPreset = preset as PopupPresetBase;
            if (popupPreset != null)
            {
                this.popupPreset = popupPreset;
            }
        }

        /// <summary>
        /// Walks the element tree depth-first and turns off text enlargement on each ListBase and
        /// TextBox it finds. A null parent ends that branch.
        /// </summary>
        internal void UpdateTextEnlargeSpec(ComponentBase parent)
        {
            if (parent != null)
            {
                foreach (var child in parent.Children)
                {
                    ListBase listText = child as ListBase;
                    if (listText != null)
                    {
                        listText.TextEnlargeEnabled = false;
                        Tizen.Log.Info("TV.FLUX.Component", String.Format("{0}:{1}, text.TextEnlargeEnabled:{2}", listText, listText.Name, listText.TextEnlargeEnabled));
                        // A ListBase is handled as a whole, so its children are not visited.
                        continue;
                    }

                    TextBox text = child as TextBox;
                    if (text != null)
                    {
                        text.IsTextEnlarge = false;
                        Tizen.Log.Info("TV.FLUX.Component", String.Format("{0}:{1}, text.IsTextEnlarge:{2}", text, text.Name, text.IsTextEnlarge));
                    }

                    // TextBox children are also descended into; a child that is not a
                    // ComponentBase gives null and returns at once.
                    UpdateTextEnlargeSpec(child as ComponentBase);
                }
            }
        }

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
            // Final scale is the normal popup scale for the screen orientation, multiplied by the
            // enlarge factor only when accessibility Enlarge is on.
            float scaleMetric = 0;

            if (FeatureManager.IsPortrait() == true)
            {
                scaleMetric = Constant.NORMAL_POPUP_SCALE_VALUE_PORTRAIT * (AccessibilityManager.Instance.Enlarge ? Constant.ENLARGE_POPUP_SCALE_VALUE_PORTRAIT : 1f);
            }
            else
            {
                scaleMetric = Constant.NORMAL_POPUP_SCALE_VALUE_LANDSCAPE * (AccessibilityManager.Instance.Enlarge ? Constant.ENLARGE_POPUP_SCALE_VALUE_LANDSCAPE : 1f);
            }

            // The animated path starts hidden at scaleMetric times SCALE_APPEAR_01, then fades in
            // and grows to scaleMetric. If the Appear_01 spec is missing, only the fade plays and
            // the scale stays at its start value.
            if (FeatureManager.IsSupportFluxAnimation == true && appearAnimationPlayer != null)
            {
                Opacity = Constant.OPACITY_HIDE;
                Scale = new NUI.Vector3(scaleMetric * Constant.SCALE_APPEAR_01, scaleMetric * Constant.SCALE_APPEAR_01, 1.0f);
                appearAnimationPlayer.Clear();

                appearAnimationPlayer.AnimateTo(this, MotionTypes.FadeIn_02);

                MotionSpec motionSpec;
                if (MotionSpec.specTable.TryGetValue(MotionTypes.Appear_01, out motionSpec) == true)
                {
                    appearAnimationPlayer.AnimateTo(this, "Scale", new NUI.Vector3(scaleMetric, scaleMetric, 1.0f), motionSpec.StartTime, motionSpec.EndTime, motionSpec.Curve);
                }
                appearAnimationPlayer.Play();
            }
            else
            {
                // Without animation support or a player, the final opacity and scale are set at
                // once.
                Opacity = Constant.OPACITY_ORIGINAL;
                Scale = new NUI.Vector3(scaleMetric, scaleMetric, 1.0f);
            }
        }

        internal override void PlayDisappearAnimation()
        {
            // Fade-out and the Disappear_01 motion are queued on one cleared player and played
            // together.
            if (FeatureManager.IsSupportFluxAnimation == true && disappearAnimationPlayer != null)
            {
                disappearAnimationPlayer.Clear();
                disappearAnimationPlayer.AnimateTo(this, MotionTypes.FadeOut_02);
                disappearAnimationPlayer.AnimateTo(this, MotionTypes.Disappear_01);
                disappearAnimationPlayer.Play();
            }
            else
            {
                // The direct path hides the popup and resets the scale to SCALE_ORIGINAL instead
                // of the enlarged scale.
                Opacity = Constant.OPACITY_HIDE;
                Scale = new NUI.Vector3(Constant.SCALE_ORIGINAL, Constant.SCALE_ORIGINAL, 1.0f);
            }
        }

        internal override void ApplyScaleValue()
        {
            ShowWithAppearAnimation();
        }

        /// <summary>
        /// Initialize PopupToastBase.
        /// </summary>
        private void Initialize()
        {
            // When animation is unsupported, no players are created here, and the Play methods
            // take their direct-set branches.
            if (FeatureManager.IsSupportFluxAnimation == true)
            {
                appearAnimationPlayer = new FluxAnimationPlayer(MotionTypes.Undefined);
                disappearAnimationPlayer = new FluxAnimationPlayer(MotionTypes.Undefined);
            }

            // The scale is applied once at construction and again on every window resize.
            ApplyScaleValue();
            // Dispose(Explicit) removes this handler by the same WindowResized method.
            Window.Instance.Resized += new EventHandler<Window.ResizedEventArgs>(WindowResized);
        }

        /// <summary>
        /// Window Resized Event.
        /// e.g. 1080P
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">Window ResizedEvent</param>
        /// <precondition>PopupToastBase have been created</precondition>
        /// <postcondition>apply scale value to view content</postcondition>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        private void WindowResized(object sender, Window.ResizedEventArgs e)
        {
            ApplyScaleValue();
        }
    }
}
