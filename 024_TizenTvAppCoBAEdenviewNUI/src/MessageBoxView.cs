/*
 * Shows one reusable bottom pop-up on its own layer and reports its visibility through
 * VisibleChangeHandler. The pop-up can carry a title, a message, an optional image and a row of
 * buttons. The single instance builds the layer and pop-up once and keeps the pop-up hidden. Each
 * Show refills that same pop-up from a MessageBox, so every setting is rewritten on every call.
 * Selecting a button hides the pop-up, runs the handler stored at that button's index, then
 * reports it hidden; the Back key hides and reports without running any handler.
 */
using System;
using System.Collections.Generic;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Edenview.NUI
{
	internal class MessageBoxView
	{
		/// <summary>
		/// Created on the first read of Instance and kept for every later read.
		/// </summary>
		private static MessageBoxView instance = null;

		public static MessageBoxView Instance
		{
			get
			{
				if (instance == null)
				{
					instance = new MessageBoxView();
				}
				return instance;
			}
		}

		public event ViewController.WidgetVisibleChangeHandler VisibleChangeHandler = null;

		/// <summary>
		/// Size used when no image is shown; SetContentImage switches between this and the larger
		/// size below.
		/// </summary>
		private UnitSize popupSize = new UnitSize(119, 50);
		private UnitSize popupSizeWithImage = new UnitSize(139, 70);

		/// <summary>
		/// Handlers in button order, rebuilt by SetButton so that the button index from ButtonEvent
		/// picks the matching handler.
		/// </summary>
		private List<MessageBox.Button.ButtonSelectHandler> selectHandler = new List<MessageBox.Button.ButtonSelectHandler>();

		private Layer layer = null;
		private PopupBottom popup = null;
		private EdenImageBox imageBox = null;

		/// <summary>
		/// Set to true just before a selected button's handler runs; nothing in this class resets
		/// it.
		/// </summary>
		public bool IsWaitToastPopup { get; set; } = false;

		private MessageBoxView()
		{
			layer = new Layer();

			Window.Instance.AddLayer(layer);

			popup = new PopupBottom("P_PopupBasicBottom_01")
			{
				Name = "EdenMessage",
				UnitSize = popupSize,
				PositionUsesPivotPoint = true,
				ParentOrigin = ParentOrigin.Center,
				PivotPoint = PivotPoint.Center
			};

			imageBox = new EdenImageBox
			{
				WidthResizePolicy = ResizePolicyType.FillToParent,
				HeightResizePolicy = ResizePolicyType.FillToParent,

				ParentOrigin = ParentOrigin.Center,
				PivotPoint = PivotPoint.Center,
				PositionUsesPivotPoint = true
			};

			layer.Add(popup);

			// The pop-up starts hidden; only Show makes it visible.
			popup.Hide();
			popup.ButtonEvent += OnStateChangeEvent;
			popup.KeyEvent += KeyEventHandler;
		}

		private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
		{
			PopupBase target = sender as PopupBase;

			FSLogger.Info(string.Format("event={0}, focusedIndex={1}", e.EventType, e.ButtonIndex));

			switch (e.EventType)
			{
				case PopupBase.EventTypes.Selected:
					Hide();
					int focusIndex = e.ButtonIndex;

					// An index beyond the handlers stored by the last SetButton runs nothing, and
					// a null handler is skipped. For example, with two buttons, index 1 runs the
					// second handler.
					if (focusIndex < selectHandler.Count)
					{
						IsWaitToastPopup = true;
						selectHandler[focusIndex]?.Invoke();
					}

					VisibleChangeHandler?.Invoke(false, true, DimType.COLOR_1);
					break;
				case PopupBase.EventTypes.Moved:
					// A focus move is not spoken while FocusHolder is active, and an index of -1
					// is never spoken.
					if (FocusHolder.IsActive())
					{
						FSLogger.Debug("FocusHolder is active. Do not play tts");
						break;
					}

					if (e.ButtonIndex != -1)
						TtsWrapper.GetInstance().Play(target?.GetButtonText(e.ButtonIndex) + ", button", TtsWrapper.ContentPosition.Total);
					break;
				default:
					break;
			}
		}

		public void Show(MessageBox msgBox)
		{
			FSLogger.Debug("start");

			popup.Show();
			layer.RaiseToTop();

			SetContents(msgBox.Contents());
			SetContentImage(msgBox.Image());
			SetPopup(msgBox.Title());
			// The focus index must be a valid index into the button list, because the spoken
			// prompt below reads that button's text.
			SetButton(msgBox.ListButtons(), msgBox.FocusButtonIndex());

			// The layout is updated only after the content, image size and buttons have all been
			// set.
			popup.UpdateLayout();
			VisibleChangeHandler?.Invoke(true, true, msgBox.GetDimType());

			FocusManager.Instance.SetCurrentFocusView(popup);
			TtsWrapper.GetInstance().Play(msgBox.Title() + ", " + msgBox.Contents() + ", " + msgBox.ListButtons()[msgBox.FocusButtonIndex()].Text() + " button", TtsWrapper.ContentPosition.Total);
			FSLogger.Debug("end");
		}

		public void Hide()
		{
			popup.Hide();
		}

		private bool KeyEventHandler(object source, View.KeyEventArgs e)
		{
			if (e.Key == null)
			{
				FSLogger.Error("key is null");
				return false;
			}

			if (e.Key.State == Key.StateType.Down)
			{
				FSLogger.Debug(e.Key.KeyPressedName + " is pressed");

				// Only a key-down of Back is consumed (returns true); every other key, and every
				// key-up, is passed on.
				if (e.Key.KeyPressedName == "XF86Back")
				{
					Hide();
					VisibleChangeHandler?.Invoke(false, true, DimType.COLOR_1);
					return true;
				}
			}

			return false;
		}

		public bool IsVisible()
		{
			return popup.Visibility;
		}

		public void FocusToSelf()
		{
			if (IsVisible())
			{
				popup.FocusToSelf();
			}
		}

		private void SetPopup(string title)
		{
			FSLogger.Debug("title = " + title);
			popup.TitleText = title;
		}

		private void SetContents(string text)
		{
			FSLogger.Debug("");
			if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
			{
				popup.MessageText = text.FixRTLText();
			}
			else
			{
				popup.MessageText = text.FixLTRText();
			}
		}

		private void SetContentImage(string url)
		{
			FSLogger.Debug("content_url = " + url);
			// Null and empty both mean no image; the pop-up then returns to the smaller size. A path
			// that is not absolute lies under the resource root (EdenImageBox).
			if (url != null && url != string.Empty)
			{
				imageBox.SetImage(url);

				popup.UnitSize = popupSizeWithImage;
				popup.AddToCustom(imageBox);
			}
			else
			{
				popup.RemoveFromCustom(imageBox);

				popup.UnitSize = popupSize;
				imageBox.SetImage(string.Empty);
			}
		}

		private void SetButton(List<MessageBox.Button> listButtons, int focusIndex)
		{
			FSLogger.Debug(string.Format("button_count = {0}", listButtons.Count));

			// Buttons are re-enabled and their texts and handlers rewritten on every call, because
			// the same pop-up serves each message.
			popup.ButtonCount = listButtons.Count;
			popup.FocusedButtonIndex = focusIndex;
			selectHandler.Clear();
			for (int i = 0; i < listButtons.Count; i++)
			{
				FSLogger.Debug("button_text = " + listButtons[i].Text());

				popup.SetButtonText(i, listButtons[i].Text());
				popup.DisableButton(i, false);
				selectHandler.Add(listButtons[i].Handler());
			}
		}

		public void Dispose()
		{
			popup.RemoveFromCustom(imageBox);

			// Both event handlers are detached before the pop-up and layer are disposed.
			popup.ButtonEvent -= OnStateChangeEvent;
			popup.KeyEvent -= KeyEventHandler;

			layer.Remove(popup);
			popup.Dispose();
			popup = null;

			layer.Dispose();
			layer = null;
		}
	}
}
