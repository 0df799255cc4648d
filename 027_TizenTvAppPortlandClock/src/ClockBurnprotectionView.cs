using System.Diagnostics;
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.NUI;
using Tizen.TV.NUI.Component;
using Tizen.Applications;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.System;
using Tizen.TV.Application.Utility;

namespace Tizen.Tv.App.PortlandClock
{
    public class ClockBurnprotectionView
    {
        /// <summary>
        /// Data holder whose ToString prints all four properties in brackets; the begin and end
        /// values print through Info.ToString.
        /// </summary>
        public class WindowInfo
        {
            public string ver { get; set; }
            public Info begin { get; set; }
            public Info end { get; set; }
            public string status { get; set; }

            public override string ToString()
            {
                return string.Format("[ver:{0}, begin:{1}, end:{2}, status:{3}]",
                    ver, begin, end, status);
            }
        }

        /// <summary>
        /// Holds three string properties; ToString prints them in order, for example
        /// "[state:a,style:b,mode:c]".
        /// </summary>
        public class Info
        {
            public string state { get; set; }
            public string style { get; set; }
            public string mode { get; set; }

            public override string ToString()
            {
                return "[state:" + state + ",style:" + style + ",mode:"
                        + mode + "]";
            }
        }

        #region const static field

        static readonly string CLOCK_FONT_FAMILY_NAME = "QuavilorOneUI_300";
        /// <summary>
        /// Tick period in milliseconds, so the text is refreshed once a second.
        /// </summary>
        static readonly uint TIMER_INTERVAL = 1000;
        static readonly int CLOCK_VIEW_W = 300;
        /// <summary>
        /// Tall enough for both labels: the second label starts at 352 - 109 = 243, and 243 + 352 =
        /// 595.
        /// </summary>
        static readonly int CLOCK_VIEW_H = 595;
        static readonly int CLOCK_VIEW_MARGIN_TOP = 215;
        static readonly int CLOCK_TEXT_W = 300;
        static readonly int CLOCK_TEXT_H = 352;
        /// <summary>
        /// Vertical amount by which the minutes label overlaps the hours label, which pulls the two
        /// large digit rows closer together.
        /// </summary>
        static readonly int CLOCK_TEXT_OVERLAP = 109;
        static readonly float CLOCK_FONT_SIZE = 264f;
        #endregion

        #region field

        private string countryVconfKey = "db/comss/countrycode";
        private string countryCode;

        private Timer clockTimer;
        private Tizen.NUI.BaseComponents.View parentView;

        private Tizen.NUI.BaseComponents.View clockView;
        private TextLabel[] portlandClockText;

        #endregion

        #region constructor
        public ClockBurnprotectionView(Tizen.NUI.BaseComponents.View parent)
        {
            FSLogger.Debug("ClockBurnprotectionView constructor");

            parentView = parent;

            countryCode = Vconf.GetString(countryVconfKey);
        }
        #endregion

        #region public method
        /*
         * crate clock view.
         */
        public void CreateView()
        {
            FSLogger.Debug();

            // Centered horizontally on a 1080-wide screen: (1080 - 300) / 2 = 390.
            clockView = new Tizen.NUI.BaseComponents.View()
            {
                BackgroundColor = Tizen.NUI.Color.Transparent,
                Focusable = false,
                Size2D = new Size2D(CLOCK_VIEW_W, CLOCK_VIEW_H),
                Position2D = new Position2D((1080 - CLOCK_VIEW_W) / 2, CLOCK_VIEW_MARGIN_TOP),
            };
            AddPortlandClockText(clockView);

            parentView.Add(clockView);

            // The timer starts before the first update, so a failure in UpdateClockView is logged
            // without stopping the per-second refresh.
            InitTimer();
            try
            {
                UpdateClockView();
            }catch
            {
                FSLogger.Error("Exception raised");
            }
        }

        private void AddPortlandClockText(Tizen.NUI.BaseComponents.View view)
        {
            // Index 0 holds the hours and index 1 the minutes; UpdateClockInfo and SetTextPosition
            // rely on this order.
            portlandClockText = new TextLabel[2];

            string[] fontfamliyNames = new string[2] { CLOCK_FONT_FAMILY_NAME, CLOCK_FONT_FAMILY_NAME };
            float[] fontsizes = new float[2] { CLOCK_FONT_SIZE, CLOCK_FONT_SIZE };

            for (int i = 0; i < portlandClockText.Length; i++)
            {
                portlandClockText[i] = new TextLabel()
                {
                    MultiLine = true,
                    TextColor = Utility.Hex2Color(0xCCCCCC, 1f),
                    Size2D = new Size2D(CLOCK_TEXT_W, CLOCK_TEXT_H),
                    PointSize = fontsizes[i],
                    FontFamily = fontfamliyNames[i],
                    Opacity = 100f,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center,
                };
                view.Add(portlandClockText[i]);
            }
        }

        /*
         * set clock text position
         */
        public void SetTextPosition()
        {
            // The hours label sits at the top of the clock view; the minutes label goes 352 - 109
            // = 243 px below it.
            portlandClockText[0].Position = new Position(0, 0, 0);
            portlandClockText[1].Position = new Position(0, CLOCK_TEXT_H - CLOCK_TEXT_OVERLAP, 0);
        }

        /*
         * release resource
         */
        public void Deactivate()
        {
            FSLogger.Debug("Clock is Deactivated");

            // Hiding the window comes first, so the removal and disposal that follow are not seen
            // on screen.
            HideClockView();
            parentView.Remove(clockView);

            TimerDeinit(clockTimer);

            clockView.Dispose();
            clockView = null;
        }

        private void UpdateClockView()
        {
            ShowClockView();
        }

        /*
         * show clock view.
         */
        public void ShowClockView()
        {
            FSLogger.Debug("Show clock!");
            global::Tizen.NUI.Window.Instance.Show();
        }

        /*
         * hide clock view.
         */
        public void HideClockView()
        {
            FSLogger.Debug("Hide clock!");
            global::Tizen.NUI.Window.Instance.Hide();
        }

        private void InitTimer()
        {
            try
            {
                clockTimer = new Timer(TIMER_INTERVAL);
                clockTimer.Tick += UpdateTimerTick;
                clockTimer.Start();
            }catch{}
        }

        #endregion

        #region private method

        /// <summary>
        /// Returning true keeps the NUI timer repeating; each tick sets the text and then reapplies
        /// the fixed label positions.
        /// </summary>
        private bool UpdateTimerTick(object source, Timer.TickEventArgs e)
        {
            UpdateClockInfo();
            SetTextPosition();
            return true;
        }

        public void UpdateClockInfo()
        {
            try
            {
                // Hours are always two digits: 0 gives "00" and 9 gives "09".
                portlandClockText[0].Text = (TimeUtil.CurrentTime.Hour % 24) == 0 ? "00" : ((TimeUtil.CurrentTime.Hour % 24)).ToString("D2");
                portlandClockText[1].Text = TimeUtil.CurrentTime.Minute.ToString("D2");
            }
            catch
            {
                FSLogger.Debug("Fail to get currentTime. Set default string.");
                portlandClockText[0].Text = (DateTime.Now.Hour % 24) == 0 ? "00" : ((DateTime.Now.Hour % 24)).ToString("D2");
                portlandClockText[1].Text = DateTime.Now.Minute.ToString("D2");
            }
        }

        /// <summary>
        /// A null timer returns at once, so this can run when InitTimer failed before assigning
        /// clockTimer.
        /// </summary>
        private void TimerDeinit(Timer timer)
        {
            if (timer == null)
                return;

            timer.Stop();
            timer.Dispose();
            timer = null;
        }

        #endregion
    }
}
