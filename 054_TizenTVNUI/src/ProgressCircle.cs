using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.NUI
{
    /// <summary>
    /// ProgressCircle class, which draws circle with different images.
    /// Typical usage scenarios:
    /// 1. Downloading. There are several different images displayed for progress infos.
    /// </summary>
    public class ProgressCircle : Control
    {
        /// <summary>
        /// Creates a new instance of a ProgressCircle.
        /// </summary>
        /// <returns>A pointer to the newly allocated ProgressCircle. If memory exhausted then pointer will be equal to 0.</returns>
        private static ProgressCircle CreateInstance()
        {
            TNLog.I("static CreateInstance()");

            return new ProgressCircle();
        }

        /// <summary>
        /// static constructor initializing DALi type named ProgressCircle and setting the static function pointers
        /// </summary>
        static ProgressCircle()
        {
            TNLog.I("static ProgressCircle()");
        }

        // attributes
        private ProgressCircle.Attributes progressCircleAttrs = null;

        // components
        private ImageView imageView = null;
        private TextLabel textLabel = null;
        private bool? isTextEnabled = default(bool?);
        private uint? maxValue = null;
        private uint? currentValue = null;

        /// <summary>
        /// ProgressCircle constructor.
        /// </summary>
        public ProgressCircle() : base()
        {
            // The field initializer leaves this null, so every constructor builds a fresh local
            // attribute set before Initialize; values passed in attrs reach it later only through
            // OnUpdate.
            if (null == progressCircleAttrs)
            {
                progressCircleAttrs = new ProgressCircle.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// ProgressCircle constructor using style name.
        /// </summary>
        /// <param name="style">Style name.</param>
        public ProgressCircle(string style) : base(style, "ProgressCircle")
        {
            TNLog.I($"style = {style};");

            if (null == progressCircleAttrs)
            {
                progressCircleAttrs = new ProgressCircle.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// ProgressCircle constructor using attributes.
        /// </summary>
        /// <param name="attrs">Attribute settings for Tile.</param>
        public ProgressCircle(ProgressCircle.Attributes attrs = default(ProgressCircle.Attributes)) : base(attrs, "ProgressCircle")
        {
            TNLog.I("ProgressCircle(attrs)");

            if (null == progressCircleAttrs)
            {
                progressCircleAttrs = new ProgressCircle.Attributes();
            }

            Initialize();
        }

        /// <summary>
        /// Whether show rate of progress by text.
        /// If text is enabled, the normalized percentage of the current progress will be calculated and shown by the text label.
        /// It is quite convenient to show supplementary information.
        /// Note that enabling this function will affect none-image solution. 
        /// If image solution is chosen, it means that text will oberlap with images.
        /// Default value is false.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public bool StateTextEnable
        {
            // The value set through this property wins over the attribute value; with neither set
            // the result is false.
            get
            {
                if (isTextEnabled.HasValue)
                {
                    return isTextEnabled.Value;
                }
                else
                {
                    if (null == progressCircleAttrs.StateTextEnable)
                    {
                        return false;
                    }

                    return progressCircleAttrs.StateTextEnable.Value;
                }
            }
            set
            {
                TNLog.I($"value = {value.ToString()}");

                isTextEnabled = new bool? (value);
                ValueChanged();
            }
        }

        /// <summary>
        /// Maximum value of the current progress, such as: 100 MB.
        /// Default is 0.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public uint MaxValue
        {
            // Without a value set here or in the attributes, the result is 0.
            get
            {
                if (maxValue.HasValue)
                {
                    return maxValue.Value;
                }
                else
                {
                    return progressCircleAttrs.MaxValue ?? 0;
                }
            }
            set
            {
                // Zero is rejected because ValueChanged divides by the maximum; a maximum of 0
                // would never draw anything.
                if (0 == value)
                {
                    TNLog.E($"The max value is 0.");

                    throw new ArgumentOutOfRangeException("Wrong max value. It should be greater than 0!");
                }

                TNLog.I($"value = {value.ToString()}");

                maxValue = new uint? (value);
                ValueChanged();
            }
        }

        /// <summary>
        /// The current amount of the progress, such as: 50 MB.
        /// Default is 0.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public uint CurrentValue
        {
            // Like MaxValue, this returns 0 when neither this property nor the attributes hold a
            // value.
            get
            {
                if (currentValue.HasValue)
                {
                    return currentValue.Value;
                }
                else
                {
                    return progressCircleAttrs.CurrentValue ?? 0;
                }
            }
            set
            {
                // If no maximum is set anywhere, the comparison with a null uint? is false, so any
                // value is accepted here and ValueChanged later skips drawing.
                if (value > (maxValue ?? progressCircleAttrs.MaxValue))
                {
                    TNLog.E($"Current value is greater than the Max value. value = {value.ToString()};");

                    throw new ArgumentOutOfRangeException("Wrong Current value. It shoud be less than the Max value!");
                }

                TNLog.I($"value = {value.ToString()}");

                currentValue = new uint? (value);
                ValueChanged();
            }
        }

        /// <summary>
        /// Dispose of this object.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <param name="type">DisposeTypes.Explicit will be called by user code. DisposeTypes.Implicit will be called by finalizer.</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Dispose can be reached both explicitly and from the finalizer; the flag makes the
            // second call a no-op.
            if (true == disposed)
            {
                // Avoid several calling
                return;
            }

            // Child views are managed objects, so they are only touched on explicit disposal,
            // never from the finalizer thread.
            if (DisposeTypes.Explicit == type)
            {
                // free managed resources
                if (null != imageView)
                {
                    Remove(imageView); // remove and dispose the internal created child
                    imageView.Dispose();
                    imageView = null;
                }

                if (null != textLabel)
                {
                    Remove(textLabel);
                    textLabel.Dispose();
                    textLabel = null;
                }
            }

            // free unmanaged resource at last
            base.Dispose(type);
        }

        /// <summary>
        /// Invoked when instance is changed of attributes for the control.
        /// Don't call this directly, and most of cases override will not be needed unless detail modifications wanted.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        /// <param name="attrs">ProgressCircle.Attributes</param>
        protected override void OnUpdate(Control.Attributes attrs)
        {
            TNLog.I($"update ProgressCircle");

            // Attributes of other control types are ignored. Attributes are merged first and text
            // styling applied before ValueChanged, so the redraw sees the merged values.
            if (attrs is ProgressCircle.Attributes progressCircleAttrs)
            {
                UpdateAttributes(progressCircleAttrs);
                ApplyTextAttributes();
                ValueChanged();
            }
        }

        // Initialize components
        private void Initialize()
        {
            TNLog.I($"initialize components");

            // Create circle image view
            imageView = new ImageView()
            {
                WidthResizePolicy = ResizePolicyType.FillToParent,
                HeightResizePolicy = ResizePolicyType.FillToParent,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center
            };
            Add(imageView);

            // Create text label
            textLabel = new TextLabel()
            {
                WidthResizePolicy = ResizePolicyType.UseNaturalSize,
                HeightResizePolicy = ResizePolicyType.UseNaturalSize,
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                MatchSystemLanguageDirection = true
            };
            Add(textLabel);
        }

        // Update components
        private void ValueChanged()
        {
            TNLog.I($"value changed");

            // Nothing is drawn until both a current and a maximum value exist, from the property
            // or the attributes.
            if (null == imageView || null == progressCircleAttrs.ImageList || (false == progressCircleAttrs.CurrentValue.HasValue && false == currentValue.HasValue) || (false == progressCircleAttrs.MaxValue.HasValue && false == maxValue.HasValue))
            {
                return;
            }

            // ------Get current value and max value------
            int curVal = -1;
            if (currentValue.HasValue)
            {
                // Casting uint to int turns values above int.MaxValue negative, which the check
                // below then treats as invalid.
                curVal = (int)currentValue.Value;
            }
            else
            {
                if (progressCircleAttrs.CurrentValue.HasValue)
                {
                    curVal = (int)progressCircleAttrs.CurrentValue.Value;
                }
            }

            TNLog.I($"curVal = {curVal.ToString()}");

            // Current value is invalid, return
            if (curVal < 0)
            {
                return;
            }

            int maxVal = -1;
            if (maxValue.HasValue)
            {
                maxVal = (int)maxValue.Value;
            }
            else
            {
                if (progressCircleAttrs.MaxValue.HasValue)
                {
                    maxVal = (int)progressCircleAttrs.MaxValue.Value;
                }
            }

            TNLog.I($"maxVal = {maxVal.ToString()}");

            // Max value is invalid, return
            if (maxVal <= 0)
            {
                // A non-positive maximum would make the rate and index below meaningless, so the
                // update is skipped.
                return;
            }

            // Current value is larger than Max value, return
            if (curVal > maxVal)
            {
                return;
            }

            int imageCount = progressCircleAttrs.ImageList.Count;

            TNLog.I($"imageCount = {imageCount.ToString()}");

            // ------Calculate values------
            if (imageCount > 0)
            {
                int rateIndex = 0;
                int imageIndex = 0;

                // Both ends are pinned so that 0 always uses the first image and full progress
                // always the last, whatever the rounding below gives.
                if (0 == curVal)
                {
                    rateIndex = 0;
                    imageIndex = 0;
                }
                else if (maxVal == curVal)
                {
                    rateIndex = 100;
                    imageIndex = imageCount - 1;
                }
                else
                {
                    // Percentage rounded half up, e.g. 1 of 3 gives 33.33 + 0.5 and truncates to
                    // 33; 2 of 3 gives 67.
                    rateIndex = (int)((float)curVal / (float)maxVal * 100.0f + 0.5f);

                    if (1 == imageCount)
                    {
                        imageIndex = 0;
                    }
                    else
                    {
                        // The range is cut into imageCount - 1 steps; e.g. max 100 with 5 images
                        // gives rate 25, so current 60 picks index 2. Below the maximum the index
                        // stays under imageCount - 1.
                        float rate = (float)maxVal / (float)(imageCount - 1);
                        imageIndex = (int)(curVal / rate);
                    }
                }

                TNLog.I($"imageIndex = {imageIndex.ToString()}, image URL = {progressCircleAttrs.ImageList[imageIndex]}");

                imageView.SetImage(progressCircleAttrs.ImageList[imageIndex]);

                // Update text
                if (null != textLabel)
                {
                    // Same precedence as the StateTextEnable getter: the property value first,
                    // then the attribute, else hidden.
                    Boolean textEnabled = false;
                    if (isTextEnabled.HasValue)
                    {
                        textEnabled = isTextEnabled.Value;
                    }
                    else
                    {
                        if (progressCircleAttrs.StateTextEnable.HasValue)
                        {
                            textEnabled = progressCircleAttrs.StateTextEnable.Value;
                        }
                    }

                    TNLog.I($"textEnabled = {textEnabled.ToString()}, rateIndex = {rateIndex.ToString()}");

                    if (textEnabled)
                    {
                        // Update text and show
                        textLabel.Text = rateIndex.ToString();
                        textLabel.Show();
                    }
                    else
                    {
                        textLabel.Hide();
                    }
                }
            }
        }

        // Update Attributes (from new attributes).
        private void UpdateAttributes(ProgressCircle.Attributes attrs)
        {
            TNLog.I($"update attributes");

            // Only members that carry a value are merged, so an update never clears an earlier
            // setting.
            if (null == attrs)
            {
                return;
            }

            // update attributes
            if (attrs.MaxValue.HasValue)
            {
                progressCircleAttrs.MaxValue = attrs.MaxValue;
            }

            if (attrs.CurrentValue.HasValue)
            {
                progressCircleAttrs.CurrentValue = attrs.CurrentValue;
            }

            if (attrs.ImageList != null)
            {
                int count = attrs.ImageList.Count;

                TNLog.I($"attrs.ImageList.Count = {count.ToString()}");

                // An empty list leaves the current images in place instead of blanking the
                // control.
                if (count > 0)
                {
                    // The items are copied into the control's own list, so later changes to the
                    // caller's list do not affect it.
                    progressCircleAttrs.ImageList.Clear();
                    for (int i = 0; i < count; i++)
                    {
                        progressCircleAttrs.ImageList.Add(attrs.ImageList[i]);
                    }
                }
            }

            if (attrs.StateTextEnable.HasValue)
            {
                progressCircleAttrs.StateTextEnable = attrs.StateTextEnable;
            }

            if (attrs.TextAttrs != null)
            {
                if (attrs.TextAttrs.FontFamily != null)
                {
                    progressCircleAttrs.TextAttrs.FontFamily = attrs.TextAttrs.FontFamily;
                }
                if (attrs.TextAttrs.PointSize.HasValue)
                {
                    progressCircleAttrs.TextAttrs.PointSize = attrs.TextAttrs.PointSize;
                }
                if (attrs.TextAttrs.TextColor != null)
                {
                    progressCircleAttrs.TextAttrs.TextColor = attrs.TextAttrs.TextColor;
                }
            }
            return;
        }

        // apply text changes.
        private void ApplyTextAttributes()
        {
            TNLog.I($"apply attributes");

            // Apply font.
            if (progressCircleAttrs.TextAttrs.FontFamily != null)
            {
                // Only styling that has been set is pushed to the label, leaving the label's own
                // defaults otherwise.
                textLabel.FontFamily = progressCircleAttrs.TextAttrs.FontFamily;
            }
            if (progressCircleAttrs.TextAttrs.PointSize.HasValue)
            {
                textLabel.PointSize = progressCircleAttrs.TextAttrs.PointSize.Value;
            }

            // Apply text color
            if (progressCircleAttrs.TextAttrs.TextColor != null)
            {
                textLabel.TextColor = progressCircleAttrs.TextAttrs.TextColor;
            }
        }

        /// <summary>
        /// Provide a set of attributes for creating ProgressCircle.
        /// </summary>
        /// <since_tizen> 4 </since_tizen>
        public new class Attributes : Control.Attributes// You can add attributes which only belong to this control here
        {
            // Whether text enabled
            public bool? StateTextEnable = default(bool?);
            // Max value
            public uint? MaxValue = default(uint?);
            // Current value
            public uint? CurrentValue = default(uint?);
            // Image list
            public List<string> ImageList = default(List<string>);
            // Text attributes
            public TextAttributes TextAttrs = default(TextAttributes);

            /// <summary>
            /// Constructor.
            /// </summary>
            /// <since_tizen> 4 </since_tizen>
            public Attributes() : base()
            {
                TNLog.I("Attributes()");

                // Both members start non-null so the control can read and merge into them without
                // null checks.
                ImageList = new List<string>();
                TextAttrs = new TextAttributes();
            }

            /// <summary>
            /// Constructor associated with attributes.
            /// </summary>
            /// <param name="attrs">The source attributes structure to copy from.</param>
            /// <since_tizen> 4 </since_tizen>
            public Attributes(ProgressCircle.Attributes attrs) : base(attrs)
            {
                TNLog.I("Attributes(attrs)");

                if (null == attrs)
                {
                    return;
                }

                // Nullable members are copied as they are, so unset values stay unset in the copy.
                MaxValue = attrs.MaxValue;
                CurrentValue = attrs.CurrentValue;
                StateTextEnable = attrs.StateTextEnable;

                // image list
                if (attrs.ImageList != null)
                {
                    int count = attrs.ImageList.Count;

                    TNLog.I($"count = {count.ToString()}");

                    if (count > 0)
                    {
                        if (null != ImageList)
                        {
                            ImageList.Clear();
                        }
                        else
                        {
                            ImageList = new List<string>();
                        }
                        for (int i = 0; i < count; i++)
                        {
                            ImageList.Add(attrs.ImageList[i]);
                        }
                    }
                }

                if (attrs.TextAttrs != null)
                {
                    if (null == TextAttrs)
                    {
                        TextAttrs = new TextAttributes();
                    }
                    // The text attributes are cloned so the copy and the source can be changed
                    // independently.
                    TextAttrs = attrs.TextAttrs.Clone() as TextAttributes;
                }
            }

            /// <summary>
            /// Cloning itself.
            /// </summary>
            /// <returns>Cloned one</returns>
            /// <since_tizen> 4 </since_tizen>
            public override Control.Attributes Clone()
            {
                TNLog.I("Clone Attributes");

                return new ProgressCircle.Attributes(this);
            }
        }
    }
}
