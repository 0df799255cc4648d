/*
 * Shows a loading indicator with optional main and sub text. The indicator's frame animation runs
 * only while the component is visible. Initialize starts the animation and subscribes to this
 * view's visibility changes and to the application's Resumed event. On show the animation plays,
 * on hide it is cancelled, and on resume it restarts if the indicator is visible. Explicit
 * disposal removes both subscriptions.
 */
using System;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This class is Loading component.
    /// </summary>
    public class Loading : Component
    {
        /// <summary>
        /// Indicator size.
        /// </summary>
        public enum IndicatorSizeType
        {
            /// <summary>
            /// 4x4
            /// </summary>
            XSmall,

            /// <summary>
            /// 7x7
            /// </summary>
            Small,

            /// <summary>
            /// 10x10
            /// </summary>
            Medium,

            /// <summary>
            /// 13x13
            /// </summary>
            Large,

            /// <summary>
            /// user defined.
            /// </summary>
            UserDefined
        }

        /// <summary>
        /// Default FluxApplication.
        /// </summary>
        FluxApplication application = null;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="preset">preset</param>
        public Loading(string preset = "C_Loading_01") : base(preset, null)
        {
            // Subscribes to events and starts the indicator. Dispose(Explicit) undoes the
            // subscriptions.
            Initialize();
        }

        /// <inheritdoc/>
        public override void UpdateLayout()
        {
            // No layout is done until the component has a positive size.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            Log.Fatal(LogTag, "--------------, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height);

            // The root layout is sized to match the component only when the element really is a
            // Layout.
            if (GetElement("RootLayout") is Layout)
            {
                Layout mLayout = GetElement("RootLayout") as Layout;
                mLayout.Size2D = Size2D;
                mLayout.UpdateLayout();
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated Dispose calls return here.
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                DestroyTree();

                // Both handlers are removed so that a disposed component no longer reacts to
                // visibility or resume events.
                VisibilityChanged -= OnLoadingVisibilityChanged;

                if (application != null)
                {
                    application.Resumed -= ApplicationResumed;
                }
            }

            // Dispose base.
            base.Dispose(type);
        }

        /// <summary>
        /// Set indicator size.
        /// </summary>
        public IndicatorSizeType IndicatorSize
        {
            // Write-only. The four fixed sizes set the indicator's unit size directly. UserDefined
            // instead makes the width follow the parent and sets the height policy to Shared,
            // leaving the size to the layout.
            set
            {
                if (value == IndicatorSizeType.XSmall)
                {
                    GetElement("Indicator").UnitSize = new UnitSize(4, 4);
                }
                else if (value == IndicatorSizeType.Small)
                {
                    GetElement("Indicator").UnitSize = new UnitSize(7, 7);
                }
                else if (value == IndicatorSizeType.Medium)
                {
                    GetElement("Indicator").UnitSize = new UnitSize(10, 10);
                }
                else if (value == IndicatorSizeType.Large)
                {
                    GetElement("Indicator").UnitSize = new UnitSize(13, 13);
                }
                else
                {
                    GetElement("Indicator").LayoutParam.WidthResizePolicy = ResizePolicyTypes.MatchParent;
                    GetElement("Indicator").LayoutParam.HeightResizePolicy = ResizePolicyTypes.Shared;
                }
            }
        }

        /// <summary>
        /// Main loading text.
        /// </summary>
        public string Text1
        {
            // Hidden text is shown and the layout is rerun only the first time the text becomes
            // visible. Later changes just replace the text.
            set
            {
                TextBox mainText = GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.Text = value;

                    if (!mainText.Visibility)
                    {
                        mainText.Show();

                        UpdateLayout();
                    }
                }
            }

            // Returns an empty string when the preset has no MainText element.
            get
            {
                TextBox mainText = GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    return mainText.Text;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Sub loading text.
        /// </summary>
        public string Text2
        {
            // Behaves the same way as Text1, but for the SubText element.
            set
            {
                TextBox subText = GetElement("SubText") as TextBox;
                if (subText != null)
                {
                    subText.Text = value;

                    if (!subText.Visibility)
                    {
                        subText.Show();

                        UpdateLayout();
                    }
                }
            }

            get
            {
                TextBox subText = GetElement("SubText") as TextBox;
                if (subText != null)
                {
                    return subText.Text;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// Set color of the main loading text, by using Theme chip color.
        /// </summary>
        public string MainTextThemeTextColorChip
        {
            // Does nothing when the preset has no MainText element.
            set
            {
                TextBox mainText = GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    mainText.ThemeTextColorChip = value;
                }
            }

            get
            {
                TextBox mainText = GetElement("MainText") as TextBox;
                if (mainText != null)
                {
                    return mainText.ThemeTextColorChip;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Set color of the sub loading text, by using Theme chip color.
        /// </summary>
        public string SubTextThemeTextColorChip
        {
            // Does nothing when the preset has no SubText element.
            set
            {
                TextBox subText = GetElement("SubText") as TextBox;
                if (subText != null)
                {
                    subText.ThemeTextColorChip = value;
                }
            }

            get
            {
                TextBox subText = GetElement("SubText") as TextBox;
                if (subText != null)
                {
                    return subText.ThemeTextColorChip;
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        /// <summary>
        /// Callback function.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void OnLoadingVisibilityChanged(object sender, View.VisibilityChangedEventArgs e)
        {
            // Without event data there is no visibility to act on.
            if(e == null)
            {
                return;
            }

            Log.Fatal(LogTag, "name = " + (sender as ComponentBase)?.Name + ", e.Visibility = " + e?.Visibility);

            if (e.Visibility)
            {
                if (GetElement("Indicator") is FrameImageBox)
                {
                    FrameImageBox mIndicator = GetElement("Indicator") as FrameImageBox;
                    mIndicator.Play();
                }
            }
            else
            {
                if (GetElement("Indicator") is FrameImageBox)
                {
                    FrameImageBox mIndicator = GetElement("Indicator") as FrameImageBox;
                    // The Cancel end action is used when hiding.
                    mIndicator.Stop(FrameImageBox.EndActions.Cancel);
                }
            }
        }

        /// <summary>
        /// Initialize.
        /// </summary>
        private void Initialize()
        {
            // Subscribed before the first Play, so the animation is stopped on any later hide.
            VisibilityChanged += OnLoadingVisibilityChanged;

            if (GetElement("Indicator") is FrameImageBox)
            {
                FrameImageBox mIndicator = GetElement("Indicator") as FrameImageBox;
                // Animation is enabled on the indicator before it starts playing.
                mIndicator.LiteAnimationOff = false;
                mIndicator.Play();
            }

            // Resumed is only available through a FluxApplication, so other application types get
            // no restart after resume.
            application = Tizen.Applications.Application.Current as FluxApplication;
            if (application != null)
            {
                application.Resumed += ApplicationResumed;
            }
        }

        /// <summary>
        /// Callback function.
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">e</param>
        private void ApplicationResumed(object sender, EventArgs e)
        {
            if (GetElement("Indicator") is FrameImageBox)
            {
                FrameImageBox mIndicator = GetElement("Indicator") as FrameImageBox;
                if (mIndicator.Visibility)
                {
                    mIndicator.Play();
                }
            }
        }
    }
}
