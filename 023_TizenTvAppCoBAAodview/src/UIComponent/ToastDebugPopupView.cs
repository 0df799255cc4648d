/*
 * Shows a debug overlay that lists the most recent toast messages, up to three at a time, on a
 * layer of its own above the window content. A single instance, created on first use, builds the
 * layer, a fixed headline and a message label once. Each Show call adds a message, rebuilds the
 * numbered text, adds and raises the layer, and starts a 15-second timer. The first tick of that
 * timer removes the layer again. Dispose releases the views, the layer and the timer.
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
    internal class ToastDebugPopupView : IDisposable
    {
        /// <summary>
        /// Holds at most three messages, oldest first, because Show drops the oldest entry as soon
        /// as a fourth one arrives.
        /// </summary>
        private List<string> debugMsg = new List<string>();
        /// <summary>
        /// Counts the messages dropped so far. It is added to each list position so the labels keep
        /// a running zero-based count across calls.
        /// </summary>
        private int index = 0;
        static ToastDebugPopupView instance = null;
        /// <summary>
        /// The instance is created on first access and never reset, so every caller shares one
        /// layer and one message history. The getter takes no lock.
        /// </summary>
        public static ToastDebugPopupView Instance
        {
            get
            {
                if (null == instance)
                {
                    instance = new ToastDebugPopupView();
                }
                return instance;
            }
        }

        Timer timer = null;

        Layer layer = null;
        Tizen.NUI.BaseComponents.View root = null;

        Tizen.NUI.BaseComponents.TextLabel headline = null;

        Tizen.NUI.BaseComponents.TextLabel message = null;

        private ToastDebugPopupView()
        {
            layer = new Layer();
            root = new Tizen.NUI.BaseComponents.View();
            // This is a full portrait-sized root, centred on its parent because both the pivot and
            // the parent origin are the centre.
            root.Size2D = new Size2D(1080, 1920);
            root.Position2D = new Position2D(0, 0);
            root.PivotPoint = Position.PivotPointCenter;
            root.PositionUsesPivotPoint = true;
            root.ParentOrigin = Position.ParentOriginCenter;
            layer.Add(root);

            headline = new Tizen.NUI.BaseComponents.TextLabel();
            headline.PositionUsesPivotPoint = true;
            headline.ParentOrigin = ParentOrigin.TopLeft;
            headline.PivotPoint = PivotPoint.TopLeft;
            headline.Position = new Position(40, 600, 0);
            headline.Size2D = new Size2D(1000, 60);
            headline.FontFamily = "QuavilorOneUI_400";
            headline.MultiLine = true;
            headline.PointSize = 16;
            headline.VerticalAlignment = VerticalAlignment.Top;
            headline.HorizontalAlignment = HorizontalAlignment.Begin;
            root.Add(headline);
            headline.TextColor = new Color(0.067f, 0.067f, 0.067f, 1);
            headline.BackgroundColor = new Color(1f, 0.75f, 0f, 0.75f);
            // The headline text is set once here. Only the message label changes on each Show
            // call.
            headline.Text = "DOTNET_EXCEPTION (PackageName:" + FSLogger.PackageName() + ")\n";
            headline.Text += "Please share '/opt/media/USBDriveA1/Exception*' or '/home/share/owner/def/Exception*' files with " + FSLogger.OwnerEmail();

            message = new Tizen.NUI.BaseComponents.TextLabel();
            message.PositionUsesPivotPoint = true;
            message.ParentOrigin = ParentOrigin.TopLeft;
            message.PivotPoint = PivotPoint.TopLeft;
            // Placed at y 660, directly below the headline, which starts at 600 and is 60 high.
            message.Position = new Position(40, 660, 0);
            message.Size2D = new Size2D(1000, 660);
            message.FontFamily = "QuavilorOneUI_400";
            message.MultiLine = true;
            message.PointSize = 16;
            message.VerticalAlignment = VerticalAlignment.Top;
            message.HorizontalAlignment = HorizontalAlignment.Begin;
            root.Add(message);

            // The overlay stays up for 15000 ms after the last Show call before it is taken down.
            timer = new Timer(15000);
            timer.Tick += OnToastPopupTimerTick;
        }

        public void Show(ToastPopup toastPopup)
        {
            debugMsg.Add(toastPopup.Message());
            // Trimming happens after the add. With four entries the first is removed and index
            // rises to 1, so the fourth message leaves entries two to four labelled [1], [2] and
            // [3]. A fifth message gives [2], [3] and [4].
            if(debugMsg.Count > 3)
            {
                index++;
                debugMsg.RemoveAt(0);
            }

            string showMsg = "";
            int i = 0;
            foreach(var msg in debugMsg)
            {
                showMsg += "[" + (i + index).ToString() + "] " + msg + "\n";
                i++;
            }

            message.Text = showMsg;
            message.TextColor = new Color(1f, 1f, 1f, 1f);
            message.BackgroundColor = new Color(0.063f, 0.063f, 0.063f, 0.9f);
            FSLogger.Debug("1");
            // The layer is added on every call and then raised, so the overlay sits above the
            // other layers.
            Window.Instance.AddLayer(layer);
            FSLogger.Debug("2");
            layer.RaiseToTop();
            FSLogger.Debug("3");
            timer.Start();
            FSLogger.Debug("4");
        }

        public void Dispose()
        {
            FSLogger.Debug("Dispose");
            // Each child is detached from its parent before it is disposed, working from the
            // labels up to the layer.
            root.Remove(headline);
            headline.Dispose();
            headline = null;

            root.Remove(message);
            message.Dispose();
            message = null;

            layer.Remove(root);
            root.Dispose();
            root = null;

            layer.Dispose();
            layer = null;

            // The timer is stopped and its handler unhooked, so no later tick reaches the released
            // layer.
            timer.Stop();
            timer.Tick -= OnToastPopupTimerTick;
            timer.Dispose();
            timer = null;
        }

        /// <summary>
        /// Returning false stops the timer after this tick, so the layer is removed once per
        /// started timer.
        /// </summary>
        private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
        {
            FSLogger.Debug("OnToastPopupTimerTick");
            Window.Instance.RemoveLayer(layer);
            return false;
        }
    }
}
