/*
 * Exposes two UI commands to the service manager and hands each one to a popup view. Load
 * registers both command names with their payload descriptions and keeps the returned handles, and
 * the finalizer passes those handles to UnregisterCommand, so commands can only arrive after Load
 * has run. OnCommand matches the incoming name exactly and passes the payload's uiJson string to
 * the matching view's static Show. Only the edit-source popup also receives the reply callback.
 */
using Tizen.TV.Service.CoBA.BPI;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.Core;
using System.Collections.Generic;

namespace Tizen.Tv.App.CoBA.Widget.Source
{
    public class FSWidget : Singleton<FSWidget>, IHandleService
    {
        private static readonly string EDIT_SOURCE_POPUP_CMD = "launch_edit_source_popup";
        /// <summary>
        /// Describes the expected uiJson payload at registration; it is passed on as text and is
        /// not parsed here.
        /// </summary>
        private static readonly string EDIT_SOURCE_POPUP_DOXYGEN = "key: uiJson, value: {"
                                + "{editSourceInfo: {sourceId, sourceNumber, mbrIndex, deviceType, sourceName, sourceData}}, "
                                + "{fixedInfo: {popupTitle, deviceIcon, editName, ok, mixItems}} "
                                + "{deviceDataList}"
                                + "}";
        private static readonly string USB_DETAIL_INFO_CMD = "launch_usb_detail_info";
        private static readonly string USB_DETAIL_INFO_DOXYGEN = "key: uiJson, value: {title, usb_icon, ok, device_type, name, picture_mode, space}";

        private object commandEditSourcePopup = null;
        private object commandUsbDetailInfo = null;

        /**
         * @brief Constructor
         */
        public FSWidget()
        {
        }

        /**
         * @brief Destructor
         */
        ~FSWidget()
        {
            FSLogger.Debug("", "Finalize");
            ServiceManager.GetInstance().UnregisterCommand(commandEditSourcePopup);
            ServiceManager.GetInstance().UnregisterCommand(commandUsbDetailInfo);
        }

        /**
         * @brief Command Load
         */
        public void Load()
        {
            FSLogger.Debug("", "Load");
            // Passing this makes the instance the handler, so both registered commands arrive at
            // OnCommand.
            commandEditSourcePopup = ServiceManager.GetInstance().RegisterCommand(EDIT_SOURCE_POPUP_CMD, EDIT_SOURCE_POPUP_DOXYGEN, this);
            commandUsbDetailInfo = ServiceManager.GetInstance().RegisterCommand(USB_DETAIL_INFO_CMD, USB_DETAIL_INFO_DOXYGEN, this);
        }


        public void OnCommand(string command, Dictionary<string, string> values, ServiceManager.ReplyCallback callback)
        {
            FSLogger.Info("Command : " + command, "OnCommand");

            if (string.Compare(command, EDIT_SOURCE_POPUP_CMD) == 0)
            {
                // The uiJson key is required because the dictionary indexer throws when it is
                // absent; the ?? only covers a null value in the log call.
                FSLogger.Info(values["uiJson"] ?? "", "OnCommand");
                EditSourcePopupView.Show(values["uiJson"], callback);
            }
            else if (string.Compare(command, USB_DETAIL_INFO_CMD) == 0)
            {
                FSLogger.Info(values["uiJson"] ?? "", "OnCommand");
                USBDetailInfoView.Show(values["uiJson"]);
            }
            else
            {
                // Unrecognised names are only logged, and the callback is not invoked.
                FSLogger.Error("Unknown Command:" + command, "OnCommand");
            }
        }

    }
}
