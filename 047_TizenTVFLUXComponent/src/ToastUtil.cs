/*
 * Shows one shared toast message centered on the default layer and hides it after a delay. The
 * root layout and the toast are created on the first BakeToast call and reused afterwards. Each
 * call replaces the text and restarts a single timer, whose tick disposes the timer and plays the
 * disappear animation.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

namespace Tizen.TV.FLUX.Component
{
    /// <summary>
    /// UI FW Toast Popup Util 클래스
    /// </summary>
    public class ToastUtil
    {
        /// <summary>
        /// Shared by all calls, so a new message replaces the one shown instead of stacking a
        /// second toast.
        /// </summary>
        private static PopupToast popupToast = null;
        private static RootLayout rootLayout = null;
        private static Timer timer = null;

        /// <summary>
        /// <para>Toast 생성 Method</para>
        /// <param name="message">생성할 메세지</param>
        /// <param name="duration">메세지가 사라지는 시간</param>
        /// </summary>
        public static PopupToast BakeToast(string message, int duration = 3000)
        {
            if (message == null)
            {
                throw new ArgumentNullException("message", "message cannot be null");
            }

            if (popupToast == null)
            {
                CreateToast();
            }

            popupToast.MessageText = message;
            rootLayout?.UpdateLayout();

            // Calling again while a toast is visible drops the old timer, so only the latest
            // duration counts; with the default of 3000 the toast hides after three seconds.
            CreateTimer((uint)duration);

            return popupToast;
        }

        private static void CreateToast()
        {
            if (rootLayout == null)
            {
                rootLayout = new RootLayout(Window.Instance.GetDefaultLayer());
                rootLayout.LayoutParam.Align = Aligns.Center;
            }

            popupToast = new PopupToast("P_PopupToast_03")
            {
                UnitSize = new UnitSize(10, 10)
            };

            rootLayout.Add(popupToast);
        }

        private static void CreateTimer(uint millisecond)
        {
            // Disposing the previous timer first keeps at most one timer, and so at most one
            // pending hide.
            DisposeTimer();

            timer = new Timer(millisecond);
            timer.Tick += TimerTick;

            if (popupToast != null)
            {
                rootLayout?.RaiseToTop();
                popupToast.ShowWithAppearAnimation();
            }

            timer.Start();
        }

        private static void DisposeTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer.Tick -= TimerTick;

                timer.Dispose();
                timer = null;
            }
        }

        private static bool TimerTick(object source, EventArgs e)
        {
            DisposeTimer();

            if (popupToast != null)
            {
                popupToast.HideWithDisappearAnimation();
            }

            // Returning false tells the timer not to fire again.
            return false;
        }
    }
}
