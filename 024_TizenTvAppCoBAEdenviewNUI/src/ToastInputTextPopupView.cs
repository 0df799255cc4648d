/*
 * Shows a bottom popup in which the user types a single ID and confirms or cancels it. A lazily
 * created singleton builds its own layer, the popup and a 30-character input field once, and
 * subscribes to their events. Show resets the title, buttons and focus each time and reports
 * visibility. TextChanged keeps the latest text. When the popup closes with button 1 focused, that
 * text is written to a file. Back and the close path both hide the popup and report visibility
 * false, but only the close path can save.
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
    internal class ToastInputTextPopupView
    {
        /// <summary>
        /// The first access runs the constructor, which adds a new layer to the window, so the
        /// window must already exist at that point.
        /// </summary>
        public static ToastInputTextPopupView Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ToastInputTextPopupView();
                }
                return instance;
            }
        }

        /// <summary>
        /// Show raises this with visible true and DimType.InIndependence. The Back key and
        /// button-close paths raise it with false and DimType.InDependence. The second argument is
        /// true in all three calls.
        /// </summary>
        public event ViewController.WidgetVisibleChangeHandler VisibleChangeHandler = null;

        private static ToastInputTextPopupView instance = null;

        public bool IsWaitToastPopup { get; set; } = false;

        private Layer layer = null;

        private PopupBottom popup = null;
        /// <summary>
        /// Applied as the popup's size in the constructor.
        /// </summary>
        private UnitSize popupSize = new UnitSize(119, 50);
        private UnitSize popupSizeWithImage = new UnitSize(139, 70);
        private InputFieldWide inputField;
        /// <summary>
        /// Holds the last text reported by TextChanged. It stays null until the user edits, and in
        /// that case OK writes nothing.
        /// </summary>
        private string inputText = null;
        /// <summary>
        /// File that receives the entered text on OK. It is created empty first if missing, then
        /// overwritten whole.
        /// </summary>
        private static string testerIDFilePath = "/home/owner/share/testerid";

        /// <summary>
        /// The popup goes into its own layer and the input field into the popup. The popup starts
        /// hidden, so nothing appears until Show.
        /// </summary>
        private ToastInputTextPopupView()
        {
            layer = new Layer();
            Window.Instance.AddLayer(layer);

            popup = new PopupBottom("P_PopupBasicBottom_01");
            popup.UnitSize = popupSize;
            popup.PositionUsesPivotPoint = true;
            popup.ParentOrigin = ParentOrigin.Center;
            popup.PivotPoint = PivotPoint.Center;
            popup.UnitPositionY = -20;
            CreateInputField();

            layer.Add(popup);
            popup.Add(inputField);

            popup.Hide();
            popup.ButtonEvent += OnStateChangeEvent;
            popup.KeyEvent += KeyEventHandler;
        }

        /// <summary>
        /// The layer is unhidden and raised before the buttons are set. Index 0 is the cancel
        /// button and index 1 is OK, and focus is reset to 0, so every reopening starts on cancel.
        /// </summary>
        public void Show()
        {
            FSLogger.Debug("start");
            popup.Show();
            layer.RaiseToTop();

            popup.ButtonCount = 2;
            popup.TitleText = "Input Your Single ID";
            popup.FocusedButtonIndex = 0;
            popup.SetButtonText(1, "OK");
            popup.SetButtonText(0, "Cancle");
            popup.DisableButton(1, false);
            popup.DisableButton(0, false);
            popup.UpdateLayout();

            VisibleChangeHandler?.Invoke(true, true, DimType.InIndependence);

            // Gives the popup key focus, so its KeyEventHandler sees Back.
            FocusManager.Instance.SetCurrentFocusView(popup);
            FSLogger.Debug("end");
        }

        /// <summary>
        /// Only hides the popup. Callers raise VisibleChangeHandler themselves, as the Back and
        /// close paths do.
        /// </summary>
        public void Hide()
        {
            popup.Hide();
        }
        /// <summary>
        /// Acts only on key-down of XF86Back: it hides the popup, reports visibility false and
        /// returns true to consume the key. Other keys, key-up and a null key return false and are
        /// not consumed. Back never saves the text.
        /// </summary>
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
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    Hide();
                    VisibleChangeHandler?.Invoke(false, true, DimType.InDependence);
                    return true;
                }
            }
            return false;
        }

        public bool IsVisible()
        {
            return popup.Visibility;
        }

        /// <summary>
        /// Does nothing while the popup is hidden.
        /// </summary>
        public void FocusToSelf()
        {
            if (IsVisible())
            {
                popup.FocusToSelf();
            }
        }

        /// <summary>
        /// Places a 90 by 10 unit field near the centre of the popup and caps input at 30
        /// characters. It then subscribes the field's events.
        /// </summary>
        private void CreateInputField()
        {
            inputField = new InputFieldWide("C_InputFieldW_01");
            inputField.Name = "InputFieldW";
            inputField.UnitSize = new UnitSize(90, 10);
            inputField.HintText = "Input the your SingleID";
            inputField.StateLabelEnabled = false;
            inputField.PositionUsesPivotPoint = true;
            inputField.MaximumInputtedTextLength = 30;
            inputField.ParentOrigin = ParentOrigin.Center;
            inputField.PivotPoint = PivotPoint.Center;
            inputField.UnitPositionY = -18;

            inputField.FocusChanged += InputFieldFocusChanged;
            inputField.KeyEvent += InputFieldKey;
            inputField.InputPanelKey += InputPanelKey;
            inputField.TextChanged += InputPanelTextChanged;
            inputField.MaxLengthReached += InputPanelMaxLengthReached;
            inputField.InputPanelAreaInfoChanged += InputPanelAreaInfoChanged;
            inputField.InputPanelVisibilityChanged += InputPanelVisibilityChanged;
            inputField.InputPanelSpecificCommandReceived += InputPanelSpecificCommandReceived;
            // Sends the same 30-character limit to the input panel as entrylimit, so the keyboard
            // and the field agree.
            inputField.SendSpecificDataToInputPanel("layouttype=1&entrylimit=30");
            inputField.UpdateLayout();
            inputField.InputMethodType = InputBox.InputMethodTypes.Qwerty;
            inputField.AutoCapitalType = InputBox.AutoCapitalTypes.None;
        }

        /// <summary>
        /// Only logs key-down, and always returns false so the key is not consumed here.
        /// </summary>
        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Debug("TV.FLUX.Example", "InputField receive key event, key name = " + e.Key.KeyPressedName);
            }
            return false;
        }

        /// <summary>
        /// Cancel or Select on the input panel closes it and focuses button 1, so OK is the button
        /// selected next.
        /// </summary>
        private void InputPanelKey(object sender, string keyName)
        {
            FSLogger.Debug("TV.FLUX.Example", "Receive InputPanedKey, keyName = " + keyName);
            if (keyName == "Cancel" || keyName == "Select")
            {
                inputField.HideInputPanel();
                popup.FocusedButtonIndex = 1;
                FocusManager.Instance.SetCurrentFocusView(popup);
            }
        }

        /// <summary>
        /// Only the latest text is kept, and the OK path writes that value.
        /// </summary>
        private void InputPanelTextChanged(object sender, string text)
        {
            FSLogger.Debug("TV.FLUX.Example", "Text changed, text = " + text);
            inputText = text;
        }

        /// <summary>
        /// Only logs. Reaching the limit does not alter inputText.
        /// </summary>
        private void InputPanelMaxLengthReached(object sender, int currentLength)
        {
            FSLogger.Debug("TV.FLUX.Example", "Reached max length, current length = " + currentLength);
        }

        private void InputPanelAreaInfoChanged(object sender, Rectangle rectangle)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel rectangle, w = " + rectangle.Width + ", h = " + rectangle.Height + ", x = " + rectangle.X + ", y = " + rectangle.Y);
        }

        private void InputPanelVisibilityChanged(object sender, bool visibility)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel visibility = " + visibility);
        }

        private void InputPanelSpecificCommandReceived(object sender, string command)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel specific command = " + command);
        }

        /// <summary>
        /// Opens the input panel as soon as the field gains focus. Losing focus does nothing here.
        /// </summary>
        private void InputFieldFocusChanged(object sender, bool isFocused)
        {
            FSLogger.Debug("TV.FLUX.Example", "InputPanel focus changed, isFocused = " + isFocused);
            if (isFocused)
            {
                inputField.ShowInputPanel();
            }
        }

        /// <summary>
        /// On Hide, the focused button index decides the result: 0 only logs, and 1 saves inputText
        /// if the user typed any. Both cases report visibility false. On Show it only logs.
        /// </summary>
        private void OnStateChangeEvent(object sender, PopupBase.ButtonEventArgs e)
        {
            // If the sender is not a PopupBase, the index below falls back to 0 and the close is
            // treated as cancel.
            PopupBase popup = sender as PopupBase;
            switch (e.EventType)
            {
                case PopupBase.EventTypes.Hide:
                    {
                        Hide();
                        int buttonIndex = popup != null ? popup.FocusedButtonIndex : 0;
                        if (buttonIndex == 0)
                        {
                            FSLogger.Debug("Cancle Button Click");
                        }
                        else if (buttonIndex == 1)
                        {
                            FSLogger.Debug("OK Button Click");
                        if (inputText != null)
                        {
                            // With no file present, Create makes an empty one and its stream is
                            // closed before the write below.
                            if (!global::System.IO.File.Exists(testerIDFilePath))
                            {
                                global::System.IO.FileStream myFile = global::System.IO.File.Create(testerIDFilePath);
                                myFile.Close();
                            }
                            // Replaces the whole contents, so only the last confirmed ID remains.
                            global::System.IO.File.WriteAllText(testerIDFilePath, inputText);
                        }
                        }
                        VisibleChangeHandler?.Invoke(false, true, DimType.InDependence);
                        break;
                    }
                case PopupBase.EventTypes.Show:
                    {
                        if (FocusHolder.IsActive())
                        {
                            FSLogger.Debug("FocusHolder is active. Do not play tts");
                        }
                        break;
                    }
            }
        }

        /// <summary>
        /// Unhooks the input field and handlers before disposing the popup and the layer. The
        /// fields are nulled afterwards, so Show, Hide and the other members cannot be used after
        /// this.
        /// </summary>
        public void Dispose()
        {
            popup.RemoveFromCustom(inputField);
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
