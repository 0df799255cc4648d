/*
 * Builds and posts sample notifications through the Tizen NotificationManager for manual testing.
 * A lazily created singleton exposes the entry points. One reads banner parameters from an
 * incoming app control's extra data, one posts a randomised notification, one streams progress
 * updates from a thread-pool thread, and one attaches video extra data. Every path builds its
 * notification through CreateNotification, which adds an active style with buttons and remove
 * times. The caller then sets a tag, progress or extra data before posting.
 */
using Com.Quavilor.TV.NotificationApp.UI;
using System;
using System.Threading;
using Tizen.Applications;
using Tizen.Applications.Notifications;
using Tizen.NUI;

namespace Com.Quavilor.TV.NotificationApp.Tests
{
    class Test
    {
        private static Test instance = null;

        private Test()
        {

        }

        /// <summary>
        /// Creates the single instance on first access and returns the same object on every later
        /// call.
        /// </summary>
        public static Test Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new Test();
                }
                return instance;
            }
        }

        /// <summary>
        /// Every extra-data key is optional and a missing key falls back to a default, so an app
        /// control with no extras still posts a one-button notification tagged 9999 with a blank
        /// title and message.
        /// </summary>
        internal void SendBannerViewTestNotification(ReceivedAppControl appControl)
        {
            int currentValue = -1;
            if (!appControl.ExtraData.TryGet("appID", out string appID))
            {
                appID = "com.quavilor.tv.notification-app";
            }
            if (!appControl.ExtraData.TryGet("buttonNum", out string buttonNum))
            {
                buttonNum = "1";
            }
            if (!appControl.ExtraData.TryGet("iconPath", out string iconPath))
            {
                iconPath = "-";
            }
            if (!appControl.ExtraData.TryGet("titleText", out string title))
            {
                title = " ";
            }
            if (!appControl.ExtraData.TryGet("msgText", out string msg))
            {
                msg = " ";
            }
            if (!appControl.ExtraData.TryGet("uid", out string tag))
            {
                tag = "9999";
            }
            // A non-numeric count becomes 1 and counts above 3 are capped at 3; for example "5"
            // gives three buttons and "x" gives one.
            if (!int.TryParse(buttonNum, out int button))
            {
                button = 1;
            }
            if (button > 3)
            {
                button = 3;
            }
            if (!int.TryParse(tag, out int uid))
            {
                uid = 9999;
            }
            // A thumbnail that fails the URI check is replaced by the bundled banner background
            // rather than rejected.
            if (appControl.ExtraData.TryGet("thumbnail", out string thumbnail))
            {
                if (!thumbnail.IsValidUri())
                {
                    NotiLogger.Error("invalid uri");
                    thumbnail = Resource.BannerBG;
                }
            }

            // currentValue stays -1 when the key is absent. A present value is parsed and clamped
            // to 0..100, and unparseable text becomes 10; for example "150" gives 100 and "-5"
            // gives 0.
            if (appControl.ExtraData.TryGet("currentValue", out string currentValueStr))
            {
                if (!int.TryParse(currentValueStr, out currentValue))
                {
                    currentValue = 10;
                }
                else
                {
                    if (currentValue > 100)
                    {
                        currentValue = 100;
                    }
                    else if (currentValue < 0)
                    {
                        currentValue = 0;
                    }
                }
            }
            // Any earlier notification with the same tag is deleted first. An exception from
            // loading or deleting it is ignored, so a first post with a new tag still goes
            // through.
            try
            {
                NotificationManager.Delete(NotificationManager.Load(tag.ToString()));
            }
            catch
            {
                // NOP
            }
            using (Notification notification = CreateNotification(title, msg, iconPath, thumbnail, button, 100, 10))
            {
                notification.Tag = tag.ToString();
                // Only a value above zero adds a progress bar, so both an absent key (-1) and an
                // explicit 0 post without one.
                if (currentValue > 0)
                {
                    notification.Progress = new Notification.ProgressType(ProgressCategory.Percent, currentValue, 100);
                }

                NotificationManager.Post(notification);
            }
        }

        /// <summary>
        /// Posts a three-button notification with the current time in the message and a randomly
        /// chosen icon. The sub-icon is the banner background when the draw from 0..8 is even, and
        /// empty otherwise.
        /// </summary>
        internal void SendDummyNotification()
        {
            string[] icons = new string[] {
                "https://lh3.googleusercontent.com/oKsgcsHtHu_nIkpNd-mNCAyzUD8xo68laRPOfvFuO0hqv6nDXVNNjEMmoiv9tIDgTj8=w170",
                "http://images.example/wp-content/uploads/2013/10/skype.png",
                "https://ads.example/v1/staging/remind/200200_bigbang.jpg" };
            using (Notification notification = CreateNotification("title", "Msg " + DateTime.Now.ToLongTimeString(),
                icons[new Random(DateTime.Now.Millisecond.GetHashCode()).Next(3)],
                new Random(DateTime.Now.Millisecond.GetHashCode()).Next(9) % 2 == 0 ? Resource.BannerBG : "", 3, 100, 10))
            {
                NotificationManager.Post(notification);
            }
        }

        internal void TomatoTest()
        {
            NotiLogger.Info("[NotificationApp] test");
        }

        /// <summary>
        /// Runs on a thread-pool thread and posts 100 updates for current values 0 through 99,
        /// because the loop ends once current reaches max. All updates share the tag progress_test.
        /// </summary>
        internal void TestProgressNotification()
        {
            ThreadPool.QueueUserWorkItem(delegate (object args)
            {
                int current = 0, max = 100;
                while (current != max)
                {
                    SendProgressNotification(current++, 100);
                }
            });
        }

        /// <summary>
        /// Values above max are dropped without posting.
        /// </summary>
        private void SendProgressNotification(int current, int max = 100)
        {
            if (current > max)
                return;

            using (Notification notification = CreateNotification("ProgressTest", "Downloading...", null, null, 1, 10, 3))
            {
                notification.Tag = "progress_test";
                notification.Progress = new Notification.ProgressType(ProgressCategory.Percent, current, max);
                NotificationManager.Post(notification);
            }
        }

        /// <summary>
        /// Returns an undisposed notification that the caller owns. Buttons are labelled Button0 up
        /// to Button(buttonCount-1), each with an empty AppControl and an index cast from its
        /// position, and a count of 0 or less adds none. hideTime and removeTime go straight to
        /// SetRemoveTime, and auto-remove is turned off.
        /// </summary>
        private Notification CreateNotification(string title, string content, string icon = null,
            string thumbnail = null, int buttonCount = 1, int hideTime = 100, int removeTime = 10)
        {
            Notification notification = new Notification();
            notification.Title = title;
            notification.Content = content;
            notification.Icon = icon;
            notification.SubIcon = thumbnail;
            notification.TimeStamp = DateTime.Now;
            var activeStyle = new Notification.ActiveStyle();
            for (int i = 0; i < buttonCount; i++)
            {
                activeStyle.AddButtonAction(new Notification.ButtonAction()
                {
                    Text = "Button" + i.ToString(),
                    Action = new AppControl(),
                    Index = (ButtonIndex)i
                });
            }

            activeStyle.SetRemoveTime(hideTime, removeTime);
            activeStyle.IsAutoRemove = false;
            notification.AddStyle(activeStyle);
            notification.IsVisible = true;
            return notification;
        }

        /// <summary>
        /// Posts a one-button notification carrying a bundle under video_info, whose uri item is a
        /// fixed local media file path.
        /// </summary>
        public void TestVideoNotification()
        {
            var noti = CreateNotification("Video Notification", "Video is running", null, null, 1, 100, 10);
            Bundle videoInfo = new Bundle();
            videoInfo.AddItem("uri", "/media/USBDriveA1/test.mp4");
            noti.SetExtraData("video_info", videoInfo);
            NotificationManager.Post(noti);
        }
    }
}
