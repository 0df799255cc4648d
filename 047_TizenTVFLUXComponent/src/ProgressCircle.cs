/*
 * Shows progress from 0 to 100 as a frame of the "ProgressCircle" FrameImageBox, with an optional
 * "CurrentValue" text label. Both the value and the text are kept in fields, so the getters return
 * them even when the elements are missing. UpdateLayout sizes the "RootLayout" element to the
 * component whenever the component has a positive size. An explicit Dispose destroys the element
 * tree before the base dispose.
 */
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    public class ProgressCircle : Component
    {
        /// <summary>
        /// Inclusive bounds checked by the CurrentValue setter.
        /// </summary>
        static readonly int PROGRESS_MIN = 0;
        static readonly int PROGRESS_MAX = 100;

        /// <summary>
        /// Cached value returned by the getter; it changes only when a value inside the range is
        /// set.
        /// </summary>
        private int currentValue = 0;
        private string currentValueText = "";

        /// <summary>
        /// Creates a new instance of ProgressCircle.
        /// </summary>
        /// <param name="preset">preset of ProgressCircle.</param>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public ProgressCircle(string preset = "C_ProgressCircle_01") : base(preset, null)
        {
            Initialize();
        }

        /// <summary>
        /// Update Layout.
        /// </summary>
        /// <precondition>ProgressCircle have been created</precondition>
        /// <postcondition>Update layout related with Size2D</postcondition>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public override void UpdateLayout()
        {
            // Layout is skipped until the component has a positive width and height.
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            // If "RootLayout" is missing or is not a Layout, nothing is resized.
            Layout rootLayout = GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                rootLayout.Size2D = Size2D;
                rootLayout.UpdateLayout();
            }
        }

        /// <summary>
        /// Dispose ProgressCircle.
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

            // The element tree is destroyed only on an explicit dispose, not on the finalizer
            // path.
            if (type == DisposeTypes.Explicit)
            {
                DestroyTree();
            }

            base.Dispose(type);
        }

        /// <summary>
        /// Current Value
        /// </summary>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public int CurrentValue
        {
            get
            {
                return currentValue;
            }
            set
            {
                // Out-of-range values are ignored without error; for example, setting 101 or -1
                // keeps the previous value and frame.
                if (value < ProgressCircle.PROGRESS_MIN || value > ProgressCircle.PROGRESS_MAX)
                {
                    return;
                }
                currentValue = value;

                FrameImageBox animationImage = GetElement("ProgressCircle") as FrameImageBox;

                if (animationImage != null)
                {
                    // The value is used directly as the frame index, so 40 shows frame 40.
                    animationImage.CurrentFrameIndex = currentValue;
                }
            }
        }

        /// <summary>
        /// Current Value Text Property
        /// </summary>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public string CurrentValueText
        {
            get
            {
                return currentValueText;
            }
            set
            {
                // The text is cached even when there is no "CurrentValue" TextBox, so the getter
                // always returns the last value set.
                TextBox label = GetElement("CurrentValue") as TextBox;
                if (label != null)
                {
                    label.Text = value;
                }
                currentValueText = value;
            }
        }

        /// <summary>
        /// Current Value Theme Text Color Chip Property
        /// </summary>
        /// <feature>http://tizen.org/feature/profile.tv.uhd</feature>
        /// <feature>http://tizen.org/feature/screen.width.3840</feature>
        /// <feature>http://tizen.org/feature/screen.height.2160</feature>
        /// <feature>http://tizen.org/feature/screen.width.1920</feature>
        /// <feature>http://tizen.org/feature/screen.height.1080</feature>
        public string CurrentValueThemeTextColorChip
        {
            get
            {
                TextBox label = GetElement("CurrentValue") as TextBox;
                if (label != null)
                {
                    return label.ThemeTextColorChip;
                }

                // Returns an empty string when there is no "CurrentValue" TextBox; the setter then
                // does nothing, because the chip is not cached.
                return string.Empty;
            }
            set
            {
                TextBox label = GetElement("CurrentValue") as TextBox;
                if (label != null)
                {
                    label.ThemeTextColorChip = value;
                }
            }
        }

        /// <summary>
        /// Initialize ProgressCircle
        /// </summary>
        /// <precondition>Constructor of ProgressCircle have benn called</precondition>
        private void Initialize()
        {
        }
    }
}
