/*
 * Builds and shows a dimmed confirm dialog with a confirm and a cancel button from a TextInfo.
 * When an instance id is given, the title of that recent app fills the body's format placeholder.
 * Exceptions are logged and swallowed.
 */
using System.Collections.Generic;
using System;
using Tizen.TV.Service.CoBA.Common;
using Tizen.TV.Service.CoBA.BPI;

namespace Tizen.Tv.App.CoBA.Components.Apps
{

    /* using */
    using Button = MessageBox.Button;

    /// <summary>
    /// Holds the title, confirm-button label and body text for one dialog; the body may contain a
    /// {0} placeholder.
    /// </summary>
    internal class TextInfo
    {
        internal string title = null;
        internal string confirmButton = null;
        internal string contents = null;

        public TextInfo(string title, string button, string contents)
        {
            this.title = title;
            this.confirmButton = button;
            this.contents = contents;
        }
    }

    internal class PopupCommon
    {

        /* public */
        public static void ShowConfirmMessageBox(Button.ButtonSelectHandler handler, TextInfo textInfo, string instanceId)
        {
            try
            {
                var title = textInfo.title;
                var okStr = textInfo.confirmButton;
                var cancelStr = ResourceApps.Text(ResourceApps.TextType.Cancel);
                var str = textInfo.contents;

                // With a null id the body is shown unformatted, so any braces appear literally.
                if (instanceId != null)
                {
                    str = ContentsText(instanceId, str);
                }
                // Only the confirm button runs the caller's handler; cancel has none.
                var buttons = new List<Button>()
                {
                    new Button(okStr, handler),
                    new Button(cancelStr, null),
                };

                MessageBox alert = new MessageBox(title, str, buttons, 1, DimType.Dim);
                alert.Show();
            }
            catch (Exception ex)
            {
                FSLogger.Exception(ex);
            }
        }

        /* private */
        static private string ContentsText(string instanceId, string contents)
        {
            AppsData info = Tizen.TV.Service.CoBA.Common.Singleton<AppsRecentManager>.GetInstance().AppsDataById(instanceId);
            // An unknown id leaves the name empty, so {0} is replaced by nothing.
            string name = "";
            if (info != null)
            {
                name = info.title;
            }

            // "Remove {0}?" with title "News" gives "Remove News?".
            contents = String.Format(contents, name);

            return contents;
        }
    }

}
