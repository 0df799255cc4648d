/*
 * Parses a JSON weather response into a list of per-location forecasts and shows one of them at a
 * time through the public properties. DataParsing fills the list, resets the rotation position to
 * the first entry and copies that entry into the properties. Rotation then steps through the
 * entries in a cycle, which NeedRotation reports as useful only when there is more than one. Each
 * numeric weather code is mapped to an icon name, and some codes pick a night variant from the
 * current hour. Any parsing failure is logged and rethrown as a generic exception, and
 * ServerExceptionHandle switches the icon to a loading state.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Tizen.TV.Application.Utility;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
    internal class WeatherServerData
    {
        public string WeatherIcon;
        public int Temperature { get; set; }
        public string Location { get; set; }
        public string TemperatureText { get; set; }
        public string WeatherText { get; set; }
        public string CpName { get; set; }

        private List<WeatherServerCoreData> WeatherDataList;
        private int RotationIndex;

        /// <summary>
        /// Sets the values shown before the first successful parse; the forecast list starts empty.
        /// </summary>
        public WeatherServerData()
        {
            FSLogger.Debug("Weather Server Data Created");
            WeatherText = "-";
            Location = "";
            TemperatureText = "31";
            WeatherIcon = "sunny";
            WeatherDataList = new List<WeatherServerCoreData>();
        }

        /// <summary>
        /// Expects a shape like
        /// {"rsp":{"stat":"OK","cp_name":...,"list":[{"forecast":{"temperature":...,"location":...,"weather_code":...}}]}}.
        /// If "rsp" or "list" is absent, it returns without changing anything. Every exception
        /// inside, including the status check, is caught and replaced by "Data Parsing Err", so the
        /// original message only reaches the log.
        /// </summary>
        public void DataParsing(string rawData)
        {
            try
            {
                FSLogger.Debug("Parsing Start");
                JObject data = JObject.Parse(rawData);
                JObject rsp = data["rsp"] as JObject;
                if (rsp != null)
                {
                    // A missing "stat" key gives null from the JObject indexer, so ToString throws
                    // and ends up as the parse error as well.
                    if (rsp["stat"].ToString() != "OK")
                    {
                        throw new Exception("Status is not OK");
                    }

                    JArray list = rsp["list"] as JArray;
                    if (list != null)
                    {
                        // The list is cleared before the loop, so a failure partway leaves it
                        // partly filled while the public properties keep the previous entry's
                        // values, since ActivateData is not reached.
                        WeatherDataList.Clear();
                        CpName = rsp["cp_name"].ToString();
                        foreach (JToken value in list)
                        {
                            // The cast throws if a list element is not a JSON object, which aborts
                            // the whole parse.
                            JObject jsonElement = (JObject)value;
                            JObject forecast = jsonElement["forecast"] as JObject;
                            // Elements without a "forecast" object are skipped, not counted as
                            // entries.
                            if (forecast != null)
                            {
                                WeatherServerCoreData coreData = new WeatherServerCoreData();
                                coreData.TemperatureText = forecast["temperature"].ToString();
                                FSLogger.Debug("Temperature: " + coreData.TemperatureText);
                                // Converts text such as "23" to 23; text like "23.5" throws
                                // FormatException and aborts the whole parse.
                                coreData.Temperature = Convert.ToInt32(coreData.TemperatureText);

                                coreData.Location = forecast["location"].ToString();
                                FSLogger.Debug("Location: " + coreData.Location);

                                // WeatherText holds the numeric weather code as text, not a
                                // description.
                                coreData.WeatherText = forecast["weather_code"].ToString();
                                FSLogger.Debug("WeatherText: " + coreData.WeatherText);

                                int weatherCode = Convert.ToInt32(coreData.WeatherText);
                                IconConversion(weatherCode, out coreData.WeatherIcon);

                                WeatherDataList.Add(coreData);
                            }
                        }
                        // If no element had a forecast, the list is empty and ActivateData(0)
                        // throws an index exception, which surfaces as the parse error.
                        RotationIndex = 0;
                        ActivateData(RotationIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                FSLogger.Debug("Exception raised in Data parsing:" + ex.Message);
                throw new Exception("Data Parsing Err");
            }
        }

        /// <summary>
        /// Only the icon changes; the temperature, location and text keep their last parsed values.
        /// </summary>
        public void ServerExceptionHandle()
        {
            WeatherIcon = "loading";
        }

        /// <summary>
        /// The out parameter has the same name as the field, so every assignment here goes to the
        /// caller's variable (the entry's icon), not to this object's WeatherIcon. For example,
        /// code 7 at 20:00 gives "showers", and an unlisted code such as 30 falls to the default,
        /// "sunny" by day or "clear" at night.
        /// </summary>
        private void IconConversion(int code, out string WeatherIcon)
        {
            FSLogger.Debug(string.Format("Weather Code:{0}", code));

            switch (code)
            {
                case 0:
                    WeatherIcon = "sunny";
                    if (IsNightTime())
                        WeatherIcon = "clear";
                    break;
                case 1:
                    WeatherIcon = "partlysunny";
                    if (IsNightTime())
                        WeatherIcon = "mostlyclear";
                    break;
                case 2:
                    WeatherIcon = "cloudy";
                    break;
                case 3:
                    WeatherIcon = "fog";
                    break;
                case 4:
                case 5:
                case 6:
                case 21:
                    WeatherIcon = "rain";
                    break;
                case 7:
                    WeatherIcon = "partlysunnywshowers";
                    if (IsNightTime())
                        WeatherIcon = "showers";
                    break;
                case 8:
                    WeatherIcon = "thunderstorm";
                    break;
                case 9:
                    WeatherIcon = "partlysunnywshowersandthunderstorm";
                    if (IsNightTime())
                        WeatherIcon = "thunderstorm";
                    break;
                case 10:
                case 11:
                    WeatherIcon = "lightsnowflurries";
                    break;
                case 12:
                    WeatherIcon = "partlysunnywlightsnow";
                    if (IsNightTime())
                        WeatherIcon = "lightsnowflurries";
                    break;
                case 13:
                case 14:
                case 18:
                    WeatherIcon = "snow";
                    break;
                case 15:
                    WeatherIcon = "rainandsnow";
                    break;
                case 16:
                    WeatherIcon = "ice";
                    break;
                case 17:
                    WeatherIcon = "hot";
                    if (IsNightTime())
                        WeatherIcon = "clear";
                    break;
                case 19:
                    WeatherIcon = "wind";
                    break;
                case 20:
                    WeatherIcon = "thunderstorm";
                    break;
                case 22:
                    WeatherIcon = "sandstorm";
                    break;
                case 23:
                    WeatherIcon = "hurricane";
                    break;
                default:
                    WeatherIcon = "sunny";
                    if (IsNightTime())
                        WeatherIcon = "clear";
                    break;
            }

            FSLogger.Debug("Weather Icon:" + WeatherIcon);
        }

        /// <summary>
        /// Day is hours 6 through 17: 17:59 counts as day, and both 18:00 and 05:59 count as night.
        /// The check runs at parse time, so stored icons are not updated when the hour changes
        /// during rotation.
        /// </summary>
        public bool IsNightTime()
        {
            int currentHour = TimeUtil.CurrentTime.Hour;
            if (6 <= currentHour && currentHour < 18)
            {
                FSLogger.Debug("It's DayTime");
                return false;
            }
            else
            {
                FSLogger.Debug("It's NightTime");
                return true;
            }
        }

        /// <summary>
        /// Copies the first entry but leaves WeatherText unchanged.
        /// </summary>
        private void ActivateData()
        {
            Temperature = WeatherDataList[0].Temperature;
            TemperatureText = WeatherDataList[0].TemperatureText;
            Location = WeatherDataList[0].Location;
            WeatherIcon = WeatherDataList[0].WeatherIcon;
        }

        /// <summary>
        /// The index must be within the list; every display value except CpName is copied, and
        /// CpName stays as read once per response.
        /// </summary>
        private void ActivateData(int index)
        {
            TemperatureText = WeatherDataList[index].TemperatureText;
            Temperature = WeatherDataList[index].Temperature;
            WeatherText = WeatherDataList[index].WeatherText;
            Location = WeatherDataList[index].Location;
            WeatherIcon = WeatherDataList[index].WeatherIcon;
        }

        /// <summary>
        /// A single entry has nothing to cycle to.
        /// </summary>
        public bool NeedRotation()
        {
            if (WeatherDataList.Count > 1)
                return true;
            else
                return false;
        }

        public void Rotation()
        {
            // Wraps to the start after the last entry: with three entries the index runs 0, 1, 2,
            // 0.
            RotationIndex = (RotationIndex + 1 == WeatherDataList.Count) ? 0 : RotationIndex + 1;
            ActivateData(RotationIndex);
        }
    }
}
