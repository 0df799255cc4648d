/*
 * Draws a full-window 12-hour clock as four sections of digit images plus an AM or PM image, and
 * animates them sideways when the time changes. CreateView must run first; it builds the view tree
 * and the two reusable animations. Show starts a timer and plays the appear animation once. After
 * that, each tick calls Update, which plays a number-change animation when the hour or minute
 * differs from the last one drawn. AnimBlock and appearDone, set by the animation Finished
 * handlers, stop a new animation from starting while one is running. Hide and Deactivate stop the
 * timer and park every image off screen; Deactivate also disposes the whole tree.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Interop = System.Runtime.InteropServices;
using Tizen.TV.Application.Utility;
using static Tizen.NUI.BaseComponents.ImageView;
using Tizen.TV.System;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.TV.Service.VIV
{
    public class ClockSimpleView
    {
        #region Private members
        /// <summary>
        /// Read once in the constructor through Vconf.GetString; the result is only logged here.
        /// </summary>
        private string countryVconfKey = "db/comss/countrycode";
        private string countryCode;

        /// <summary>
        /// Supplied by the caller; backgroundView is added to it in CreateView and removed from it
        /// in Deactivate.
        /// </summary>
        private View parentView;

        /// <summary>
        /// Exists only between Show and Hide; InitTimer creates it and DeinitTimer disposes it.
        /// </summary>
        private Timer clockTimer;

        // GUI
        private View backgroundView; // 화면 전부 차지
        /// <summary>
        /// Indexed from Define.SECTION_FIRST to Define.SECTION_LAST: hour tens, hour units, minute
        /// tens, minute units.
        /// </summary>
        private SectionView[] sectionViews; // 1st~4th 4개의 섹션을 가진다.
        private ImageView amView; // 오전 표시
        private ImageView pmView; // 오후 표시

        // Animation
        private Animation appearAnim;
        private bool appearDone = false; // 첫 시작시 appear 애니메이션이 끝났는지 여부
        /// <summary>
        /// Rebuilt on every minute or hour change; its Finished handler swaps the current and next
        /// digit images in all sections.
        /// </summary>
        private Animation numberChangeAnim;
        #endregion

        #region Simple Number Change Variables
        /// <summary>
        /// Holds the raw 0-23 hour, not the 12-hour value that is drawn, so 0:05 and 12:05 count as
        /// different hours.
        /// </summary>
        private int tempHourNum = 0; // 앱 시작 시 업데이트를 위해 초기값은 어떤 값이든 상관 없음
        private int tempMinNum = 0; // 앱 시작 시 업데이트를 위해 초기값은 어떤 값이든 상관 없음
        private bool tempIsAM = true;
        /// <summary>
        /// True from the moment either animation is played until its Finished handler runs; Update
        /// does nothing while it is set.
        /// </summary>
        private bool AnimBlock { get; set; } = false; // Animation combine issue 방지를 위함
        #endregion

        #region Constructor
        /// <summary>
        /// Only stores the parent and reads the country code; no views exist until CreateView is
        /// called.
        /// </summary>
        public ClockSimpleView(View parent)
        {
            parentView = parent;
            FSLogger.Debug(string.Format("parentView width: {0}", parentView.Size2D.Width));

            countryCode = Vconf.GetString(countryVconfKey);
            FSLogger.Debug("country code = " + countryCode);
        }
        #endregion

        #region Public functions
        /// <summary>
        /// Builds the background, the four sections, both meridiem images and both animations, and
        /// returns the background already added to the parent. Show, Update and the Prepare/Play
        /// methods index into sectionViews and use the animations, so they need this call first.
        /// </summary>
        public View CreateView()
        {
            FSLogger.Debug("CreateView");

            // Fills the window, centred on the parent, and clips to its own bounds so images
            // parked outside it are not drawn.
            backgroundView = new View()
            {
                Size2D = new Size2D(Define.WINDOW_W, Define.WINDOW_H),
                Position2D = new Position2D(0, 0),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.Center,
                PivotPoint = PivotPoint.Center,
                BackgroundColor = Define.BG_COLOR,
                ClippingMode = ClippingModeType.ClipToBoundingBox
            };
            parentView.Add(backgroundView);

            sectionViews = new SectionView[Define.SECTION_MAX];
            // Each section places itself at SECTION_W * order inside the background, so the
            // sections sit side by side from left to right.
            for (int i = 0; i < Define.SECTION_MAX; i++)
            {
                sectionViews[i] = new SectionView(i);
                sectionViews[i].CreateView();
                backgroundView.Add(sectionViews[i]);
            }

            // amView
            amView = new ImageView()
            {
                Size2D = new Size2D(Define.MERIDIEM_W, Define.MERIDIEM_H),
                Position2D = new Position2D(Define.MERIDIEM_HIDE_X, Define.MERIDIEM_Y),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,
                ResourceUrl = Globals.BASE_PATH + "Resource/clock_02/c2_am.png"

            };
            backgroundView.Add(amView);
            // Both meridiem images start at MERIDIEM_HIDE_X and are raised above the sections so
            // they are never covered by a digit.
            amView.RaiseToTop();

            // pmView
            pmView = new ImageView()
            {
                Size2D = new Size2D(Define.MERIDIEM_W, Define.MERIDIEM_H),
                Position2D = new Position2D(Define.MERIDIEM_HIDE_X, Define.MERIDIEM_Y),
                PositionUsesPivotPoint = true,
                ParentOrigin = ParentOrigin.TopRight,
                PivotPoint = PivotPoint.TopRight,
                ResourceUrl = Globals.BASE_PATH + "Resource/clock_02/c2_pm.png"

            };
            backgroundView.Add(pmView);
            pmView.RaiseToTop();

            // Animation
            appearAnim = new Animation(AnimDefine.AppearAnim.TOTAL_DURATION);
            appearAnim.DefaultAlphaFunction = AnimDefine.FABRIC_COVER_IN_OUT;
            // StopFinal makes a stopped animation leave its targets at their end values, so a
            // Clear from Hide does not leave digits half-way.
            appearAnim.EndAction = Animation.EndActions.StopFinal;
            appearAnim.Finished += OnAppearAnimFinished;

            numberChangeAnim = new Animation(AnimDefine.NumberChangeAnim.TOTAL_DURATION);
            numberChangeAnim.DefaultAlphaFunction = AnimDefine.FABRIC_COVER_IN_OUT;
            numberChangeAnim.EndAction = Animation.EndActions.StopFinal;
            numberChangeAnim.Finished += OnNumberChangeAnimFinished;

            return backgroundView;
        }

        /// <summary>
        /// Timer callback path. Changes are skipped until the first appear animation has finished
        /// and while any animation is running; a minute missed this way is picked up on a later
        /// tick, because the comparison is against the last values drawn.
        /// </summary>
        public void Update()
        {
            FSLogger.Debug(string.Format("appearDone: {0} AnimBlock: {1}", appearDone, AnimBlock));
            if (appearDone && !AnimBlock)
            {
                UpdateClockGUI();
            }
        }

        /// <summary>
        /// Hide runs first, while every view still exists, so the timer stops and the images are
        /// reset before anything is disposed. Children are then released before their parents:
        /// animations, meridiem images, sections, and finally the background. Each step checks for
        /// null, so a second call, or a call before CreateView, does nothing more.
        /// </summary>
        public void Deactivate()
        {
            FSLogger.Debug("Clock is Deactivated");

            Hide();

            // Animation release
            if (appearAnim != null)
            {
                appearAnim.Clear();
                appearAnim.Finished -= OnAppearAnimFinished;
                appearAnim.Dispose();
                appearAnim = null;
            }
            if (numberChangeAnim != null)
            {
                numberChangeAnim.Clear();
                numberChangeAnim.Finished -= OnNumberChangeAnimFinished;
                numberChangeAnim.Dispose();
                numberChangeAnim = null;
            }

            // amView release
            if (amView != null)
            {
                backgroundView?.Remove(amView);
                amView.Dispose();
                amView = null;
            }

            // pmView release
            if (pmView != null)
            {
                backgroundView?.Remove(pmView);
                pmView.Dispose();
                pmView = null;
            }

            // sectionViews release
            if (sectionViews != null)
            {
                for (int i = 0; i < sectionViews.Length; i++)
                {
                    backgroundView?.Remove(sectionViews[i]);
                    sectionViews[i].DestroyView();
                    sectionViews[i].Dispose();
                    sectionViews[i] = null;
                }
                sectionViews = null;
            }

            // backgroundView release
            if (backgroundView != null)
            {
                parentView?.Remove(backgroundView);
                backgroundView.Dispose();
                backgroundView = null;
            }
        }

        /// <summary>
        /// Requires CreateView to have been called; the forced first update plays the appear
        /// animation, and the timer's own updates only take effect after that animation has
        /// finished.
        /// </summary>
        public void Show()
        {
            FSLogger.Debug("show");

            InitTimer();

            // 첫 업데이트 강제 실행
            UpdateClockGUI(true);
        }

        /// <summary>
        /// Clears both animations and moves every digit and meridiem image back to its hidden
        /// position. Resetting appearDone means the next Show must replay the appear animation
        /// before ticks update the clock.
        /// </summary>
        public void Hide()
        {
            FSLogger.Debug("hide");

            DeinitTimer();

            appearAnim?.Clear();
            numberChangeAnim?.Clear();

            HideAllNumberView();

            appearDone = false;
        }
        #endregion

        #region Private nested class
        /// <summary>
        /// One of the four clock columns. It holds two digit images so the outgoing and incoming
        /// digit can slide at the same time, and a divider on its right edge for every section but
        /// the last.
        /// </summary>
        private class SectionView : View
        {
            private ImageView numberA;
            private ImageView numberB;
            private View divider;

            private int order;

            /// <summary>
            /// Static, so a single flag covers all four sections; SwitchNumberView flips which
            /// image is current in every section at once. This only works because the number-change
            /// animation always replaces all four sections together.
            /// </summary>
            private static bool isNumACurrentView = true;
            public ImageView CurrentNumber
            {
                get
                {
                    return isNumACurrentView ? numberA : numberB;
                }
            }
            public ImageView NextNumber
            {
                get
                {
                    return isNumACurrentView ? numberB : numberA;
                }
            }

            public SectionView(int order)
            {
                // Accepts only SECTION_FIRST through SECTION_LAST; any other order throws, because
                // the order indexes Define.NUM_X and sets the section's position.
                if (order < Define.SECTION_FIRST || order > Define.SECTION_LAST)
                {
                    throw new Exception(string.Format("order [{0}] is invalid !!!", order));
                }

                this.order = order;
            }

            public void CreateView()
            {
                FSLogger.Debug(string.Format("### Create SectionView : {0}", order));

                int startX = Define.SECTION_W * order;
                // NUM_X holds window-relative positions; subtracting the section's own left edge
                // turns them into section-local ones. Adding NUM_X_ANIM_DISTANCE gives the same
                // hidden position that GetNumberViewHidePosX returns, so both digit images start
                // out hidden.
                int endX = Define.NUM_X[order] - startX + Define.NUM_X_ANIM_DISTANCE;

                Size2D = new Size2D(Define.SECTION_W, Define.SECTION_H);
                Position2D = new Position2D(startX, 0);
                PositionUsesPivotPoint = true;
                ParentOrigin = ParentOrigin.TopLeft;
                PivotPoint = PivotPoint.TopLeft;

                BackgroundColor = Color.Transparent;
                // ClipChildren crops the digit images to the section, so any part of a digit slid
                // past the section edge is not drawn.
                ClippingMode = ClippingModeType.ClipChildren;

                numberA = new ImageView()
                {
                    Size2D = new Size2D(Define.NUM_W, Define.NUM_H),
                    Position2D = new Position2D(endX, Define.NUM_Y[0]),
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.Center
                };
                Add(numberA);

                numberB = new ImageView()
                {
                    Size2D = new Size2D(Define.NUM_W, Define.NUM_H),
                    Position2D = new Position2D(endX, Define.NUM_Y[0]),
                    PositionUsesPivotPoint = true,
                    ParentOrigin = ParentOrigin.TopLeft,
                    PivotPoint = PivotPoint.Center
                };
                Add(numberB);

                // The last section has no divider; for the others the divider is anchored to the
                // right edge and raised above both digit images.
                if (order < Define.SECTION_LAST)
                {
                    divider = new View()
                    {
                        Size2D = new Size2D(Define.DIVIDER_W, Define.DIVIDER_H),
                        Position2D = new Position2D(0, 0),
                        PositionUsesPivotPoint = true,
                        ParentOrigin = ParentOrigin.CenterRight,
                        PivotPoint = PivotPoint.CenterRight,
                        BackgroundColor = Define.DIVIDER_COLOR
                    };
                    Add(divider);
                    divider.RaiseToTop();
                }
            }

            /// <summary>
            /// Removes and disposes the digit images and divider, leaving the section itself for
            /// the caller to remove and dispose.
            /// </summary>
            public void DestroyView()
            {
                FSLogger.Debug(string.Format("### Destroy SectionView : {0}", order));

                if (numberA != null)
                {
                    Remove(numberA);
                    numberA.Dispose();
                    numberA = null;
                }
                if (numberB != null)
                {
                    Remove(numberB);
                    numberB.Dispose();
                    numberB = null;
                }
                if (divider != null)
                {
                    Remove(divider);
                    divider.Dispose();
                    divider = null;
                }
            }

            /// <summary>
            /// Called only from OnNumberChangeAnimFinished, after the next images have slid into
            /// place. The appear animation does not call it, because it fills the current images
            /// directly.
            /// </summary>
            public static void SwitchNumberView()
            {
                isNumACurrentView = !isNumACurrentView;
            }
        }
        #endregion

        #region private core functions
        private void InitTimer()
        {
            try
            {
                // Any exception is only logged, leaving no timer; the clock then shows the first
                // time and never updates.
                clockTimer = new Timer(Define.TIMER_INTERVAL);
                clockTimer.Tick += UpdateTimerTick;
                clockTimer.Start();
            }
            catch (Exception e)
            {
                FSLogger.Error(e);
            }
        }

        private void DeinitTimer()
        {
            if (clockTimer != null)
            {
                clockTimer.Stop();
                clockTimer.Tick -= UpdateTimerTick;
                clockTimer.Dispose();
                clockTimer = null;
            }
        }

        /// <summary>
        /// Returning true keeps the NUI timer repeating.
        /// </summary>
        private bool UpdateTimerTick(object source, Timer.TickEventArgs e)
        {
            Update();

            return true;
        }

        private void UpdateClockGUI(bool firstUpdate = false)
        {
            int tempHourNumber, tempMinNumber;
            try
            {
                // If TimeUtil throws, the local system clock is used instead. Example: at 13:05,
                // hourIsAM is false and hourNum is 1; at 0:30, it is AM and hourNum is 12; at
                // 12:00, it is PM and hourNum is 12.
                tempHourNumber = TimeUtil.CurrentTime.Hour % 24;
                tempMinNumber = TimeUtil.CurrentTime.Minute;
            }
            catch
            {
                FSLogger.Debug("Fail to get currentTime. Set default time.");

                tempHourNumber = DateTime.Now.Hour % 24;
                tempMinNumber = DateTime.Now.Minute;
            }

            bool hourIsAM = tempHourNumber < 12 ? true : false;
            int hourNum = tempHourNumber % 12 == 0 ? 12 : tempHourNumber % 12;

            FSLogger.Debug("hourNum:" + tempHourNumber + " minNum:" + tempMinNumber + " isAM: " + hourIsAM);

            // A first update always animates, whatever the stored values; later updates animate
            // only when the raw hour or the minute has changed.
            if (firstUpdate)
            {
                PrepareAppearAnimation(hourNum, tempMinNumber);
                PlayAppearAnimation(hourIsAM);
            }
            else if (tempHourNum != tempHourNumber || tempMinNum != tempMinNumber)
            {
                PrepareNumberChangeAnimation(hourNum, tempMinNumber);
                PlayNumberChangeAnimation(hourIsAM);
            }

            // Stored even when no animation was started, so these always hold the last time seen.
            tempHourNum = tempHourNumber;
            tempMinNum = tempMinNumber;
            tempIsAM = hourIsAM;
        }

        /// <summary>
        /// Fills the current images, which the appear animation slides in. GetDigit splits 9 into 0
        /// and 9, and 12 into 1 and 2; each digit picks both the image file for its section and a
        /// vertical offset from Define.NUM_Y.
        /// </summary>
        private void PrepareAppearAnimation(int hour, int min)
        {
            GetDigit(hour, out int hourTens, out int hourUnits);
            GetDigit(min, out int minTens, out int minUnits);

            sectionViews[Define.SECTION_FIRST].CurrentNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_1st_{0}.png", hourTens);
            sectionViews[Define.SECTION_FIRST].CurrentNumber.PositionY = Define.NUM_Y[hourTens];

            sectionViews[Define.SECTION_SECOND].CurrentNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_2nd_{0}.png", hourUnits);
            sectionViews[Define.SECTION_SECOND].CurrentNumber.PositionY = Define.NUM_Y[hourUnits];

            sectionViews[Define.SECTION_THIRD].CurrentNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_3rd_{0}.png", minTens);
            sectionViews[Define.SECTION_THIRD].CurrentNumber.PositionY = Define.NUM_Y[minTens];

            sectionViews[Define.SECTION_LAST].CurrentNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_4th_{0}.png", minUnits);
            sectionViews[Define.SECTION_LAST].CurrentNumber.PositionY = Define.NUM_Y[minUnits];
        }

        /// <summary>
        /// Digit i starts i * APPEAR_INTERVAL after the start, so the sections enter one after
        /// another from left to right; the meridiem image slides in from time zero. AnimBlock holds
        /// off updates until OnAppearAnimFinished runs.
        /// </summary>
        private void PlayAppearAnimation(bool isAM)
        {
            appearAnim.Clear();

            for (int i = 0; i < Define.SECTION_MAX; i++)
            {
                int startTime = (i * AnimDefine.AppearAnim.APPEAR_INTERVAL);
                int endTime = startTime + AnimDefine.AppearAnim.APPEAR_DURATION;
                appearAnim.AnimateTo(sectionViews[i].CurrentNumber, AnimDefine.PosX, GetNumberViewShowPosX(i), startTime, endTime);
            }

            ImageView meridiemView = isAM ? amView : pmView;
            appearAnim.AnimateTo(meridiemView, AnimDefine.PosX, Define.MERIDIEM_SHOW_X, 0, AnimDefine.AppearAnim.APPEAR_DURATION);

            appearAnim.Play();
            AnimBlock = true;
        }

        private void OnAppearAnimFinished(object sender, EventArgs e)
        {
            AnimBlock = false;
            appearDone = true;

            FSLogger.Debug("OnAppearAnimFinished called");
        }

        /// <summary>
        /// Fills the next images, which are still parked at the hidden position, so the current
        /// digits stay visible until the animation moves them.
        /// </summary>
        private void PrepareNumberChangeAnimation(int hour, int min)
        {
            GetDigit(hour, out int hourTens, out int hourUnits);
            GetDigit(min, out int minTens, out int minUnits);

            sectionViews[Define.SECTION_FIRST].NextNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_1st_{0}.png", hourTens);
            sectionViews[Define.SECTION_FIRST].NextNumber.PositionY = Define.NUM_Y[hourTens];

            sectionViews[Define.SECTION_SECOND].NextNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_2nd_{0}.png", hourUnits);
            sectionViews[Define.SECTION_SECOND].NextNumber.PositionY = Define.NUM_Y[hourUnits];

            sectionViews[Define.SECTION_THIRD].NextNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_3rd_{0}.png", minTens);
            sectionViews[Define.SECTION_THIRD].NextNumber.PositionY = Define.NUM_Y[minTens];

            sectionViews[Define.SECTION_LAST].NextNumber.ResourceUrl = Globals.BASE_PATH + string.Format("Resource/clock_02/c2_4th_{0}.png", minUnits);
            sectionViews[Define.SECTION_LAST].NextNumber.PositionY = Define.NUM_Y[minUnits];
        }

        /// <summary>
        /// Visits sections from last to first, so the minute-units digit moves first. In each
        /// section the current image slides to the hidden position while the next image slides to
        /// the shown position, starting APPEAR_INTERVAL after that section's slide out begins. All
        /// four sections are animated even when only one digit changed.
        /// </summary>
        private void PlayNumberChangeAnimation(bool isAM)
        {
            numberChangeAnim.Clear();

            for (int i = 0; i < Define.SECTION_MAX; i++)
            {
                int disappearStartTime = i * AnimDefine.NumberChangeAnim.DISAPPEAR_INTERVAL;
                int disappearEndTime = disappearStartTime + AnimDefine.NumberChangeAnim.DISAPPEAR_DURATION;
                int appearStartTime = disappearStartTime + AnimDefine.NumberChangeAnim.APPEAR_INTERVAL;
                int appearEndTime = appearStartTime + AnimDefine.NumberChangeAnim.APPEAR_DURATION;

                int num = Define.SECTION_LAST - i; // 4th ~ 1st
                numberChangeAnim.AnimateTo(sectionViews[num].CurrentNumber, AnimDefine.PosX, GetNumberViewHidePosX(num), disappearStartTime, disappearEndTime);
                numberChangeAnim.AnimateTo(sectionViews[num].NextNumber, AnimDefine.PosX, GetNumberViewShowPosX(num), appearStartTime, appearEndTime);
            }

            // The image for the other half of the day is sent to the hidden position and the
            // matching one to the shown position. When AM or PM has not changed, the shown image
            // is animated to where it already is, and the hidden one stays hidden.
            ImageView hideView = amView, showView = pmView;
            if (isAM)
            {
                hideView = pmView;
                showView = amView;
            }
            numberChangeAnim.AnimateTo(hideView, AnimDefine.PosX, Define.MERIDIEM_HIDE_X, 0, AnimDefine.NumberChangeAnim.MERIDIUM_DURATION);
            numberChangeAnim.AnimateTo(showView, AnimDefine.PosX, Define.MERIDIEM_SHOW_X, AnimDefine.NumberChangeAnim.MERIDIUM_INTERVAL, AnimDefine.NumberChangeAnim.MERIDIUM_INTERVAL + AnimDefine.NumberChangeAnim.MERIDIUM_DURATION);

            numberChangeAnim.Play();
            AnimBlock = true;
        }

        /// <summary>
        /// Once the slide is finished, the images now on screen become the current ones for the
        /// next change.
        /// </summary>
        private void OnNumberChangeAnimFinished(object sender, EventArgs e)
        {
            AnimBlock = false;
            SectionView.SwitchNumberView();
        }

        /// <summary>
        /// Assumes a value from 0 to 99, as hours and minutes are; for example 47 gives 4 and 7.
        /// The return value is always true.
        /// </summary>
        private bool GetDigit(int number, out int tensDigit, out int unitsDigit)
        {
            tensDigit = number / 10;
            unitsDigit = number % 10;

            return true;
        }

        /// <summary>
        /// Section-local x at which a digit is fully shown: its window position in NUM_X minus the
        /// section's left edge.
        /// </summary>
        private int GetNumberViewShowPosX(int index)
        {
            if (index < Define.SECTION_FIRST || index > Define.SECTION_LAST)
            {
                throw new Exception(string.Format("index [{0}] is invalid !!!", index));
            }

            return Define.NUM_X[index] - (Define.SECTION_W * index);
        }

        /// <summary>
        /// The shown position shifted by NUM_X_ANIM_DISTANCE; the same value CreateView gives as
        /// the start position.
        /// </summary>
        private int GetNumberViewHidePosX(int index)
        {
            if (index < Define.SECTION_FIRST || index > Define.SECTION_LAST)
            {
                throw new Exception(string.Format("index [{0}] is invalid !!!", index));
            }

            return Define.NUM_X[index] - (Define.SECTION_W * index) + Define.NUM_X_ANIM_DISTANCE;
        }

        /// <summary>
        /// Also called from Hide before CreateView and after Deactivate, so the sections and both
        /// meridiem images are checked for null. Both images in each section are moved, as either
        /// one may be the current image.
        /// </summary>
        private void HideAllNumberView()
        {
            // 숨길 위치가 동일하므로 섹션에 중복 호출하지 않기 위한 방식
            int posHide = GetNumberViewHidePosX(Define.SECTION_FIRST);

            if (sectionViews != null)
            {
                sectionViews[Define.SECTION_FIRST].CurrentNumber.PositionX = posHide;
                sectionViews[Define.SECTION_FIRST].NextNumber.PositionX = posHide;

                posHide = GetNumberViewHidePosX(Define.SECTION_SECOND);
                sectionViews[Define.SECTION_SECOND].CurrentNumber.PositionX = posHide;
                sectionViews[Define.SECTION_SECOND].NextNumber.PositionX = posHide;

                posHide = GetNumberViewHidePosX(Define.SECTION_THIRD);
                sectionViews[Define.SECTION_THIRD].CurrentNumber.PositionX = posHide;
                sectionViews[Define.SECTION_THIRD].NextNumber.PositionX = posHide;

                posHide = GetNumberViewHidePosX(Define.SECTION_LAST);
                sectionViews[Define.SECTION_LAST].CurrentNumber.PositionX = posHide;
                sectionViews[Define.SECTION_LAST].NextNumber.PositionX = posHide;
            }

            if (amView != null)
            {
                amView.PositionX = Define.MERIDIEM_HIDE_X;
            }
            if (pmView != null)
            {
                pmView.PositionX = Define.MERIDIEM_HIDE_X;
            }
        }
        #endregion
    }
}
