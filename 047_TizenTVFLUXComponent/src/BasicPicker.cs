/*
 * Builds a row of vertical spin controls separated by text delimiters from a picker preset, and
 * lets callers read each spin control and restyle or retext the delimiters. The constructor checks
 * the count and then calls Initialize. Initialize has the preset held in pickerPreset create
 * elements numbered 1 to 2n-1, with odd numbers as SpinControlV and even numbers as Delimiter, and
 * it collects the spin controls into the inherited spinArray. Key handling in PickerBase calls
 * UpdateCurrentValue to step the focused control with wrap-around. Explicit disposal walks the
 * same numbering in DestroyPicker before it drops the preset.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Class BasicPicker implements the BasicPicker of Component.
    /// </summary>
    public class BasicPicker : PickerBase
    {
        /// <summary>
        /// Last colour chip passed to ThemeDelimiterColorChip, returned by its getter.
        /// </summary>
        private string themeDelimiterColorChip;
        /// <summary>
        /// Last text assigned through the Delimiter property. The constructor's delimiter argument
        /// goes straight to the TextBoxes and does not set this field, so the getter returns null
        /// until the property is assigned.
        /// </summary>
        private string delimiter;
        /// <summary>
        /// Gets or sets a value that the zero digit with stroke is popup or not.
        /// </summary>
        public bool DelimiterTextStrokeEnabled { get; set; } = false;

        /// <summary>
        /// Filled by InitializeComponent when the preset is a PickerPresetBase. Initialize and
        /// DestroyPicker both call it, so explicit disposal clears it only after DestroyPicker has
        /// run.
        /// </summary>
        private PickerPresetBase pickerPreset = null;
        /// <summary>
        /// Number of spin controls, between 0 and Constant.SPINCONTROL_MAX_COUNT. There are
        /// pickerNumber - 1 delimiters between them.
        /// </summary>
        private int pickerNumber = 0;

        /// <summary>
        /// Default constructor of BasicPicker.
        /// </summary>
        /// <param name="preset">BasicPicker preset name.</param>
        /// <exception cref="ArgumentOutOfRangeException">The exception that is thrown when the count of the pickers is out of the range, 0-5 supported.</exception>
        public BasicPicker(string preset, int number, string delimiter) : base(preset)
        {
            if (number < 0 || number > Constant.SPINCONTROL_MAX_COUNT)
            {
                throw new ArgumentOutOfRangeException(string.Format("Out of spincontrol Max count : 5 , but You enter {0}", number));
            }
            // Stored before Initialize because DestroyPicker and the delimiter property loops read
            // the count from this field, not from the argument.
            this.pickerNumber = number;
            Initialize(number, delimiter);
        }

        /// <summary>
        /// Gets spincontrol by index.
        /// </summary>
        /// <param name="index">The index of spincontrol to get.</param>
        /// <returns>The instance of SpinControlV</returns>
        /// <exception cref="ArgumentOutOfRangeException">The exception that is thrown when the index of spincontrol is out of the range.</exception>
        public SpinControlV GetSpinControl(int index)
        {
            // The first check runs first, so on a picker with 3 controls index 3 throws, while a
            // negative index only logs and returns null.
            if (index >= this.pickerNumber)
            {
                throw new ArgumentOutOfRangeException(string.Format("You make {0} spincontrol , but You check index", this.pickerNumber));
            }

            if (index < 0 || index > Constant.SPINCONTROL_MAX_COUNT)
            {
                Log.Error("TV.FLUX.Component", $"Out of index :{index}");
                return null;
            }

            return spinArray[index];
        }

        /// <summary>
        /// Changes the color chip of delimiter specified by index.
        /// </summary>
        /// <param name="index">The index of the color chip of the delimiter to change.</param>
        /// <param name="colorChip">The color chip of the delimiter to change.</param>
        public void ChangeDelimiterColorChip(int index, string colorChip)
        {
            // Delimiters take the even numbers between odd-numbered spin controls, so (index + 1)
            // * 2 maps index 0 to Delimiter2 and index 1 to Delimiter4. A name with no element,
            // such as index 2 on a three-control picker, is silently ignored.
            if (index < 0 || index > Constant.SPINCONTROL_MAX_COUNT - 1)
            {
                Log.Error("TV.FLUX.Component", $"Out of index :{index}");
                return;
            }
            var number = (index + 1) * 2;
            var delimiter = GetElement("Delimiter" + number) as TextBox;
            if (null != delimiter)
            {
                delimiter.ThemeTextColorChip = colorChip;
            }
        }

        /// <summary>
        /// Changes the text of delimiter specified by index.
        /// </summary>
        /// <param name="index">The index of the text of the delimiter to change.</param>
        /// <param name="text">The text of the delimiter to change.</param>
        public void ChangeDelimiterText(int index, string text)
        {
            // Uses the same index-to-name mapping as ChangeDelimiterColorChip, but sets the text
            // instead of the colour chip.
            if (index < 0 || index > Constant.SPINCONTROL_MAX_COUNT - 1)
            {
                Log.Error("TV.FLUX.Component", $"Out of index :{index}");
                return;
            }
            var number = (index + 1) * 2;
            var delimiter = GetElement("Delimiter" + number) as TextBox;
            if (null != delimiter)
            {
                delimiter.Text = text;
            }
        }

        /// <summary>
        /// Gets or sets the color chip of the delimiter theme text.
        /// </summary>
        public string ThemeDelimiterColorChip
        {
            get
            {
                return this.themeDelimiterColorChip;
            }
            set
            {
                this.themeDelimiterColorChip = value;
                // i runs from 1 to pickerNumber - 1 and i * 2 names Delimiter2, Delimiter4, and so
                // on. With 3 controls this touches Delimiter2 and Delimiter4, the two delimiters
                // that exist.
                for (int i = 1; i < this.pickerNumber; ++i)
                {
                    var delimiter = GetElement("Delimiter" + (i * 2)) as TextBox;
                    if (null != delimiter)
                    {
                        delimiter.ThemeTextColorChip = themeDelimiterColorChip;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the delimiter text.
        /// </summary>
        public string Delimiter
        {
            get
            {
                return this.delimiter;
            }
            set
            {
                this.delimiter = value;
                for (int i = 1; i < this.pickerNumber; ++i)
                {
                    var delimiter = GetElement("Delimiter" + (i * 2)) as TextBox;
                    if (null != delimiter)
                    {
                        delimiter.Text = this.delimiter;
                    }
                }
            }
        }

        /// <inheritdoc/>
        protected override void Dispose(NUI.DisposeTypes type)
        {
            if (this.disposed)
            {
                return;
            }
            // DestroyPicker still needs pickerPreset here, so the preset is cleared only after it
            // has run.
            if (type == NUI.DisposeTypes.Explicit)
            {
                DestroyPicker();
                this.pickerPreset = null;
            }
            base.Dispose(type);
        }

        /// <inheritdoc/>
        internal override void InitializeComponent(PresetBase preset)
        {
            var pickerBasePreset = preset as PickerPresetBase;
            if (null != pickerBasePreset)
            {
                this.pickerPreset = pickerBasePreset;
            }
        }

        /// <inheritdoc/>
        internal override void UpdateCurrentValue(int num)
        {
            var temp = 0;
            // Wraps at both ends of the focused control's range: with MinValue 0 and MaxValue 9,
            // stepping up from 9 gives 0 and stepping down from 0 gives 9. Any num other than -1
            // counts as a step up, and a curSpinIndex beyond the array leaves all values
            // unchanged.
            if (this.curSpinIndex < this.spinArray.Length)
            {
                temp = this.spinArray[this.curSpinIndex].CurrentValue;
                if (num == -1)
                {
                    if (temp == this.spinArray[curSpinIndex].MinValue)
                    {
                        temp = this.spinArray[curSpinIndex].MaxValue;
                    }
                    else
                    {
                        --temp;
                    }
                }
                else
                {
                    if (temp == this.spinArray[curSpinIndex].MaxValue)
                    {
                        temp = this.spinArray[curSpinIndex].MinValue;
                    }
                    else
                    {
                        ++temp;
                    }
                }

                this.spinArray[this.curSpinIndex].CurrentValue = temp;
            }
        }

        private void Initialize(int number, string delimiter)
        {
            spinArray = new SpinControlV[number];
            var delNum = 0;
            // Each pass creates SpinControlV(elementNumber+1) and, while delimiters remain, bumps
            // elementNumber to create Delimiter(elementNumber+1). For number = 3 this gives
            // SpinControlV1, Delimiter2, SpinControlV3, Delimiter4, SpinControlV5; delNum then
            // reaches 2 and the bound of 5 ends the loop.
            for (int elementNumber = 0; elementNumber < number * 2 - 1; ++elementNumber)
            {
                this.pickerPreset.CreateSpinControlV(elements, elementName, elementNumber + 1);
                var spincontrol = GetElement("SpinControlV" + (elementNumber + 1)) as SpinControlV;
                if (null != spincontrol)
                {
                    AddToParent(spincontrol);
                }
                if (delNum < number - 1)
                {
                    ++elementNumber;
                    this.pickerPreset.CreateDelimiter(elements, elementName, elementNumber + 1);
                    var delimiter1 = GetElement("Delimiter" + (elementNumber + 1)) as TextBox;
                    if (null != delimiter1)
                    {
                        delimiter1.Text = delimiter;
                        AddToParent(delimiter1);
                    }
                    ++delNum;
                }
            }

            var spinNum = 0;
            // Spin controls sit at the odd numbers, so spinNum advances by 2 and fills
            // spinArray[0], [1] and [2] from SpinControlV1, V3 and V5.
            for (int index = 0; index < number; ++index)
            {
                var spincontrol = GetElement("SpinControlV" + (spinNum + 1)) as SpinControlV;
                if (null != spincontrol)
                {
                    spinArray[index] = spincontrol;
                    this.spinArray[index].Focusable = true;
                }
                spinNum = spinNum + 2;
            }

            // The width comes from a table indexed by the control count; PickerBase.UpdateLayout
            // applies it.
            pickerWidth = Constant.PickerWidth[number - 1];
        }

        private void DestroyPicker()
        {
            var delNum = 0;
            // Walks the same odd/even numbering as Initialize, so each spin control and delimiter
            // is destroyed through the preset and detached from this component.
            for (int elementNumber = 0; elementNumber < pickerNumber * 2 - 1; ++elementNumber)
            {
                this.pickerPreset.DestroySpinControlV(elements, elementName, elementNumber + 1);
                var spincontrol = GetElement("SpinControlV" + (elementNumber + 1)) as SpinControlV;
                if (null != spincontrol)
                {
                    RemoveFromParent(spincontrol);
                }
                if (delNum < pickerNumber - 1)
                {
                    ++elementNumber;
                    this.pickerPreset.DestroyDelimiter(elements, elementName, elementNumber + 1);
                    var delimiter1 = GetElement("Delimiter" + (elementNumber + 1)) as TextBox;
                    if (null != delimiter1)
                    {
                        RemoveFromParent(delimiter1);
                    }
                    ++delNum;
                }
            }
        }
    }
}
