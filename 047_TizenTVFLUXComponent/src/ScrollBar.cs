using System;
using System.ComponentModel;
using Tizen.Applications;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Common;
using Tizen.TV.FLUX.Specification;
using Tizen.TV.FLUX.Utility;
using Tizen.TV.UIFW.UIConfig;
using Tizen.Uix.Tts;
using static Tizen.TV.FLUX.Specification.StateUtility;


namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// The ScrollBar class updates a scroll bar with a slider-like handle that signals how much of the document is visible and where the currently visible region is. Scrollbar enables scrolling by clicking on the handle or pressing the up and down arrow keys.
    /// You can use any object to designate the parts of the scroll bar (scroll and handle).
    /// </summary>
    /// <code>
    /// using System;
    /// using Tizen.NUI;
    /// using Tizen.NUI.BaseComponents;
    /// using Tizen.TV.FLUX.Component;
    /// public class ScrollBarExample: FluxApplication
    /// {
    ///     protected override void OnCreate()
    ///     {
    ///         // Basic Usage
    ///         ScrollBar scrollBarVertical = new ScrollBar();
    ///         scrollBarVertical.MaxValue = 100;
    ///         scrollBarVertical.MinValue = 0;
    ///         scrollBarVertical.CurrentValue = 0;
    ///         scrollBarVertical.ScrollSize = new UnitSize(4, 30);
    ///         scrollBarVertical.Size = new UnitSize(8, 720);
    ///         scrollBarVertical.Direction = ScrollBar.DirectionType.Vertical;
    ///         scrollBarVertical.BgColor = Color.Black;
    ///         scrollBarVertical.ScrollColor = Color.White;
    ///         this.GetEffectLayer().Add(scrollBarVertical);
    ///         // Preset use
    ///         ScrollBar scrollBarHorizontal = new ScrollBar("C_ScrollBar_Horizontal_01");
    ///         scrollBarHorizontal.MaxValue = 100;
    ///         scrollBarHorizontal.MinValue = 0;
    ///         scrollBarHorizontal.CurrentValue = 0;
    ///         scrollBarHorizontal.ScrollSize = new UnitSize(30, 4);
    ///         scrollBarHorizontal.ScrollColor = Color.White;
    ///         scrollBarHorizontal.Size = new UnitSize(680, 8);
    ///         this.GetEffectLayer().Add(scrollBarHorizontal);
    ///     }
    /// }
    /// </code>
    [Obsolete("Use scrollbar that replaces this component.")]
    public class ScrollBar : Component
    {
        /// <summary>
        /// Defines the direction of the scroll bar.
        /// </summary>
        public enum DirectionType
        {
            Horizontal,  /* Horizontal scroll bar */
            Vertical,    /* Vertical scroll bar */
        }
        /// <summary>
        /// Colors stay null until set; BgColor and ScrollColor are only pushed to the bars when
        /// those bars exist, so a color set before a preset is loaded is stored but not applied.
        /// </summary>
        private Color bgColor = null;
        private Color scrollColor = null;
        private UnitSize scrollSize = new UnitSize(1, 1);
        private Bar track = null;
        private Bar scroll = null;
        /// <summary>
        /// Value fields start null and UpdateValue does nothing until min, max and current have all
        /// been set, so the order in which callers assign them does not matter.
        /// </summary>
        private uint? curValue = null;
        private uint? minValue = null;
        private uint? maxValue = null;
        private DirectionType? direction = null;
        /// <summary>
        /// Last size laid out; OnUpdate compares against it to skip relayout when the size is
        /// unchanged.
        /// </summary>
        private Size2D preSize = new Size2D(0, 0);

        /// <summary>
        /// Create an instance of ScrollBar..
        /// </summary>
        public ScrollBar()
        {
            Initialize();
        }

        /// <summary>
        /// Create an instance of ScrollBar and indicate preset id to use.<br />
        /// preset : "C_ScrollBar_Vertical_01", "C_ScrollBar_Horizontal_01"<br />
        /// </summary>
        /// <param name="preset">preset id</param>
        public ScrollBar(string preset) : base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// The direction of the scroll bar.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public DirectionType Direction
        {
            // Throws InvalidOperationException when no preset set a direction and Direction was
            // never assigned, because the null is cast to the enum.
            get => (DirectionType)direction;
            set
            {
                direction = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// The width and height of the scroll(UnitSize)<br />
        /// The width of the vertical type automatically becomes the width of the scrollbar.<br />
        /// The height of the horizontal type automatically becomes the height of the scrollbar.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public UnitSize ScrollSize
        {
            get
            {
                return scrollSize;
            }
            set
            {
                // Null is rejected here rather than later, because UpdateObjSize and UpdateValue
                // read ScrollSize.Width and Height without checks.
                if (value == null)
                {
                    Log.Error("TV.FLUX.Component", $"Set null value to the size of the thumb object!");
                    throw new InvalidOperationException("Wrong size value of the thumb object. It shoud be a not-null value!");
                }
                // Without a scroll bar from a preset the new size is dropped, not stored, so
                // ScrollSize keeps its old value.
                if (scroll != null)
                {
                    // A copy is kept so later changes to the caller's UnitSize do not move the
                    // handle without an update.
                    scrollSize = new UnitSize(value.Width, value.Height);

                    UpdateObjSize(scroll);
                    UpdateValue();
                }
            }
        }

        /// <summary>
        /// The background color of the scroll bar.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public Color BgColor
        {
            get
            {
                return bgColor;
            }
            set
            {
                bgColor = value;
                if (track != null)
                {
                    track.BackgroundColor = bgColor;
                }
            }
        }

        /// <summary>
        /// The handle color of the scroll bar.<br />
        /// It's set when using default handle.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public Color ScrollColor
        {
            get
            {
                return scrollColor;
            }
            set
            {
                scrollColor = value;
                if (scroll != null)
                {
                    scroll.BackgroundColor = scrollColor;
                }
            }
        }

        /// <summary>
        /// The maximum value of the scroll bar.<br />
        /// It should be greater than MinValue and CurrentValue.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public uint MaxValue
        {
            get
            {
                // Throws InvalidOperationException if read before MaxValue is set, since the
                // backing field is nullable.
                return (uint)maxValue;
            }
            set
            {
                maxValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// The minimum value of the scroll bar.<br />
        /// It should be less than MaxValue and CurrentValue.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public uint MinValue
        {
            get
            {
                return (uint)minValue;
            }
            set
            {
                minValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// The current value of the scroll bar.<br />
        /// It should be greater than MinValue and less than MaxValue.
        /// </summary>
        [Obsolete("Use scrollbar that replaces this component.")]
        public uint CurrentValue
        {
            get
            {
                return (uint)curValue;
            }
            set
            {
                // Comparisons with an unset min or max are false, so before both bounds are set
                // any value passes this check.
                if (value < minValue || value > maxValue)
                {
                    Log.Error("TV.FLUX.Component", $"Current value is less than the Min value, or greater than the Max value. value = {value};");
                    throw new ArgumentOutOfRangeException("Wrong Current value. It should be greater than the Min value, and less than the Max value!");
                }
                curValue = value;
                UpdateValue();
            }
        }

        /// <summary>
        /// Sets the current scroll value.
        /// </summary>
        /// <param name="currentValue">Current value should be greater than the minimum value and less than the maximum value.</param>
        /// <code>
        /// using System;
        /// using Tizen.NUI;
        /// using Tizen.NUI.BaseComponents;
        /// using Tizen.TV.FLUX.Component;
        /// public class ScrollBarExample: FluxApplication
        /// {
        ///     protected override void OnCreate()
        ///     {
        ///         ScrollBar scrollBarVertical = new ScrollBar();
        ///         scrollBarVertical.SetCurrentValue(20);
        ///     }
        /// }
        /// </code>
        [Obsolete("Use scrollbar that replaces this component.")]
        public void SetCurrentValue(uint currentValue)
        {
            // Same range check as the CurrentValue setter; both bounds are inclusive, so min and
            // max themselves are accepted.
            if (currentValue < minValue || currentValue > maxValue)
            {
                Log.Error("TV.FLUX.Component", $"Current value is less than the Min value, or greater than the Max value. currentValue = {currentValue};");
                throw new ArgumentOutOfRangeException("Wrong Current value. It shoud be greater than the Min value, and less than the Max value!");
            }
            curValue = currentValue;
            UpdateValue();
        }

        /// <summary>
        /// Deallocates the memory used by the resources.
        /// </summary>
        /// <param name="type">Dispose Type</param>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                // The bars are destroyed here only on explicit dispose; theme unsubscription
                // happens in the same branch, so an implicit dispose leaves the handler attached.
                DestroyUtility.DestroyView<Bar>(ref scroll);
                DestroyUtility.DestroyView<Bar>(ref track);
                ThemeHelper.Instance.ThemeChanged -= ThemeChanged;
            }
            base.Dispose(type);
        }

        /// <summary>
        /// This is called every time when screen is updated. In general, the screen is updated when objects are created, deleted or attribute is changed.
        /// </summary>
        protected override void OnUpdate()
        {
            // Relayout is skipped only when the size is positive and equal to the last one; a zero
            // or null size always falls through and is recomputed.
            if (Size2D != null && Size2D.Width > 0 && Size2D.Height > 0 && preSize.Width == Size2D.Width && preSize.Height == Size2D.Height)
            {
                return;
            }
            preSize = Size2D;

            UpdateComponent();
            UpdateValue();
        }

        /// <summary>
        /// Called when the high contrast has changed
        /// </summary>
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            UpdateBarThemeColor();
        }

        /// <summary>
        /// With a preset that is not a ScrollBarPreset, track and scroll stay null, so sizing and
        /// value updates stay no-ops.
        /// </summary>
        internal override void InitializeComponent(PresetBase preset)
        {
            base.InitializeComponent(preset);
            ScrollBarPreset presetClass = preset as ScrollBarPreset;
            if (presetClass == null)
            {
                return;
            }
            direction = presetClass.Direction;
            track = presetClass.bgBar;
            scroll = presetClass.scrollBar;
            if (track != null && scroll != null)
            {
                Add(track);
                track.Add(scroll);
            }

            UpdateComponent();
            UpdateBarThemeColor();
        }

        internal override FluxAnimationPlayer GetAppearAnimator()
        {
            return new FluxAnimationPlayer(MotionTypes.FadeIn_01);
        }

        internal override FluxAnimationPlayer GetDisappearAnimator()
        {
            return new FluxAnimationPlayer(MotionTypes.FadeOut_01);
        }


        internal override void PlayAppearAnimation()
        {
            if (appearAnimationPlayer != null)
            {
                appearAnimationPlayer.Play(this);
            }
        }

        internal override void PlayDisappearAnimation()
        {
            if (disappearAnimationPlayer != null)
            {
                disappearAnimationPlayer.Play(this);
            }
        }

        /// <summary>
        /// Initialize object.
        /// </summary>
        private void Initialize()
        {
            ThemeHelper.Instance.ThemeChanged += ThemeChanged;
        }

        private void ThemeChanged(object sender, string e)
        {
            UpdateBarThemeColor();
        }

        /// <summary>
        /// Applies the color chips to the bars; a bar that no ScrollBarPreset supplied is skipped.
        /// </summary>
        private void UpdateBarThemeColor()
        {
            ApplyCurrentColorChip(track);
            ApplyCurrentColorChip(scroll);
        }

        private void ApplyCurrentColorChip(Bar bar)
        {
            if (bar == null)
            {
                return;
            }

            // An explicit color chip wins; the preset's chip for the current state is only used
            // when no chip is set.
            string colorChip = bar.ThemeColorChip;
            if (colorChip == null && bar.ThemeColorPreset != null)
            {
                ColorPreset colorPreset = ColorPresetManager.GetColorPreset(bar.ThemeColorPreset);
                if (colorPreset != null)
                {
                    colorChip = colorPreset.ColorPresetSet[State.CurrentState];
                }
            }

            if (colorChip != null)
            {
                bar.BarColor = ColorChipTable.Instance.GetColor(colorChip);
            }
            else
            {
                // No chip from either source makes the bar transparent instead of keeping an old
                // color.
                bar.BarColor = Color.Transparent;
            }
        }

        /// <summary>
        /// Update the size of the scroll and track by direction.
        /// </summary>
        private void UpdateComponent()
        {
            UpdateObjSize(track);
            UpdateObjSize(scroll);
        }

        /// <summary>
        /// Update the size of the scrollbar object by direction.
        /// </summary>
        /// <param name="obj">Instance of the scroll bar.</param>
        private void UpdateObjSize(Component obj)
        {
            if (obj == null)
            {
                return;
            }

            int sizeX = 0;
            int sizeY = 0;

            // Bars are matched by their element names from the preset; any other name gets only
            // the fixed thickness and zero length.
            switch (Direction)
            {
                case DirectionType.Horizontal: /* Horizontal scroll bar */
                    if (obj.Name == "bgObj")
                    {
                        sizeX = DisplayMetrics.Instance.UnitToPixel(UnitSizeWidth);
                    }
                    else if (obj.Name == "scrollObj")
                    {
                        sizeX = DisplayMetrics.Instance.UnitToPixel(ScrollSize.Width);
                    }
                    // The thickness across the bar is fixed at 4 pixels, whatever ScrollSize says
                    // for that axis.
                    sizeY = 4;
                    break;
                case DirectionType.Vertical: /* Vertical scroll bar */
                    if (obj.Name == "bgObj")
                    {
                        sizeY = DisplayMetrics.Instance.UnitToPixel(UnitSizeHeight);
                    }
                    else if (obj.Name == "scrollObj")
                    {
                        sizeY = DisplayMetrics.Instance.UnitToPixel(ScrollSize.Height);
                    }
                    sizeX = 4;
                    break;
            }
            obj.Size2D = new Size2D(sizeX, sizeY);
        }

        private void UpdateValue()
        {
            if (track == null || scroll == null || maxValue == null || minValue == null || curValue == null)
            {
                Log.Fatal("TV.FLUX.Component", $"Object or Value is null");
                return;
            }
            // A zero or reversed range returns before the division below, so the handle never
            // divides by zero.
            if (minValue >= maxValue || curValue < minValue || curValue > maxValue)
            {
                if (minValue >= maxValue)
                {
                    Log.Fatal("TV.FLUX.Component", $"Min value >= Max value;");
                }

                if (curValue < minValue || curValue > maxValue)
                {
                    Log.Fatal("TV.FLUX.Component", $"Current value < Min value || Current value > Max value;");
                }
                return;
            }

            float bgObjWidth = UnitSizeWidth;
            float bgObjHeight = UnitSizeHeight;

            float scrollObjWidth = ScrollSize.Width;
            float scrollObjHeight = ScrollSize.Height;

            // Fraction of the range, 0 to 1. Example: min 0, max 100, current 25 gives 0.25.
            float pos = (float)(curValue - minValue) / (float)(maxValue - minValue);

            if (Direction == DirectionType.Horizontal)
            {
                // The handle travels over the track length minus its own length, so at 1.0 it ends
                // flush with the track's end. Example: track 680, handle 30, pos 0.25 gives x =
                // 162.5, truncated to 162.
                float xPos = pos * (bgObjWidth - scrollObjWidth);
                // Horizontal handles are aligned to the bottom edge of the track.
                float yPos = bgObjHeight - scrollObjHeight;

                scroll.UnitPosition = new UnitPosition((int)xPos, (int)yPos);
            }
            else
            {
                // Vertical handles are centered across the track. Example: track 8, handle 4 gives
                // x = 2.
                float xPos = (bgObjWidth - scrollObjWidth) / 2;
                float yPos = pos * (bgObjHeight - scrollObjHeight);

                scroll.UnitPosition = new UnitPosition((int)xPos, (int)yPos);
            }
        }
    }
}
