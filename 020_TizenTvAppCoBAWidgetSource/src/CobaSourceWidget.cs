/*
 * Registers two named commands with the ServiceManager singleton when Load is called, passing this
 * instance as the handler, so both arrive in OnCommand. OnCommand hands the uiJson value to the
 * edit-source popup or the USB detail view. The finalizer unregisters both handles, which are null
 * until Load has run. The internal classes match the keys of the edit-source uiJson payload, and
 * DeviceListItemData pairs one DeviceData with a selection flag.
 */
using System.Collections.Generic;
using Tizen.TV.Service.CoBA.Core;
using Tizen.TV.Service.CoBA.Common;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    /// <summary>
    /// Panorama Source Widget Class
    /// </summary>
    public class CobaSourceWidget : Singleton<CobaSourceWidget>, IHandleService
    {
        private static readonly string EDIT_SOURCE_POPUP_CMD = "launch_edit_source_popup";
        /// <summary>
        /// Sent with the command name at registration; it describes the uiJson payload that
        /// EditSourceUserData and its nested classes match.
        /// </summary>
        private static readonly string EDIT_SOURCE_POPUP_DOXYGEN = "key: uiJson, value: {{editSourceInfo: {sourceId, sourceNumber, mbrIndex, deviceType, sourceName, sourceData}}, {fixedInfo: {popupTitle, deviceIcon, editName, ok, mixItems}} {deviceDataList}}";

        private static readonly string USB_DETAIL_INFO_CMD = "launch_usb_detail_info";
        private static readonly string USB_DETAIL_INFO_DOXYGEN = "key: uiJson, value: {title, usb_icon, ok, device_type, name, picture_mode, space}";

        /// <summary>
        /// Handles returned by RegisterCommand, kept only so the finalizer can pass them to
        /// UnregisterCommand.
        /// </summary>
        private object commandEditSourcePopup = null;
        private object commandUsbDetailInfo = null;

        /// <summary>
        /// Constructor.
        /// </summary>
        public CobaSourceWidget()
        {
        }

        /// <summary>
        /// If Load never ran, null is passed to UnregisterCommand for each handle.
        /// </summary>
        ~CobaSourceWidget()
        {
            FSLogger.Debug("~Finalize");
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandEditSourcePopup);
            Singleton<ServiceManager>.GetInstance().UnregisterCommand(commandUsbDetailInfo);
        }

        /// <summary>
        /// Load Widget
        /// </summary>
        public void Load()
        {
            FSLogger.Debug("Load");
            commandEditSourcePopup = Singleton<ServiceManager>.GetInstance().RegisterCommand(EDIT_SOURCE_POPUP_CMD, EDIT_SOURCE_POPUP_DOXYGEN, this);
            commandUsbDetailInfo = Singleton<ServiceManager>.GetInstance().RegisterCommand(USB_DETAIL_INFO_CMD, USB_DETAIL_INFO_DOXYGEN, this);
        }


        /// <summary>
        /// Implementaion IHandleService's OnCommand
        /// </summary>
        /// <param name="command"></param>
        /// <param name="values"></param>
        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command);
            // string.Compare returns 0 only for an exact, case-sensitive match.
            if (string.Compare(command, EDIT_SOURCE_POPUP_CMD) == 0)
            {
                // The indexer throws KeyNotFoundException when values has no uiJson entry.
                FSLogger.Info(values["uiJson"]);
                // Only the edit-source popup receives the reply callback; the USB view gets just
                // the JSON.
                EditSourcePopupView.Show(values["uiJson"], callback);
            }
            else if (string.Compare(command, USB_DETAIL_INFO_CMD) == 0)
            {
                FSLogger.Info(values["uiJson"]);
                USBDetailInfoView.Show(values["uiJson"]);
            }
            else
            {
                // Unknown commands are only logged, and the callback is never invoked.
                FSLogger.Error("Unknown Command:" + command);
            }
        }
    }

    /// <summary>
    /// Its three fields match the top-level keys listed in EDIT_SOURCE_POPUP_DOXYGEN.
    /// </summary>
    internal class EditSourceUserData
    {
        public EditSourceInfo editSourceInfo;
        public FixedInfo fixedInfo;
        public List<DeviceData> deviceDataList;
    }
    
    internal class EditSourceInfo
    {
        public string sourceId;
        public string sourceNumber;
        public string mbrIndex;
        public string deviceType;
        public string sourceName;
        public DeviceData sourceData;
    }
    
    internal class FixedInfo
    {
        public string popupTitle;
        public string deviceIcon;
        public string editName;
        public string ok;
        public string mixItems;
    }
    
    internal class DeviceData
    {
        public string enumType;
        public string name;
        public string iconPath;
        public int index;
    }

    /// <summary>
    /// Selected starts false, and GetDeviceData returns the same DeviceData reference given to the
    /// constructor.
    /// </summary>
    internal class DeviceListItemData
    {
        public DeviceListItemData(DeviceData data)
        {
            this.data = data;
            Selected = false;
        }

        public DeviceData GetDeviceData()
        {
            return data;
        }

        public bool Selected
        {
            get;
            set;
        }

        private DeviceData data;
    }
}
