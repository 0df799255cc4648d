/*
 * Supplies the keyboard behaviour shared by the pickers: an array of spin controls, the index of
 * the focused one, and a KeyEvent handler. Left and Right, mirrored for right-to-left UI, move
 * focus between visible controls, and Return moves as Right. Up and Down animate the focused
 * control and call the virtual UpdateCurrentValue with PLUS or MINUS, which subclasses override to
 * change their values. Each focus move or value change raises SpinControlEvent with the index and
 * the subclass's CurrentDateTime. Subclasses fill spinArray and pickerWidth, and UpdateLayout
 * applies the width.
 */
using System;
using System.ComponentModel;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Class SpinControlEventArgs implements the SpinControlEventArgs of PickerBase
    /// </summary>
    public class SpinControlEventArgs : EventArgs
    {
        /// <summary>
        /// Type of the spin control event.
        /// </summary>
        public EventTypes EventType;
        /// <summary>
        /// Index of the SpinControl in this PickerBase.
        /// </summary>
        public int SpinControlIndex;
        /// <summary>
        /// Current DateTime of the PickerBase.
        /// </summary>
        public DateTime CurrentDateTime;

        /// <summary>
        /// Creates the event arguments for the given picker.
        /// </summary>
        /// <param name="control">The picker raising the event.</param>
        public SpinControlEventArgs(PickerBase control){}
    }

    /// <summary>
    /// Class PickerBase implements the PickerBase of Component.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PickerBase : Component
    {
        /// <summary>
        /// The spin controls of the picker.
        /// </summary>
        protected SpinControlV[] spinArray;

        /// <summary>
        /// Step values passed to UpdateCurrentValue. The overrides test only for -1, so any other
        /// value steps up.
        /// </summary>
        internal const int PLUS = 1;
        internal const int MINUS = -1;

        /// <summary>
        /// Stays null until a handler is added; while it is null, AddSpinControlEvent builds no
        /// arguments.
        /// </summary>
        private EventHandler<SpinControlEventArgs> spinControlEventHandler = null;

        /// <summary>
        /// Index of the currently focused spin control.
        /// </summary>
        protected int curSpinIndex = 0;

        /// <summary>
        /// Width that UpdateLayout applies. Each subclass sets it from Constant.PickerWidth
        /// according to how many controls it shows.
        /// </summary>
        internal int pickerWidth = 0;

        /// <summary>
        /// Number of spin controls.
        /// </summary>
        protected static int spinNum = 5;

        /// <summary>
        /// Default constructor of PickerBase.
        /// </summary>
        /// <param name="preset">Picker preset name.</param>
        public PickerBase(string preset) : base(preset, null)
        {
            Initialize();
        }

        /// <summary>
        /// Occurs when the focus or the value of a spin control changes.
        /// </summary>
        public event EventHandler<SpinControlEventArgs> SpinControlEvent
        {
            add
            {
                spinControlEventHandler += value;
            }
            remove
            {
                spinControlEventHandler -= value;
            }
        }

        /// <inheritdoc/>
        public override void OnFocusGained()
        {
            // Focus on the picker as a whole is passed to the spin control at curSpinIndex.
            spinArray[curSpinIndex].Focused = true;
        }

        /// <inheritdoc/>
        public override void OnFocusLost()
        {
            spinArray[curSpinIndex].Focused = false;
        }

        /// <inheritdoc/>
        public override void UpdateLayout()
        {
            // The width depends on the subclass and its visible controls, and the height is fixed.
            // Both are handed to the RootLayout element so the inner layout takes the component's
            // size.
            UnitSize.Width = pickerWidth;
            UnitSize.Height = Constant.PickerHeight;
            Log.Fatal("TV.FLUX.Component", "--------------, name = " + Name + ", w = " + UnitSizeWidth + ", h = " + UnitSizeHeight);
            var rootLayout = GetElement("RootLayout") as Layout;
            if (null != rootLayout)
            {
                rootLayout.UnitSize = UnitSize;
                rootLayout.UpdateLayout();
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(NUI.DisposeTypes type)
        {
            if (this.disposed)
            {
                return;
            }
            if (type == NUI.DisposeTypes.Explicit)
            {
                // Unsubscribes the handler added in Initialize, and only on explicit disposal,
                // before the element tree is destroyed.
                KeyEvent -= OnKeyEvent;
                DestroyTree();
            }
            base.Dispose(type);
        }

        /// <summary>
        /// Gets the current DateTime of the picker.
        /// </summary>
        /// <returns>The current DateTime.</returns>
        protected virtual DateTime CurrentDateTime()
        {
            // Pickers that do not override this report the time the event is raised.
            return DateTime.Now;
        }

        /// <summary>
        /// Updates the date by the given step.
        /// </summary>
        /// <param name="num">The step.</param>
        protected virtual void UpdateDate(int num)
        {
        }

        internal virtual void UpdateCurrentValue(int num)
        {
        }

        private bool ChangeFocused(bool isLeft)
        {
            if (spinArray == null)
            {
                return false;
            }

            // The condition reduces to isLeft != isRightToLeft, so in right-to-left UI the Left
            // key moves to a higher index and Right to a lower one.
            var isRightToLeft = FeatureManager.CurrentUIDirection == UIDirection.RTL;
            if ((isLeft && !isRightToLeft) || (!isLeft && isRightToLeft))
            {
                --curSpinIndex;
                // A move past either end, or onto a hidden control, is undone and returns false,
                // leaving focus where it was. For a DatePicker of type MD, Left from the month
                // control stops because the year control is hidden.
                if (curSpinIndex < 0 || !spinArray[curSpinIndex].Visibility)
                {
                    ++curSpinIndex;
                    return false;
                }
                // The old control loses focus only after the move is known to succeed.
                spinArray[curSpinIndex + 1].Focused = false;
            }
            else
            {
                ++curSpinIndex;
                if (curSpinIndex >= spinArray.Length || !spinArray[curSpinIndex].Visibility)
                {
                    --curSpinIndex;
                    return false;
                }
                spinArray[curSpinIndex - 1].Focused = false;
            }

            spinArray[curSpinIndex].Focused = true;
            AddSpinControlEvent(EventTypes.FocusChanged, curSpinIndex);
            return true;
        }

        private bool OnKeyEvent(object source, NUI.BaseComponents.View.KeyEventArgs e)
        {
            var handled = false;
            // Ignores the key when curSpinIndex is outside the array or its slot holds no control.
            if (curSpinIndex < 0 || curSpinIndex >= spinArray?.Length || spinArray[curSpinIndex] == null)
            {
                return handled;
            }

            // Only key-down events act; every other key state returns unhandled.
            if (e.Key.State == NUI.Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Left":
                        handled = ChangeFocused(true);
                        break;
                    case "Right":
                        handled = ChangeFocused(false);
                        break;
                    case "Return":
                        handled = ChangeFocused(false);
                        break;
                    case "Up":
                        // A disabled control neither animates nor changes value, and the key stays
                        // unhandled.
                        if (!spinArray[curSpinIndex].Disabled)
                        {
                            spinArray[curSpinIndex].DoAnimation(true);
                            UpdateCurrentValue(PLUS);
                            // Raised after UpdateCurrentValue, so the CurrentDateTime in the
                            // arguments already includes the step.
                            AddSpinControlEvent(EventTypes.ValueChanged, curSpinIndex);
                            handled = true;
                        }
                        break;
                    case "Down":
                        if (!spinArray[curSpinIndex].Disabled)
                        {
                            spinArray[curSpinIndex].DoAnimation(false);
                            UpdateCurrentValue(MINUS);
                            AddSpinControlEvent(EventTypes.ValueChanged, curSpinIndex);
                            handled = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            return handled;
        }

        private void Initialize()
        {
            EnablePropagateState = false;
            KeyEvent += OnKeyEvent;
        }

        private void AddSpinControlEvent(EventTypes eventType, int index)
        {
            if (null != spinControlEventHandler)
            {
                // CurrentDateTime is virtual, so the date or time in the arguments comes from the
                // concrete picker.
                var args = new SpinControlEventArgs(this)
                {
                    EventType = eventType,
                    SpinControlIndex = index,
                    CurrentDateTime = CurrentDateTime()
                };
                spinControlEventHandler(this, args);
            }
        }
    }
}
