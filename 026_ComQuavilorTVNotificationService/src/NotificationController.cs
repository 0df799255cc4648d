/*
 * Posts, updates and deletes platform notifications built from NotificationInfo objects. It also
 * records each notification's image files in ResourceDB so the files can be removed once the
 * notification is gone. PostNotifcation asks LoadNotification for an existing notification by tag,
 * overwrites its fields, and attaches an active style and a "vd_details" extra-data bundle. It
 * then posts a new notification or updates the loaded one. The bundle's service_id is what
 * DeleteNotificationByServiceId later matches. The tags recorded by SetResourceInfo are what
 * CheckExpiredResource walks, and a tag the notification manager can no longer load has its icon
 * and thumbnail files and its database row deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Tizen.Applications.NotificationEventListener;

namespace Com.Quavilor.TV.NotificationServiceApp
{
    class NotificationController
    {
        /// <summary>
        /// Returns early when the info is null or has neither title nor text; otherwise one Post or
        /// Update call follows. Fields are overwritten on a loaded notification too, so an update
        /// replaces title, text, icons, style and timestamp rather than merging them.
        /// </summary>
        public static void PostNotifcation(NotificationInfo notiInfo)
        {
            ComUtil.LOGI();
            if (notiInfo == null || (string.IsNullOrEmpty(notiInfo.Title) && string.IsNullOrEmpty(notiInfo.ContentText)))
            {
                ComUtil.LOGE("notiInfo is null");
                return;
            }

            bool post;
            // post comes back true only when nothing could be loaded under the given tag, or under
            // the default tag built from title and text.
            Tizen.Applications.Notifications.Notification notification = LoadNotification(notiInfo, out post);

            notification.Title = notiInfo.Title;
            notification.Content = notiInfo.ContentText;
            notification.Icon = notiInfo.IconPath;
            notification.SubIcon = notiInfo.ThumbnailPath;
            // IsOngoing is forced off and the timestamp reset to now on every post and every
            // update alike.
            notification.IsOngoing = false;
            notification.TimeStamp = DateTime.Now;

            // GetActiveStyle throws ArgumentNullException only for a null info, which the guard at
            // the top already excludes.
            notification.AddStyle(GetActiveStyle(notiInfo) as Tizen.Applications.Notifications.Notification.StyleBase);
            // The bundle carries service_id, noti_type and, when VisibleState is false,
            // update_without_showing.
            notification.SetExtraData("vd_details", GetExtraData(notiInfo));

            if (post == true)
            {
                ComUtil.LOGI("Post");
                if (string.IsNullOrEmpty(notiInfo.Tag))
                {
                    // This default must match the one built in LoadNotification; if they differ, a
                    // later repeat of the same title and text is posted again instead of updated.
                    // Example: title "A" and text "B" give
                    // "com.quavilor.tv.notification-serviceapp>A>B".
                    notiInfo.Tag = "com.quavilor.tv.notification-serviceapp>" + notiInfo.Title + ">" + notiInfo.ContentText;
                }

                notification.Tag = notiInfo.Tag;
                // The tag is filled in before SetResourceInfo runs, because resource records are
                // keyed by tag and skipped when it is empty.
                SetResourceInfo(notiInfo);
                Tizen.Applications.Notifications.NotificationManager.Post(notification);
            }
            else
            {
                ComUtil.LOGI("Update");
                // In this branch notiInfo.Tag is not filled in from the default, so a caller that
                // gave no tag gets no resource record on an update.
                SetResourceInfo(notiInfo);
                Tizen.Applications.Notifications.NotificationManager.Update(notification);
            }
            // The local handle is released whichever branch ran.
            notification.Dispose();
        }

        /// <summary>
        /// Loads by exact tag and deletes the result; a null tag does nothing, and an unknown tag
        /// surfaces as ArgumentException from Load and is only logged.
        /// </summary>
        public static void DeleteNotification(string tag)
        {
            if (tag == null)
                return;
            ComUtil.LOGI("tag:" + tag);
            try
            {
                Tizen.Applications.Notifications.Notification notification = Tizen.Applications.Notifications.NotificationManager.Load(tag);
                if (notification != null)
                {
                    Tizen.Applications.Notifications.NotificationManager.Delete(notification);
                    notification.Dispose();
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("noti not exist:" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
        }

        /// <summary>
        /// Deletes every listed notification whose vd_details bundle has a service_id equal to
        /// serviceId, the key GetExtraData writes. Each entry has its own try block, so an entry
        /// without vd_details (logged as ArgumentException) or a failed delete does not stop the
        /// rest of the loop.
        /// </summary>
        public static void DeleteNotificationByServiceId(string serviceId)
        {
            if (serviceId == null)
                return;
            IList <Tizen.Applications.NotificationEventListener.NotificationEventArgs> list
                = Tizen.Applications.NotificationEventListener.NotificationListenerManager.GetList();
            if (list != null)
            {
                foreach (Tizen.Applications.NotificationEventListener.NotificationEventArgs args in list)
                {
                    try
                    {
                        Bundle bundle = args.GetExtraData("vd_details");
                        if (bundle != null && bundle.GetItem(
                            "service_id").Equals(serviceId))
                        {
                            // Deletion goes through the listener by unique number together with
                            // this service's app id string, not by tag.
                            Tizen.Applications.NotificationEventListener.NotificationListenerManager.Delete("com.quavilor.tv.notification-serviceapp", args.UniqueNumber);
                            ComUtil.LOGI("delete noti:" + args.Tag);
                        }
                    }
                    catch (ArgumentException e)
                    {
                        ComUtil.LOGI("vd_details not exist:" + e.Message);
                    }
                    catch (UnauthorizedAccessException e)
                    {
                        ComUtil.LOGE(e.Message);
                    }
                    catch (InvalidOperationException e)
                    {
                        ComUtil.LOGE(e.Message);
                    }
                }
                list.Clear();
            }
        }

        /// <summary>
        /// Treats a recorded tag as expired when NotificationManager.Load throws ArgumentException
        /// for it, and hands it to DeleteResource. A tag that still loads is kept; other exception
        /// types are not caught here and leave the method.
        /// </summary>
        public static void CheckExpiredResource()
        {
            IList<string> resourceList = ResourceDB.Instance.GetResourceList();
            if (resourceList != null)
            {
                foreach (string tag in resourceList)
                {
                    try
                    {
                        Tizen.Applications.Notifications.Notification notification =
                            Tizen.Applications.Notifications.NotificationManager.Load(tag);
                        if (notification != null)
                        {
                            ComUtil.LOGI("exist tag:" + tag);
                            notification.Dispose();
                        }
                    }
                    catch (ArgumentException e)
                    {
                        ComUtil.LOGI("expired tag:" + e.Message);
                        DeleteResource(tag);
                    }
                }
                resourceList.Clear();
            }
        }

        /// <summary>
        /// Each file is deleted only if its path is non-empty and the file exists, and the row is
        /// removed afterwards either way, so the row goes even when the files are already gone.
        /// </summary>
        static void DeleteResource(string tag)
        {
            string image, thumbnail;
            ResourceDB.Instance.GetResource(tag, out image, out thumbnail);
            if (!string.IsNullOrEmpty(image) && System.IO.File.Exists(image))
            {
                System.IO.File.Delete(image);
            }
            if (!string.IsNullOrEmpty(thumbnail) && System.IO.File.Exists(thumbnail))
            {
                System.IO.File.Delete(thumbnail);
            }
            ResourceDB.Instance.DeleteResource(tag);
            ComUtil.LOGI("delete resource:" + tag);
        }

        /// <summary>
        /// Builds the same default tag as PostNotifcation when the info has none. Any of the three
        /// caught exceptions, or a null result, counts as not found, so the caller creates and
        /// posts a fresh notification instead of updating.
        /// </summary>
        static Tizen.Applications.Notifications.Notification LoadNotification(NotificationInfo notiInfo, out bool post)
        {
            Tizen.Applications.Notifications.Notification notification;

            string tag = notiInfo.Tag;
            if (string.IsNullOrEmpty(tag))
            {
                tag = "com.quavilor.tv.notification-serviceapp>" + notiInfo.Title + ">" + notiInfo.ContentText;
            }
            ComUtil.LOGI("tag: " + tag);
            try
            {
                notification = Tizen.Applications.Notifications.NotificationManager.Load(tag);
                if (notification != null)
                {
                    ComUtil.LOGI("Loaded from NotificationManger");
                    // A loaded notification may still carry update_without_showing from an earlier
                    // post; it is stripped before the notification is reused.
                    RemoveInvalidKeyInExtraData(notification);
                    post = false;
                    return notification;
                }
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("error:" + e.Message);
            }
            catch (UnauthorizedAccessException e)
            {
                ComUtil.LOGE(e.Message);
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE(e.Message);
            }
            ComUtil.LOGI("Create new Notification");
            post = true;
            return new Tizen.Applications.Notifications.Notification();
        }

        /// <summary>
        /// Any failure while reading vd_details is swallowed and handled like a missing bundle, so
        /// that read never throws out of this method.
        /// </summary>
        static void RemoveInvalidKeyInExtraData(Tizen.Applications.Notifications.Notification noti)
        {
            Bundle bundle = null;
            try
            {
                bundle = noti.GetExtraData("vd_details");
            }
            catch
            { }

            if (bundle == null)
            {
                return;
            }
            string updateWithoutShow;
            if (bundle.TryGetItem("update_without_showing", out updateWithoutShow))
            {
                ComUtil.LOGI("Remove update_without_showing from ExtraData");
                bundle.RemoveItem("update_without_showing");
            }
        }

        /// <summary>
        /// With NotificationInfo defaults this gives auto-removal on and 10 for both the hide and
        /// delete timeouts passed to SetRemoveTime.
        /// </summary>
        static Tizen.Applications.Notifications.Notification.ActiveStyle GetActiveStyle(NotificationInfo notiInfo)
        {
            if (notiInfo == null)
            {
                throw new ArgumentNullException();
            }
            Tizen.Applications.Notifications.Notification.ActiveStyle activeStyle = new Tizen.Applications.Notifications.Notification.ActiveStyle()
            {
                IsAutoRemove = notiInfo.AutoRemove,
                DefaultButton = ButtonIndex.First
            };
            activeStyle.SetRemoveTime(notiInfo.HideTimeOut, notiInfo.DeleteTimeOut);

            IList<NotificationInfo.ButtonInfo> btnList = notiInfo.GetButtonList();
            if (btnList != null)
            {
                // btnList is non-null here, so ButtonCount equals its count; button i gets the
                // ButtonIndex whose numeric value is i.
                Tizen.Applications.Notifications.Notification.ButtonAction[] btn =
                    new Tizen.Applications.Notifications.Notification.ButtonAction[notiInfo.ButtonCount];

                for (int i = 0; i < notiInfo.ButtonCount; i++)
                {
                    btn[i] = new Tizen.Applications.Notifications.Notification.ButtonAction()
                    {
                        Index = (ButtonIndex)i,
                        Text = btnList[i].name,
                    };
                    // A button without an AppControl is still added, just with no Action set.
                    if (btnList[i].appControl != null)
                    {
                        btn[i].Action = btnList[i].appControl;
                    }
                    ComUtil.LOGI("Add Button: " + btn[i].Text);
                    activeStyle.AddButtonAction(btn[i]);
                }
            }
            return activeStyle;
        }

        /// <summary>
        /// service_id needs a ServiceInfo with a non-empty id, and noti_type a non-empty NotiType.
        /// On InvalidOperationException or ArgumentException from the bundle, the method logs and
        /// returns null rather than a partial bundle.
        /// </summary>
        static Bundle GetExtraData(NotificationInfo notiInfo)
        {
            try
            {
                Bundle extraBundle = new Bundle();

                if (notiInfo.ServiceInfo != null && !string.IsNullOrEmpty(notiInfo.ServiceInfo.service_id))
                {
                    extraBundle.AddItem("service_id",
                        notiInfo.ServiceInfo.service_id);
                    ComUtil.LOGI("ExtraData: service_id: " + notiInfo.ServiceInfo.service_id);
                }

                if (!string.IsNullOrEmpty(notiInfo.NotiType))
                {
                    extraBundle.AddItem("noti_type",
                        notiInfo.NotiType);
                    ComUtil.LOGI("ExtraData: noti_type: " + notiInfo.NotiType);
                }

                if (notiInfo.VisibleState == false)
                {
                    extraBundle.AddItem("update_without_showing",
                        "1");
                }
                return extraBundle;
            }
            catch (InvalidOperationException e)
            {
                ComUtil.LOGE("InvalidOperationException: " + e.Message);
            }
            catch (ArgumentException e)
            {
                ComUtil.LOGE("ArgumentException: " + e.Message);
            }
            return null;
        }

        /// <summary>
        /// GetFullPath resolves ".." segments before the ordinal prefix test. The added separator
        /// keeps a sibling such as /opt/res2/a.png from matching a root of /opt/res. Any exception,
        /// such as from an invalid path, yields false.
        /// </summary>
        private static bool IsUnderSharedRes(string path)
        {
            try
            {
                string root = System.IO.Path.GetFullPath(Resource.Path.SharedRes);
                if (!root.EndsWith(System.IO.Path.DirectorySeparatorChar.ToString()))
                {
                    root += System.IO.Path.DirectorySeparatorChar;
                }
                return System.IO.Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// A path outside the shared resource folder is stored as null. Nothing is written when the
        /// tag is empty or neither path qualifies; otherwise an existing row for the tag is
        /// updated, and a new one is inserted when there is none.
        /// </summary>
        static void SetResourceInfo(NotificationInfo notiInfo)
        {
            string iconPath = null;
            string thumbnailPath = null;
            if (!string.IsNullOrEmpty(notiInfo.IconPath) &&
                IsUnderSharedRes(notiInfo.IconPath))
            {
                ComUtil.LOGI("icon:" + notiInfo.IconPath);
                iconPath = notiInfo.IconPath;
            }
            if (!string.IsNullOrEmpty(notiInfo.ThumbnailPath) &&
                IsUnderSharedRes(notiInfo.ThumbnailPath))
            {
                ComUtil.LOGI("thumbnail:" + notiInfo.ThumbnailPath);
                thumbnailPath = notiInfo.ThumbnailPath;
            }

            if (!string.IsNullOrEmpty(notiInfo.Tag) && (!string.IsNullOrEmpty(iconPath) ||
                !string.IsNullOrEmpty(thumbnailPath)))
            {
                if (ResourceDB.Instance.IsExistResource(notiInfo.Tag))
                {
                    ResourceDB.Instance.UpdateResource(notiInfo.Tag, iconPath, thumbnailPath);
                }
                else
                {
                    ResourceDB.Instance.InsertResource(notiInfo.Tag, iconPath, thumbnailPath);
                }
            }
        }
    }
}
