/*
 * Base for the preset-built FLUX popups. It exposes the preset's Title, Custom and BackgroundImage
 * elements and manages a row of buttons named Button1 to ButtonN. Setting ButtonCount creates or
 * destroys those buttons through the preset and keeps buttonDataList in step, with one 0-based
 * entry per button, then copies each entry's text and icon onto its button. Each button's focus
 * and Return-key handlers become ButtonFocusChanged and ButtonClicked events carrying a 0-based
 * index. UpdateLayout hides the message, custom area and button row when they are empty;
 * PopupBottom and PopupRight clamp the size and derive the custom height before calling it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.NUI.Binding;
using Tizen.TV.UIFW.UIConfig;

namespace Tizen.TV.FLUX.Component
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PopupBase : PopupToastBase
    {
        /// <summary>
        /// Set when Return goes down on a button and cleared when the matching release is handled,
        /// so a release counts as a click only if its press was seen here; InitalizeButtons also
        /// clears it.
        /// </summary>
        private bool hasReceivedPressKey = false;

        /// <summary>
        /// Event for ButtonEvent
        /// </summary>
        public event EventHandler<ButtonEventArgs> ButtonEvent
        {
            // Backs the event with the buttonEventHandler field, which AddButtonEvent invokes for
            // focus and click notifications.
            add
            {
                buttonEventHandler += value;
            }
            remove
            {
                buttonEventHandler -= value;
            }
        }

        #region Public Attributes

        /// <summary>
        /// Gets or sets the title's text that assigned to the popup.
        /// </summary>
        public string TitleText
        {
            get
            {
                // Null when the preset has no Title TextBox; in that case the setter does nothing.
                return (GetElement("Title") as TextBox)?.Text;
            }
            set
            {
                TextBox text = GetElement("Title") as TextBox;
                if (text != null)
                {
                    text.Text = value;
                }
            }
        }

        /// <summary>
        /// Number of preset buttons currently created; the setter is the only public way to add or
        /// remove buttons.
        /// </summary>
        public int ButtonCount
        {
            get
            {
                return buttonCount;
            }
            set
            {
                // Equal or negative values are ignored, so no buttons are rebuilt and focus is not
                // reset.
                if (buttonCount == value || value < 0)
                {
                    return;
                }

                int nPrevCnt = buttonCount;
                buttonCount = value;
                // UpdateButton works from the old and new counts: going from 1 to 3 creates
                // Button2 and Button3, and going from 3 to 1 destroys Button3 then Button2.
                UpdateButton(nPrevCnt, value);
                // Moves focus to the first button after every count change; when the new count is
                // 0 the index setter rejects 0 and focus is left alone.
                FocusedButtonIndex = 0;
            }
        }

        public int FocusedButtonIndex
        {
            get
            {
                return focusedButtonIndex;
            }
            set
            {
                // Only indexes of existing buttons are accepted, so nothing happens while
                // buttonCount is 0.
                if (value < 0 || value >= buttonCount)
                {
                    return;
                }

                // The field is set here and again in OnButtonFocusGained, so it holds the new
                // index even if GetButton finds no element.
                focusedButtonIndex = value;
                ButtonBasicText btn = GetButton(focusedButtonIndex);
                if (btn != null)
                {
                    FocusManager.Instance.SetCurrentFocusView(btn);
                }
            }
        }

        public int CustomHeight
        {
            get
            {
                return customHeight;
            }
            set
            {
                // Zero and negative heights are ignored, and the previous value is kept.
                if (value <= 0)
                {
                    return;
                }


                // The value is stored even when the preset has no Custom layout, so the getter
                // reports it although nothing was resized.
                customHeight = value;
                Layout custom = GetElement("Custom") as Layout;
                if (custom != null)
                {
                    custom.UnitSizeHeight = value;
                    // Calls the base class layout directly, so PopupBase.UpdateLayout and subclass
                    // overrides, such as PopupBottom's custom height calculation, are not run
                    // here.
                    base.UpdateLayout();
                }
                Tizen.Log.Info(LogUtility.LogTag, $"custom.H customHeight = {customHeight}");
            }
        }

        public string ThemeCustomAreaColorChip
        {
            get
            {
                // Looks up the Custom layout once and caches it in customArea; Dispose clears the
                // cache.
                customArea = customArea ?? GetElement("Custom") as Layout;
                return customArea?.ThemeBackgroundColorChip;
            }
            set
            {
                customArea = customArea ?? GetElement("Custom") as Layout;
                if (customArea != null)
                {
                    customArea.ThemeBackgroundColorChip = value;
                }

            }
        }
        public string BackgroundImageURL
        {
            get
            {
                // A null field means no custom image was set, and the getter then reports the
                // common default nine-patch path that UpdateBackgroundImage also falls back to.
                var result = backgroundImageURL;
                if (backgroundImageURL == null)
                {
                    result = ResourceUtility.GetCommonResourcePath("i_img_popup_bg.9.png");
                }

                return result;
            }
            set
            {
                // Setting null restores the default image on the next apply.
                backgroundImageURL = value;
                UpdateBackgroundImage();
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// No buttons exist until ButtonCount is set, because buttonCount starts at 0.
        /// </summary>
        public PopupBase(string preset) : base(preset)
        {
        }

        public void AddToCustom(View child)
        {
            // Does nothing when the preset has no Custom layout, and the child is then left
            // unparented.
            Layout custom = GetElement("Custom") as Layout;
            if (custom != null)
            {
                custom.Add(child);
                // Calls UpdateTextEnlargeSpec on the container after the child is added, then
                // shows the area, which UpdateLayout hides while it has no children.
                UpdateTextEnlargeSpec(custom);
                custom.Show();
                base.UpdateLayout();
            }
        }

        public void RemoveFromCustom(View child)
        {
            Layout custom = GetElement("Custom") as Layout;
            if (custom != null)
            {
                // A null child skips removal but still runs the emptiness check below.
                if (child != null)
                {
                    custom.Remove(child);
                }
                // The area is hidden and laid out again only when its last child is gone; removing
                // one of several children leaves the layout untouched.
                if (custom.ChildCount == 0)
                {
                    custom.Hide();
                    base.UpdateLayout();
                }
            }
        }

        public void SetButtonText(int index, string text)
        {
            // An index at or past the end appends rather than inserting at that position: with two
            // entries, index 5 becomes entry 2. A negative index reaches the List indexer and
            // throws ArgumentOutOfRangeException.
            if (index >= buttonDataList.Count)
            {
                buttonDataList.Add(new ListButtonData(text, ""));
            }
            else
            {
                buttonDataList[index].ButtonText = text;
            }

            // Only entries below buttonCount are copied onto buttons. Text stored before
            // ButtonCount is raised is kept, because UpdateButton only pads missing entries, and
            // it is applied once that button exists.
            UpdateButtons();
        }

        public string GetButtonText(int index)
        {
            // Bounded by buttonCount rather than by the list length, so text set for a button not
            // yet created reads back as null.
            if (ValidIndex(index))
            {
                return buttonDataList[index].ButtonText;
            }

            return null;
        }

        public void SetButtonTextAndIconUrl(int index, string text, string url)
        {
            // Same append rule as SetButtonText; UpdateButtons copies the URL into the button's
            // IconResourceURL.
            if (index >= buttonDataList.Count)
            {
                buttonDataList.Add(new ListButtonData(text, url));
            }
            else
            {
                buttonDataList[index].ButtonText = text;
                buttonDataList[index].ButtonURL = url;
            }

            UpdateButtons();
        }

        public void DisableButton(int index, bool disabled = true)
        {
            // Out-of-range indexes and missing button elements are ignored silently.
            if (ValidIndex(index))
            {
                ButtonBasicText btn = GetButton(index);
                if (btn != null)
                {
                    btn.Disabled = disabled;
                }
            }
        }
        /// <summary>
        /// Empty overrides, so the popup itself does nothing when focus enters or leaves;
        /// per-button focus is tracked by OnButtonFocusGained.
        /// </summary>
        public override void OnFocusGained()
        {
        }

        public override void OnFocusLost()
        {
        }

        public override void UpdateLayout()
        {
            // Layout is skipped until both unit dimensions are positive.
            if (UnitSizeWidth <= 0 || UnitSizeHeight <= 0)
            {
                return;
            }
            {
                TextBox message = GetElement("Message") as TextBox;
                if (message != null)
                {
                    // Null or empty text hides the Message element; PopupBottom and PopupRight
                    // also leave its height out of the custom area in that case.
                    if (message.Text == null || message.Text == "")
                    {
                        message.Hide();
                    }
                    else
                    {
                        message.Show();
                    }
                }

                ComponentBase customArea = GetElement("Custom");
                if (customArea != null)
                {
                    if (customArea.ChildCount == 0)
                    {
                        customArea.Hide();
                    }
                    else
                    {
                        customArea.Show();
                    }
                }

                // The button row is L_Linear in presets that have it, otherwise FlexV3; either one
                // is hidden while buttonCount is 0.
                Layout buttonArea = GetElement("L_Linear") as Layout;
                if (buttonArea != null)
                {
                    if (buttonCount == 0)
                    {
                        buttonArea.Hide();
                    }
                    else
                    {
                        buttonArea.Show();
                    }
                }
                else
                {
                    Layout flexV3 = GetElement("FlexV3") as Layout;
                    if (flexV3 != null)
                    {
                        if (buttonCount == 0)
                        {
                            flexV3.Hide();
                        }
                        else
                        {
                            flexV3.Show();
                        }
                    }
                }
                base.UpdateLayout();
            }
        }
        #endregion
        /// <summary>
        /// Destroys the PopupBase Instance.
        /// </summary>
        /// <param name="type">Dispose type.</param>
        protected override void Dispose(DisposeTypes type)
        {
            // Repeated Dispose calls return here, and managed cleanup runs only for an explicit
            // dispose.
            if (disposed)
            {
                return;
            }

            if (type == DisposeTypes.Explicit)
            {
                if (buttonDataList != null)
                {
                    buttonDataList.Clear();
                    buttonDataList = null;
                }

                // Detaches the handlers from every created button; this loop only uses GetButton,
                // so the list cleared above is not needed.
                for (int i = 0; i < buttonCount; i++)
                {
                    ButtonBasicText btn = GetButton(i);
                    if (btn != null)
                    {
                        btn.FocusGained -= OnButtonFocusGained;
                        btn.KeyEvent -= OnKeyEvent;
                    }
                }

                // Drops the cached reference taken by ThemeCustomAreaColorChip.
                customArea = null;
            }

            base.Dispose(type);
        }
        protected override void OnHighContrastChanged(object sender, EventArgs e)
        {
            // Reapplies the background, because UpdateBackgroundImage ignores a custom image while
            // high contrast is on.
            UpdateBackgroundImage();
        }

        /// <summary>
        /// Clamps the popup's unit size to the RootLayout limits, treating a zero limit as no
        /// limit. With minimum width 10, maximum 40 and UnitSizeWidth 5, the width becomes 10.
        /// Maximums are checked after minimums, so if a minimum exceeds its maximum, the maximum
        /// wins.
        /// </summary>
        internal void AdjustComponentSizeByMaxMinSize()
        {
            Layout rootLayout = GetElement("RootLayout") as Layout;
            if (rootLayout != null)
            {
                if (rootLayout.MinimumUnitSize.Width > 0 && UnitSizeWidth < rootLayout.MinimumUnitSize.Width)
                {
                    UnitSizeWidth = rootLayout.MinimumUnitSize.Width;
                }

                if (rootLayout.MaximumUnitSize.Width > 0 && UnitSizeWidth > rootLayout.MaximumUnitSize.Width)
                {
                    UnitSizeWidth = rootLayout.MaximumUnitSize.Width;
                }

                if (rootLayout.MinimumUnitSize.Height > 0 && UnitSizeHeight < rootLayout.MinimumUnitSize.Height)
                {
                    UnitSizeHeight = rootLayout.MinimumUnitSize.Height;
                }

                if (rootLayout.MaximumUnitSize.Height > 0 && UnitSizeHeight > rootLayout.MaximumUnitSize.Height)
                {
                    UnitSizeHeight = rootLayout.MaximumUnitSize.Height;
                }

                Tizen.Log.Info(LogUtility.LogTag, $"UnitSizeHeight = {UnitSizeHeight}, rootLayout.MinimumUnitSize.Height = {rootLayout.MinimumUnitSize.Height}");
            }
        }

        private void InitalizeButtons()
        {
            // Button names are 1-based (Button1 to ButtonN), while buttonDataList and event
            // indexes are 0-based, hence i - 1 below.
            for (int i = 1; i <= buttonCount; i++)
            {
                popupPreset.CreateButton(elements, elementName, i);

                ButtonBase btn = GetElement("Button" + i) as ButtonBase;
                if (btn != null)
                {
                    btn.FocusGained += OnButtonFocusGained;
                    btn.KeyEvent += OnKeyEvent;
                    AddToParent(btn);
                }

                // Pads buttonDataList with empty entries so UpdateButtons can index it for every
                // button; entries stored earlier by SetButtonText are kept.
                if (i - 1 >= buttonDataList.Count)
                {
                    buttonDataList.Add(new ListButtonData("", ""));
                }
            }

            UpdateButtons();
            UpdateLayout();
            hasReceivedPressKey = false;
        }

        private void UpdateButton(int from, int to)
        {
            // Negative counts are ignored; ButtonCount already filters them before calling.
            if (from < 0 || to < 0)
            {
                return;
            }

            if (from < to)
            {
                // Creates Button(from+1) through Button(to) and wires each one the same way as
                // InitalizeButtons.
                for (int i = from + 1; i <= to; i++)
                {
                    popupPreset.CreateButton(elements, elementName, i);

                    ButtonBase btn = GetElement("Button" + i) as ButtonBase;
                    if (btn != null)
                    {
                        btn.FocusGained += OnButtonFocusGained;
                        btn.KeyEvent += OnKeyEvent;
                        AddToParent(btn);
                    }

                    if (i - 1 >= buttonDataList.Count)
                    {
                        buttonDataList.Add(new ListButtonData("", ""));
                    }
                }
            }
            else if (from > to)
            {
                // Tears down from the highest name downward: going from 3 to 1 removes Button3
                // then Button2, and data entries 2 then 1. Handlers are detached before each
                // element is removed and destroyed.
                for (int i = from; i > to; i--)
                {
                    ButtonBase btn = GetElement("Button" + i) as ButtonBase;
                    if (btn != null)
                    {
                        btn.FocusGained -= OnButtonFocusGained;
                        btn.KeyEvent -= OnKeyEvent;
                        RemoveFromParent(btn);
                    }
                    popupPreset.DestroyButton(elements, elementName, i);
                    // Relies on the list holding an entry for each existing button, which both
                    // creation paths keep by padding.
                    buttonDataList.RemoveAt(i - 1);
                }
            }

            UpdateButtons();
            UpdateLayout();
        }

        /// <summary>
        /// Records the focused index, lifts the button above its siblings and reports
        /// ButtonFocusChanged with the 0-based index.
        /// </summary>
        private void OnButtonFocusGained(object sender, EventArgs e)
        {
            ButtonBase btn = sender as ButtonBase;
            Tizen.Log.Fatal(LogUtility.LogTag, "--------------------rabbit enter PopupBase OnButtonFocusGained");
            if (btn != null)
            {
                // The index comes from the final character of the button name: "Button3" gives 3,
                // and minus 1 gives index 2.
                string str = btn.Name.Substring(btn.Name.Length - 1, 1);
                int idx = int.Parse(str) - 1;
                focusedButtonIndex = idx;
                Tizen.Log.Fatal(LogUtility.LogTag, $"-------------, btn.name = {btn.Name}, idx = {idx}, FocusButtonIndex = {FocusedButtonIndex}");
                btn.RaiseToTop();
                AddButtonEvent(EventTypes.ButtonFocusChanged, idx);
            }
        }

        /// <summary>
        /// Only Return is handled: the press sets hasReceivedPressKey and the release raises
        /// ButtonClicked. A release with no press seen since the last click returns false and
        /// raises nothing. Other keys and key states return false, so the event is not consumed
        /// here.
        /// </summary>
        bool OnKeyEvent(object source, View.KeyEventArgs e)
        {
            ButtonBase btn = source as ButtonBase;

            if (btn == null)
            {
                Tizen.Log.Fatal(LogUtility.LogTag, "--------btn is null------OnKeyEvent");
                return false;
            }

            Tizen.Log.Info(LogUtility.LogTag, $"---e.Key.State = {e.Key.State}, e.Key.KeyPressedName = {e.Key.KeyPressedName}");
            switch (e.Key.State)
            {
                case Key.StateType.Down:
                    {
                        if (e.Key.KeyPressedName == "Return")
                        {
                            hasReceivedPressKey = true;
                        }
                    }
                    break;
                case Key.StateType.Up:
                    {
                        if (e.Key.KeyPressedName == "Return")
                        {
                            if (!hasReceivedPressKey)
                            {
                                return false;
                            }
                            hasReceivedPressKey = false;
                            string str = btn.Name.Substring(btn.Name.Length - 1, 1);
                            int idx = int.Parse(str) - 1;
                            Tizen.Log.Fatal(LogUtility.LogTag, $"-------------, btn.name = {btn.Name}, idx = {idx}, FocusButtonIndex = {FocusedButtonIndex}");
                            AddButtonEvent(EventTypes.ButtonClicked, idx);
                            // Returning true consumes the release.
                            return true;
                        }
                    }
                    break;
                default:
                    {
                    }
                    break;
            }
            return false;
        }

        private void UpdateButtons()
        {
            // Copies text and icon URL onto each created button; relies on buttonDataList having
            // at least buttonCount entries.
            for (int i = 0; i < buttonCount; i++)
            {
                ButtonBasicText btn = GetButton(i);
                if (btn != null)
                {
                    btn.Text = buttonDataList[i].ButtonText;
                    btn.IconResourceURL = buttonDataList[i].ButtonURL;
                }
            }
        }

        private ButtonBasicText GetButton(int index)
        {
            // Converts a 0-based index to the 1-based element name, so index 0 maps to Button1.
            return GetElement("Button" + (index + 1)) as ButtonBasicText;
        }

        private void AddButtonEvent(EventTypes eventType, int index)
        {
            // No event args are allocated when nothing subscribes.
            if (buttonEventHandler != null)
            {
                ButtonEventArgs ev = new ButtonEventArgs(this);
                ev.EventType = eventType;
                ev.ButtonIndex = index;
                buttonEventHandler(this, ev);
            }
        }

        private bool ValidIndex(int index)
        {
            if (index < 0 || index >= buttonCount)
            {
                return false;
            }

            return true;
        }
        private void UpdateBackgroundImage()
        {
            ImageBox backgroundImage = GetElement("BackgroundImage") as ImageBox;
            if (backgroundImage != null)
            {
                // The custom image is used only when it is set and high contrast is off; otherwise
                // the common default nine-patch is applied.
                if (backgroundImageURL != null && !AccessibilityManager.Instance.HighContrast)
                {
                    backgroundImage.ResourceUrl = backgroundImageURL;
                }
                else
                {
                    backgroundImage.ResourceUrl = ResourceUtility.GetCommonResourcePath("i_img_popup_bg.9.png");
                }
            }
        }

        #region Event Definition
        /// <summary>
        /// Carries the event type and the 0-based button index; the popup itself is passed as the
        /// sender.
        /// </summary>
        public class ButtonEventArgs : EventArgs
        {
            public EventTypes EventType;
            public int ButtonIndex;
            public ButtonEventArgs(PopupBase control)
            {

            }
        }
        #endregion

        #region Constant Definition
        /// <summary>
        /// ButtonFocusChanged is 0 and ButtonClicked is 1. Clicked, Selected and Moved are aliases
        /// with those values, so comparing EventType with Selected is the same as comparing it with
        /// ButtonClicked. Show and Hide take 2 and 3.
        /// </summary>
        public enum EventTypes
        {
            ButtonFocusChanged,
            ButtonClicked,
            Clicked = ButtonClicked,
            // The home screen's names (024); the popup raises no show or hide events.
            Selected = ButtonClicked,
            Moved = ButtonFocusChanged,
            Show = 2,
            Hide = 3
        };
        #endregion

        #region Member Definition
        EventHandler<ButtonEventArgs> buttonEventHandler = null;

        private int buttonCount = 0;
        private int focusedButtonIndex = 0;
        /// <summary>
        /// Text and icon per button, indexed 0-based in parallel with Button1 to ButtonN.
        /// </summary>
        private List<ListButtonData> buttonDataList = new List<ListButtonData>();
        private int customHeight = 0;
        /// <summary>
        /// Cached Custom layout, used only by ThemeCustomAreaColorChip.
        /// </summary>
        Layout customArea = null;
        /// <summary>
        /// Null means the default popup background is used.
        /// </summary>
        string backgroundImageURL = null;
        #endregion
    }
    #region List Button Data Definition
    /// <summary>
    /// Plain mutable holder for one button's text and icon URL.
    /// </summary>
    class ListButtonData
    {
        public ListButtonData(string text, string url)
        {
            buttonText = text;
            buttonURL = url;
        }

        public string ButtonText
        {
            get
            {
                return buttonText;
            }
            set
            {
                buttonText = value;
            }
        }

        public string ButtonURL
        {
            get
            {
                return buttonURL;
            }
            set
            {
                buttonURL = value;
            }
        }

        private string buttonText;
        private string buttonURL;
    }
    #endregion
}
