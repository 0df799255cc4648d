/*
 * Shows a popup with a USB device's details, taken from a JSON payload, and hides it on timeout,
 * on the OK button or on the Back key. Show deserialises the payload and builds a view whose
 * constructor creates the popup, the rows, the usage bar, the icon and the button in that order,
 * speaks the content and starts a 30 second timer; Show then registers the view as a widget. Each
 * hide trigger calls VisibleChange(false, ...) with dimming and leaves the view in place. OnHide
 * calls Hide, which unregisters and disposes the view. One static instance field holds the current
 * view, and Dispose clears it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.Uix.Tts;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class USBDetailInfoView : ExternalWidget
    {
        /// <summary>
        /// The parsed payload. device_type and space are dereferenced without null checks, so they
        /// must be present; name and picture_mode may be missing.
        /// </summary>
        private USBDetailInfo usbDetailInfo;

        private PopupBottom usbDetailInfoPopup = null;
        private RootLayout usbDetailInfoPopupLayout = null;

        private LabelValueView deviceTypeView = null;
        private LabelValueView nameView = null;
        private LabelValueView pictureModeView = null;
        private LabelValueView spaceView = null;

        private ProgressBarWide progressView = null;

        private UIPlate uiPlateRound = null;
        private ImageBox usbIcon = null;

        private Timer timer = null;

        /// <summary>
        /// Popup and row sizes are in layout units, the same units LabelValueView uses for its 85
        /// by 6 row.
        /// </summary>
        private static readonly int PopupWidth = 119;
        private static readonly int PopupHeight = 65;

        private static readonly int LabelWidth = 85;
        private static readonly int LabelHeight = 6;
        private static readonly int LabelPositionX = 15;

        /// <summary>
        /// Holds the view created by the latest Show; Hide and IsVisible read it, and Dispose
        /// clears it.
        /// </summary>
        private static USBDetailInfoView instance = null;

        public static void Show(string UIJson)
        {
            // JObject.Parse throws on malformed JSON. ToObject maps keys to USBDetailInfo's field
            // names, so payload keys such as used_size and total_size must match them.
            JObject jsonObj = JObject.Parse(UIJson);

            USBDetailInfo deserializedObj = jsonObj.ToObject<USBDetailInfo>();
            if (deserializedObj == null)
            {
                FSLogger.Info("parse json failed");
                return;
            }

            instance = new USBDetailInfoView(deserializedObj);
            BPIFactory.GetInstance().RegisterWidget(instance);
        }

        public static void Hide()
        {
            BPIFactory.GetInstance().UnregisterWidget(instance);
            instance?.Dispose();
        }

        internal static bool IsVisible()
        {
            // True only when a view exists, its popup is still alive and the popup reports
            // visible; any null yields false.
            return instance?.usbDetailInfoPopup?.Visibility == true;
        }

        private USBDetailInfoView(USBDetailInfo usbDetailInfo)
        {
            this.usbDetailInfo = usbDetailInfo;

            CreatePopup();

            CreateContents();

            CreateProgressView();

            CreateUSBIcon();

            // The button is created before PlayTts because the spoken text reads the button label
            // back from the popup.
            CreateButton();

            PlayTts();

            BPIFactory.GetInstance().VisibleChange(true, true);
            // 30000 ms gives 30 seconds before the timer hides the popup.
            timer = new Timer(30000);
            timer.Tick += TimeUpHandler;
            timer.Start();
        }

        private void PlayTts()
        {
            if (!TtsWrapper.GetInstance().FlagEnable())
                return;

            // A missing name or picture_mode becomes an empty string, so only the separating
            // spaces remain. Used and total sizes are spoken as given, for example 179.41GB.
            string speakText = usbDetailInfo.title + " "
                    + usbDetailInfo.device_type.label + " " + usbDetailInfo.device_type.value + " "
                    + usbDetailInfo.name?.label + " " + usbDetailInfo.name?.value + " "
                    + usbDetailInfo.picture_mode?.label + " " + usbDetailInfo.picture_mode?.value + " "
                    + usbDetailInfo.space.label + " " + usbDetailInfo.space.used_size + " " + usbDetailInfo.space.total_size + " "
                    + usbDetailInfoPopup.GetButtonText(0) + " button";

            TtsWrapper.GetInstance().Play(speakText);
        }

        /**
         * @brief Hide the widget with dimming
         * @param This will be executed when widget timer time out
         */
        private bool TimeUpHandler(object source, Timer.TickEventArgs e)
        {
            BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM_DIM, false);
            // Returning false stops the timer, so it does not fire again.
            return false;
        }

        private void Dispose()
        {
            // Teardown runs in dependency order: the timer first, then each child is removed from
            // the popup and disposed, then the popup with its handlers detached, then the root
            // layout; every field is nulled.
            if (timer)
            {
                timer.Tick -= TimeUpHandler;
                timer.Dispose();
                timer = null;
            }

            if (deviceTypeView != null)
            {
                usbDetailInfoPopup.Remove(deviceTypeView);
                deviceTypeView.Dispose();
                deviceTypeView = null;
            }

            if (nameView != null)
            {
                usbDetailInfoPopup.Remove(nameView);
                nameView.Dispose();
                nameView = null;
            }

            if (pictureModeView != null)
            {
                usbDetailInfoPopup.Remove(pictureModeView);
                pictureModeView.Dispose();
                pictureModeView = null;
            }

            if (spaceView != null)
            {
                usbDetailInfoPopup.Remove(spaceView);
                spaceView.Dispose();
                spaceView = null;
            }

            if (progressView != null)
            {
                usbDetailInfoPopup.Remove(progressView);
                progressView.Dispose();
                progressView = null;
            }

            if (usbIcon != null)
            {
                usbDetailInfoPopup.Remove(usbIcon);
                usbIcon.Dispose();
                usbIcon = null;
            }

            if (uiPlateRound != null)
            {
                usbDetailInfoPopup.Remove(uiPlateRound);
                uiPlateRound.Dispose();
                uiPlateRound = null;
            }

            if (usbDetailInfoPopup != null)
            {
                usbDetailInfoPopup.ButtonEvent -= ButtonEventHandler;
                usbDetailInfoPopup.KeyEvent -= KeyEventHandler;
                usbDetailInfoPopup.Unparent();
                usbDetailInfoPopup.Dispose();
                usbDetailInfoPopup = null;
            }

            if (usbDetailInfoPopupLayout != null)
            {
                Window.Instance.Remove(usbDetailInfoPopupLayout);
                usbDetailInfoPopupLayout.Dispose();
                usbDetailInfoPopupLayout = null;
            }

            // Clearing the static field makes IsVisible return false and lets the next Show start
            // fresh.
            instance = null;
        }

        private void CreatePopup()
        {
            // The root layout sits on the window's default layer, and Dispose removes it from
            // Window.Instance.
            usbDetailInfoPopupLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            usbDetailInfoPopup = new PopupBottom("P_PopupBasicBottom_01");
            usbDetailInfoPopup.UnitSize = new UnitSize(PopupWidth, PopupHeight);
            usbDetailInfoPopup.PositionUsesPivotPoint = true;
            usbDetailInfoPopup.ParentOrigin = ParentOrigin.Center;
            usbDetailInfoPopup.PivotPoint = PivotPoint.Center;
            usbDetailInfoPopup.TitleText = usbDetailInfo.title;
            usbDetailInfoPopup.KeyEvent += KeyEventHandler;
            usbDetailInfoPopupLayout.Add(usbDetailInfoPopup);
        }

        private void CreateContents()
        {
            // Rows stack every LabelHeight units, at y = 0, 6, 12 and 18 for device type, name,
            // picture mode and space.
            deviceTypeView = CreateLabelValueView(usbDetailInfo.device_type.label, usbDetailInfo.device_type.value, 0, false);
            nameView = CreateLabelValueView(usbDetailInfo.name?.label, usbDetailInfo.name?.value, LabelHeight, false);
            pictureModeView = CreateLabelValueView(usbDetailInfo.picture_mode?.label, usbDetailInfo.picture_mode?.value, LabelHeight*2, false);
            // The space row passes an empty value, so it shows only the label and colon; the sizes
            // appear in the progress bar below it.
            spaceView = CreateLabelValueView(usbDetailInfo.space.label, string.Empty, LabelHeight*3, false);
        }

        private LabelValueView CreateLabelValueView(string label, string value, int LabelPositionY, bool isFixedAlignment)
        {
            LabelValueView ret = new LabelValueView(label, value, isFixedAlignment);
            ret.UnitSize = new UnitSize(LabelWidth, LabelHeight);
            ret.UnitPosition = new UnitPosition(LabelPositionX, LabelPositionY);
            usbDetailInfoPopup.AddToCustom(ret);
            return ret;
        }

        private void CreateProgressView()
        {
            float total = StringToSize(usbDetailInfo.space.total_size);
            float used = StringToSize(usbDetailInfo.space.used_size);

            progressView = new ProgressBarWide("C_ProgressBarWide_01");
            progressView.UnitSize = new UnitSize(LabelWidth, LabelHeight);
            // The bar sits under the four rows, at y = 6 * 4 + 1 = 25.
            progressView.UnitPosition = new UnitPosition(LabelPositionX, LabelHeight*4+1);

            progressView.MinValue = 0;
            progressView.MaxValue = 100;
            // Used space as a truncated percentage. With used 179.41GB and total 465.66GB the GB
            // factors cancel, and 179.41 * 100 / 465.66 ≈ 38.5 gives 38. A zero total yields 0
            // instead of dividing.
            progressView.CurrentValue = total==0 ? 0 : (int)(used * 100 / total);
            progressView.CurrentValueText = usbDetailInfo.space.used_size;
            progressView.TotalValueText = usbDetailInfo.space.total_size;

            usbDetailInfoPopup.AddToCustom(progressView);
            progressView.Show();
            progressView.UpdateLayout();
        }

        private float StringToSize(string strSize)
        {
            // The last two characters pick a binary multiplier: TB 1024^4, GB 1024^3, MB 1024^2,
            // KB 1024; any other text keeps exponent 0.
            string unit = (strSize.Substring(strSize.Length - 2));
            int exponent = 0;
            
            switch (unit)
            {
                case "TB":
                    exponent = 4;
                    break;
                case "GB":
                    exponent = 3;
                    break;
                case "MB":
                    exponent = 2;
                    break;
                case "KB":
                    exponent = 1;
                    break;
            }

            string number = string.Empty;
            // Without a known two-letter unit, only the final character is dropped, so "512B"
            // parses as 512.
            if (exponent == 0)
                number = strSize.Substring(0, strSize.Length - 1);
            else
                number = strSize.Substring(0, strSize.Length - 2);

            // Convert.ToSingle uses the current culture, so the decimal separator must match it;
            // text that is not a number throws.
            float ret = System.Convert.ToSingle(number);
            for (int i = 0; i < exponent; i++)
                ret = ret * 1024;

            return ret;
        }

        private void CreateUSBIcon()
        {
            uiPlateRound = new UIPlate();
            // A 12 by 12 round plate, anchored at the centre-left of the popup's custom area,
            // holds the 10 by 10 icon centred inside it.
            uiPlateRound.UnitSize = new UnitSize(12, 12);
            uiPlateRound.PlateType = "Round";
            uiPlateRound.Focusable = false;
            uiPlateRound.PositionUsesPivotPoint = true;
            uiPlateRound.ParentOrigin = ParentOrigin.CenterLeft;
            uiPlateRound.PivotPoint = PivotPoint.CenterLeft;
            usbDetailInfoPopup.AddToCustom(uiPlateRound);

            usbIcon = new ImageBox(usbDetailInfo.usb_icon);
            usbIcon.UnitSize = new UnitSize(10, 10);
            usbIcon.PositionUsesPivotPoint = true;
            usbIcon.ParentOrigin = ParentOrigin.Center;
            usbIcon.PivotPoint = PivotPoint.Center;
            uiPlateRound.Add(usbIcon);
        }

        private void CreateButton()
        {
            usbDetailInfoPopup.ButtonCount = 1;
            usbDetailInfoPopup.SetButtonText(0, usbDetailInfo.ok);
            usbDetailInfoPopup.ButtonEvent += ButtonEventHandler;
            usbDetailInfoPopup.FocusedButtonIndex = 0;
        }
        /**
         * @brief Button Clicked Event
         */
        private void ButtonEventHandler(object sender, PopupBase.ButtonEventArgs e)
        {
            switch (e.EventType)
            {
                // Only clicks are handled; other button event types fall through without effect.
                case PopupBase.EventTypes.ButonClick:
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM_DIM, false);
                    break;
            }
        }

        /**
         * @brief Key Event
         */
        private bool KeyEventHandler(object source, View.KeyEventArgs e)
        {
            if (e.Key == null)
            {
                FSLogger.Error("key is null");
                return false;
            }

            // Only key-down events are examined. The Back key hides the popup with dimming and
            // returns true to consume the key, while every other key returns false.
            if (e.Key.State == Key.StateType.Down)
            {
                FSLogger.Info(e.Key.KeyPressedName + " is pressed");
                if (e.Key.KeyPressedName == "XF86Back")
                {
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.DIM_DIM, false);
                    return true;
                }
            }

            return false;
        }

        public void OnShow()
        {
            FSLogger.Info("");
        }

        public void OnHide()
        {
            FSLogger.Info("");
            // Hide disposes the view, so the popup exists only until the widget is hidden.
            Hide();
        }
    }
}
