/*
 * Holds the fields of one notification for NotificationController to read. Its defaults are
 * auto-removal on, 10 for both timeouts, NotiType "user_requested" and VisibleState true. Buttons
 * are collected in call order through SetButtonInfo into a list created on the first call.
 */
using System;
using System.Collections.Generic;
using Tizen.Applications;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    /// <summary>
    /// Dispose only drops the button list; after it runs, ButtonCount returns zero until SetButtonInfo
    /// adds a button again.
    /// </summary>
    internal class NotificationInfo : IDisposable
    {
        public class ButtonInfo
        {
            public String name = null;
            public AppControl appControl = null;
        }

        /// <summary>
        /// Stays null until the first non-null button is added, and is set back to null by Dispose.
        /// </summary>
        private List<ButtonInfo> btnList = null;

        public void Dispose()
        {
            btnList?.Clear();
            btnList = null;
        }

        public string Message { get; internal set; } = null;
        public string RequestId { get; internal set; } = null;
        public AppControl Action { get; internal set; } = null;

        public String Title { get; internal set; } = null;
        public String ContentText { get; internal set; } = null;
        public String ContentTextSID { get; internal set; } = null;
        public String IconPath { get; internal set; } = null;
        public String ThumbnailPath { get; internal set; } = null;
        /// <summary>
        /// The setter is public because NotificationController writes a default tag back when
        /// posting without one.
        /// </summary>
        public String Tag { get; set; } = null;
        public bool AutoRemove { get; internal set; } = true;

        public int HideTimeOut { get; internal set; } = 10;
        public int DeleteTimeOut { get; internal set; } = 10;
        public bool HasContentTextFromIot { get; internal set; } = false;
        public ServiceInfo ServiceInfo { get; internal set; } = null;
        public string NotiType { get; internal set; } = "user_requested";

        /// <summary>
        /// Returns zero when no button has been added, because btnList stays null
        /// until the first SetButtonInfo call.
        /// </summary>
        public int ButtonCount
        {
            get
            {
                return btnList?.Count ?? 0;
            }
        }
        public bool IsIoTThingsNotification
        {
            get
            {
                // With a null ServiceInfo the left side is null, so the result is then true only
                // if GetServiceId also returns null.
                return ServiceInfo?.service_id == SmartThingsNotification.GetServiceId();
            }
        }

        /// <summary>
        /// False makes GetExtraData add update_without_showing to the notification's extra data.
        /// </summary>
        public bool VisibleState { get; set; } = true;
        public NotificationPayloadData.MessageType MessageType { get; set; } = NotificationPayloadData.MessageType.None;
        public NotificationPayloadData.ActionType ActionType { get; set; } = NotificationPayloadData.ActionType.None;
        public bool IsRemindable { get; internal set; } = false;

        /// <summary>
        /// Returns the live list, or null before any button is added, so callers must check for
        /// null.
        /// </summary>
        public IList<ButtonInfo> GetButtonList()
        {
            return btnList;
        }

        public void SetButtonInfo(ButtonInfo buttonInfo)
        {
            if (buttonInfo != null)
            {
                if (btnList == null)
                {
                    btnList = new List<ButtonInfo>();
                }
                btnList.Add(buttonInfo);
            }
        }
    }
}
