/*
 * Shows a time as an AM/PM spin control, an hour control and a minute control, in one of three
 * layouts chosen by Type. The hour, minute and aMPM fields hold the state. The hour control's
 * range is 1 to 12 in the two 12-hour layouts and 0 to 23 in the 24-hour layout. Switching Type
 * converts hour to 24-hour form, reassigns which spinArray slot shows each value, sets ranges and
 * visibility, and converts back for 12-hour layouts. Each setter and each Up/Down step ends in
 * UpdateSpinControlsCurrentValue.
 */
using System;
using System.Collections.Generic;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// Class TimePicker implements the TimePicker of Component.
    /// </summary>
    public class TimePicker : PickerBase
    {
        /// <summary>
        /// Starts from the current time in 24-hour form. Because the default type is E12HourClock,
        /// Initialize turns it into 12-hour form with aMPM.
        /// </summary>
        private int hour = DateTime.Now.Hour;
        private int minute = DateTime.Now.Minute;
        private string aMPM = "AM";

        /// <summary>
        /// Defines the types of TimePicker.
        /// </summary>
        public enum Types
        {
            /// <summary>
            /// Type - ºãHh:mm
            /// </summary>
            E12HourClock,

            /// <summary>
            /// Type - Hh:mm
            /// </summary>
            E24HourClock,

            /// <summary>
            /// Type - hh:mm ºãH
            /// </summary>
            E12HourMinuteAMPM
        }

        private DateTime maxDate = new DateTime(9999, 12, 1);
        private DateTime minDate = new DateTime(1, 1, 1);
        private Types type = Types.E12HourClock;

        /// <summary>
        /// Labels for the AM/PM control; value 0 shows AM and value 1 shows PM.
        /// </summary>
        private List<string> list = new List<string>()
        {
            "AM", "PM"
        };

        /// <summary>
        /// Slots of spinArray that show AM/PM, hour and minute. These defaults fit E12HourClock and
        /// E24HourClock; UpdateAMPMHourMinuteIndex moves AM/PM to slot 2 for E12HourMinuteAMPM.
        /// </summary>
        private int spinnerIndexOfAMPM = 0;
        private int spinnerIndexOfHour = 1;
        private int spinnerIndexOfMinute = 2;

        /// <summary>
        /// Default constructor of TimePicker.
        /// </summary>
        /// <param name="preset">TimePicker preset name.</param>
        public TimePicker(string preset = "P_TimePicker_01") : base(preset)
        {
            Initialize();
        }

        /// <summary>
        /// Gets or sets the hour of TimePicker.
        /// </summary>
        public int Hour
        {
            get
            {
                return hour;
            }

            set
            {
                hour = value;
                UpdateSpinControlsCurrentValue();
            }
        }

        /// <summary>
        /// Gets or sets the minute of TimePicker
        /// </summary>
        public int Minute
        {
            get
            {
                return minute;
            }

            set
            {
                minute = value;
                UpdateSpinControlsCurrentValue();
            }
        }

        /// <summary>
        /// Gets or sets the AM/PM of TimePicker
        /// </summary>
        /// <value>AM or PM. Default is "AM" </value>
        public string AMPM
        {
            get
            {
                return aMPM;
            }

            set
            {
                aMPM = value;
                UpdateSpinControlsCurrentValue();
            }
        }

        /// <summary>
        /// Gets or sets the current type of TimePicker.
        /// </summary>
        public Types Type
        {
            get
            {
                return type;
            }

            set
            {
                // Converts to 24-hour form using the old type before switching: 3 PM becomes 15
                // and 12 AM becomes 0, while 12 PM and AM hours 1 to 11 stay as they are. A picker
                // already in E24HourClock is left alone.
                if(type != Types.E24HourClock && aMPM == "PM" && hour < 12)
                {
                    hour += 12;
                } 
                else if (type != Types.E24HourClock && aMPM == "AM" && hour == 12)
                {
                    hour = 0;
                }
                // AM/PM is then aligned with the 0-23 hour, so a stale flag cannot shift it again.
                aMPM = hour >= 12 ? "PM" : "AM";
                type = value;
                // Indices and ranges are reassigned before UpdateSpinControls, which writes hour
                // and minute to those slots and, for a 12-hour layout, turns 15 back into 3 with
                // PM.
                UpdateAMPMHourMinuteIndex();
                UpdateSpinControls();
            }
        }

        /// <summary>
        /// Gets or sets the maximum date (year, month, day) of TimePicker.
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
            }
        }

        /// <summary>
        /// Gets or sets the minimum date (year, month, day) of TimePicker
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
            // Builds today's date with a 24-hour hour derived from the 12-hour fields: 3 PM gives
            // 15, 12 AM gives 0, and 12 PM reaches the last branch as 12. In E24HourClock the hour
            // is used as it is.
            if ((this.type == Types.E12HourClock || this.type == Types.E12HourMinuteAMPM)
                 && aMPM == "PM" && hour < 12)
            {
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day, hour + 12, minute, 0);
            }
            else if ((this.type == Types.E12HourClock || this.type == Types.E12HourMinuteAMPM)
                 && aMPM == "AM" && hour == 12)
            {
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day, 0, minute, 0);
            }
            else
            {
                return new DateTime(DateTime.Now.Year, DateTime.Now.Month,
                    DateTime.Now.Day, hour, minute, 0);
            }
        }

        /// <inheritdoc/>
        protected override void UpdateDate(int num)
        {
        }

        /// <summary>
        /// Steps the field by reference and wraps at both ends of the control's range. With an hour
        /// range of 1..12, stepping up from 12 gives 1; with a minute range of 0..59, stepping down
        /// from 0 gives 59. Any num other than -1 steps up.
        /// </summary>
        private void UpdateHourMinute(int num, ref int hourMinute, SpinControlV spinV)
        {
            if (num == -1)
            {
                if (hourMinute == spinV.MinValue)
                {
                    hourMinute = spinV.MaxValue;
                }
                else
                {
                    hourMinute--;
                }
            }
            else
            {
                if (hourMinute == spinV.MaxValue)
                {
                    hourMinute = spinV.MinValue;
                }
                else
                {
                    hourMinute++;
                }
            }
        }

        /// <inheritdoc/>
        internal override void UpdateCurrentValue(int num)
        {
            // The AM/PM control flips on either key, whatever num is.
            if (curSpinIndex == spinnerIndexOfAMPM)
            {
                if (aMPM == "AM")
                {
                    aMPM = "PM";
                }
                else
                {
                    aMPM = "AM";
                }
            }
            else if (curSpinIndex == spinnerIndexOfHour)
            {
                UpdateHourMinute(num, ref hour, spinArray[curSpinIndex]);
            }
            else if (curSpinIndex == spinnerIndexOfMinute)
            {
                UpdateHourMinute(num, ref minute, spinArray[curSpinIndex]);
            }
            UpdateSpinControlsCurrentValue();
        }

        private void UpdateSpinControls()
        {
            // E12HourClock puts a space between AM/PM and the hour and a colon before the minutes.
            // E12HourMinuteAMPM puts the colon between hour and minute and the space before AM/PM.
            // E24HourClock hides the AM/PM control in slot 0 and Delimiter1, and starts focus on
            // the hour in slot 1.
            switch (type)
            {
                case Types.E12HourClock:
                    pickerWidth = Constant.PickerWidth[2];
                    UpdateHourShowInE12HourClock();
                    GetElement("SpinControlV0")?.Show();
                    GetElement("SpinControlV1")?.Show();
                    GetElement("SpinControlV2")?.Show();
                    var delimiter1 = GetElement("Delimiter1") as TextBox;
                    if (null != delimiter1)
                    {
                        delimiter1.Text = " ";
                        delimiter1.Show();
                    }
                    var delimiter2 = GetElement("Delimiter2") as TextBox;
                    if (null != delimiter2)
                    {
                        delimiter2.Text = ":";
                        delimiter2.Show();
                    }
                    this.curSpinIndex = 0;
                    break;
                case Types.E24HourClock:
                    pickerWidth = Constant.PickerWidth[1];
                    // Converts a 12-hour value when the layout becomes 24-hour. After the Type
                    // setter has aligned aMPM with a 0-23 hour, neither condition holds, so the
                    // hour is not shifted twice.
                    if (aMPM == "PM" && hour < 12)
                    {
                        hour += 12;
                    }
                    if (aMPM == "AM" && hour == 12)
                    {
                        hour = 0;
                    }
                    GetElement("SpinControlV0")?.Hide();
                    GetElement("SpinControlV1")?.Show();
                    GetElement("SpinControlV2")?.Show();
                    GetElement("Delimiter1")?.Hide();
                    var delimiter2_24 = GetElement("Delimiter2") as TextBox;
                    if (null != delimiter2_24)
                    {
                        delimiter2_24.Text = ":";
                        delimiter2_24.Show();
                    }
                    this.curSpinIndex = 1;
                    break;
                case Types.E12HourMinuteAMPM:
                    pickerWidth = Constant.PickerWidth[2];
                    UpdateHourShowInE12HourClock();
                    GetElement("SpinControlV0")?.Show();
                    GetElement("SpinControlV1")?.Show();
                    GetElement("SpinControlV2")?.Show();
                    var delimiter1_12 = GetElement("Delimiter1") as TextBox;
                    if (null != delimiter1_12)
                    {
                        delimiter1_12.Text = ":";
                        delimiter1_12.Show();
                    }
                    var delimiter2_12 = GetElement("Delimiter2") as TextBox;
                    if (null != delimiter2_12)
                    {
                        delimiter2_12.Text = " ";
                        delimiter2_12.Show();
                    }
                    this.curSpinIndex = 0;
                    break;
                default:
                    break;
            }
            UpdateSpinControlsCurrentValue();
        }

        private void UpdateSpinControlsCurrentValue()
        {
            int temp = 0;
            // The AM/PM control is written as an index into list, 0 for AM and 1 for PM. It is
            // written even in E24HourClock, where it is hidden.
            if (aMPM == "PM")
            {
                temp = 1;
            }
            spinArray[spinnerIndexOfAMPM].CurrentValue = temp;  // AMPM
            spinArray[spinnerIndexOfHour].CurrentValue = hour;  // hour
            spinArray[spinnerIndexOfMinute].CurrentValue = minute;  // minute
        }

        private void Initialize()
        {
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
            // Ranges are set on the controls collected just above, so this call must follow the
            // lookup loop. The 0-23 start hour is then converted for the 12-hour types.
            UpdateAMPMHourMinuteIndex();
            if (type == Types.E12HourMinuteAMPM || type == Types.E12HourClock)
            {
                UpdateHourShowInE12HourClock();
            }
            UpdateSpinControlsCurrentValue();
        }

        private void UpdateHourShowInE12HourClock()
        {
            // Converts a 0-23 hour to 12-hour form: 0 becomes 12 AM, 14 becomes 2 PM, 12 stays 12
            // PM, and 1 to 11 are AM.
            if (hour == 0)
            {
                hour = 12;
                aMPM = "AM";
            }
            else if (hour > 12)
            {
                hour -= 12;
                aMPM = "PM";
            }
            else if (hour == 12)
            {
                aMPM = "PM";
            }
            else
            {
                aMPM = "AM";
            }
        }

        private void UpdateAMPMHourMinuteIndex()
        {
            // E12HourMinuteAMPM orders the slots as hour, minute, AM/PM; the other types order
            // them as AM/PM, hour, minute.
            if (type == Types.E12HourMinuteAMPM)
            {
                spinnerIndexOfHour = 0;
                spinnerIndexOfMinute = 1;
                spinnerIndexOfAMPM = 2;
            }
            else
            {
                spinnerIndexOfAMPM = 0;
                spinnerIndexOfHour = 1;
                spinnerIndexOfMinute = 2;
            }
            // The hour range follows the type: 0..23 for E24HourClock and 1..12 otherwise. Minutes
            // are 0..59 in every layout, and the AM/PM slot receives the two labels.
            if (type == Types.E24HourClock)
            {
                spinArray[spinnerIndexOfHour].MaxValue = 23;  // hour
                spinArray[spinnerIndexOfHour].MinValue = 0; // hour
            }
            else
            {
                spinArray[spinnerIndexOfHour].MaxValue = 12;  // hour
                spinArray[spinnerIndexOfHour].MinValue = 1; // hour
            }
            spinArray[spinnerIndexOfMinute].MaxValue = 59;  // minute
            spinArray[spinnerIndexOfMinute].MinValue = 0;  // minute
            spinArray[spinnerIndexOfAMPM].TextStringList = list;  // AM/PM
        }
    }
}
