/*
 * Shows a year, month and day as three spin controls, SpinControlV0 to V2, held in that order in
 * spinArray, and keeps them in step with the year, month and day fields. The setters and the
 * Up/Down steps from PickerBase all end in UpdateSpinControlsCurrentValue. That method recomputes
 * the day range for the current month, clamps the day, and pushes all three values to the
 * controls. Type hides the year or day control and moves focus to the first visible one. MinDate
 * and MaxDate pull the date inside a bound that is moved past it.
 */
using System;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Class DatePicker implements the DatePicker of Component.
    /// </summary>
    public class DatePicker : PickerBase
    {
        /// <summary>
        /// Starts at today's date; Initialize copies these values into the spin controls during
        /// construction.
        /// </summary>
        private int year = DateTime.Now.Year;
        private int month = DateTime.Now.Month;
        private int day = DateTime.Now.Day;

        /// <summary>
        /// Defines the types of DatePicker.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// Type - yyyy:mm:dd.
            /// </summary>
            YMD,

            /// <summary>
            /// Type - mm:dd.
            /// </summary>
            MD,

            /// <summary>
            /// Type - yyyy:mm.
            /// </summary>
            YM
        }

        /// <summary>
        /// MaxDate defaults to 1 December 9999 and MinDate to 1 January of year 1. They are
        /// compared with the date only when MinDate or MaxDate is set, not on each key step.
        /// </summary>
        private DateTime maxDate = new DateTime(9999, 12, 1);
        private DateTime minDate = new DateTime(1, 1, 1);
        private DateTime dateTime = DateTime.Now;
        private Types type = Types.YMD;

        /// <summary>
        /// Default constructor of DatePicker.
        /// </summary>
        /// <param name="preset">DatePicker preset name.</param>
        public DatePicker(string preset = "P_DatePicker_01") : base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// Gets or sets the year of DatePicker.
        /// </summary>
        public int Year
        {
            get
            {
                return year;
            }

            set
            {
                year = value;
                // Year, Month and Day all pass through UpdateSpinControlsCurrentValue, so a day
                // too large for the new month is clamped. For example, Day 31 followed by Month =
                // 4 leaves day at 30.
                UpdateSpinControlsCurrentValue();
            }
        }

        /// <summary>
        /// Gets or sets the month of DatePicker.
        /// </summary>
        public int Month
        {
            get
            {
                return month;
            }

            set
            {
                month = value;
                UpdateSpinControlsCurrentValue();
            }
        }

        /// <summary>
        /// Gets or sets the day of DatePicker.
        /// </summary>
        public int Day
        {
            get
            {
                return day;
            }

            set
            {
                day = value;
                UpdateSpinControlsCurrentValue();
            }
        }

        /// <summary>
        /// Gets or sets the maximum date of DatePicker.
        /// </summary>
        public DateTime MaxDate
        {
            get
            {
                return maxDate;
            }

            set
            {
                maxDate = value;
                // Moving the bound clamps dateTime and the year, month and day fields that
                // CurrentDateTime uses.
                if (maxDate < CurrentDateTime())
                {
                    dateTime = maxDate;
                    year = maxDate.Year;
                    month = maxDate.Month;
                    day = maxDate.Day;
                    UpdateSpinControlsCurrentValue();
                }
            }
        }

        /// <summary>
        /// Gets or sets the minimum date of DatePicker.
        /// </summary>
        public DateTime MinDate
        {
            get
            {
                return minDate;
            }

            set
            {
                minDate = value;
                // A minimum later than the shown date moves the date, the fields and the controls
                // up to it.
                if (minDate > CurrentDateTime())
                {
                    dateTime = minDate;
                    year = minDate.Year;
                    month = minDate.Month;
                    day = minDate.Day;
                    UpdateSpinControlsCurrentValue();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current type of DatePicker.
        /// </summary>
        public Types Type
        {
            get
            {
                return type;
            }

            set
            {
                type = value;
                // Changing the type resets the focus index and the picker width but keeps year,
                // month and day as they are.
                UpdateSpinControls();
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
                // Called by User
            }
            base.Dispose(type);
        }

        /// <inheritdoc/>
        protected override DateTime CurrentDateTime()
        {
            // Built from the three fields, so it matches the controls. PickerBase uses it when
            // raising spin control events, and the MinDate and MaxDate setters compare against it.
            return new DateTime(year, month, day);
        }

        /// <inheritdoc/>
        protected override void UpdateDate(int num)
        {
        }

        /// <inheritdoc/>
        internal override void UpdateCurrentValue(int num)
        {
            var temp = 0;
            // Indices 0, 1 and 2 are year, month and day. With a day range of 1..30, stepping up
            // from 30 wraps to 1; an index of 3 or more leaves temp at 0, and the switch below
            // assigns nothing.
            if (curSpinIndex < 3)
            {
                temp = spinArray[curSpinIndex].CurrentValue;
                if (num == -1)
                {
                    if (temp == spinArray[curSpinIndex].MinValue)
                    {
                        temp = spinArray[curSpinIndex].MaxValue;
                    }
                    else
                    {
                        --temp;
                    }
                }
                else
                {
                    if (temp == spinArray[curSpinIndex].MaxValue)
                    {
                        temp = spinArray[curSpinIndex].MinValue;
                    }
                    else
                    {
                        ++temp;
                    }
                }
            }

            // Writes the stepped value back to its field, and the following call clamps the day.
            // For example, 31 January stepped up in month gives February; in 2023 DaysInMonth
            // returns 28, so day becomes 28.
            switch (curSpinIndex)
            {
                case 0:
                    year = temp;
                    break;
                case 1:
                    month = temp;
                    break;
                case 2:
                    day = temp;
                    break;
                default:
                    break;
            }

            UpdateSpinControlsCurrentValue();
        }

        private void UpdateSpinControls()
        {
            // MD hides the year control and Delimiter1 and starts focus at index 1. YM hides the
            // day control and Delimiter2. ChangeFocused refuses to move onto hidden controls.
            // PickerWidth index 2 is used for three visible controls and index 1 for two.
            switch (type)
            {
                case Types.YMD:
                    pickerWidth = Constant.PickerWidth[2];
                    GetElement("SpinControlV0")?.Show();
                    GetElement("SpinControlV1")?.Show();
                    GetElement("SpinControlV2")?.Show();
                    GetElement("Delimiter1")?.Show();
                    GetElement("Delimiter2")?.Show();
                    this.curSpinIndex = 0;
                    break;
                case Types.MD:
                    pickerWidth = Constant.PickerWidth[1];
                    GetElement("SpinControlV0")?.Hide();
                    GetElement("SpinControlV1")?.Show();
                    GetElement("SpinControlV2")?.Show();
                    GetElement("Delimiter1")?.Hide();
                    GetElement("Delimiter2")?.Show();
                    this.curSpinIndex = 1;
                    break;
                case Types.YM:
                    pickerWidth = Constant.PickerWidth[1];
                    GetElement("SpinControlV0")?.Show();
                    GetElement("SpinControlV1")?.Show();
                    GetElement("SpinControlV2")?.Hide();
                    GetElement("Delimiter1")?.Show();
                    GetElement("Delimiter2")?.Hide();
                    this.curSpinIndex = 0;
                    break;
                default:
                    break;
            }
        }

        private void UpdateSpinControlsCurrentValue()
        {
            // The day maximum follows the current year and month (29 for February 2024), and the
            // day is clamped to it before all three values are written.
            spinArray[2].MaxValue = DateTime.DaysInMonth(year, month);
            if(day > spinArray[2].MaxValue)
            {
                day = spinArray[2].MaxValue;
            }
            spinArray[0].CurrentValue = year;
            spinArray[1].CurrentValue = month;
            spinArray[2].CurrentValue = day;
        }

        private void Initialize()
        {
            // Looks up SpinControlV0 to SpinControlV2 from the preset's elements; the slot order
            // is year, month, day.
            spinArray = new SpinControlV[3];
            for (int index = 0; index < spinArray.Length; ++index)
            {
                var spincontrol = GetElement("SpinControlV" + index.ToString()) as SpinControlV;
                if (null != spincontrol)
                {
                    spinArray[index] = spincontrol;
                    spinArray[index].Focusable = true;
                }
            }

            // The year range 1..9999 matches the range DateTime accepts. The day maximum starts
            // from today's month and is recomputed on each later update.
            spinArray[0].MaxValue = 9999;  // year
            spinArray[0].MinValue = 1;

            spinArray[1].MaxValue = 12;  // month
            spinArray[1].MinValue = 1;

            spinArray[2].MaxValue = DateTime.DaysInMonth(year, month);  // day
            spinArray[2].MinValue = 1;

            spinArray[0].CurrentValue = year;  // year
            spinArray[1].CurrentValue = month;  // month
            spinArray[2].CurrentValue = day;  // day
        }
    }
}
