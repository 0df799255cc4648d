/*
 * Parses a JSON description of an input source and its selectable device types, then shows a
 * centered popup with one button. The popup holds a device list on the left and, past a vertical
 * divider, a name input field and a device icon on the right. Show builds the static instance and
 * registers it. The constructor builds the layout, wires key, focus, list and button events, grabs
 * keys and focuses the list. Focus, clicks and input panel keys update shared indices, the current
 * name and two edited flags, which the OK button turns into a JSON reply. Hide unregisters the
 * popup and Dispose unhooks and releases everything.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Tizen.NUI;
using Tizen.NUI.BaseComponents;
using Tizen.TV.FLUX;
using Tizen.TV.FLUX.Component;
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using static Tizen.TV.FLUX.Component.ListBase;
using static Tizen.TV.FLUX.Component.PopupBase;
using ServiceManager = Tizen.TV.Service.CoBA.Core.ServiceManager;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class EditSourcePopupView : ExternalWidget
    {
        /// <summary>
        /// Outer size of the popup frame, passed as a UnitSize to the bottom popup component.
        /// </summary>
        private static readonly int POPUP_WIDTH = 119;
        private static readonly int POPUP_HEIGHT = 89;

        /// <summary>
        /// Size of each of the two content columns, left and right.
        /// </summary>
        private static readonly int CONTENT_LAYOUT_WIDTH = 49;
        private static readonly int CONTENT_LAYOUT_HEIGHT = 54;

        /// <summary>
        /// Width given to every widget placed inside a column, matching the column width.
        /// </summary>
        private static readonly int CONTENT_WIDTH = 49;

        /// <summary>
        /// Receives the result JSON string, and only when OK is clicked after a name or device-type
        /// edit.
        /// </summary>
        private ServiceManager.ReplyCallback okButtonHandler;
        private EditSourceUserData editSourceUserData;

        /// <summary>
        /// On null input, malformed JSON or a missing section, this logs and returns before any
        /// popup is built or registered.
        /// </summary>
        public static void Show(string editSourceUserData, ServiceManager.ReplyCallback okButtonHandler)
        {
            if (editSourceUserData == null)
            {
                FSLogger.Error("EditSourceUserData is null");
                return;
            }
            FSLogger.Info("EditSourceUserData : " + editSourceUserData);
            EditSourceUserData editSourceUserDataS = new EditSourceUserData();

            try
            {
                // Malformed text makes Parse throw a JsonReaderException, which derives from
                // JsonException and is caught below.
                JObject jObject = JObject.Parse(editSourceUserData);
                // A missing key makes the indexer return null, which leaves that section null and
                // is reported by the check below. deviceDataList comes as JSON text in a string
                // value, which ToString hands over unquoted.
                editSourceUserDataS.editSourceInfo = JsonConvert.DeserializeObject<EditSourceInfo>(jObject["editSourceInfo"]?.ToString() ?? "null");
                editSourceUserDataS.fixedInfo = JsonConvert.DeserializeObject<FixedInfo>(jObject["fixedInfo"]?.ToString() ?? "null");
                editSourceUserDataS.deviceDataList = JsonConvert.DeserializeObject<List<DeviceData>>(jObject["deviceDataList"]?.ToString() ?? "null");

                // All three sections are required, because CreatePopup, CreateContents and
                // AddDeviceListView read them without further null checks.
                if (editSourceUserDataS.editSourceInfo == null || editSourceUserDataS.fixedInfo == null || editSourceUserDataS.deviceDataList == null)
                {
                    FSLogger.Error("Converted information is null");
                    return;
                }

                // The constructor builds and shows the popup, and only then is it registered, so
                // Hide can later unregister this same instance.
                instance = new EditSourcePopupView(editSourceUserDataS, okButtonHandler);
                BPIFactory.GetInstance().RegisterWidget(instance);
            }
            catch (JsonException e)
            {
                FSLogger.Error(e.Message ?? "");
            }
        }

        private SourceWidgetPopupBottom editSourcePopup = null;
        private RootLayout editSourcePopupLayout = null;

        private Layout contentLayout = null;

        private Layout leftContentLayout = null;
        private Layout rightContentLayout = null;

        private Layout dividerLayout = null;

        private Layout deviceIconLayout = null;

        private SourceWidgetDivider contentDivider = null;

        private SourceWidgetTextBox leftSubTitle = null;
        private SourceWidgetTextBox rightSubTitle = null;
        private SourceWidgetInputFieldWide nameInputfield = null;
        private SourceWidgetUIPlateRound uiPlateRound = null;
        private SourceWidgetImageBox deviceIcon = null;
        private SourceWidgetListOption deviceList = null;
        private List<DeviceListItemData> dataList = null;

        /// <summary>
        /// curSelectedIndex is the chosen row in dataList: 0 is the source itself and i+1 is
        /// deviceDataList[i]. curFocusedIndex is the row under focus, which can differ until a row
        /// is clicked.
        /// </summary>
        private int curSelectedIndex = 0;
        private int curFocusedIndex = 0;

        /// <summary>
        /// Last confirmed name; Cancel on the input panel restores it, and OK sends it as
        /// sourceName unless it is empty.
        /// </summary>
        private string curDeviceName = "";

        /// <summary>
        /// The first list focus change reads the whole popup introduction aloud; later ones read
        /// only the item name.
        /// </summary>
        private bool firstRead = true;

        /// <summary>
        /// The two edited flags decide whether OK calls the callback and whether a selected index
        /// of 0 is sent as -1.
        /// </summary>
        private bool isSourceNameEdited = false;
        private bool isDeviceTypeEdited = false;

        private string tts = "";

        /// <summary>
        /// Order matters here: the popup must exist before contents go into its custom area. The
        /// list and field must exist before SetMoveFocusPolicy links them. Focus then goes to the
        /// list, whose focus handler restores curFocusedIndex.
        /// </summary>
        private EditSourcePopupView(EditSourceUserData editSourceUserDataS, ServiceManager.ReplyCallback okButtonHandler)
        {
            editSourceUserData = editSourceUserDataS;
            this.okButtonHandler = okButtonHandler;
            CreatePopup();
            CreateContents();
            CreateButton();
            SetMoveFocusPolicy();
            WidgetCommon.SetGrabKey();
            FocusManager.Instance.SetCurrentFocusView(deviceList);
            BPIFactory.GetInstance().VisibleChange(true, true, DimType.BLACK, true);
        }

        private void CreatePopup()
        {
            // Root layout on the window's default layer, centered, which holds the popup.
            editSourcePopupLayout = new RootLayout(Window.Instance.GetDefaultLayer());
            editSourcePopupLayout.LayoutParam.Align = Aligns.Center;

            editSourcePopup = new SourceWidgetPopupBottom("P_PopupBasicBottom_01", new UnitSize(POPUP_WIDTH, POPUP_HEIGHT), editSourceUserData.fixedInfo.popupTitle);
            editSourcePopupLayout.Add(editSourcePopup);
        }

        private void CreateContents()
        {
            contentLayout = new Layout(LayoutTypes.FlexH);
            // The row width is 49*2+7 = 105, which fits two 49-wide columns, the 1-wide divider
            // and two item gaps of 3.
            contentLayout.UnitSize = new UnitSize(CONTENT_LAYOUT_WIDTH * 2 + 7, CONTENT_LAYOUT_HEIGHT);
            contentLayout.LayoutParam.ItemGap = 3;

            editSourcePopupLayout.UpdateLayout();
            // The popup's custom area is sized to the 54-high content row.
            editSourcePopup.CustomHeight = CONTENT_LAYOUT_HEIGHT;

            // The as-cast yields null both for a missing element and for one that is not a Layout;
            // either way the background and alignment step is skipped.
            Layout customLayout = editSourcePopup.GetElement("Custom") as Layout;
            if (customLayout != null)
            {
                customLayout.ClearBackground();
                customLayout.LayoutParam.Align = Aligns.Center;
            }

            editSourcePopup.AddToCustom(contentLayout);

            leftContentLayout = new Layout(LayoutTypes.FlexV);
            leftContentLayout.UnitSize = new UnitSize(CONTENT_LAYOUT_WIDTH, CONTENT_LAYOUT_HEIGHT);
            leftContentLayout.LayoutParam.ItemGap = 2;
            contentLayout.Add(leftContentLayout);

            dividerLayout = new Layout();
            dividerLayout.UnitSize = new UnitSize(1, CONTENT_LAYOUT_HEIGHT);
            // The 45-high divider starts 8 down inside the 54-high column, so 8+45 = 53 leaves 1
            // unit below it.
            dividerLayout.LayoutParam.Padding.Top = 8;
            contentLayout.Add(dividerLayout);

            contentDivider = new SourceWidgetDivider("I_DividerV", new UnitSize(1, 45));
            dividerLayout.Add(contentDivider);

            rightContentLayout = new Layout(LayoutTypes.FlexV);
            rightContentLayout.UnitSize = new UnitSize(CONTENT_LAYOUT_WIDTH, CONTENT_LAYOUT_HEIGHT);
            rightContentLayout.LayoutParam.ItemGap = 2;
            contentLayout.Add(rightContentLayout);

            contentLayout.UpdateLayout();

            // The order of Add calls sets the vertical order: the left column holds its subtitle
            // then the list; the right column holds its subtitle, the input field, then the icon
            // area.
            leftSubTitle = AddSubTitleLabel(editSourceUserData.fixedInfo.deviceIcon, true);
            rightSubTitle = AddSubTitleLabel(editSourceUserData.fixedInfo.editName, false);

            deviceList = AddDeviceListView();
            // AddInutField also seeds curDeviceName with this initial source name.
            nameInputfield = AddInutField(editSourceUserData.editSourceInfo.sourceName);


            deviceIconLayout = new Layout();
            deviceIconLayout.UnitSize = new UnitSize(CONTENT_WIDTH, 30);
            deviceIconLayout.LayoutParam.Align = Aligns.Center;
            rightContentLayout.Add(deviceIconLayout);

            rightContentLayout.UpdateLayout();


            // A 20x20 round plate frames the 16x16 device icon, which starts with the source's own
            // icon path.
            uiPlateRound = new SourceWidgetUIPlateRound(new UnitSize(20, 20));
            deviceIconLayout.Add(uiPlateRound);

            deviceIcon = new SourceWidgetImageBox(editSourceUserData.editSourceInfo.sourceData.iconPath, new UnitSize(16, 16));
            uiPlateRound.Add(deviceIcon);
        }

        private void CreateButton()
        {
            // A single button at index 0; the key handlers move focus to it by setting
            // FocusedButtonIndex to 0.
            editSourcePopup.ButtonCount = 1;
            editSourcePopup.ButtonEvent += ButtonEventHandler;
            editSourcePopup.KeyEvent += KeyPressedHandlerForPopup;

            editSourcePopup.SetButtonText(0, editSourceUserData.fixedInfo.ok);
        }

        /// <summary>
        /// Creates a single-line label 6 high with white body text style and appends it to the left
        /// or the right column.
        /// </summary>
        private SourceWidgetTextBox AddSubTitleLabel(string text, bool isLeftLayout)
        {
            SourceWidgetTextBox subTitle = new SourceWidgetTextBox("C_TextBoxSingleLine_01", new UnitSize(CONTENT_WIDTH, 6), text);

            subTitle.BindStyle("R_WHITETEXT_BODY1");

            if (isLeftLayout)
            {
                leftContentLayout.Add(subTitle);
            }
            else
            {
                rightContentLayout.Add(subTitle);
            }

            return subTitle;
        }


        /// <summary>
        /// Creates a 10-high wide input field and appends it to the right column below the right
        /// subtitle. It hooks focus, key, input-panel key and text-change events, which Dispose
        /// later unhooks.
        /// </summary>
        private SourceWidgetInputFieldWide AddInutField(string text)
        {
            SourceWidgetInputFieldWide inputfield = new SourceWidgetInputFieldWide("C_InputFieldW_01", new UnitSize(CONTENT_WIDTH, 10), text);

            inputfield.FocusGained += InputFieldFocusGained;
            inputfield.KeyEvent += InputFieldKey;
            inputfield.InputPanelKey += new EventHandler<string>(InputPanelKey);
            inputfield.TextChanged += InputPanelTextChanged;

            curDeviceName = text;

            rightContentLayout.Add(inputfield);
            inputfield.UpdateLayout();
            return inputfield;
        }

        /// <summary>
        /// Only key-down events are handled. Returning true consumes the key, and other keys return
        /// false for default handling. Left or Right jumps to the list only toward the side where
        /// the list sits: left in LTR, right in RTL. The opposite arrow is consumed and does
        /// nothing.
        /// </summary>
        private bool InputFieldKey(object source, View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Down":
                        editSourcePopup.FocusedButtonIndex = 0;
                        return true;
                    case "Return":
                        nameInputfield.ShowInputPanel();
                        return true;
                    case "Right":
                        if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                        {
                            deviceList.SetFocusTo(curFocusedIndex);
                        }
                        return true;
                    case "Left":
                        if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
                        {
                            deviceList.SetFocusTo(curFocusedIndex);
                        }
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// Cancel closes the panel and throws away typed text by restoring the last confirmed name.
        /// Select keeps the text and marks the name as edited. Any other key name is ignored.
        /// </summary>
        private void InputPanelKey(object sender, string keyName)
        {
            if (keyName == "Cancel")
            {
                nameInputfield.HideInputPanel();
                nameInputfield.Text = curDeviceName;
            }
            else if (keyName == "Select")
            {
                nameInputfield.HideInputPanel();
                isSourceNameEdited = true;
                curDeviceName = nameInputfield.Text;
            }
        }

        /// <summary>
        /// Each text change reads the field aloud, using the same rules as on focus.
        /// </summary>
        private void InputPanelTextChanged(object sender, string text)
        {
            PlayInputFieldTts();
        }

        /// <summary>
        /// Builds two parallel lists in which row i refers to the same device: dataList keeps the
        /// device data for lookups and list keeps the display text. Row 0 is the source itself. For
        /// example, with two devices where the source's deviceType equals the second device's
        /// enumType, curSelectedIndex becomes 2. With no match it stays 0, and with several matches
        /// the last one wins.
        /// </summary>
        private SourceWidgetListOption AddDeviceListView()
        {
            SourceWidgetListOption listView = new(
                "P_ListOption_02",
                new UnitSize(CONTENT_WIDTH, 45));

            leftContentLayout.Add(listView);
            leftContentLayout.UpdateLayout();

            // Make data list
            dataList = new List<DeviceListItemData>();

            // Add tv device
            editSourceUserData.editSourceInfo.sourceData.index = 0;
            dataList.Add(new DeviceListItemData(editSourceUserData.editSourceInfo.sourceData));

            List<ListOption.ItemData> list = new List<ListOption.ItemData>();
            ListOption.ItemData tmpItem = new()
            {
                MainText = editSourceUserData.editSourceInfo.sourceData.name
            };
            list.Add(tmpItem);

            for (int i = 0; i < editSourceUserData.deviceDataList.Count; i++)
            {
                DeviceData item = editSourceUserData.deviceDataList[i];
                // This writes the row number into the parsed DeviceData object itself.
                item.index = i + 1;
                dataList.Add(new DeviceListItemData(item));

                ListOption.ItemData itemData = new()
                {
                    MainText = editSourceUserData.deviceDataList[i].name
                };
                list.Add(itemData);

                if (editSourceUserData.editSourceInfo.deviceType == editSourceUserData.deviceDataList[i].enumType)
                {
                    curSelectedIndex = i + 1;
                }
            }
            
            listView.AddData(list);
            listView.UpdateLayout();
            // Focus and selection both start on the matched row, and curFocusedIndex is synced to
            // it.
            listView.SetFocusTo(curSelectedIndex);
            listView.SelectItemIndex = curSelectedIndex;
            curFocusedIndex = curSelectedIndex;
            listView.FocusGained += ListViewFocusGained;
            listView.KeyEvent += KeyEventHandlerForListVeiw;
            listView.ListEvent += ListEventHandler;
            listView.ItemClickEvent += OnItemClickEvent;

            return listView;
        }

        /// <summary>
        /// Focus may have previewed another row's icon, so entering the field resets the icon to
        /// the selected row and then reads the field.
        /// </summary>
        private void InputFieldFocusGained(object sender, EventArgs e)
        {
            UpdateDeviceIcon();
            PlayInputFieldTts();
        }

        /// <summary>
        /// On re-entry, the list puts focus back on the last focused row.
        /// </summary>
        private void ListViewFocusGained(object sender, EventArgs e)
        {
            deviceList.SetFocusTo(curFocusedIndex);
        }

        /// <summary>
        /// Every Up or Down key-down is consumed here, whatever the row. Only at the edges does
        /// this handler move focus itself: Up on row 0 refocuses row 0, and Down on the last row
        /// goes to the OK button.
        /// </summary>
        private bool KeyEventHandlerForListVeiw(object source, View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        if (curFocusedIndex == 0)
                        {
                            deviceList.SetFocusTo(curFocusedIndex);
                        }
                        return true;
                    case "Down":
                        if (curFocusedIndex == dataList.Count - 1)
                        {
                            editSourcePopup.FocusedButtonIndex = 0;
                        }
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// A click selects the row and replaces the name with that device's default name. It also
        /// clears isSourceNameEdited, so OK with the source row then reports index -1.
        /// </summary>
        private void OnItemClickEvent(object sender, ItemClickEventArgs e)
        {
            isDeviceTypeEdited = true;
            isSourceNameEdited = false;
            deviceList.SelectItemIndex = e.ItemIndex;

            DeviceListItemData selectedItem = dataList[deviceList.SelectItemIndex];
            nameInputfield.Text = selectedItem.GetDeviceData().name;
            curDeviceName = nameInputfield.Text;
            curSelectedIndex = deviceList.SelectItemIndex;

            UpdateDeviceIcon();
            if (TtsWrapper.GetInstance().FlagEnable())
            {
                // The spoken name comes from the focused row, which is normally the row just
                // clicked.
                tts = dataList[curFocusedIndex].GetDeviceData().name + ".";
                TtsWrapper.GetInstance().Play(tts);
            }
        }

        /// <summary>
        /// This handles both button clicks and button focus changes. The result is built every time
        /// but used only on a click. An out-of-range curSelectedIndex throws before anything is
        /// built.
        /// </summary>
        private void ButtonEventHandler(object source, ButtonEventArgs e)
        {
            JObject result = new JObject();
            if (curSelectedIndex < 0 || dataList.Count - 1 < curSelectedIndex)
            {
                throw new Exception("curSelectedIndex is invalid");
            }
            DeviceListItemData selectedItem = dataList[curSelectedIndex];

            if (editSourceUserData.editSourceInfo.deviceType == selectedItem.GetDeviceData().enumType.ToString())
            {
                FSLogger.Info("no change : " + editSourceUserData.editSourceInfo.deviceType);
            }

            // Example: clicking row 2 gives index 2. Clicking row 0 with no later name edit gives
            // -1. Clicking row 0 and then confirming a name through Select or button focus keeps
            // 0.
            int indexReuslt = selectedItem.GetDeviceData().index;

            if (!isSourceNameEdited && isDeviceTypeEdited)
            {
                if (indexReuslt == 0)
                {
                    indexReuslt = -1;
                }
            }

            // The reply carries the keys deviceType, index and sourceName.
            result.Add("deviceType", selectedItem.GetDeviceData().enumType);
            result.Add("index", indexReuslt);

            // An empty current name falls back to the selected device's own name.
            if (!string.IsNullOrEmpty(curDeviceName))
            {
                result.Add("sourceName", curDeviceName);
            }
            else
            {
                result.Add("sourceName", selectedItem.GetDeviceData().name);
            }

            switch (e.EventType)
            {
                case PopupBase.EventTypes.ButtonClicked:
                    // The popup is hidden either way, but the callback runs only if a name or
                    // device type was edited.
                    BPIFactory.GetInstance().VisibleChange(false, true, DimType.NONE, false);
                    if (isSourceNameEdited || isDeviceTypeEdited)
                    {
                        okButtonHandler?.Invoke(result.ToString());
                    }
                    break;
                case PopupBase.EventTypes.ButtonFocusChanged:
                    // On moving to the button, the icon is reset to the selected row. Text that
                    // differs from curDeviceName counts as an edit even when it was not confirmed
                    // with Select.
                    UpdateDeviceIcon();

                    if (curDeviceName != nameInputfield.Text)
                    {
                        isSourceNameEdited = true;
                        curDeviceName = nameInputfield.Text;
                    }

                    if (TtsWrapper.GetInstance().FlagEnable())
                    {
                        tts = editSourceUserData.fixedInfo.ok + ",button.";
                        TtsWrapper.GetInstance().Play(tts);
                    }
                    break;
            }
        }

        /// <summary>
        /// Up returns to the list at its last focused row. Right in LTR or Left in RTL goes to the
        /// name field. Back hides the popup without calling the callback. Only key-down events are
        /// handled.
        /// </summary>
        private bool KeyPressedHandlerForPopup(object source, View.KeyEventArgs e)
        {
            if (e?.Key?.State == Key.StateType.Down)
            {
                switch (e.Key.KeyPressedName)
                {
                    case "Up":
                        deviceList.SetFocusTo(curFocusedIndex);
                        return true;
                    case "Right":
                        if (SystemProperty.Instance.UIDirection == UIDirection.LTR)
                        {
                            FocusManager.Instance.SetCurrentFocusView(nameInputfield);
                        }
                        return true;
                    case "Left":
                        if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
                        {
                            FocusManager.Instance.SetCurrentFocusView(nameInputfield);
                        }
                        return true;
                    case "XF86Back":
                        BPIFactory.GetInstance().VisibleChange(false, true, DimType.NONE, false);
                        return true;
                    default:
                        break;
                }
            }

            return false;
        }

        /// <summary>
        /// param[3] is taken as the newly focused row, and values outside dataList are ignored. The
        /// icon previews the focused row even though the selection is unchanged.
        /// </summary>
        private void ListEventHandler(object source, ListEventArgs e)
        {
            if (e.EventType == ListEventType.FocusChange)
            {
                FSLogger.Info(string.Format("ListEventHandler e.param[3] : {0}", e.param[3]));
                if (0 <= e.param[3] && e.param[3] <= dataList.Count - 1)
                {
                    curFocusedIndex = e.param[3];

                    DeviceListItemData deviceListItemData = dataList[curFocusedIndex];
                    UpdateDeviceIconResourceUrl(deviceListItemData.GetDeviceData().iconPath);

                    if (!TtsWrapper.GetInstance().FlagEnable())
                    {
                        return;
                    }
                    if (firstRead)
                    {
                        // The introduction joins the popup title, the device icon label, the item
                        // count formatted into mixItems, and the focused row's name.
                        tts = editSourceUserData.fixedInfo.popupTitle + ","
                                + editSourceUserData.fixedInfo.deviceIcon + ","
                                + string.Format(editSourceUserData.fixedInfo.mixItems, deviceList.NumOfItem.ToString()) + ","
                                + dataList[curFocusedIndex].GetDeviceData().name + ".";
                        firstRead = false;
                    }
                    else
                    {
                        tts = dataList[curFocusedIndex].GetDeviceData().name + ".";
                    }
                    TtsWrapper.GetInstance().Play(tts);
                }
            }
        }

        /// <summary>
        /// Links the list and the field according to layout direction: in RTL the field is left of
        /// the list, otherwise it is right of it.
        /// </summary>
        private void SetMoveFocusPolicy()
        {
            if (SystemProperty.Instance.UIDirection == UIDirection.RTL)
            {
                deviceList.LeftFocusableView = nameInputfield;
                nameInputfield.RightFocusableView = deviceList;
            }
            else
            {
                deviceList.RightFocusableView = nameInputfield;
                nameInputfield.LeftFocusableView = deviceList;
            }
        }

        /// <summary>
        /// When the field has focus, the field label is read before its text; otherwise only the
        /// text is read. Nothing is read when TTS is disabled.
        /// </summary>
        private void PlayInputFieldTts()
        {
            if (!TtsWrapper.GetInstance().FlagEnable())
            {
                return;
            }
            View currentFocus = FocusManager.Instance.GetCurrentFocusView();

            if (currentFocus == nameInputfield)
            {
                tts = editSourceUserData.fixedInfo.editName + "," + nameInputfield.Text + ".";
            }
            else
            {
                tts = nameInputfield.Text + ".";
            }
            TtsWrapper.GetInstance().Play(tts);
        }

        /// <summary>
        /// Shows the icon of the selected row rather than the focused one, and throws when
        /// curSelectedIndex is outside dataList.
        /// </summary>
        private void UpdateDeviceIcon()
        {
            if (curSelectedIndex < 0 || dataList.Count - 1 < curSelectedIndex)
            {
                throw new Exception("curSelectedIndex is invalid");
            }
            DeviceListItemData selectedItem = dataList[curSelectedIndex];

            UpdateDeviceIconResourceUrl(selectedItem.GetDeviceData().iconPath);
        }

        /// <summary>
        /// The image URL is set only when the path differs from the current one.
        /// </summary>
        private void UpdateDeviceIconResourceUrl(string path)
        {
            if (deviceIcon.ResourceUrl != path)
            {
                deviceIcon.ResourceUrl = path;
            }
        }

        /// <summary>
        /// Releases the key grab and unhooks each component's handlers before disposing it. It
        /// releases children before the layouts that hold them, and the popup and root layout last.
        /// It finally clears the static instance.
        /// </summary>
        private void Dispose()
        {
            WidgetCommon.SetUnGrabKey();

            WidgetCommon.DisposeAndEraseComponent(ref rightSubTitle);

            if (nameInputfield != null)
            {
                nameInputfield.FocusGained -= InputFieldFocusGained;
                nameInputfield.KeyEvent -= InputFieldKey;
                nameInputfield.InputPanelKey -= new EventHandler<string>(InputPanelKey);
                nameInputfield.TextChanged -= InputPanelTextChanged;
                WidgetCommon.DisposeAndEraseComponent(ref nameInputfield);
            }

            WidgetCommon.DisposeAndEraseComponent(ref deviceIcon);
            WidgetCommon.DisposeAndEraseComponent(ref uiPlateRound);
            WidgetCommon.DisposeAndEraseLayout(ref deviceIconLayout);
            WidgetCommon.DisposeAndEraseLayout(ref rightContentLayout);
            WidgetCommon.DisposeAndEraseComponent(ref leftSubTitle);

            if (deviceList != null)
            {
                deviceList.FocusGained -= ListViewFocusGained;
                deviceList.KeyEvent -= KeyEventHandlerForListVeiw;
                deviceList.ListEvent -= ListEventHandler;
                deviceList.ItemClickEvent -= OnItemClickEvent;
                WidgetCommon.DisposeAndEraseComponent(ref deviceList);
            }

            WidgetCommon.DisposeAndEraseLayout(ref leftContentLayout);

            WidgetCommon.DisposeAndEraseComponent(ref contentDivider);
            WidgetCommon.DisposeAndEraseLayout(ref dividerLayout);

            WidgetCommon.DisposeAndEraseLayout(ref contentLayout);

            if (editSourcePopup != null)
            {
                editSourcePopup.ButtonEvent -= ButtonEventHandler;
                editSourcePopup.KeyEvent -= KeyPressedHandlerForPopup;
                WidgetCommon.DisposeAndEraseComponent(ref editSourcePopup);
            }

            WidgetCommon.DisposeAndEraseLayout(ref editSourcePopupLayout);

            // Clearing the static reference lets the next Show start from a fresh instance.
            tts = null;
            instance = null;
        }

        /// <summary>
        /// The single live popup, set by Show and cleared by Dispose.
        /// </summary>
        private static EditSourcePopupView instance = null;

        public void OnShow()
        {
            FSLogger.Debug("");
        }

        /// <summary>
        /// Hiding through this callback disposes the whole popup via Hide.
        /// </summary>
        public void OnHide()
        {
            FSLogger.Info("");

            Hide();
        }

        /// <summary>
        /// Unregisters before disposing. When no popup exists, the null-conditional call skips
        /// Dispose.
        /// </summary>
        public static void Hide()
        {
            BPIFactory.GetInstance().UnregisterWidget(instance);
            instance?.Dispose();
        }

        /// <summary>
        /// Signature for a handler that receives the result as a JSON string.
        /// </summary>
        public delegate void ButtonSelectHandler(string jsonStr);
    }
}
