/*
 * Builds a short, localized date string whose layout depends on the country and language codes.
 * The connected flag picks the time source: TimeUtil.CurrentTime when true, DateTime.Now
 * otherwise. KR, CN and CA get the culture's month-day pattern followed by the full weekday name.
 * US gets the short weekday, the full month name and a two-digit day. Other countries use the
 * first layout only when the language code is exactly "ko_KR.utf8", and the US layout otherwise.
 */
using System;
using Tizen.TV.Application.Utility;

namespace Tizen.TV.Service.VIV
{
/// <summary>
/// ClockDateUtil
/// </summary>
    internal class ClockDateUtil
    {
        /// <summary>
        /// GetYearMonthDay
        /// </summary>
        /// <param name="countryCode">countryCode</param>
        /// <param name="languageCode">languageCode</param>
        /// <param name="connected">connected</param>
        /// <returns>string</returns>
        public string GetYearMonthDay(string countryCode, string languageCode, bool connected)
        {
            string result;

            string mDateDayWeekShort;
            string mDateDayWeekName;
            string mMonthName;
            string dayPadString;
            string mMonthNumWithDate;

            // get correct time
            if (connected)
            {
                mDateDayWeekShort = string.Format("{0:ddd}", TimeUtil.CurrentTime);
                mDateDayWeekName = string.Format("{0:dddd}", TimeUtil.CurrentTime);
                mMonthName = string.Format("{0:MMMM}", TimeUtil.CurrentTime);
                // "D2" pads the day to two digits, so day 5 becomes "05".
                dayPadString = TimeUtil.CurrentTime.Day.ToString("D2");
                // The standard "M" format gives the current culture's month-day pattern, so its
                // word order and text vary by culture.
                mMonthNumWithDate = string.Format("{0:M}", TimeUtil.CurrentTime);
            }
            else
            {
                mDateDayWeekShort = string.Format("{0:ddd}", DateTime.Now);
                mDateDayWeekName = string.Format("{0:dddd}", DateTime.Now);
                mMonthName = string.Format("{0:MMMM}", DateTime.Now);
                dayPadString = DateTime.Now.Day.ToString("D2");
                mMonthNumWithDate = string.Format("{0:M}", DateTime.Now);
            }

            // Country codes are compared exactly and case-sensitively, so "kr" falls through to
            // the language check.
            if (("KR" == countryCode) || ("CN" == countryCode) || ("CA" == countryCode))
            {
                result = mMonthNumWithDate + " " + mDateDayWeekName;
            }
            else if ("US" == countryCode)
            {
                result = mDateDayWeekShort + " " + mMonthName + " " + dayPadString;
            }
            else
            {
                // Any other spelling of the Korean language code, such as one without ".utf8",
                // gets the US-style layout.
                if ("ko_KR.utf8" == languageCode)
                {
                    result = mMonthNumWithDate + " " + mDateDayWeekName;
                }
                else
                {
                    result = mDateDayWeekShort + " " + mMonthName + " " + dayPadString;
                }
            }

            return result;
        }
    }
}
