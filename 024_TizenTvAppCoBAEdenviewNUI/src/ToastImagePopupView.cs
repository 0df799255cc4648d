/*
 * Shows a full-screen image as a toast on its own layer and reports visibility through
 * VisibleChangeHandler. Show loads the image, reports it visible, and adds and raises the layer.
 * It then focuses the image so its key handler receives keys, and starts a 15-second timer. The
 * toast closes when the timer fires or on Return, Back or Home. Both paths stop the timer, remove
 * the layer and report the toast hidden.
 */
using System;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class ToastImagePopupView : IDisposable
	{
		private static ToastImagePopupView instance = null;

		public static ToastImagePopupView Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new ToastImagePopupView();
				}
				return instance;
			}
		}

		private Timer timer = null;

		private Layer layer = null;
		private EdenImageView image = null;

		public event ViewController.WidgetVisibleChangeHandler VisibleChangeHandler = null;

		private ToastImagePopupView()
		{
			layer = new Layer();

			image = new EdenImageView
			{
				PositionUsesPivotPoint = true,
				ParentOrigin = ParentOrigin.TopLeft,
				PivotPoint = PivotPoint.TopLeft,
				Size2D = new Size2D(1920, 1080)
			};
			
			image.KeyEvent += m_KeyEventHandler;
			// The image must be focusable, so that once Show focuses it, KeyEvent reaches
			// m_KeyEventHandler.
			image.Focusable = true;

			layer.Add(image);

			timer = new Timer(15000);
			timer.Tick += OnToastPopupTimerTick;
		}

		private bool OnToastPopupTimerTick(object o, Timer.TickEventArgs args)
		{
			FSLogger.Debug("OnToastPopupTimerTick");
			Hide();
			VisibleChangeHandler?.Invoke(false, true, DimType.COLOR_1);
			// Returning false stops the timer after this single tick.
			return false;
		}

		public void Show(ToastPopup toastPopup)
		{
			FSLogger.Debug("toastPopup.ImageUrl(): " + toastPopup.ImageUrl());

			image.SetImage(toastPopup.ImageUrl(), null);
			VisibleChangeHandler?.Invoke(true, true, DimType.COLOR_0);

			Window.Instance.AddLayer(layer);
			layer.RaiseToTop();

			FocusManager.Instance.SetCurrentFocusView(image);
			timer.Start();
		}

		public void Hide()
		{
			// Stopping the timer first keeps a pending tick from hiding the toast and reporting it
			// hidden a second time after a key has already closed it.
			timer.Stop();
			Window.Instance.RemoveLayer(layer);
		}

		private bool m_KeyEventHandler(object source, View.KeyEventArgs e)
		{
			if (e == null || e.Key == null)
			{
				FSLogger.Debug("Received null key event");
				return false;
			}

			FSLogger.Debug("e.Key.KeyPressedName: " + e.Key.KeyPressedName);
			if (e.Key.State == Key.StateType.Down)
			{
				switch (e.Key.KeyPressedName)
				{
					// These three keys are consumed; any other key, or any key-up, is passed on.
					case "Return":
					case "XF86Back":
					case "XF86Home":
						Hide();
						VisibleChangeHandler?.Invoke(false, true, DimType.COLOR_1);
						return true;
					default:
						break;
				}
			}

			return false;
		}

		public void Dispose()
		{
			FSLogger.Debug("Dispose");
			layer.Remove(image);
			image.KeyEvent -= m_KeyEventHandler;
			image.Dispose();
			image = null;

			layer.Dispose();
			layer = null;

			timer.Stop();
			timer.Tick -= OnToastPopupTimerTick;
			timer.Dispose();
			timer = null;
		}
	}
}
