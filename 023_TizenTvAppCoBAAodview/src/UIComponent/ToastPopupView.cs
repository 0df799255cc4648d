/*
 * Shows a short, centred toast message on a layer of its own for a few seconds. A single instance,
 * created on first use, builds the layer, a full-size root and one label. Show sets the text and
 * picks the colours from the AmbProfile_Mode config value. It then adds and raises the layer and
 * starts a 3-second timer whose tick removes the layer. Dispose releases the views, the layer and
 * the timer.
 */
using System;
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Components;

namespace Tizen.Tv.App.CoBA.Aodview.UIComponent
{
    internal class ToastPopupView : IDisposable
    {
        static ToastPopupView instance = null;
        /// <summary>
        /// The shared instance is created on first use without locking, and Dispose does not clear
        /// it.
        /// </summary>
        public static ToastPopupView Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new ToastPopupView();
                }
                return instance;
            }
        }

        Timer timer = null;

        Layer layer = null;
        Tizen.NUI.BaseComponents.View root = null;
        Tizen.NUI.BaseComponents.TextLabel message = null;

        private ToastPopupView()
        {
            layer = new Layer();
            root = new Tizen.NUI.BaseComponents.View();
            root.Size2D = new Size2D(1080, 1920);
            root.Position2D = new Position2D(0, 0);
            root.PivotPoint = Position.PivotPointCenter;
            root.PositionUsesPivotPoint = true;
            root.ParentOrigin = Position.ParentOriginCenter;
            layer.Add(root);

            message = new Tizen.NUI.BaseComponents.TextLabel();
            message.PositionUsesPivotPoint = true;
            message.PivotPoint = PivotPoint.TopLeft;
            // An 810-wide label at x 135 leaves a 135 margin on each side of the 1080-wide root.
            message.Position = new Position(135, 920, 0);
            message.Size2D = new Size2D(810, 80);
            message.FontFamily = "QuavilorOneUI_400";
            message.PointSize = 34;
            message.VerticalAlignment = VerticalAlignment.Center;
            message.HorizontalAlignment = HorizontalAlignment.Center;
            root.Add(message);

            timer = new Timer(3000);
            timer.Tick += OnToastPopupTimerTick;
        }

        public void Show(ToastPopup toastPopup)
        {
            message.Text = toastPopup.Message();

            int ambMode;
            // A mode of 0 gives dark text on a light background. Any other value gives white text
            // on a dark background.
            FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.AmbProfile_Mode, out ambMode);
            if(0 == ambMode)
            {
                message.TextColor = new Color(0.067f, 0.067f, 0.067f, 1);
                message.BackgroundColor = new Color(1.0f, 1.0f, 0.954f, 0.75f);
            }
            else
            {
                message.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                message.BackgroundColor = new Color(0.063f, 0.063f, 0.063f, 0.90f);
            }
            // The layer is added and raised so the toast sits above the other layers before the
            // timer starts.
            Window.Instance.AddLayer(layer);
            layer.RaiseToTop();
            timer.Start();
        }

        public void Dispose()
        {
            root.Remove(message);
            message.Dispose();
            message = null;

            layer.Remove(root);
            root.Dispose();
            root = null;

            layer.Dispose();
            layer = null;

            // The timer is stopped and its handler detached only after the views and the layer are
            // released.
            timer.Stop();
            timer.Tick -= OnToastPopupTimerTick;
            timer.Dispose();
            timer = null;
        }

        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            Window.Instance.RemoveLayer(layer);
            // Returning true keeps the timer running, so this handler runs again every 3000 ms
            // until the timer is stopped.
            return true;
        }
    }
}
