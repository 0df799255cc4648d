/*
 * Shows a row of numbered steps between previous and next arrows with labels, and passes step
 * rendering to a child element named "ComponentArea" that is a PaginationBase. Setting TotalStep
 * sends the count to that area, reads its current step back and lays out again. Setting
 * CurrentStep forwards the step to the area and refreshes which arrows and labels are visible.
 * When AutoStepEnabled is on, Left/Right key-down presses move the step, with the direction
 * swapped for right-to-left layouts. StepIndicatorComponentArea01 builds per-step elements from a
 * preset and keeps previousTotalStep and previousStep so that each change only processes the
 * difference.
 */
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// StepIndicator class
    /// </summary>
    public class StepIndicator : Component
    {
        /// <summary>
        /// Get or set total step value
        /// </summary>
        public int TotalStep
        {
            get
            {
                return totalStep;
            }
            set
            {
                // Setting the same total returns early, so the area is not rebuilt and visibility
                // is not recomputed.
                if (totalStep == value)
                {
                    return;
                }

                totalStep = value;
                // This runs before the visibility update because it can replace currentStep with
                // the area's value, and visibility depends on that step.
                UpdateComponentArea();
                UpdateArrowTextVisibility();
            }
        }

        /// <summary>
        /// Step Indicator will update current step automatically when pressing Left or Right keys. Default is true.
        /// </summary>
        public bool AutoStepEnabled { get; set; } = true;

        /// <summary>
        /// Get or set current Step
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return currentStep;
            }
            set
            {
                // Values outside 0..totalStep-1 are dropped silently. For example, with totalStep
                // 3 and the step at 2, CurrentStep++ tries 3 and nothing changes, so the key
                // handler can step without bounds checks. While totalStep is 0, no value is
                // accepted.
                if (currentStep == value || value < 0 || value >= totalStep)
                {
                    return;
                }

                currentStep = value;
                UpdateCurrentStep();
                UpdateArrowTextVisibility();
            }
        }


        /// <summary>
        /// Get or set next text
        /// </summary>
        public string NextText
        {
            get
            {
                // Returns null when the preset has no "TextR" element, and the setter then
                // discards the value.
                return TextR?.Text;
            }
            set
            {
                if (TextR != null)
                {
                    TextR.Text = value;
                }
            }
        }

        /// <summary>
        /// Get or set previous text
        /// </summary>
        public string PreviousText
        {
            get
            {
                return TextL?.Text;
            }
            set
            {
                if (TextL != null)
                {
                    TextL.Text = value;
                }
            }
        }

        /// <summary>
        /// Found once by name in Initalize and may stay null when the preset lacks them; the
        /// show/hide helpers and the text properties check for null before use.
        /// </summary>
        private FrameImageBox ArrowL = null;
        private FrameImageBox ArrowR = null;
        private TextBox TextL = null;
        private TextBox TextR = null;

        /// <summary>
        /// Zero-based index, kept equal to the area's CurrentStep by UpdateComponentArea and
        /// UpdateCurrentStep.
        /// </summary>
        private int currentStep = 0;

        private int totalStep = 0;

        /// <inheritdoc/>
        public StepIndicator(string preset = "C_StepIndicator_01") : base(preset)
        {
            Initalize();
        }

        /// <inheritdoc/>
        public override void UpdateLayout()
        {
            // The arrows are looked up here by element keys rather than by the names used in
            // Initalize; if either is missing, neither arrow is rotated.
            var mArrowL = this.elements["1-1"] as FrameImageBox;
            var mArrowR = this.elements["1-5"] as FrameImageBox;

            if (mArrowL != null && mArrowR != null)
            {
                // Pointing an arrow the other way is a 180-degree turn about Z. In RTL the left
                // arrow keeps 0 degrees and the right one is turned, and left-to-right layouts do
                // the reverse.
                if (FeatureManager.CurrentUIDirection == UIDirection.RTL)
                {
                    mArrowL.Orientation = new Rotation(new Radian(new Degree(0)), PositionAxis.Z);
                    mArrowR.Orientation = new Rotation(new Radian(new Degree(180)), PositionAxis.Z);
                }
                else
                {
                    mArrowL.Orientation = new Rotation(new Radian(new Degree(180)), PositionAxis.Z);
                    mArrowR.Orientation = new Rotation(new Radian(new Degree(0)), PositionAxis.Z);
                }
            }

            base.UpdateLayout();
        }

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            // A second Dispose call does nothing.
            if (disposed)
            {
                return;
            }

            // The key handler is detached and element references are dropped only on explicit
            // disposal; base.Dispose runs in both cases.
            if (type == DisposeTypes.Explicit)
            {
                KeyEvent -= OnKeyEvent;
                ArrowL = null;
                ArrowR = null;
                TextL = null;
                TextR = null;
            }

            base.Dispose(type);
        }

        private void Initalize()
        {
            ArrowR = this.GetElement("ArrowR") as FrameImageBox;
            TextR = this.GetElement("TextR") as TextBox;
            ArrowL = this.GetElement("ArrowL") as FrameImageBox;
            TextL = this.GetElement("TextL") as TextBox;

            KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Returning false lets the key event continue to other handlers, and returning true
        /// consumes it.
        /// </summary>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            if (!AutoStepEnabled)
            {
                return false;
            }

            switch (e.Key.State)
            {
                // Only key-down events change the step; key-up and other keys reach the final
                // return false.
                case Key.StateType.Down:
                    {
                        // In left-to-right layouts Right advances and Left goes back, as the
                        // arrows show; right-to-left reverses both.
                        if (e.Key.KeyPressedName == "Left")
                        {
                            if (FeatureManager.CurrentUIDirection == UIDirection.RTL)
                            {
                                CurrentStep++;
                            }
                            else
                            {
                                CurrentStep--;
                            }

                            // The key is consumed even at the first or last step, where the
                            // CurrentStep setter ignores the change.
                            return true;
                        }
                        else if (e.Key.KeyPressedName == "Right")
                        {
                            if (FeatureManager.CurrentUIDirection == UIDirection.RTL)
                            {
                                CurrentStep--;
                            }
                            else
                            {
                                CurrentStep++;
                            }

                            return true;
                        }
                    }
                    break;
            }

            return false;
        }

        private void UpdateComponentArea()
        {
            // Does nothing to the area when the preset has no PaginationBase named
            // "ComponentArea", but the layout is still refreshed.
            var CA = this.GetElement("ComponentArea") as PaginationBase;
            if (CA is not null)
            {
                CA.TotalStep = totalStep;
                CA.UpdateLayout();
                // The area's step is read back after its update because the area may have changed
                // it. For example, shrinking from 5 steps to 3 with step 4 selected can leave the
                // area at step 2, and this class then follows that value.
                currentStep = CA.CurrentStep;
            }

            UpdateLayout();

            // Pushes the adopted step back so both sides agree before visibility is computed.
            UpdateCurrentStep();
        }

        private void UpdateCurrentStep()
        {
            var CA = this.GetElement("ComponentArea") as PaginationBase;
            if (CA is not null)
            {
                CA.CurrentStep = currentStep;
            }
        }

        private void UpdateArrowTextVisibility()
        {
            // With auto stepping off, opacities are not touched here and keep whatever they were
            // last set to.
            if (!AutoStepEnabled)
            {
                return;
            }

            // At the first step the previous arrow and label are hidden. The next arrow and label
            // are also hidden when there is only one step; for example, totalStep 1 and step 0
            // hide both sides.
            if (currentStep == 0)
            {
                HideTextAndArrow(ArrowL, TextL);
                if (totalStep == 1)
                {
                    HideTextAndArrow(ArrowR, TextR);
                }
                else
                {
                    ShowTextAndArrow(ArrowR, TextR);
                }
            }
            else if (currentStep == totalStep - 1)
            {
                HideTextAndArrow(ArrowR, TextR);
                if (totalStep > 1)
                {
                    ShowTextAndArrow(ArrowL, TextL);
                }
            }
            else
            {
                // For a middle step, such as step 1 of 3, both sides are shown.
                ShowTextAndArrow(ArrowR, TextR);
                ShowTextAndArrow(ArrowL, TextL);
            }
        }

        private void ShowTextAndArrow(FrameImageBox Arrow, TextBox Text)
        {
            // Only opacity changes, so the views stay in place, and a null view is skipped.
            if (Arrow != null)
            {
                Arrow.Opacity = 1;
            }

            if (Text != null)
            {
                Text.Opacity = 1;
            }
        }

        private void HideTextAndArrow(FrameImageBox Arrow, TextBox Text)
        {
            if (Arrow != null)
            {
                Arrow.Opacity = 0;
            }

            if (Text != null)
            {
                Text.Opacity = 0;
            }
        }
    }

    /// <summary>
    /// Draws the steps themselves from the "C_StepIndicator_01_ComponentArea" preset. Each step n
    /// (1-based) uses a container keyed "1-n" holding a "TextBoxn" label and a "SelectImagen" frame
    /// animation, and the current step index is zero-based, so step index k uses key number k+1.
    /// </summary>
    internal class StepIndicatorComponentArea01 : PaginationBase
    {
        /// <summary>
        /// Source of the per-step element templates and of the text styles for the current and
        /// normal steps. It stays null if the preset lookup fails.
        /// </summary>
        private CStepIndicator01ComponentArea componentAreaPreset = null;

        /// <summary>
        /// Number of step elements currently built. Starting at 0 means the first call creates
        /// every step.
        /// </summary>
        private int previousTotalStep = 0;

        public StepIndicatorComponentArea01()
        {
            Initalize("C_StepIndicator_01_ComponentArea");
        }

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
            {
                return;
            }

            base.Dispose(type);
        }

        /// <inheritdoc/>
        protected override void InitalizeImages()
        {
            // Nothing is rebuilt when the total has not changed since the last call.
            if (previousTotalStep == TotalStep)
            {
                return;
            }

            if (previousTotalStep < TotalStep)
            {
                // Only the missing steps are created. For example, going from 2 to 5 creates steps
                // 3, 4 and 5 and attaches each "1-n" container.
                for (var i = previousTotalStep + 1; i <= TotalStep; i++)
                {
                    componentAreaPreset.CreateImage(i);
                    AddToParent(elements["1-" + i.ToString()]);
                }
            }
            else
            {
                // The step is clamped before any elements are removed. For example, going from 5
                // to 3 with step 4 selected moves it to 2.
                if (CurrentStep >= TotalStep)
                {
                    CurrentStep = TotalStep - 1;
                }

                // Each removed step detaches and disposes its label and frame, then its container
                // from "1", and nulls the entries so later lookups see no element.
                for (var i = TotalStep + 1; i <= previousTotalStep; i++)
                {
                    var t = this.elements["TextBox" + i.ToString()];
                    if (t != null)
                    {
                        this.elements["1-" + i.ToString()].Remove(t);
                        t.Dispose();
                        this.elements["TextBox" + i.ToString()] = null;
                    }

                    var f = this.elements["SelectImage" + i.ToString()];
                    if (f != null)
                    {
                        this.elements["1-" + i.ToString()].Remove(f);
                        f.Dispose();
                        this.elements["SelectImage" + i.ToString()] = null;
                    }

                    var d = this.elements["1-" + i.ToString()];
                    if (d != null)
                    {
                        this.elements["1"].Remove(d);
                        d.Dispose();
                        this.elements["1-" + i.ToString()] = null;
                    }
                }
            }

            // The layout is redone and the current step reapplied before the new count is
            // recorded.
            UpdateLayout();

            UpdateCurrentStep();
            previousTotalStep = TotalStep;
        }

        /// <inheritdoc/>
        protected override void UpdateCurrentStep()
        {
            // Returns when the step has not changed since it was last applied.
            if (previousStep == CurrentStep)
            {
                return;
            }

            if (CheckValid(CurrentStep))
            {
                var current_id = CurrentStep + 1;
                var text = elements["TextBox" + current_id.ToString()] as TextBox;
                if (text != null)
                {
                    var frame = elements["SelectImage" + current_id.ToString()] as FrameImageBox;
                    if (frame != null)
                    {
                        // The current step shows its label in the current-step style, and its
                        // selection frame is hidden and rewound to frame 0.
                        frame.Hide();
                        frame.CurrentFrameIndex = 0;
                    }

                    text.Show();
                    text.TextWeight = componentAreaPreset.CurrentStepTextWeight;
                    text.PointSize = componentAreaPreset.CurrentStepTextPointSize;
                    text.ThemeTextColorChip = componentAreaPreset.CurrentStepTextColorTheme;
                }
            }

            // Moving forward, each step left behind shows its selection animation instead of its
            // text.
            if (previousStep < CurrentStep)
            {
                // For example, moving from 1 to 3 hides the labels of keys 2 and 3 and plays their
                // frames.
                for (int step = previousStep; step < CurrentStep; step++)
                {
                    if (CheckValid(step))
                    {
                        int previous_id = step + 1;
                        elements["TextBox" + previous_id.ToString()]?.Hide();

                        var frame = elements["SelectImage" + previous_id.ToString()] as FrameImageBox;
                        if (frame != null)
                        {
                            frame.Show();
                            frame.Play();
                        }
                    }
                }
            }
            else
            {
                // Moving back, each step left behind stops its animation on the final frame, hides
                // it and shows its text in normal style.
                for (int step = previousStep; step > CurrentStep; step--)
                {
                    // For example, moving from 3 to 1 resets keys 4 and 3; the current step's own
                    // label is styled above.
                    if (CheckValid(step))
                    {
                        int previous_id = step + 1;
                        var frame = elements["SelectImage" + previous_id.ToString()] as FrameImageBox;
                        if (frame != null)
                        {
                            frame.Stop(FrameImageBox.EndActions.StopFinal);
                            frame.Hide();
                        }

                        var text = elements["TextBox" + previous_id.ToString()] as TextBox;
                        if (text != null)
                        {
                            text.Show();
                            text.TextWeight = componentAreaPreset.NormalStepTextWeight;
                            text.PointSize = componentAreaPreset.NormalStepTextPointSize;
                            text.ThemeTextColorChip = componentAreaPreset.NormalStepTextColorTheme;
                        }
                    }
                }
            }

            // Recorded so the next call can tell which steps lie between the old and new
            // positions.
            previousStep = CurrentStep;
        }

        private void Initalize(string preset)
        {
            // If the preset is missing or has another type, no elements or tree are created and
            // componentAreaPreset stays null.
            if (PresetManager.GetPreset(preset) is CStepIndicator01ComponentArea Preset)
            {
                componentAreaPreset = Preset;
                elements = componentAreaPreset.elements;
                elementName = componentAreaPreset.ElementName;
                CreateTree();
            }
        }
    }
}
