/*
 * Builds and maintains a clock-and-weather panel inside a parent view, in one of two layouts
 * chosen by the mode string. The constructor applies the mode's sizes and fonts, builds the
 * weather-icon lookup from the resulting icon folder, and reads the country code once. CreateView
 * then creates the labels and icons and starts a one-second timer. Each tick rewrites the clock
 * texts and then repositions them, while weather is refreshed only on demand. The time, date,
 * temperature and location strings cached along the way are what PlayTts speaks, and Deactivate
 * stops the timer and detaches the panel.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Application.Utility;
using Tizen.TV.System;
using Tizen.TV.Service.VIV.Voice;
using NUIColor = Tizen.NUI.Color;

namespace Tizen.TV.Service.VIV
{
    /**
     * @brief This class represents Clock widget partial view.
     *        This file contains a public function and some methods referring to this class.
     *
     * @class ClockWeatherPartialView
     */
    public class ClockWeatherPartialView
    {
        /*-----------------------------------------------------------------------------
        .	Public Methods
        ------------------------------------------------------------------------------*/
        #region Public Methods

        /*
        * @brief constructor of ClockWeatherPartialView class.
        * @param[in] parent Container view.
        * @param[in] mode If mode value is clock_wheather_partial, it shows horizontal style
        *             partial design. If it is "clock_wheather_partial2", it shows vertical
        *             style partial design.
        */
        public ClockWeatherPartialView(View parent, String mode)
        {
            parentView = parent;
            this.mode = mode;
            FSLogger.Debug(string.Format("mode: {0}, parentView width: {1}", mode, parentView.Size2D.Width));
            // Configuration must run before CreateResourcePathDictionary, because every icon path
            // in the dictionary is built from WEATHER_ICON_PATH, which Configuration changes for
            // the second layout.
            Configuration(mode);
            CreateResourcePathDictionary();
            // The country code is read only here, so a later change to the setting is not picked
            // up by an existing instance.
            countryCode = Vconf.GetString(countryVconfKey);
            FSLogger.Debug("country code = " + countryCode);
        }

        /*
        * @brief set font size and view design according to its mode option.
        * @param[in] mode Value from constructor.
        */
        private void Configuration(string mode)
        {
            // Any mode other than this exact string keeps the default field values, so the
            // horizontal layout is effectively the fallback for unknown modes.
            if (mode == "clock_wheather_partial2") // FWH partail-2
            {
                CLOCK_VIEW_W = 676;
                CLOCK_VIEW_H = 232;
                WEATHER_ICON_PATH = Globals.BASE_PATH + "Resource/weather_big/";

                WEATHER_ICON_W = 36;
                WEATHER_ICON_H = 36;

                TEXT1_FONT = "QuavilorOneUI_300";
                TEXT2_FONT = "QuavilorOneUI_300";
                TEXT3_FONT = "QuavilorOneUI_300";

                TEXT1_SIZE = 54;
                TEXT2_SIZE = 54;
                TEXT3_SIZE = 32;

                WEATHER_TEXT_FONT = "QuavilorOneUI_300";
                WEATHER_TEXT_SIZE = 36;

                // Turning multiline off makes CreateView give each label a fixed position and
                // size. Turning the adjust flag off makes SetTextPosition return immediately, so
                // this layout keeps those fixed positions.
                TEXT_MULTILINE = false;
                FLAG_ADJUST_POSITON = false;
            }
        }

        /*
        * @brief Create dictionary for the weather type
        */
        private void CreateResourcePathDictionary()
        {
            // Keys are the icon names expected in WeatherServerData.WeatherIcon. Any name not
            // listed makes the lookup in UpdateWeatherView throw, which switches the view to its
            // loading placeholder.
            resourcePathDictionary = new Dictionary<string, string>();
            FSLogger.Debug("WEATHER_ICON_PATH: " + WEATHER_ICON_PATH);

            resourcePathDictionary.Add("clear", WEATHER_ICON_PATH+"default_info_weather_clear.png");
            resourcePathDictionary.Add("cloudy", WEATHER_ICON_PATH+"default_info_weather_cloudy.png");
            resourcePathDictionary.Add("cold", WEATHER_ICON_PATH+"default_info_weather_cold.png");
            resourcePathDictionary.Add("fog", WEATHER_ICON_PATH+"default_info_weather_fog.png");
            resourcePathDictionary.Add("hot", WEATHER_ICON_PATH+"default_info_weather_hot.png");
            resourcePathDictionary.Add("hurricane", WEATHER_ICON_PATH+"default_info_weather_hurricane.png");
            resourcePathDictionary.Add("ice", WEATHER_ICON_PATH+"default_info_weather_ice.png");
            resourcePathDictionary.Add("lightsnowflurries", WEATHER_ICON_PATH+"default_info_weather_lightsnowflurries.png");
            resourcePathDictionary.Add("loading", WEATHER_ICON_PATH+"default_info_weather_loading.png");
            resourcePathDictionary.Add("mostlyclear", WEATHER_ICON_PATH+"default_info_weather_mostlyclear.png");
            resourcePathDictionary.Add("oobe", WEATHER_ICON_PATH+"default_info_weather_oobe.png");
            resourcePathDictionary.Add("partlysunny", WEATHER_ICON_PATH+"default_info_weather_partlysunny.png");
            resourcePathDictionary.Add("partlysunnywlightsnow", WEATHER_ICON_PATH+"default_info_weather_partlysunnywlightsnow.png");
            resourcePathDictionary.Add("partlysunnywshowers", WEATHER_ICON_PATH+"default_info_weather_partlysunnywshowers.png");
            resourcePathDictionary.Add("partlysunnywshowersandthunderstorm", WEATHER_ICON_PATH+"default_info_weather_partlysunnywshowersandthunderstorm.png");
            resourcePathDictionary.Add("rain", WEATHER_ICON_PATH+"default_info_weather_rain.png");
            resourcePathDictionary.Add("rainandsnow", WEATHER_ICON_PATH+"default_info_weather_rainandsnow.png");
            resourcePathDictionary.Add("sandstorm", WEATHER_ICON_PATH+"default_info_weather_sandstorm.png");
            resourcePathDictionary.Add("showers", WEATHER_ICON_PATH+"default_info_weather_showers.png");
            resourcePathDictionary.Add("snow", WEATHER_ICON_PATH+"default_info_weather_snow.png");
            resourcePathDictionary.Add("sunny", WEATHER_ICON_PATH+"default_info_weather_sunny.png");
            resourcePathDictionary.Add("thunderstorm", WEATHER_ICON_PATH+"default_info_weather_thunderstorm.png");
            resourcePathDictionary.Add("wind", WEATHER_ICON_PATH+"default_info_weather_wind.png");
            // "default" reuses the sunny image rather than having a file of its own.
            resourcePathDictionary.Add("default", WEATHER_ICON_PATH+"default_info_weather_sunny.png");
        }

        /*
        * @brief get the appended month and day variable.
        * @param[in] countryCode Value of Vconf country code.
        * @param[in] connected If date value is true to retrieve by TimeUtil.
        * @param[in] text1 TextLabel Objects for the one of month and day
        * @param[in] text2 TextLabel Objects for the one of month and day
        * @see UpdatePatial2Info()
        */
        private void GetMonthDay(String countryCode, bool connected, ref TextLabel text1, ref TextLabel text2)
        {
            string month_t;
            string day_t;
            // connected chooses TimeUtil.CurrentTime. The callers pass true first and retry with
            // false, using DateTime.Now, only when that first attempt throws.
            if (connected) {
                // D2 zero-pads, so month 3 becomes "03" and day 7 becomes "07".
                month_t = TimeUtil.CurrentTime.Month.ToString("D2");
                day_t = TimeUtil.CurrentTime.Day.ToString("D2");
            }
            else {
                month_t = DateTime.Now.Month.ToString("D2");
                day_t = DateTime.Now.Day.ToString("D2");
            }

            // For these four country codes the month goes in the first label and the day in the
            // second. Every other code swaps them, so day 7 of month 3 shows "07" over "03".
            if (countryCode == "KR" || countryCode == "CN" || countryCode == "CA" || countryCode == "US") {
                text1.Text = String.Format("{0:D2}", month_t);
                text2.Text = String.Format("{0:D2}", day_t);
            }
            else {
                text1.Text = String.Format("{0:D2}", day_t);
                text2.Text = String.Format("{0:D2}", month_t);
            }
        }

        /*
        * @brief get the year, month and day variable.
        * @param[in] countryCode Value of Vconf country code.
        * @param[in] connected If date value is true to retrieve by TimeUtil.
        * @see UpdateClockInfo()
        * @return Year, month and day appended to appropriate format
        *      per country code
        */
        private string GetYearMonthDay(String countryCode, bool connected)
        {
            string date;
            string year_t;
            string month_t;
            string day_t;
            if (connected) {
                year_t = TimeUtil.CurrentTime.Year.ToString();
                // Unlike GetMonthDay, these values are not padded, so month 3 stays "3".
                month_t = TimeUtil.CurrentTime.Month.ToString();
                day_t = TimeUtil.CurrentTime.Day.ToString();
            }
            else {
                year_t = DateTime.Now.Year.ToString();
                month_t = DateTime.Now.Month.ToString();
                day_t = DateTime.Now.Day.ToString();
            }
            // Three orders are possible. KR, CN and CA get year/month/day. US gets month/day/year,
            // so day 7 of month 3 starts "3/7/". Everything else gets day/month/year and starts
            // "7/3/".
            if (countryCode == "KR" || countryCode == "CN" || countryCode == "CA") {
                date = year_t + "/" + month_t + "/" + day_t;
            }
            else if (countryCode == "US") {
                date = month_t + "/" + day_t + "/" + year_t;
            }
            else {
                date = day_t + "/" + month_t + "/" + year_t;
            }
            return date;
        }

        /*
        * @brief To get appended weekday per country.
        * @param[in] countryCode Value of Vconf country code.
        * @param[in] connected If date value is true to retrieve by TimeUtil.
        * @param[in] shortFormat To get weekday short format except Korean.
        * @see UpdateClockInfo(), UpdatePartial2Info()
        * @return Weekday appended to appropriate format
        *      per country code.
        */
        private string GetWeekDay(String countryCode, bool connected, bool shortFormat = false)
        {
            string weekday;
            if (connected) {
                if (shortFormat) {
                    // "ddd" gives the culture's abbreviated day name, and the second layout
                    // upper-cases it.
                    weekday = String.Format("{0:ddd}", TimeUtil.CurrentTime);
                }
                else if (countryCode == "KR") {
                    // Korean gets the culture's full day name from "dddd".
                    weekday = String.Format("{0:dddd}", TimeUtil.CurrentTime);
                }
                else {
                    // This uses the English enum name, whatever the culture, cut to three letters,
                    // so Wednesday becomes "Wed".
                    weekday = TimeUtil.CurrentTime.DayOfWeek.ToString().Remove(3);
                }
            }
            else {
                if (shortFormat) {
                    weekday = String.Format("{0:ddd}", DateTime.Now);
                }
                else if (countryCode == "KR") {
                    weekday = String.Format("{0:dddd}", DateTime.Now);
                }
                else {
                    weekday = DateTime.Now.DayOfWeek.ToString().Remove(3);
                }
            }
            return weekday;
        }

        /*
        * @brief Create default clock and weather view.
        * @see ClockViewExtension.cs
        */
        public View CreateView()
        {
            FSLogger.Debug("CreateView");

            // The panel's size comes from the mode-dependent CLOCK_VIEW_W and CLOCK_VIEW_H.
            clockWeatherView = new ImageView()
            {
                BackgroundColor = NUIColor.Transparent,
                Focusable = false,
                Size2D = new Size2D(CLOCK_VIEW_W, CLOCK_VIEW_H)
            };

            // In the default layout the labels hold time, date and weekday. In the second layout
            // they hold the two date parts and the weekday. Later code relies on exactly three
            // entries.
            clockText = new TextLabel[3];

            String[] fonts = { TEXT1_FONT, TEXT2_FONT, TEXT3_FONT };
            float[] pointSizes = { TEXT1_SIZE, TEXT2_SIZE, TEXT3_SIZE };
            for (int i = 0; i < clockText.Length; i++)
            {
                clockText[i] = new TextLabel()
                {
                    MultiLine = TEXT_MULTILINE,
                    TextColor = NUIColor.White,
                    PointSize = pointSizes[i],
                    FontFamily = fonts[i],
                    Opacity = 100
                };
            }

            // These fixed positions stack the labels at y 47, 96 and 145 in a 232-wide column.
            // They apply only when multiline is off, which is the second layout; the default
            // layout is positioned by SetTextPosition instead.
            if (!clockText[0].MultiLine)
            {
                clockText[0].Position2D = new Position2D(0, 47);
                clockText[0].Size2D = new Size2D(232, 80);
                clockText[0].HorizontalAlignment = HorizontalAlignment.Center;
                clockText[0].VerticalAlignment = VerticalAlignment.Top;
            }

            if (!clockText[1].MultiLine)
            {
                clockText[1].Position2D = new Position2D(0, 96);
                clockText[1].Size2D = new Size2D(232, 80);
                clockText[1].HorizontalAlignment = HorizontalAlignment.Center;
                clockText[1].VerticalAlignment = VerticalAlignment.Top;
            }

            if (!clockText[2].MultiLine)
            {
                clockText[2].Position2D = new Position2D(0, 145);
                clockText[2].Size2D = new Size2D(232, 80);
                clockText[2].HorizontalAlignment = HorizontalAlignment.Center;
                clockText[2].VerticalAlignment = VerticalAlignment.Top;
            }

            // The Position2D given here is the one that stays in the second layout. In the default
            // layout SetTextPosition moves it on each tick.
            weatherInfo = new TextLabel()
            {
                MultiLine = TEXT_MULTILINE,
                TextColor = NUIColor.White,
                PointSize = WEATHER_TEXT_SIZE,
                FontFamily = WEATHER_TEXT_FONT,
                Opacity = 100,
                Position2D = new Position2D(584, 98)
            };

            if (!TEXT_MULTILINE)
            {
                weatherInfo.Size2D = new Size2D(66, 56);
                weatherInfo.HorizontalAlignment = HorizontalAlignment.Center;
                weatherInfo.VerticalAlignment = VerticalAlignment.Center;
            }

            // The icon starts as sunny until the first weather update replaces it.
            weatherIcon = new ImageView()
            {
                ResourceUrl = resourcePathDictionary["sunny"],
                Size2D = new Size2D(WEATHER_ICON_W, WEATHER_ICON_H),
                Position2D = new Position2D(548, 108)
            };

            for (int i = 0; i < clockText.Length; i++)
            {
                clockWeatherView.Add(clockText[i]);
            }

            // To prevent null handling
            if (mode != "clock_wheather_partial2")
            {
                infoLineImgView = new ImageView()
                {
                    ResourceUrl = WEATHER_ICON_PATH + "info_line.png",
                    Size2D = new Size2D(2, 30)
                };
                clockWeatherView.Add(infoLineImgView);

                locationInfo = new TextLabel()
                {
                    MultiLine = true,
                    TextColor = NUIColor.White,
                    PointSize = pointSizes[1],
                    FontFamily = fonts[1],
                    Opacity = 100
                };
                clockWeatherView.Add(locationInfo);
            }

            clockWeatherView.Add(weatherInfo);
            clockWeatherView.Add(weatherIcon);

            parentView.Add(clockWeatherView);

            // The timer is started before the first weather update. Clock texts stay empty until
            // the first tick, because only weather is filled in below.
            InitTimer();

            try {
                // A failure while fetching or applying weather is logged here and does not stop
                // the view from being returned.
                UpdateClockWeatherView();
            }
            catch {
                FSLogger.Error("Exception raised in checking wallState");
            }
            return clockWeatherView;
        }

        /*
        * @brief Move text position depending on the text size promisely.
        */
        public void SetTextPosition()
        {
            // In the second layout the adjust flag is off, so the fixed positions from CreateView
            // stay in place.
            if (!FLAG_ADJUST_POSITON) // FWH partial-2
                return;

            clockText[0].Position = new Position(0, 0, 0);

            // The date row is laid out left to right from the natural widths of the current texts,
            // so this must run after the texts are set. The timer tick keeps that order. With a
            // date width of 120 and a weekday width of 50, the weekday goes to x 128, the line to
            // 186 and the temperature to 196, and a temperature width of 40 puts the icon at 244.
            clockText[1].Position = new Position(0, DATE_TEXT_Y, 0);
            clockText[2].Position = new Position(clockText[1].NaturalSize2D.Width + 8, DATE_TEXT_Y, 0);

            if (infoLineImgView != null)
            {
                infoLineImgView.Position = new Position(clockText[1].NaturalSize2D.Width + 8 + clockText[2].NaturalSize2D.Width + 8, DATE_TEXT_Y, 0);
            }

            weatherInfo.Position = new Position(clockText[1].NaturalSize2D.Width + 8 + clockText[2].NaturalSize2D.Width + 8 + 10, DATE_TEXT_Y, 0);
            weatherIcon.Position = new Position(clockText[1].NaturalSize2D.Width + 8 + clockText[2].NaturalSize2D.Width + 8 + 10 + weatherInfo.NaturalSize2D.Width + 8, DATE_TEXT_Y, 0);


            if (locationInfo != null)
            {
                locationInfo.Position = new Position(0, LOCATION_INFO_Y, 0);
            }
        }

        /*
        * @brief Deactivate and destroy clock widget agent.
        */
        public void Deactivate()
        {
            FSLogger.Debug("ClockWeatherPartialView is Deactivated");
            // The timer is stopped before the view is removed, so no tick writes to labels that
            // have already been disposed.
            TimerDeinit(clockTimer);

            // The null check makes a second call to Deactivate, or a call before CreateView, skip
            // the removal.
            if (clockWeatherView != null)
            {
                parentView.Remove(clockWeatherView);
                clockWeatherView.Dispose();
                clockWeatherView = null;
            }
        }

        /*
        * @brief Show or hide clock view if wallpaper state changed
        * @param[in] isOverlaid Value to distinguishment whether an wall is overlaid or not.
        */
        public void setOverlaid(bool isOverlaid)
        {
            FSLogger.Info(string.Format("isOverlaid {0}", isOverlaid));
            // Full opacity marks the panel as visible. PlayTts tests for exactly 100, so these two
            // values also control whether speech plays.
            if (isOverlaid)
            {
                if (clockWeatherView != null)
                {
                    clockWeatherView.Opacity = 100;
                }
            }
            else
            {
                if (clockWeatherView != null)
                {
                    clockWeatherView.Opacity = 0;
                }
            }
        }

        #endregion
        /*-----------------------------------------------------------------------------
        .	Private Methods
        ------------------------------------------------------------------------------*/
        #region Private Methods

        /*
        * @brief Update weather data and view
        */
        private void UpdateClockWeatherView()
        {
            // This asks the linker to refresh its data before reading it. UpdateWeatherInfo only
            // re-reads whatever data the linker already holds.
            weatherServerLinker.Update();
            UpdateWeatherView(weatherServerLinker.GetData());
        }

        /*
        * @brief Initialize update timer
        */
        private void InitTimer()
        {
            // Failures here are swallowed, leaving clockTimer possibly unset, and TimerDeinit
            // tolerates that case.
            try
            {
                // TIMER_INTERVAL is in milliseconds, so the clock refreshes once per second.
                clockTimer = new Timer(TIMER_INTERVAL);
                clockTimer.Tick += UpdateTimerTick;
                clockTimer.Start();
            }
            catch{}
        }

        /*
        * @brief This event is called at every tick of timeinterval and updates clock
        * @param[in] source The class instance for called
        * @param[in] e The EventInfo, contains data of tick
        */
        private bool UpdateTimerTick(object source, Timer.TickEventArgs e)
        {
            // The texts are updated before positions are recomputed, because SetTextPosition
            // measures the new texts.
            UpdateClockInfo();
            SetTextPosition();

            // Returning true keeps the NUI timer running for the next tick.
            return true;
        }

        /*
        * @brief This method update the date and time displayed on watch screen.
        * This method is also called by UpdateTimerTick() every 1000ms to update current time.
        */
        public void UpdateClockInfo()
        {
            if (mode == "clock_wheather_partial2") // FWH partail-2
            {
                UpdatePatial2Info();
            }
            else
            {
                try
                {
                    // The time is shown in 12-hour form with hour 0 shown as 12 and the culture's
                    // AM/PM designator added, so 13:05 becomes "1:05PM".
                    clockText[0].Text
                        = (TimeUtil.CurrentTime.Hour % 12 == 0 ? "12" : (TimeUtil.CurrentTime.Hour % 12).ToString())
                        + ":" + TimeUtil.CurrentTime.Minute.ToString("D2")
                        + String.Format("{0:tt}", TimeUtil.CurrentTime); // current time

                    clockText[1].Text = GetYearMonthDay(countryCode, true);
                    clockText[2].Text = GetWeekDay(countryCode, true);

                    // The speech strings are taken before FixLTRText adds its mark, so the spoken
                    // text does not contain it.
                    ttsTime = clockText[0].Text.ToString();
                    ttsDate = clockText[1].Text.ToString() + clockText[2].Text.ToString();
                }
                catch
                {
                    // This fallback repeats the same formatting using DateTime.Now.
                    FSLogger.Debug("Fail to get currentTime. Set default string.");
                    clockText[0].Text
                        = (DateTime.Now.Hour % 12 == 0 ? "12" : (DateTime.Now.Hour % 12).ToString())
                        + ":" + DateTime.Now.Minute.ToString("D2")
                        + String.Format("{0:tt}", DateTime.Now); // current time

                    clockText[1].Text = GetYearMonthDay(countryCode, false);
                    clockText[2].Text = GetWeekDay(countryCode, false);

                    ttsTime = clockText[0].Text.ToString();
                    ttsDate = clockText[1].Text.ToString() + clockText[2].Text.ToString();
                }
                FSLogger.Debug("clockText[0].Text " + clockText[0].Text);
                FSLogger.Debug("clockText[1].Text " + clockText[1].Text);
                FSLogger.Debug("clockText[2].Text " + clockText[2].Text);

                // The time and weekday get a left-to-right mark, but the date label does not.
                clockText[0].Text = FixLTRText(clockText[0].Text);
                clockText[2].Text = FixLTRText(clockText[2].Text);
            }
        }

        /// <summary>
        /// The second layout fills two date labels and an upper-cased short weekday. It sets no
        /// speech strings, so PlayTts speaks empty time and date parts in this mode.
        /// </summary>
        private void UpdatePatial2Info() // FWH partial-2
        {
            try
            {
                GetMonthDay(countryCode, true, ref clockText[0], ref clockText[1]);
                clockText[2].Text = GetWeekDay(countryCode, true, true)?.ToUpperInvariant();
            }
            catch
            {
                FSLogger.Debug("Fail to get currentTime. Set default string.");
                GetMonthDay(countryCode, false, ref clockText[0], ref clockText[1]);
                clockText[2].Text = GetWeekDay(countryCode, false, true)?.ToUpperInvariant();
            }

            FSLogger.Debug("clockText[0].Text " + clockText[0].Text);
            FSLogger.Debug("clockText[1].Text " + clockText[1].Text);
            FSLogger.Debug("clockText[2].Text " + clockText[2].Text);
        }

        /*
        * @brief Update weather data and view
        */
        public void UpdateWeatherInfo()
        {
            FSLogger.Debug("UpdateWeatherInfo()");
            UpdateWeatherView(weatherServerLinker.GetData());
        }

        /*
        * @brief This method update weather data and view
        */
        private void UpdateWeatherView(WeatherServerData data)
        {
            FSLogger.Debug("UpdateWeatherView Temperature[" + data.TemperatureText + "] [" + data.Location + "]");
            try
            {
                // The degree sign is appended to whatever text the data supplies.
                weatherInfo.Text = data.TemperatureText + "°";
                ttsTemperature = weatherInfo.Text;
                // An icon name missing from the dictionary throws here. The catch then overwrites
                // the temperature already written with a placeholder, but ttsTemperature keeps the
                // new value.
                weatherIcon.ResourceUrl = resourcePathDictionary[data.WeatherIcon];
                if (locationInfo != null)
                {
                    locationInfo.Text = data.Location;
                    ttsLocation = locationInfo.Text;
                }
            }
            catch
            {
                // In the placeholder state the speech strings are not cleared, so PlayTts repeats
                // the last values it received.
                weatherInfo.Text = "--'";
                weatherIcon.ResourceUrl = resourcePathDictionary["loading"];
                if (locationInfo != null)
                {
                    locationInfo.Text = "-----";
                }
            }

            if (locationInfo != null)
            {
                // The mark is added on both the success and the placeholder path.
                locationInfo.Text = FixLTRText(locationInfo.Text);
            }
        }

        private void TimerDeinit(Timer timer)
        {
            // The method returns when the handle is absent, which covers a failed InitTimer.
            if(!timer) return;
            timer.Stop();
            timer.Dispose();
            timer = null;
        }

        /*
        * @brief This method plays the clock and weather texts via TTS if the view is visible
        */
        public void PlayTts()
        {
            FSLogger.Debug("");
            try
            {
                if (clockWeatherView != null)
                {
                    FSLogger.Debug(String.Format("clockWeatherView.Opacity :{0}", clockWeatherView.Opacity));
                    // Speech is skipped while the panel is hidden by setOverlaid. If CreateView
                    // was never called, it plays anyway.
                    if (clockWeatherView.Opacity != 100) return;
                }
                FSLogger.Debug(ttsTime + ", " + ttsDate + ", " + ttsTemperature + ",  " + ttsLocation);
                // The parts are joined in a fixed order: time, date, temperature, location.
                string t = ttsTime + ", " + ttsDate + ", " + ttsTemperature + "," + ttsLocation;
                TtsPlayer.Play(t);
            }
            catch (Exception e)
            {
                FSLogger.Exception(e);
            }
        }

        internal string FixLTRText(string text)
        {
            // U+200E is the Unicode left-to-right mark. Putting it in front makes the label lay
            // the text out left to right even in right-to-left locales.
            return '\u200E' + text;
        }

        #endregion

        /*-----------------------------------------------------------------------------
        .	Constant, Member Variables
        ------------------------------------------------------------------------------*/
        #region Constant, Member Variables
        // custom infromation
        private WeatherServerLinker weatherServerLinker = WeatherServerLinker.Instance;
        /// <summary>
        /// This is filled in the constructor and decides the date order and weekday form.
        /// </summary>
        private string countryCode; // Vconf for getting country code
        private string countryVconfKey = "db/comss/countrycode"; // Vconf key for getting country code

        /// <summary>
        /// Being static, this value is shared by all instances. Configuration replaces it with the
        /// large-icon folder for the second layout.
        /// </summary>
        static private string WEATHER_ICON_PATH = Globals.BASE_PATH + "Resource/weather_small/";

        private static readonly uint TIMER_INTERVAL = 1000; // Update clock view every this interval
        private static readonly uint WEATHER_UPDATE_TIMER_INTERVAL = 3600000; // update weather intervar : 1hour

        // Constant variable
        private int CLOCK_VIEW_W = 200; // clock view width (default)
        private int CLOCK_VIEW_H = 100; // clock view height (default)
        /// <summary>
        /// The shared y offset of the date row in SetTextPosition.
        /// </summary>
        private static readonly int DATE_TEXT_Y = 53; // vertical position of dateText (default)
        /// <summary>
        /// The y offset of the location label in SetTextPosition.
        /// </summary>
        private static readonly int LOCATION_INFO_Y = 79; // vertical position of locationInfo (default)
        private int WEATHER_ICON_W = 24; // weather icon icon width (default)
        private int WEATHER_ICON_H = 24; // weather icon icon height (default)
        private string TEXT1_FONT = "QuavilorOneUI_600"; // clock hour, week font
        private string TEXT2_FONT = "QuavilorOneUI_400"; // date font
        private string TEXT3_FONT = "QuavilorOneUI_400"; // Day font, locationInfo, weatherInfo font
        private int TEXT1_SIZE = 47; // Hour, Month, Location font size
        private int TEXT2_SIZE = 26; // Day font size
        private int TEXT3_SIZE = 26; // Weekday font size
        private string WEATHER_TEXT_FONT = "QuavilorOneUI_400"; // Temperature font
        private int WEATHER_TEXT_SIZE = 26; // Temperature font size
        /// <summary>
        /// These defaults describe the horizontal layout. Configuration overrides them for the
        /// second layout.
        /// </summary>
        private bool TEXT_MULTILINE = true;
        private bool FLAG_ADJUST_POSITON = true;

        /// <summary>
        /// Set by InitTimer and released in Deactivate.
        /// </summary>
        private Timer clockTimer;

        // View
        private ImageView clockWeatherView;

        /// <summary>
        /// Created in CreateView. Methods that index it assume CreateView has already run.
        /// </summary>
        private TextLabel[] clockText;
        private TextLabel weatherInfo;
        private TextLabel locationInfo;
        private ImageView infoLineImgView;
        private ImageView weatherIcon;

        public class WindowInfo
        {
            public string ver { get; set; }
            public Info begin { get; set; }
            public Info end { get; set; }
            public string status { get; set; }
            public override string ToString()
            {
                // The begin and end parts are formatted through Info's own ToString.
                return string.Format("[ver:{0}, begin:{1}, end:{2}, status:{3}]", ver, begin, end, status);
            }
        }

        public class Info
        {
            public string state { get; set; }
            public string style { get; set; }
            public string mode { get; set; }
            public override string ToString()
            {
                return "[state:" + state + ",style:" + style + ",mode:" + mode + "]";
            }
        }

        /// <summary>
        /// Set in the constructor and compared against the second-layout string in several methods.
        /// </summary>
        private string mode = null;

        private Dictionary<string, string> resourcePathDictionary;

        private View parentView;

        /// <summary>
        /// These are filled by the clock and weather updates and read by PlayTts. Each starts empty
        /// so the spoken text is never null.
        /// </summary>
        private string ttsTime = "";
        private string ttsDate = "";
        private string ttsTemperature = "";
        private string ttsLocation = "";

        #endregion
    }

    // Structure
    internal class WeatherServerCoreData
    {
        /// <summary>
        /// A plain holder with public fields and no logic.
        /// </summary>
        public string Location;
        public string TemperatureText;
        public string WeatherText;
        public string WeatherIcon;
        public int Temperature;
    }
}
