/*
 * Shows a short toast message that is also spoken. A lazily created singleton builds a
 * non-focusable toast in its own layer, plus a 3000 ms timer. Show adds the layer to the window,
 * sets the text, raises the layer, plays the message through TtsWrapper and starts the timer. The
 * tick takes the layer off the window again. Speech placement is Front when
 * MessageBoxView.IsWaitToastPopup is true and Standalone otherwise.
 */
using System;
using System.Collections.Generic;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;
using Tizen.NUI.UIComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.ViewPlugin.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
    internal class ToastPopupView : IDisposable
    {
        // Singleton
        private static ToastPopupView instance = null;
        public static ToastPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastPopupView();
                }
                return instance;
            }
        }

        private Timer timer = null;

        private Layer layer = null;

        private PopupToast toast = null;

        /// <summary>
        /// Each call adds the layer to the window again, because the timer tick removes it rather
        /// than hiding the toast.
        /// </summary>
        public void Show(ToastPopup toastPopup)
        {
            Window.Instance.AddLayer(layer);
            toast.MessageText = toastPopup.Message();
            toast.UpdateLayout();
            toast.Show();

            layer.RaiseToTop();
            FSLogger.Debug(string.Format("IsWait = {0}, message={1}", MessageBoxView.Instance.IsWaitToastPopup, toastPopup.Message()));
            TtsWrapper.GetInstance().Play(
                toastPopup.Message(),
                MessageBoxView.Instance.IsWaitToastPopup ?
                TtsWrapper.ContentPosition.Front : TtsWrapper.ContentPosition.Standalone);

            timer.Start();

        }

        private ToastPopupView()
        {
            layer = new Layer();

            toast = new PopupToast("P_PopupToast_01");
            toast.Name = "EdenToast";
            toast.UnitSize = new UnitSize(177, 10);
            toast.Focusable = false;
            toast.PositionUsesPivotPoint = true;
            toast.ParentOrigin = ParentOrigin.Center;
            toast.PivotPoint = PivotPoint.Center;
            layer.Add(toast);

            // Fires 3000 ms after Start, which sets how long the toast stays on screen.
            timer = new Timer(3000);
            timer.Tick += OnToastPopupTimerTick;
        }

        /// <summary>
        /// Hides the toast by removing its whole layer from the window. The toast itself stays
        /// shown inside the layer, ready for the next Show.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            Window.Instance.RemoveLayer(layer);
            return true;
        }


        /// <summary>
        /// Releases the toast and the layer first, then stops the timer and unhooks the tick before
        /// disposing the timer.
        /// </summary>
        public void Dispose()
        {
            layer.Remove(toast);
            toast.Dispose();
            toast = null;
            layer.Dispose();
            layer = null;

            timer.Stop();
            timer.Tick -= OnToastPopupTimerTick;
            timer.Dispose();
            timer = null;
        }
    }
}
