/*
 * Shows a full-width text overlay listing the most recent toast messages, with a fixed notice
 * headline above them. The single instance builds a layer, two labels and a timer once. Each Show
 * appends a message, keeps at most 30, renumbers them and picks colors from configuration. It then
 * adds the layer to the window and starts the timer. When the timer ticks, the layer is removed
 * again.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;

using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class ToastDebugPopupView : IDisposable
	{
		private static ToastDebugPopupView instance = null;

		public static ToastDebugPopupView Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ToastDebugPopupView();
				}

				return instance;
			}
		}

		/// <summary>
		/// Messages shown oldest first; Show caps the list at 30 entries.
		/// </summary>
		private List<string> debugMsg = new List<string>();
		/// <summary>
		/// Count of messages dropped from the front. It is added to each line's position so the
		/// numbering continues across drops.
		/// </summary>
		private int index = 0;

		private Timer timer = null;

		private Layer layer = null;
		private TextLabel headline = null;
		private TextLabel message = null;

		private ToastDebugPopupView()
		{
			layer = new Layer();

			headline = new TextLabel
			{
				PositionUsesPivotPoint = true,
				ParentOrigin = ParentOrigin.TopLeft,
				PivotPoint = PivotPoint.TopLeft,
				Position = new Position(160.0f, 150.0f, 0.0f),
				Size2D = new Size2D(1600, 60),
				FontFamily = "QuavilorOneUI_400",
				MultiLine = true,
				PointSize = 16.0f,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Begin
			};

			layer.Add(headline);

			headline.TextColor = new Color(0.067f, 0.067f, 0.067f, 1.0f);
			headline.BackgroundColor = new Color(1.0f, 0.75f, 0.0f, 0.75f);
			headline.Text = "DOTNET_EXCEPTION (PackageName:" + FSLogger.PackageName() + ")\n";
			headline.Text += ("Please share '/opt/media/USBDriveA1/Exception*' or '/home/share/owner/def/Exception*' files with " + FSLogger.OwnerEmail());

			message = new TextLabel
			{
				PositionUsesPivotPoint = true,
				ParentOrigin = ParentOrigin.TopLeft,
				PivotPoint = PivotPoint.TopLeft,
				Position = new Position(160.0f, 210.0f, 0.0f),
				Size2D = new Size2D(1600, 660),
				FontFamily = "QuavilorOneUI_400",
				MultiLine = true,
				PointSize = 16.0f,
				VerticalAlignment = VerticalAlignment.Top,
				HorizontalAlignment = HorizontalAlignment.Begin
			};

			layer.Add(message);

			// The interval is in milliseconds, so the tick comes 15 seconds after Start.
			timer = new Timer(15000);
			timer.Tick += OnToastPopupTimerTick;
		}

		private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
		{
			FSLogger.Debug("OnToastPopupTimerTick");
			Window.Instance.RemoveLayer(layer);
			// Returning false stops the timer, so it fires once per Start.
			return false;
		}

		public void Show(ToastPopup toastPopup)
		{
			debugMsg.Add(toastPopup.Message());
			// Example: the 31st message makes the count 31, so index becomes 1 and the first entry
			// is dropped. The lines are then numbered [1] to [30].
			if (debugMsg.Count > 30)
			{
				++index;
				debugMsg.RemoveAt(0);
			}

			string msg = "";
			int count = 0;

			foreach (var s in debugMsg)
			{
				msg += "[" + (count + index).ToString() + "] " + s + "\n";
				++count;
			}

			message.Text = msg;

			FSConfigAdapter.GetInstance().GetConfigInt(FSConfigAdapter.IntKey.DEBUGPOPUP_COLOR, out int colorIndex);

			// Setting 0 gives dark text on red, unless the package name differs from the
			// configured key name. In that case the colors come from a value computed over the
			// package name and owner string. Any other setting gives white text on near-black.
			if (colorIndex == 0)
			{
				message.TextColor = new Color(0.067f, 0.067f, 0.067f, 1.0f);
				message.BackgroundColor = new Color(1.0f, 0.0f, 0.0f, 0.75f);

				FSConfigAdapter.GetInstance().GetConfigStr(FSConfigAdapter.StrKey.DEBUGPOPUP_COLOR_KEY_NAME, out string keyName);
				if (FSLogger.PackageName() != keyName)
				{
					string temp = FSLogger.PackageName() + FSLogger.OwnerEmail();

					long c = 0;

					for (int i = 0; i < temp.Length; ++i)
					{
						c += temp[i] * 31 ^ (temp.Length - i - 1);
					}

					// Each channel takes one byte of c divided by 256, giving a value from 0 to
					// 255/256. The text color is its complement, so it contrasts with the
					// background.
					float r = ((c & 0xFF0000) >> 16) / 256.0f;
					float g = ((c & 0xFF00) >> 8) / 256.0f;
					float b = (c & 0xFF) / 256.0f;

					message.TextColor = new Color(1.0f - r, 1.0f - g, 1.0f - b, 1.0f);
					message.BackgroundColor = new Color(r, g, b, 0.75f);
				}
			}
			else
			{
				message.TextColor = new Color(1.0f, 1.0f, 1.0f, 1.0f);
				message.BackgroundColor = new Color(0.063f, 0.063f, 0.063f, 0.9f);
			}

			FSLogger.Debug("1");
			// The layer is added to the window only here and removed only by the timer tick.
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
			// The tick handler is detached before the timer is disposed.
			layer.Remove(message);
			message.Dispose();
			message = null;

			layer.Dispose();
			layer = null;

			timer.Stop();
			timer.Tick -= OnToastPopupTimerTick;
			timer.Dispose();
			timer = null;
		}
	}
}
