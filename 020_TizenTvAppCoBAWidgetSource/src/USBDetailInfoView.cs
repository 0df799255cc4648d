/*
 * Shows a popup with details of a USB device, built from a JSON string. Show deserializes the JSON
 * into USBDetailInfo, keeps one view in the static instance and registers it with BPIFactory. The
 * constructor builds the popup, icon, info rows, progress bar and button in that order, speaks the
 * contents through TTS, asks for the popup to be shown with a dim and starts a 30-second timer.
 * The Back key, a button click or the timer each request hiding through VisibleChange(false, ...).
 * OnHide calls Hide, which unregisters the view, disposes every component and clears instance.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    /// <summary>
    /// Label/value pair read from JSON, with field names matching the JSON keys.
    /// </summary>
    class Info
    {
        public string label;
        public string value;
    }

    /// <summary>
    /// Storage figures are strings with a unit suffix such as "2GB", which StringToSize converts
    /// into numbers.
    /// </summary>
    class Space
    {
        public string label;
        public string total_size;
        public string used_size;
    }

    /// <summary>
    /// Root JSON object. device_type, space and their fields are dereferenced without null checks
    /// while the view is built, whereas name and picture_mode may be missing.
    /// </summary>
    class USBDetailInfo
    {
        public string title;
        public Info device_type;
        public Info name;
        public Info picture_mode;
        public Space space;
        public string usb_icon;
        public string ok;
    }

    public class USBDetailInfoView : ExternalWidget
    {
        /// <summary>
        /// Sizes are in UnitSize units. The content row is ICON_LAYOUT_WIDTH + LABEL_WIDTH = 17 +
        /// 85 = 102 wide, inside a popup 119 wide.
        /// </summary>
        static readonly int POPUP_WIDTH = 119;
        static readonly int POPUP_HEIGHT = 65;
        static readonly int CONTENT_LAYOUT_HEIGHT = 30;
        static readonly int LABEL_WIDTH = 85;
        static readonly int LABEL_HEIGHT = 6;
        static readonly int ICON_LAYOUT_WIDTH = 17;
        /// <summary>
        /// Set by Show and cleared to null by Dispose. IsVisible and Hide read it.
        /// </summary>
        static USBDetailInfoView instance = null;
        USBDetailInfo usbDetailInfo;
        SourceWidgetPopupBottom usbDetailInfoPopup = null;
        RootLayout usbDetailInfoPopupLayout = null;
        Layout usbIconLayout = null;
        Layout contentLayout = null;
        Layout usbInfoLayout = null;
        SourceWidgetTextBox deviceTypeLabel = null;
        SourceWidgetTextBox deviceTypeColon = null;
        SourceWidgetTextBox deviceTypeValue = null;
        SourceWidgetTextBox deviceNameLabel = null;
        SourceWidgetTextBox deviceNameColon = null;
        SourceWidgetTextBox deviceNameValue = null;
        SourceWidgetTextBox pictureModeLabel = null;
        SourceWidgetTextBox pictureModeColon = null;
        SourceWidgetTextBox pictureModeValue = null;
        SourceWidgetTextBox spaceLabel = null;
        SourceWidgetTextBox spaceColon = null;
        SourceWidgetProgressBarWide progressView = null;
        SourceWidgetUIPlateRound uiPlateRound = null;
        SourceWidgetImageBox usbIcon = null;
        Timer timer = null;

        /// <summary>
        /// JObject.Parse throws on malformed JSON, while a null result from ToObject is logged and
        /// shows nothing.
        /// </summary>
        public static void Show(string UIJson)
        {
            JObject jsonFile = JObject.Parse(UIJson);
            USBDetailInfo usbDetailInfo = jsonFile.ToObject<USBDetailInfo>();

            if(usbDetailInfo == null)
            {
                FSLogger.Info("parse json failed");
                return;
            }

            instance = new USBDetailInfoView(usbDetailInfo);

            BPIFactory.GetInstance().RegisterWidget(instance);
        }

        /// <summary>
        /// When no view exists, instance is null and Dispose is skipped.
        /// </summary>
        public static void Hide()
        {
            BPIFactory.GetInstance().UnregisterWidget(instance);
            instance?.Dispose();
        }

        internal static bool IsVisible()
        {
            // The null-conditional chain yields null when there is no view or popup, and comparing
            // with true turns that into false.
            return instance?.usbDetailInfoPopup?.Visibility == true;
        }

        private USBDetailInfoView(USBDetailInfo usbDetailInfo)
        {
            this.usbDetailInfo = usbDetailInfo;

            // CreatePopup creates contentLayout, which the following steps add to. CreateUSBIcon
            // runs before CreateContents so the icon sits left of the info column. CreateContents
            // creates usbInfoLayout, which CreateProgressView needs.
            CreatePopup();
            CreateUSBIcon();
            CreateContents();
            CreateProgressView();
            CreateButton();
            // Laid out once, after all children are added.
            usbDetailInfoPopupLayout.UpdateLayout();
            PlayTts();
            BPIFactory.GetInstance().VisibleChange(true, true, DimType.MID);
            // Auto-closes after 30000 ms through TimeUpHandler.
            timer = new Timer(30000);
            timer.Tick += TimeUpHandler;
            timer.Start();
        }

        private void PlayTts()
        {
            if (!TtsWrapper.GetInstance().FlagEnable())
                return;

            // The optional name and picture_mode may be absent and then add nothing; a JSON
            // without device_type or space throws before anything is spoken. The button text is
            // read back from the popup, so CreateButton must run before this.
            string plainText =
                usbDetailInfo.title + " " +
                usbDetailInfo.device_type.label + " " +
                usbDetailInfo.device_type.value + " " +
                usbDetailInfo.name?.label + " " +
                usbDetailInfo.name?.value + " " +
                usbDetailInfo.picture_mode?.label + " " +
                usbDetailInfo.picture_mode?.value + " " +
                usbDetailInfo.space.label + " " +
                usbDetailInfo.space.used_size + " " +
                usbDetailInfo.space.total_size + " " +
                usbDetailInfoPopup.GetButtonText(0) + " button";
            
            TtsWrapper.GetInstance().Play(plainText);
        }

        /// <summary>
        /// Returning false stops the timer, so the hide request is made once.
        /// </summary>
        private bool TimeUpHandler(object source, Timer.TickEventArgs e)
        {
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.BG_SOLID);
            return false;
        }

        /// <summary>
        /// Stops the timer first so it cannot fire on a disposed view. It then disposes child
        /// components before their layouts, and detaches the popup handlers before disposing the
        /// popup. The root layout goes last. Clearing instance makes IsVisible return false.
        /// </summary>
        void Dispose()
        {
            if (timer != null)
            {
                timer.Tick -= TimeUpHandler;
                timer.Dispose();
                timer = null;
            }
            WidgetCommon.DisposeAndEraseComponent(ref deviceTypeLabel);
            WidgetCommon.DisposeAndEraseComponent(ref deviceTypeColon);
            WidgetCommon.DisposeAndEraseComponent(ref deviceTypeValue);
            WidgetCommon.DisposeAndEraseComponent(ref deviceNameLabel);
            WidgetCommon.DisposeAndEraseComponent(ref deviceNameColon);
            WidgetCommon.DisposeAndEraseComponent(ref deviceNameValue);
            WidgetCommon.DisposeAndEraseComponent(ref pictureModeLabel);
            WidgetCommon.DisposeAndEraseComponent(ref pictureModeColon);
            WidgetCommon.DisposeAndEraseComponent(ref pictureModeValue);
            WidgetCommon.DisposeAndEraseComponent(ref spaceLabel);
            WidgetCommon.DisposeAndEraseComponent(ref spaceColon);
            WidgetCommon.DisposeAndEraseComponent(ref progressView);
            WidgetCommon.DisposeAndEraseComponent(ref usbIcon);
            WidgetCommon.DisposeAndEraseComponent(ref uiPlateRound);
            WidgetCommon.DisposeAndEraseLayout(ref usbInfoLayout);
            WidgetCommon.DisposeAndEraseLayout(ref usbIconLayout);
            WidgetCommon.DisposeAndEraseLayout(ref contentLayout);

            if (usbDetailInfoPopup != null)
            {
                usbDetailInfoPopup.ButtonEvent -= ButtonEventHandler;
                usbDetailInfoPopup.KeyEvent -= KeyEventHandler;

                WidgetCommon.DisposeAndEraseComponent(ref usbDetailInfoPopup);
            }

            WidgetCommon.DisposeAndEraseLayout(ref usbDetailInfoPopupLayout);

            instance = null;
        }

        void CreatePopup()
        {
            // A root layout on the window's default layer, centered, holds the popup.
            usbDetailInfoPopupLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            usbDetailInfoPopupLayout.LayoutParam.Align = Aligns.Center;

            usbDetailInfoPopup = new SourceWidgetPopupBottom("P_PopupBasicBottom_01", new UnitSize(POPUP_WIDTH, POPUP_HEIGHT), usbDetailInfo.title);
            usbDetailInfoPopup.KeyEvent += KeyEventHandler;
            usbDetailInfoPopupLayout.Add(usbDetailInfoPopup);

            contentLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.FlexH);
            // Width 102 holds the 17-wide icon column and the 85-wide info column side by side.
            contentLayout.UnitSize = new UnitSize(ICON_LAYOUT_WIDTH + LABEL_WIDTH, CONTENT_LAYOUT_HEIGHT);
            contentLayout.LayoutParam.ItemGap = 0;

            usbDetailInfoPopup.UpdateLayout();
            // The popup's custom area is set to the content height of 30, with its background
            // cleared and its content centered, before contentLayout is placed in it.
            usbDetailInfoPopup.CustomHeight = CONTENT_LAYOUT_HEIGHT;
            // The "Custom" element may not be a Layout, so it is null-checked.
            Layout customLayout = usbDetailInfoPopup.GetElement("Custom") as Layout;
            if (customLayout != null)
            {
                customLayout.ClearBackground();
                customLayout.LayoutParam.Align = Aligns.Center;
            }
            usbDetailInfoPopup.AddToCustom(contentLayout);

        }

        void CreateContents()
        {
            // A horizontal flex column 85 wide placed to the right of the icon layout.
            usbInfoLayout = new Layout(Tizen.TV.FLUX.Component.LayoutTypes.FlexH);
            usbInfoLayout.UnitSize = new UnitSize(LABEL_WIDTH, CONTENT_LAYOUT_HEIGHT);
            usbInfoLayout.LayoutParam.ItemGap = 0;
            contentLayout.Add(usbInfoLayout);
            contentLayout.UpdateLayout();

            // Each row is a label (42), a colon (1) and a value (42). Together 42 + 1 + 42 = 85
            // equals LABEL_WIDTH, so one row fills the column width. A colon is created even when
            // its label or value is missing.
            deviceTypeLabel = CreateLabel(usbDetailInfo.device_type.label);
            deviceTypeColon = CreateColon();
            deviceTypeValue = CreateValue(usbDetailInfo.device_type.value);
            deviceNameLabel = CreateLabel(usbDetailInfo.name?.label);
            deviceNameColon = CreateColon();
            deviceNameValue = CreateValue(usbDetailInfo.name?.value);
            pictureModeLabel = CreateLabel(usbDetailInfo.picture_mode?.label);
            pictureModeColon = CreateColon();
            pictureModeValue = CreateValue(usbDetailInfo.picture_mode?.value);
            // The space row has no value text box, because the progress bar added by
            // CreateProgressView follows the colon.
            spaceLabel = CreateLabel(usbDetailInfo.space.label);
            spaceColon = CreateColon();
        }

        /// <summary>
        /// Null or empty text adds nothing and returns null, so the field stays null for Dispose.
        /// </summary>
        SourceWidgetTextBox CreateLabel(string text)
        {
            if (text != null && text != string.Empty)
            {
                SourceWidgetTextBox textBox = new SourceWidgetTextBox("C_TextBoxSingleLine_01", new UnitSize(42, LABEL_HEIGHT), text);
                textBox.BindStyle("R_WHITETEXT_BODY1");
                usbInfoLayout.Add(textBox);
                return textBox;
            }
            else
                return null;
        }

        SourceWidgetTextBox CreateColon()
        {
            SourceWidgetTextBox colon = new SourceWidgetTextBox("C_TextBoxSingleLine_01", new UnitSize(1, LABEL_HEIGHT), ":");
            colon.BindStyle("R_WHITETEXT_BODY1");
            usbInfoLayout.Add(colon);

            return colon;
        }

        /// <summary>
        /// Like CreateLabel, but the text is right-aligned so values line up at the end of the row.
        /// </summary>
        SourceWidgetTextBox CreateValue(string text)
        {
            if (text != null && text != string.Empty)
            {
                SourceWidgetTextBox valueText = new SourceWidgetTextBox("C_TextBoxSingleLine_01", new UnitSize(42, LABEL_HEIGHT), text);
                valueText.BindStyle("R_WHITETEXT_BODY1");
                valueText.HorizontalAlign = HorizontalAlignment.End;
                usbInfoLayout.Add(valueText);
                return valueText;
            }
            else
                return null;
        }

        void CreateProgressView()
        {
            // For used "512MB" and total "2GB": 512 * 1024^2 = 536870912 and 2 * 1024^3 =
            // 2147483648. Then 536870912 * 100 / 2147483648 = 25 percent. A total of 0 gives 0
            // rather than dividing by zero.
            float totalSize = StringToSize(usbDetailInfo.space.total_size);
            float usedSize = StringToSize(usbDetailInfo.space.used_size);

            progressView = new SourceWidgetProgressBarWide("C_ProgressBarWide_01", new UnitSize(LABEL_WIDTH, LABEL_HEIGHT));
            progressView.CurrentValue = totalSize == 0 ? 0 : (int)(usedSize * 100 / totalSize);
            // The bar shows the original strings, such as "512MB", rather than the converted
            // numbers.
            progressView.CurrentValueText = usbDetailInfo.space.used_size;
            progressView.TotalValueText = usbDetailInfo.space.total_size;

            usbInfoLayout.Add(progressView);
            progressView.Show();
            usbInfoLayout.UpdateLayout();
        }
        /// <summary>
        /// Reads the last two characters as a unit, and count becomes the power of 1024 to apply:
        /// TB 4, GB 3, MB 2, KB 1. Any other ending keeps count 0 and drops only the last
        /// character, so "500B" becomes 500. "1.5GB" becomes 1.5 * 1024^3. Convert.ToSingle parses
        /// with the current culture and throws on text that is not a number. Substring throws on a
        /// string shorter than two characters.
        /// </summary>
        float StringToSize(string strSize)
        {
            string sizeUnit = strSize.Substring(strSize.Length - 2);
            int count = 0;
            string numberSize = string.Empty;

            switch (sizeUnit)
            {
                case "TB":
                    count = 4;
                    break;
                case "GB":
                    count = 3;
                    break;
                case "MB":
                    count = 2;
                    break;
                case "KB":
                    count = 1;
                    break;
            }

            if (count == 0)
                numberSize = strSize.Substring(0, strSize.Length - 1);
            else
                numberSize = strSize.Substring(0, strSize.Length - 2);

            float size = Convert.ToSingle(numberSize);

            for (int i = 0; i < count; i++)
                size = size * (1024);

            return size;
        }

        void CreateUSBIcon()
        {
            // A 17x30 column with its content aligned center-left. It holds a 12x12 round plate,
            // and the 10x10 icon from usb_icon sits inside the plate.
            usbIconLayout = new Layout();
            usbIconLayout.UnitSize = new UnitSize(ICON_LAYOUT_WIDTH, CONTENT_LAYOUT_HEIGHT);
            usbIconLayout.LayoutParam.ItemGap = 0;
            usbIconLayout.LayoutParam.Align = Aligns.CenterLeft;
            contentLayout.Add(usbIconLayout);

            uiPlateRound = new SourceWidgetUIPlateRound(new UnitSize(12, 12));
            usbIconLayout.Add(uiPlateRound);

            usbIcon = new SourceWidgetImageBox(usbDetailInfo.usb_icon, new UnitSize(10, 10));
            uiPlateRound.Add(usbIcon);
        }

        void CreateButton()
        {
            // Creates one button at index 0 labeled with the ok text and gives it focus. PlayTts
            // reads this label back.
            usbDetailInfoPopup.ButtonCount = 1;
            usbDetailInfoPopup.SetButtonText(0, usbDetailInfo.ok);
            usbDetailInfoPopup.ButtonEvent += ButtonEventHandler;

            usbDetailInfoPopup.FocusedButtonIndex = 0;
        }

        /// <summary>
        /// Only ButtonClicked is handled. It requests hiding with a solid background dim, as the
        /// Back key and the timer do.
        /// </summary>
        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            switch (e.EventType)
            {
                case PopupBase.EventTypes.ButtonClicked:
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.BG_SOLID);
                    break;
            }
        }

        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            // A missing key is logged and not consumed.
            if (e.Key == null)
            {
                FSLogger.Error("key is null");
                return false;
            }

            // Only a key-down of XF86Back is consumed (returns true). Every other key returns
            // false and is left to other handlers.
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Info(e.Key.KeyPressedName + " is pressed");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.BG_SOLID);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Logs only, since the popup is already built in the constructor.
        /// </summary>
        public void OnShow()
        {
            FSLogger.Info("");
        }

        /// <summary>
        /// Tears the view down through Hide.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Info("");
            Hide();
        }
    }
}
