/*
 * Holds the step state for a pagination control and moves it with the Left and Right keys.
 * TotalStep and CurrentStep check each new value and then call the virtual InitalizeImages and
 * UpdateCurrentStep, which subclasses override to draw the dots. previousStep is shared with
 * subclasses: -1 means nothing has been shown yet, and it forces the next CurrentStep assignment
 * to go through.
 */
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// This class is the base of Pagination component.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PaginationBase : Component
    {
        /// <summary>
        /// Whether looping is enabled.
        /// </summary>
        public bool EnableLooping { get; set; } = false;

        /// <summary>
        /// Dot size.
        /// </summary>
        public UnitSize DotSize { get; set; } = new UnitSize(2, 2);

        /// <summary>
        /// Previous current step.
        /// </summary>
        protected int previousStep = -1;

        /// <summary>
        /// Total number of Pagination images.
        /// </summary>
        int totalStep = 0;

        /// <summary>
        /// Current step of Pagination.
        /// </summary>
        int currentStep = 0;

        /// <summary>
        /// Constructor of PaginationBase.
        /// </summary>
        public PaginationBase()
        {
            Initalize();
        }

        /// <summary>
        /// Total number of Pagination images.
        /// </summary>
        public int TotalStep
        {
            set
            {
                // Rebuilds only when the count actually changes.
                if (totalStep == value)
                {
                    return;
                }
                else
                {
                    totalStep = value;
                    InitalizeImages();
                }
            }

            get
            {
                return totalStep;
            }
        }

        /// <summary>
        /// Current step of Pagination.
        /// </summary>
        public int CurrentStep
        {
            set
            {
                // Skips an unchanged value once something has been shown. While previousStep is
                // -1, the same value is applied again.
                if ((previousStep != -1) && (currentStep == value))
                {
                    return;
                }

                if (EnableLooping)
                {
                    // Wrapping below zero goes to the last step and treats step 0 as the one being
                    // left. With 5 steps, Left from 0 gives currentStep 4 and previousStep 0.
                    if (value < 0)
                    {
                        currentStep = (totalStep - 1);
                        previousStep = 0;
                    }
                    else if (value >= totalStep)
                    {
                        // Wrapping past the end goes to step 0 and treats the last step as the one
                        // being left. With 5 steps, Right from 4 gives currentStep 0 and
                        // previousStep 4.
                        currentStep = 0;
                        previousStep = (totalStep - 1);
                    }
                    else
                    {
                        currentStep = value;
                    }
                }
                else
                {
                    // Without looping, the values -1 and totalStep are still stored, one step
                    // beyond each end. A subclass's CheckValid then rejects them when drawing.
                    if (value < -1 || value > totalStep)
                    {
                        return;
                    }

                    currentStep = value;
                }

                // Called after every accepted change, including wraps.
                UpdateCurrentStep();
            }

            get
            {
                return currentStep;
            }
        }

        /// <inheritdoc/>
        public override void UpdateLayout()
        {
            if (Size2D.Width <= 0 || Size2D.Height <= 0)
            {
                return;
            }

            Log.Fatal(LogTag, "--------------, name = " + Name + ", w = " + Size2D.Width + ", h = " + Size2D.Height);

            ComponentBase root = GetElement("RootLayout");

            if (root is Layout)
            {
                Layout mLayout = root as Layout;

                mLayout.Size2D = Size2D;
                // The root layout fills the component from its own origin.
                mLayout.Position2D = new Position2D(0, 0);
                mLayout.UpdateLayout();
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(DisposeTypes type)
        {
            if (disposed)
                return;

            if (type == DisposeTypes.Explicit)
            {
                // Unsubscribed so that a disposed view no longer changes steps on key presses.
                KeyEvent -= OnKeyEvent;

                DestroyTree();
            }

            // Dispose base.
            base.Dispose(type);
        }

        /// <summary>
        /// Initalize.
        /// </summary>
        private void Initalize()
        {
            KeyEvent += OnKeyEvent;
        }

        /// <summary>
        /// Callback function
        /// </summary>
        /// <param name="o">o</param>
        /// <param name="e">e</param>
        /// <returns>return</returns>
        private bool OnKeyEvent(object o, View.KeyEventArgs e)
        {
            // Only key-down events move the step. Releases and other keys return false and are
            // passed on.
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName == "Left")
                        {
                            // Goes through the CurrentStep setter, so looping, range checks and
                            // redraws all apply.
                            CurrentStep--;
                            return true;
                        }
                        else if (e.Key.KeyPressedName == "Right")
                        {
                            CurrentStep++;
                            return true;
                        }
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// Initalize of Pagination images.
        /// </summary>
        protected virtual void InitalizeImages()
        { }

        /// <summary>
        /// Update current step.
        /// </summary>
        protected virtual void UpdateCurrentStep()
        { }

        /// <summary>
        /// True only for 0 ≤ step &lt; totalStep. When totalStep is 0, every step is invalid.
        /// </summary>
        protected bool CheckValid(int step)
        {
            if (step >= 0 && step < totalStep)
            {
                return true;
            }
            return false;
        }
    }
}
